namespace SellaNex;

/// <summary>Base de los controles pintados a mano: doble búfer, repintado al cambiar de tamaño y fondo transparente.</summary>
public class PaintedControl : Control
{
    public PaintedControl()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
            | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        // Transparent lets the gradient behind show through wherever the control paints nothing.
        BackColor = Color.Transparent;
    }
}
