/*
 * Runs InstallerCore against the real file system and machine registry. A full install is compared
 * byte for byte with the decompressed "cleaner.exe.gz" resource, and its uninstall script,
 * uninstall registry values and progress sequence are asserted. Other tests cover the desktop
 * shortcut option, a folder that cannot be created, disk space lookup and size formatting.
 */
using System.IO.Compression;
using Microsoft.Win32;

namespace LanmeNo.Tests;

public class InstallerCoreTests : InTempDir
{
    /// <summary>
    /// Keeps only the reported percentages in arrival order, so the install test can check that
    /// they never go down.
    /// </summary>
    private sealed class Reports : IProgress<(int percent, string status)>
    {
        public List<int> Percents { get; } = [];
        public void Report((int percent, string status) value) => Percents.Add(value.percent);
    }

    /// <summary>
    /// The public desktop shortcut path, shared so one test can plant a file there and another can
    /// expect the uninstall script to delete it.
    /// </summary>
    private static readonly string DesktopLnk = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), InstallerCore.AppName + ".lnk");

    [Fact]
    public async Task InstallAsync_ExtractsTheCleanerWritesTheUninstallerAndRegisters()
    {
        // A non-ASCII letter and spaces in the folder name test the quoting in the script, which
        // switches the console to the UTF-8 code page with chcp 65001.
        string dir = Path.Combine(Dir, "Año con espacios");
        Reports reports = new();

        await InstallerCore.InstallAsync(dir, true, reports);

        string exe = Path.Combine(dir, InstallerCore.ExeName);
        using (Stream res = typeof(InstallerForm).Assembly.GetManifestResourceStream("cleaner.exe.gz")!)
        using (GZipStream gz = new(res, CompressionMode.Decompress))
        using (MemoryStream expected = new())
        {
            gz.CopyTo(expected);
            Assert.Equal(expected.ToArray(), File.ReadAllBytes(exe));
        }

        string startLnk = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs", InstallerCore.AppName + ".lnk");
        Assert.Equal(
            "@echo off\nchcp 65001 >nul\n" +
            $"reg delete \"HKLM\\{UninstallKey}\" /f >nul 2>&1\n" +
            $"del /f /q \"{startLnk}\" >nul 2>&1\n" +
            $"del /f /q \"{DesktopLnk}\" >nul 2>&1\n" +
            $"(goto) 2>nul & rmdir /s /q \"{dir}\"",
            File.ReadAllText(Path.Combine(dir, "desinstalar.cmd")));

        using RegistryKey key = Registry.LocalMachine.OpenSubKey(UninstallKey)!;
        Assert.Equal(InstallerCore.AppName, key.GetValue("DisplayName"));
        Assert.Equal(InstallerCore.Version, key.GetValue("DisplayVersion"));
        Assert.Equal(InstallerCore.Publisher, key.GetValue("Publisher"));
        Assert.Equal(exe, key.GetValue("DisplayIcon"));
        Assert.Equal(dir, key.GetValue("InstallLocation"));
        Assert.Equal($"\"{dir}{Path.DirectorySeparatorChar}desinstalar.cmd\"", key.GetValue("UninstallString"));
        // EstimatedSize is kilobytes truncated by integer division, so a 1,500,000-byte exe gives
        // 1464.
        Assert.Equal((int)(new FileInfo(exe).Length / 1024), key.GetValue("EstimatedSize"));

        // Equality with the sorted copy means the percentages are non-decreasing; repeated values
        // pass.
        Assert.Equal(reports.Percents.OrderBy(p => p), reports.Percents);
        Assert.Equal(100, reports.Percents.Last());
    }

    [Fact]
    public async Task InstallAsync_WithoutTheDesktopOption_RemovesAnEarlierDesktopShortcut()
    {
        // Creates a file at the desktop shortcut path before an install without the desktop
        // option, which must delete it.
        File.WriteAllText(DesktopLnk, "");
        await InstallerCore.InstallAsync(Path.Combine(Dir, "app"), false, new Reports());
        Assert.False(File.Exists(DesktopLnk));
    }

    [Fact]
    public async Task InstallAsync_IntoAFolderThatCannotBeMade_SurfacesTheException()
    {
        // A file named archivo blocks creating a folder of that name, so making the install folder
        // fails. ThrowsAnyAsync also accepts subclasses of IOException.
        File.WriteAllText("archivo", "");
        await Assert.ThrowsAnyAsync<IOException>(() =>
            InstallerCore.InstallAsync(Path.Combine(Dir, "archivo", "app"), true, new Reports()));
    }

    [Fact]
    public void DiskInfo_ReportsTheDrivesFreeSpaceAndFallsBackOnAnInvalidPath()
    {
        (long free, string root) = InstallerCore.DiskInfo(Dir);
        // Free space can change between the two reads, so a tolerance of 50,000,000 bytes is
        // allowed.
        Assert.Equal(new DriveInfo(Path.GetPathRoot(Dir)).AvailableFreeSpace, free, 50_000_000.0);
        Assert.Equal(Path.GetPathRoot(Dir), root);
        // An empty path yields zero free space and the C:\ root instead of an exception.
        Assert.Equal((0L, @"C:\"), InstallerCore.DiskInfo(""));
    }

    [Fact]
    public void Format_ShowsKbUnderAMegabyteMbUnderAGigabyteAndGbAbove()
    {
        Assert.Equal("512 KB", InstallerCore.Format(512 * 1024));
        Assert.Equal("5 MB", InstallerCore.Format(5 * 1024 * 1024));
        // 1,610,612,736 is 1.5 × 1024³. The expected text uses the current culture's decimal
        // separator.
        Assert.Equal($"{1.5:0.0} GB", InstallerCore.Format(1_610_612_736));
    }
}
