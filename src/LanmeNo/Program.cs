namespace LanmeNo;

internal static class Program
{
    /// <summary>
    /// Arranca el instalador. Con la variable <c>PRILETRO_PREVIEW_STEP</c> se abre ya
    /// en el paso pedido sin estar atado a los botones — sirve para que un agente
    /// fotografíe cada vista de forma reproducible.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        // Must run before the form is created so its settings apply to it.
        ApplicationConfiguration.Initialize();

        InstallerForm form = new();
        // A missing or non-numeric value starts the wizard normally. The step is applied before
        // Application.Run, so it is the first view shown.
        if (int.TryParse(Environment.GetEnvironmentVariable("PRILETRO_PREVIEW_STEP"), out int step))
            form.Preview(step);

        Application.Run(form);
    }
}
