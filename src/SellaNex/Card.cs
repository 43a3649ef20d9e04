using System.Drawing.Drawing2D;

namespace SellaNex;

/// <summary>Tarjeta: rectángulo redondeado con relleno y borde que puede contener otros controles.</summary>
public class Card : PaintedControl
{
    public Color Fill { get; set; } = Palette.Card;
    public Color Border { get; set; } = Palette.CardBorder;
    public float Radius { get; set; } = 12f;

    protected override void OnPaint(PaintEventArgs e)
    {
        G.Hq(e.Graphics);
        // The 0.5 offset puts the 1 px border on pixel centres.
        using GraphicsPath path = G.Round(new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f), Radius);
        using SolidBrush fill = new(Fill);
        e.Graphics.FillPath(fill, path);
        using Pen border = new(Border);
        e.Graphics.DrawPath(border, path);
        base.OnPaint(e);
    }
}
