using System.Drawing.Drawing2D;

namespace SellaNex;

/// <summary>Panel con degradado vertical de <see cref="TopColor"/> a <see cref="BottomColor"/>.</summary>
public class GradientPanel : Panel
{
    public Color TopColor { get; set; }
    public Color BottomColor { get; set; }

    public GradientPanel()
    {
        DoubleBuffered = true;
        ResizeRedraw = true;
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        // A gradient brush cannot be made for an empty rectangle, as before the first layout.
        if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0) return;
        using LinearGradientBrush b = new(ClientRectangle, TopColor, BottomColor, 90f);
        e.Graphics.FillRectangle(b, ClientRectangle);
    }
}
