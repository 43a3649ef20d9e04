/*
 * Paints a checkbox as a rounded square sized from the control and font height, filled Blue with a
 * white check mark when checked and Card otherwise, with the text drawn to its right.
 */
using System.Drawing.Drawing2D;

namespace SellaNex;

/// <summary>Casilla de verificación pintada en la paleta de la app.</summary>
public class FancyCheck : CheckBox
{
    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        G.Hq(g);
        // The box is the smaller of the height less 4 and the font height plus 4; at Height 24 and
        // Font.Height 15, s is 19, the box sits at y 2.5, and the text starts at x 29.
        float s = Math.Min(Height - 4f, Font.Height + 4f);
        RectangleF box = new(1f, (Height - s) / 2f, s, s);
        using GraphicsPath path = G.Round(box, s * 0.28f);
        using SolidBrush fill = new(Checked ? Palette.Blue : Palette.Card);
        g.FillPath(fill, path);
        using Pen border = new(Checked ? Palette.BlueLight : Palette.CardBorder);
        g.DrawPath(border, path);
        if (Checked)
            G.DrawCheckMark(g, box, Color.White, s * 0.14f);

        int tx = (int)(box.Right + s * 0.5f);
        TextRenderer.DrawText(g, Text, Font, new Rectangle(tx, 0, Width - tx, Height), Palette.Text,
            TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
    }
}
