using System.Drawing.Drawing2D;

namespace SellaNex;

/// <summary>Barra de progreso redondeada (0–100) cuyo relleno se desliza hasta el nuevo valor.</summary>
public class SmoothProgress : PaintedControl
{
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 15 };
    private int _value;
    private float _shown;

    public SmoothProgress()
    {
        _timer.Tick += (_, _) =>
        {
            // Each tick covers a fifth of the remaining distance and snaps once under half a point.
            _shown += (_value - _shown) * 0.2f;
            if (Math.Abs(_value - _shown) < 0.5f)
            {
                _shown = _value;
                _timer.Stop();
            }
            Invalidate();
        };
    }

    /// <summary>The target value; the painted fill follows it over the next ticks.</summary>
    public int Value
    {
        get => _value;
        set { _value = Math.Clamp(value, 0, 100); _timer.Start(); }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        G.Hq(g);
        RectangleF r = new(0.5f, 0.5f, Width - 1.5f, Height - 1.5f);
        using (GraphicsPath track = G.Round(r, r.Height / 2f))
        using (SolidBrush b = new(Palette.Card))
            g.FillPath(b, track);

        float w = r.Width * _shown / 100f;
        if (w >= 1f)
        {
            // Never narrower than its height, so a small value still shows a round cap.
            RectangleF f = new(r.X, r.Y, Math.Max(w, r.Height), r.Height);
            using GraphicsPath fill = G.Round(f, r.Height / 2f);
            using LinearGradientBrush b = new(f, Palette.BlueLight, Palette.Blue, 0f);
            g.FillPath(b, fill);
        }

        TextRenderer.DrawText(g, $"{Math.Round(_shown)} %", Font, ClientRectangle, Palette.Text,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
    }
}
