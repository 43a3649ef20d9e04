/*
 * Fixed colours shared by the custom controls. Blue, BlueLight, Card, CardBorder and Text are what
 * FancyButton and FancyCheck pick between, depending on Primary or Checked.
 */
namespace SellaNex;

/// <summary>Colores del tema oscuro azul marino del instalador.</summary>
public static class Palette
{
    public static readonly Color Bg = Color.FromArgb(8, 14, 32);
    public static readonly Color BgTop = Color.FromArgb(16, 28, 62);
    public static readonly Color Text = Color.FromArgb(236, 242, 255);
    public static readonly Color Muted = Color.FromArgb(140, 156, 192);
    public static readonly Color Blue = Color.FromArgb(59, 130, 246);
    /// <summary>
    /// Used both as the top of the primary button's gradient and as the border of primary buttons
    /// and ticked boxes.
    /// </summary>
    public static readonly Color BlueLight = Color.FromArgb(96, 165, 250);
    public static readonly Color BlueDark = Color.FromArgb(29, 78, 216);
    public static readonly Color Green = Color.FromArgb(34, 197, 94);
    // InputBox's field (12, 22, 48) sits on cards of this colour.
    public static readonly Color Card = Color.FromArgb(22, 36, 72);
    /// <summary>
    /// Outline for the non-primary button and the unticked box, drawn over a Card fill.
    /// </summary>
    public static readonly Color CardBorder = Color.FromArgb(44, 62, 108);
    public static readonly Color SidebarTop = Color.FromArgb(20, 38, 90);
    public static readonly Color SidebarBottom = Color.FromArgb(6, 12, 30);
}
