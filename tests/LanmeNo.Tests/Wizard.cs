using System.Collections.Concurrent;
using System.Reflection;
using SellaNex;

// The tests change the working directory and the environment, which belong to the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanmeNo.Tests;

/// <summary>
/// Starts the program's own Main on an STA thread, as a user starts it, and lets a test act on the
/// wizard it shows. The environment given is set before Main runs and cleared on Dispose.
/// </summary>
internal sealed class Wizard : IDisposable
{
    // Mono's Windows Forms posts async continuations to the first thread that ran a message loop,
    // so every Main runs, one after another, on this one thread.
    private static readonly BlockingCollection<Action> Runs = [];

    static Wizard()
    {
        Thread thread = new(() =>
        {
            // Mono hands xunit's synchronization context on to a new thread; a program's main
            // thread starts with none, which lets Windows Forms install its own.
            SynchronizationContext.SetSynchronizationContext(null);
            foreach (Action run in Runs.GetConsumingEnumerable())
                run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    private readonly ManualResetEventSlim _ended = new();
    private readonly string[] _env;
    private Exception? _error;

    public InstallerForm Form { get; }

    public Wizard(params (string Name, string Value)[] env)
    {
        _env = [.. env.Select(e => e.Name)];
        foreach (var (name, value) in env)
            Environment.SetEnvironmentVariable(name, value);
        Runs.Add(() =>
        {
            try { typeof(InstallerForm).Assembly.EntryPoint!.Invoke(null, null); }
            catch (TargetInvocationException e) { _error = e.InnerException; }
            finally { _ended.Set(); }
        });
        Form = Until(() => Application.OpenForms.OfType<InstallerForm>().FirstOrDefault(f => f.Visible));
    }

    /// <summary>Waits up to 15 s for Main to return.</summary>
    public bool Closed => _ended.Wait(TimeSpan.FromSeconds(15));

    public T Do<T>(Func<T> action) => (T)Form.Invoke(action);

    /// <summary>Every control of type T in the wizard, nested ones included.</summary>
    public T[] Find<T>() where T : Control => Do(() => All(Form).OfType<T>().ToArray());

    public int Step => Do(() => Form.Controls.OfType<Sidebar>().Single().Current);

    public void Click(string text) =>
        Do(() => { Find<FancyButton>().Single(b => b.Text == text).PerformClick(); return true; });

    /// <summary>Polls until the probe answers (not null, not false), for at most 15 s.</summary>
    public static T Until<T>(Func<T?> probe)
    {
        for (DateTime end = DateTime.Now.AddSeconds(15); DateTime.Now < end; Thread.Sleep(250))
        {
            T? value = probe();
            if (value is not null and not false)
                return value;
        }
        throw new TimeoutException("Condition not met in 15 s.");
    }

    private static IEnumerable<Control> All(Control root) =>
        root.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c));

    public void Dispose()
    {
        if (!_ended.IsSet)
            Form.BeginInvoke(new Action(Form.Close));
        bool ended = Closed;
        foreach (string name in _env)
            Environment.SetEnvironmentVariable(name, null);
        if (_error is not null) throw _error;
        Assert.True(ended, "Main did not return after its form closed.");
    }
}

/// <summary>
/// Runs each test in a new, empty working directory (under Mono the default folder and the shortcuts
/// are relative to it) and removes what an install registered.
/// </summary>
public abstract class InTempDir : IDisposable
{
    private readonly string _previous = Environment.CurrentDirectory;
    protected string Dir { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    protected InTempDir() => Environment.CurrentDirectory = Dir;

    public const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\MELVIRA Cleaner";

    public void Dispose()
    {
        Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(UninstallKey, false);
        Environment.CurrentDirectory = _previous;
        Directory.Delete(Dir, true);
    }
}
