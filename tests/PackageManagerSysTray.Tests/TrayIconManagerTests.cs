using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PackageManagerSysTray;
using Moq;
using Xunit;

/// <summary>
/// The tray behind the customization check of its Program: the test registers the customization
/// (its package server a feed folder of the test), starts the environment and the tray icon
/// manager as Program does, and reads the state the icon reports.
/// </summary>
public class TrayIconManagerTests
{
    [Fact]
    public void TheTrayChecksTheFeedAtItsStartAndReportsThatAllPackagesAreInstalled()
    {
        var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PackageManagerSysTrayTry" + Guid.NewGuid().ToString("N")));
        var feed = Directory.CreateDirectory(Path.Combine(root.FullName, "Feed"));
        var customization = new Mock<ICustomization> { DefaultValue = DefaultValue.Mock };
        customization.Setup(c => c.CompanyName).Returns("Tray Test");
        customization.Setup(c => c.GetPackageRepositoryDirectory()).Returns(new DirectoryInfo(Path.Combine(root.FullName, "Repository")));
        customization.Setup(c => c.PackageManager.PackageServerAddress).Returns(new Uri(feed.FullName).AbsoluteUri);
        SystemManager.RegisterInstance<ICustomization>(customization.Object);
        PackageManagerSysTrayStartUp.InitializeEnvironment(new FileInfo(typeof(PackageManagerSysTrayStartUp).Assembly.Location), null);

        // The feed holds an empty package dictionary and its hash, as the package builder writes them.
        SystemManager.GetService<IPackageRepository>().UpdateDictionaryFromFolder(feed);
        var hash = new Lanrovel.Engineering.PackageDictionaries.Dictionary.HashValue();
        hash.Compute(new FileInfo(Path.Combine(feed.FullName, "packages.dictionary")));
        Lanrovel.Engineering.PackageDictionaries.Dictionary.HashValueWriter.Write(hash, new FileInfo(Path.Combine(feed.FullName, "packages.dictionary.chk")));

        // The hash the download manager took last; the check takes the feed's when nothing is installable.
        var takenHash = new FileInfo(Path.Combine(SystemManager.GetService<IDownloadManager>().TempFolder.FullName, "packages.dictionary.installed.chk"));
        takenHash.Delete();

        var trayIcon = new TrayIconManager();
        try
        {
            trayIcon.InitializeTrayIcon(false);
            var notify = (NotifyIcon)typeof(TrayIconManager).GetField("notify", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trayIcon);
            Assert.Equal("All packages of Tray Test are installed", notify.Text);
            Assert.Equal(DownloadState.NoPackagesAvailable, SystemManager.GetService<IDownloadManager>().State);
            Assert.True(File.Exists(takenHash.FullName));
        }
        finally
        {
            trayIcon.Dispose();
            root.Delete(true);
        }
    }
}
