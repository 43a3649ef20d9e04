/*
 * Paints the button itself: a path from G.Round with a radius of a quarter of the height is filled
 * and outlined, then the text is drawn centred on one line. With Primary the fill is a vertical
 * gradient from BlueLight to Blue. Without it the fill is flat Card.
 */
using System.Drawing.Drawing2D;

namespace SellaNex;

/// <summary>Botón redondeado: <see cref="Primary"/> es el azul relleno; si no, el del color de tarjeta.</summary>
public class FancyButton : Button
{
    public bool Primary { get; set; }

    public FancyButton()
    {
        // Without SupportsTransparentBackColor, setting a transparent BackColor on the next line
        // would throw.
        SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
        BackColor = Color.Transparent;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        G.Hq(g);
        // The rectangle is inset half a pixel and shrunk by 1.5 so the border stroke stays inside
        // the control; a 120 × 40 button gives 118.5 × 38.5 with radius 10.
        RectangleF r = new(0.5f, 0.5f, Width - 1.5f, Height - 1.5f);
        using GraphicsPath path = G.Round(r, Height * 0.25f);
        using Brush fill = Primary
            ? new LinearGradientBrush(r, Palette.BlueLight, Palette.Blue, 90f)
            : new SolidBrush(Palette.Card);
        g.FillPath(fill, path);
        using Pen border = new(Primary ? Palette.BlueLight : Palette.CardBorder);
        g.DrawPath(border, path);
        TextRenderer.DrawText(g, Text, Font, ClientRectangle, Primary ? Color.White : Palette.Text,
            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
    }
}
