namespace LanmeNo;

/// <summary>Configuración de la aplicación; se llama antes de crear el primer formulario.</summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
