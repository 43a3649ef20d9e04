using System.Drawing.Drawing2D;

namespace SellaNex;

/// <summary>Recursos gráficos del instalador: icono de aplicación.</summary>
public static class Images
{
    /// <summary>Icono de la aplicación: escudo.</summary>
    public static Icon AppIcon(int size = 64)
    {
        using var bmp = new Bitmap(size, size);
        using (var g = Graphics.FromImage(bmp))
        {
            G.Hq(g);
            // The margin is 10% of size: at 64 px, m is 6.4 and the shield is 51.2 × 56.32.
            float m = size * 0.10f;
            G.DrawShield(g, new RectangleF(m, m * 0.6f, size - 2 * m, size * 0.88f));
        }
        return Icon.FromHandle(bmp.GetHicon());
    }
}
