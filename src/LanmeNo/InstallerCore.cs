/*
 * Installs an executable carried as a gzip-compressed manifest resource. InstallAsync does the
 * work on a thread-pool thread: it creates the target folder, decompresses the payload into it,
 * adds Start menu and optional desktop shortcuts through the WScript.Shell COM object, writes a
 * cmd uninstall script, and records an entry under the machine-wide Uninstall registry key.
 * Progress is reported as fixed percentages between steps. DiskInfo and Format give the free space
 * on the target drive and a readable size string.
 */
using System.IO.Compression;
using System.Reflection;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace LanmeNo;

/// <summary>
/// Lógica de instalación: escritura del ejecutable embebido, accesos directos,
/// registro Uninstall (para «Aplicaciones y características») y desinstalador.
/// </summary>
public static class InstallerCore
{
    public const string AppName = "MELVIRA Cleaner";
    public const string ExeName = "MELVIRA Cleaner.exe";
    public const string Publisher = "Priletro Media LLC";
    public const string Version = "1.0.0";
    private const string UninstallKey =
        @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\MELVIRA Cleaner";

    public static string DefaultDir =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), AppName);

    /// <summary>True si el instalador lleva el ejecutable embebido.</summary>
    public static bool HasPayload =>
        Assembly.GetExecutingAssembly().GetManifestResourceNames().Contains("cleaner.exe.gz");

    /// <summary>
    /// File.Create overwrites any existing file at exePath. A missing resource throws here, so
    /// callers can check HasPayload first.
    /// </summary>
    public static void ExtractCleaner(string exePath)
    {
        using var res = Assembly.GetExecutingAssembly()
            .GetManifestResourceStream("cleaner.exe.gz")
            ?? throw new InvalidOperationException("El instalador no trae el limpiador.");
        using var gz = new GZipStream(res, CompressionMode.Decompress);
        using var fs = File.Create(exePath);
        gz.CopyTo(fs);
    }

    /// <summary>
    /// Instala en un hilo de fondo. <paramref name="progress"/> recibe (porcentaje, texto).
    /// </summary>
    public static async Task InstallAsync(string dir, bool desktopIcon,
        IProgress<(int percent, string status)> progress)
    {
        // Task.Run keeps the caller's thread free. Any exception from a step surfaces when the
        // returned task is awaited, and the steps after it do not run.
        await Task.Run(() =>
        {
            progress.Report((6, "Preparando archivos…"));
            Directory.CreateDirectory(dir);
            string exePath = Path.Combine(dir, ExeName);

            progress.Report((20, "Copiando archivos…"));
            ExtractCleaner(exePath);

            progress.Report((72, "Configurando componentes…"));

            // Acceso directo en menú inicio (todos los usuarios).
            string startDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs");
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(startDir);
            string startLnk = Path.Combine(startDir, AppName + ".lnk");
            CreateShortcut(startLnk, exePath, dir);

            // This path is built even when no desktop icon is wanted, because the uninstall script
            // always deletes it.
            string desktopLnk = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory),
                AppName + ".lnk");
            // When the option is off, a desktop shortcut left by an earlier install is removed.
            if (desktopIcon)
                CreateShortcut(desktopLnk, exePath, dir);
            else if (File.Exists(desktopLnk))
                File.Delete(desktopLnk);

            progress.Report((88, "Finalizando…"));
            // The script's path is what RegisterUninstall stores as UninstallString.
            WriteUninstaller(dir, startLnk, desktopLnk);
            RegisterUninstall(dir, exePath);

            progress.Report((100, "Instalación completada"));
        });
    }

    public static void CreateShortcut(string lnkPath, string target, string workingDir)
    {
        // Shortcuts are optional. Without the COM class the method returns quietly and
        // installation goes on.
        Type? shellType = null;
        // Mono has no COM lookup and throws where Windows answers null for a missing ProgID.
        try { shellType = Type.GetTypeFromProgID("WScript.Shell"); }
        catch (NotImplementedException) { }
        if (shellType == null) return; // Shell no disponible: se omite.
        dynamic shell = Activator.CreateInstance(shellType)!;
        try
        {
            dynamic sc = shell.CreateShortcut(lnkPath);
            sc.TargetPath = target;
            sc.WorkingDirectory = workingDir;
            sc.IconLocation = target + ",0";
            sc.Description = AppName;
            sc.Save();
        }
        finally
        {
            // Runs even if Save throws, so the shell COM object is always released.
            Marshal.FinalReleaseComObject(shell);
        }
    }

    private static void RegisterUninstall(string dir, string exePath)
    {
        try
        {
            // Writing under HKLM needs administrator rights. Without them the catch below skips
            // registration and leaves the installed files in place.
            using var key = Registry.LocalMachine.CreateSubKey(UninstallKey);
            // Size in whole KB, truncated: 1,500,000 bytes gives 1464.
            long sizeKb = File.Exists(exePath) ? new FileInfo(exePath).Length / 1024 : 0;
            key.SetValue("DisplayName", AppName);
            key.SetValue("DisplayVersion", Version);
            key.SetValue("Publisher", Publisher);
            key.SetValue("DisplayIcon", exePath);
            key.SetValue("InstallLocation", dir);
            // Quoted so that a folder path with spaces stays one command.
            key.SetValue("UninstallString", "\"" + Path.Combine(dir, "desinstalar.cmd") + "\"");
            key.SetValue("EstimatedSize", (int)sizeKb, RegistryValueKind.DWord);
            key.SetValue("NoModify", 1, RegistryValueKind.DWord);
            key.SetValue("NoRepair", 1, RegistryValueKind.DWord);
        }
        catch (UnauthorizedAccessException) { /* sin cuenta admin: sigue operativo */ }
    }

    private static void WriteUninstaller(string dir, string startLnk, string desktopLnk)
    {
        // The script removes the registry key, then both shortcuts, then the install folder. The
        // folder holds the script itself, and the parenthesised goto makes cmd stop reading the
        // file before rmdir deletes it.
        string cmd =
            "@echo off\n" +
            // The script is UTF-8, so cmd is switched to that code page before any path is read.
            "chcp 65001 >nul\n" +
            $"reg delete \"HKLM\\{UninstallKey}\" /f >nul 2>&1\n" +
            $"del /f /q \"{startLnk}\" >nul 2>&1\n" +
            $"del /f /q \"{desktopLnk}\" >nul 2>&1\n" +
            "(goto) 2>nul & rmdir /s /q \"" + dir + "\"";
        // No BOM, since cmd would read the BOM bytes as part of the first command.
        File.WriteAllText(Path.Combine(dir, "desinstalar.cmd"), cmd,
            new System.Text.UTF8Encoding(false));
    }

    /// <summary>Espacio libre (bytes) en la unidad donde está <paramref name="dir"/>.</summary>
    public static (long free, string root) DiskInfo(string dir)
    {
        try
        {
            // A UNC path yields a root that DriveInfo rejects with ArgumentException. The catch
            // then reports zero free bytes on C:\.
            string root = Path.GetPathRoot(Path.GetFullPath(dir)) ?? "C:\\";
            var drive = new DriveInfo(root);
            return (drive.AvailableFreeSpace, root);
        }
        catch (Exception ex) when (ex is ArgumentException or IOException)
        {
            return (0, @"C:\");
        }
    }

    public static string Format(long bytes)
    {
        const double mb = 1024.0 * 1024, gb = mb * 1024;
        // Checks the largest unit first: 1,610,612,736 gives "1.5 GB", 5,242,880 gives "5 MB" and
        // 2048 gives "2 KB". Zero and negative values fall through to KB.
        return bytes >= gb ? $"{bytes / gb:0.0} GB"
             : bytes >= mb ? $"{bytes / mb:0} MB"
             : $"{bytes / 1024.0:0} KB";
    }
}
