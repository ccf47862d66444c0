/*
 * Tests that the ZenmeTo service, started through its module with a mocked customization, reads a
 * program's installed versions from the subkeys of a current-user registry key. The constructor
 * writes one subkey pointing at an existing file, one at a missing file and one whose name is no
 * version; Dispose removes the key and the file. Each test registers the customization, adds the
 * module, then starts up and starts services before asking the service.
 */
using System;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.ZenmeTo.Contracts.Services;
using Lanrovel.Implementations.ZenmeTo;
using Microsoft.Win32;
using Moq;
using Xunit;

/// <summary>
/// The program list (ZenmeTo) as the package manager's tray starts it through its module: the
/// installed versions of a program come from its registry key, one subkey per version.
/// </summary>
public class ZenmeToTests : IDisposable
{
    private const string KeyPath = @"SOFTWARE\Lanrovel\EASYStarter";
    private readonly string exe = Path.Combine(Path.GetTempPath(), "ZenmeToTry.exe");

    public ZenmeToTests()
    {
        // An empty file is enough, as only its existence is checked.
        File.WriteAllText(exe, "");
        using (var key = Registry.CurrentUser.CreateSubKey(KeyPath))
        {
            key.CreateSubKey("1.2").SetValue("ExePath", exe);
            key.CreateSubKey("1.3").SetValue("ExePath", Path.Combine(Path.GetTempPath(), "ZenmeToMissing.exe"));
            // Not a version name, so the first test's Single requires this subkey to be skipped.
            key.CreateSubKey("Settings").SetValue("ExePath", exe);
        }
    }

    public void Dispose()
    {
        // With false, no exception is thrown if the key is already gone.
        Registry.CurrentUser.DeleteSubKeyTree(KeyPath, false);
        File.Delete(exe);
    }

    [Fact]
    public void InstalledToolsListTheVersionsWhoseExecutableExists()
    {
        SystemManager.RegisterInstance(Mock.Of<ICustomization>(c => c.CompanyName == "Lanrovel"));
        SystemManager.Initialize().Add(new ZenmeToModule());
        SystemManager.Startup();
        SystemManager.StartServices();

        var easyStarter = SystemManager.GetService<IZenmeTo>().GetInstalledToolsList().Single(p => p.Title == "EASY Starter");

        // Single passes only if "1.3" (its file missing) and "Settings" are both left out.
        var installed = easyStarter.ExecutableInfos.Single();
        Assert.Equal(new Version(1, 2), installed.Version);
        Assert.Equal(exe, installed.ExecutablePath.FullName);
    }

    [Fact]
    public void ToolsWithNoInstalledVersionHaveNoDefaultExecutable()
    {
        SystemManager.RegisterInstance(Mock.Of<ICustomization>(c => c.CompanyName == "Lanrovel"));
        SystemManager.Initialize().Add(new ZenmeToModule());
        SystemManager.Startup();
        SystemManager.StartServices();

        var programs = SystemManager.GetService<IZenmeTo>().Programs;

        // The constructor writes no key for these programs, so the test expects no executable to
        // be chosen for them.
        Assert.Null(programs.Single(p => p.Name == "Lorlatix Engineer").DefaultExecutable);
        Assert.Null(programs.Single(p => p.Name == "Drive Solution Designer").DefaultExecutable);
    }
}
