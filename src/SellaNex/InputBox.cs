/*
 * A rounded card hosts a borderless TextBox with the same fill colour, so the card draws the
 * visible frame. Focus events switch the card border between blue and the normal border colour and
 * repaint it. OnLayout stretches the box across the padded width and centres it vertically.
 */
using System.Drawing.Drawing2D;

namespace SellaNex;

/// <summary>Caja de texto con el estilo de la app (fondo de tarjeta, borde azul al enfocar).</summary>
public class InputBox : Card
{
    public TextBox Box { get; } = new()
    {
        BorderStyle = BorderStyle.None,
        BackColor = Color.FromArgb(12, 22, 48),
        ForeColor = Palette.Text,
    };

    public InputBox()
    {
        Fill = Color.FromArgb(12, 22, 48);
        Radius = 8;
        Padding = new Padding(12, 0, 12, 0);
        Height = 44;
        Controls.Add(Box);
        Box.GotFocus += (_, _) => { Border = Palette.Blue; Invalidate(); };
        Box.LostFocus += (_, _) => { Border = Palette.CardBorder; Invalidate(); };
    }

    protected override void OnLayout(LayoutEventArgs e)
    {
        base.OnLayout(e);
        Box.Width = Width - Padding.Horizontal;
        Box.Location = new Point(Padding.Left, (Height - Box.Height) / 2);
    }
}
