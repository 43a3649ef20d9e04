/*
 * Paints a custom sidebar on each paint pass. It fills a vertical gradient with waves, then draws
 * a centred shield and two-line wordmark, then a list of numbered steps, then an optional tagline
 * at the bottom. Every size and offset is multiplied by K, so K scales the whole layout. Setting
 * Current repaints the control, while changing Steps, Tagline or K does not repaint on its own.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LanmeNo;

using SellaNex;

/// <summary>Sidebar: dark gradient, logo, step list with numbered circles.</summary>
public sealed class Sidebar : PaintedControl
{
    public string[] Steps { get; set; } = Array.Empty<string>();
    public string Tagline { get; set; } = "";
    /// <summary>
    /// Layout scale multiplier applied to every pixel coordinate and font size in OnPaint.
    /// </summary>
    public float K { get; set; } = 1f;
    private int _current;
    /// <summary>
    /// Index of the active step; steps before it draw as done and steps after it as pending.
    /// </summary>
    public int Current { get => _current; set { _current = value; Invalidate(); } }

    /// <summary>
    /// Converts a point size to pixels at 96 DPI and then scales by K, so 9.5pt at K=1 gives about
    /// 12.67px.
    /// </summary>
    private Font Px(float pt, FontStyle style = FontStyle.Regular, string family = "Segoe UI")
        => new(family, pt * 96f / 72f * K, style, GraphicsUnit.Pixel);

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics; G.Hq(g); var r = ClientRectangle;
        // A 90° angle runs the gradient from SidebarTop at the top down to SidebarBottom.
        using (var b = new LinearGradientBrush(r, Palette.SidebarTop, Palette.SidebarBottom, 90f)) g.FillRectangle(b, r);
        G.DrawWaves(g, r);

        // Logo: shield + wordmark
        // Half the width, less half the shield, centres the 60*K-wide shield.
        G.DrawShield(g, new RectangleF(Width / 2f - 30 * K, 28 * K, 60 * K, 66 * K));
        // These sizes are pixel values scaled by K and are not converted from points through Px.
        using (var titleFont = new Font("Segoe UI", 18 * K, FontStyle.Bold, GraphicsUnit.Pixel))
        using (var subFont = new Font("Segoe UI", 9.5f * K, FontStyle.Bold, GraphicsUnit.Pixel))
        {
            int ty = (int)(102 * K);
            int th = TextRenderer.MeasureText(g, "MELVIRA", titleFont).Height;
            TextRenderer.DrawText(g, "MELVIRA", titleFont, new Rectangle(0, ty, Width, th), Palette.Text, TextFormatFlags.HorizontalCenter);
            // Subtracting 2*K from the title height tucks the subtitle slightly up under the
            // title.
            TextRenderer.DrawText(g, "C L E A N E R", subFont, new Rectangle(0, ty + th - (int)(2 * K), Width, (int)(16 * K)), Palette.BlueLight, TextFormatFlags.HorizontalCenter);
        }

        // Step list
        float y = 170 * K;
        float circleX = 28 * K, circleD = 26 * K;
        using var numFont = Px(9.5f);
        using var curNumFont = Px(9.5f, FontStyle.Regular, "Segoe UI Semibold");
        using var textFont = Px(10, FontStyle.Regular, "Segoe UI");
        using var curFont = Px(10, FontStyle.Regular, "Segoe UI Semibold");
        for (int i = 0; i < Steps.Length; i++)
        {
            // If Current is at or past the step count every row is Done, and if it is negative
            // every row is Pending.
            var state = i < _current ? StepState.Done : (i == _current ? StepState.Current : StepState.Pending);
            var cr = new RectangleF(circleX, y, circleD, circleD);
            if (state == StepState.Current)
            {
                // The highlight pill extends 10*K left of the circle and 7*K above and below it,
                // and stops 6*K short of the right edge.
                using var p = G.Round(new RectangleF(circleX - 10 * K, y - 7 * K, Width - circleX - 6 * K, circleD + 14 * K), 10 * K);
                using var b = new SolidBrush(Color.FromArgb(70, Palette.Blue));
                g.FillPath(b, p);
            }
            if (state == StepState.Done)
            {
                using var b = new SolidBrush(Palette.Green); g.FillEllipse(b, cr);
                G.DrawCheckMark(g, cr, Color.White, 2.6f * K);
            }
            else if (state == StepState.Current)
            {
                using var b = new LinearGradientBrush(cr, Palette.BlueLight, Palette.Blue, 90f); g.FillEllipse(b, cr);
                TextRenderer.DrawText(g, (i + 1).ToString(), curNumFont, Rectangle.Round(cr), Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            else
            {
                using var pen = new Pen(Color.FromArgb(70, Palette.Muted), 2f * K); g.DrawEllipse(pen, cr);
                TextRenderer.DrawText(g, (i + 1).ToString(), numFont, Rectangle.Round(cr), Palette.Muted, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            var tc = state == StepState.Pending ? Palette.Muted : Palette.Text;
            // Text starts 12*K right of the circle, which puts it at 28+26+12=66 when K=1.
            int tx = (int)(circleX + circleD + 12 * K);
            TextRenderer.DrawText(g, Steps[i], state == StepState.Current ? curFont : textFont,
                new Rectangle(tx, (int)y, Width - tx - (int)(6 * K), (int)circleD),
                tc, TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter);
            // Rows sit 52*K apart, so at K=1 the fifth circle's top is at 170+4*52=378.
            y += 52 * K;
        }

        if (Tagline.Length > 0)
        {
            using var tagFont = Px(9f);
            // The 52*K-high box ends 14*K above the bottom edge, and Bottom alignment anchors
            // wrapped lines to it.
            TextRenderer.DrawText(g, Tagline, tagFont,
                new Rectangle((int)(14 * K), Height - (int)(66 * K), Width - (int)(28 * K), (int)(52 * K)),
                Palette.Muted, TextFormatFlags.HorizontalCenter | TextFormatFlags.Bottom | TextFormatFlags.WordBreak);
        }
    }
}
