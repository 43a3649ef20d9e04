/*
 * Drives the installer window through Wizard, clicking buttons by their exact text, including the
 * double space and arrow, and reading labels, inputs and custom controls. The tests cover step
 * navigation, the folder step's defaults, the kept desktop choice, a full install that launches
 * the cleaner, preview mode held at the install step, and window scaling. Steps are numbered 0
 * welcome, 1 folder, 2 install and 3 finished.
 */
using System.Diagnostics;
using SellaNex;

namespace LanmeNo.Tests;

public class WizardTests : InTempDir
{
    [Fact]
    public void Start_OpensOnTheWelcomeStepWithSiguiente()
    {
        using Wizard w = new();
        Assert.Equal(0, w.Step);
        Assert.Contains(w.Find<Label>(), l => l.Text == "Bienvenido al asistente de instalación");
        Assert.Single(w.Find<FancyButton>(), b => b.Text == "Siguiente  →");
        Assert.NotNull(w.Do(() => w.Form.Icon));
    }

    [Fact]
    public void SiguienteAndAtras_MoveBetweenStepsAndTheSidebarFollows()
    {
        using Wizard w = new();
        w.Click("Siguiente  →");
        Assert.Equal(1, w.Step);
        Assert.Contains(w.Find<Label>(), l => l.Text == "Elegir carpeta de destino");
        w.Click("Atrás");
        Assert.Equal(0, w.Step);
        // Back on the welcome step there is no folder field, so the folder step's controls do not
        // linger.
        Assert.Empty(w.Find<InputBox>());
    }

    [Fact]
    public void FolderStep_ShowsTheDefaultFolderAndItsDrivesFreeSpace()
    {
        using Wizard w = new();
        w.Click("Siguiente  →");
        Assert.Equal(InstallerCore.DefaultDir, w.Find<InputBox>().Single().Box.Text);
        (long free, string root) = InstallerCore.DiskInfo(InstallerCore.DefaultDir);
        // The root loses any trailing backslash before the colon; for root "/" the label reads
        // "Espacio disponible en /:  " followed by Format(free).
        Assert.Equal("Espacio disponible en " + root.TrimEnd('\\') + ":  " + InstallerCore.Format(free),
            w.Find<Label>().Single(l => l.Name == "free").Text);
    }

    [Fact]
    public void DesktopChoice_SurvivesAtrasAndSiguiente()
    {
        using Wizard w = new();
        w.Click("Siguiente  →");
        // After unticking, a round trip through the welcome step must keep the box unticked rather
        // than restoring the default.
        w.Do(() => w.Find<FancyCheck>().Single().Checked = false);
        w.Click("Atrás");
        w.Click("Siguiente  →");
        Assert.False(w.Find<FancyCheck>().Single().Checked);
    }

    [Fact]
    public void Install_ThroughTheWizard_ExtractsTheCleanerAndFinalizarRunsIt()
    {
        string exe = Path.GetFullPath(Path.Combine(InstallerCore.DefaultDir, InstallerCore.ExeName));
        using (Wizard w = new())
        {
            w.Click("Siguiente  →");
            // The second click starts the install, and the exe must exist once step 3 is reached.
            w.Click("Siguiente  →");
            Wizard.Until(() => w.Step == 3);
            Assert.True(File.Exists(exe));
            w.Click("Finalizar  ✓");
            Assert.True(w.Closed);
        }
        // Mono starts the installed managed exe in a process of its own.
        Process cleaner = Wizard.Until(() => Directory.GetDirectories("/proc").Select(d =>
        {
            // Non-numeric /proc entries such as self fail int.Parse, and processes that exit
            // mid-scan fail the read or GetProcessById, so these are skipped.
            try { return File.ReadAllText(d + "/cmdline").Contains(InstallerCore.ExeName) ? Process.GetProcessById(int.Parse(Path.GetFileName(d))) : null; }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or FormatException or ArgumentException) { return null; }
        }).FirstOrDefault(p => p is not null));
        // Killed so the launched cleaner does not outlive the test.
        cleaner.Kill();
    }

    [Fact]
    public void Preview_AtTheInstallStep_StopsAt60PercentAndInstallsNothing()
    {
        using Wizard w = new(("PRILETRO_PREVIEW_STEP", "2"));
        Wizard.Until(() => w.Find<SmoothProgress>().Single().Value == 60);
        // PRILETRO_PREVIEW_STEP set to 2 opens directly on the install step; the bar must still
        // read 60 after another 800 ms.
        Thread.Sleep(800);
        Assert.Equal(60, w.Find<SmoothProgress>().Single().Value);
        Assert.Equal([StepState.Done, StepState.Done, StepState.Current, StepState.Pending],
            w.Find<StepRow>().Select(r => r.State));
        Assert.Equal(2, w.Step);
        // No folder at DefaultDir shows that the preview copied nothing.
        Assert.False(Directory.Exists(InstallerCore.DefaultDir));
    }

    [Fact]
    public void Scale_OneGivesTheDesignSizeAndAValueAboveTheScreenIsCapped()
    {
        // A scale of 1 keeps the 880 × 560 design size.
        using (Wizard w = new(("SELLANEX_SCALE", "1")))
            Assert.Equal(new Size(880, 560), w.Do(() => w.Form.ClientSize));
        using (Wizard w = new(("SELLANEX_SCALE", "3")))
        {
            Rectangle area = w.Do(() => Screen.FromControl(w.Form).WorkingArea);
            Size size = w.Do(() => w.Form.ClientSize);
            // At scale 3 the window must still exceed the design size, yet stay at least 40 px
            // narrower and 60 px shorter than the working area.
            Assert.InRange(size.Width, 881, area.Width - 40);
            Assert.InRange(size.Height, 561, area.Height - 60);
        }
    }
}
