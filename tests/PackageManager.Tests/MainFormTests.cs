namespace PackageManager.Tests
{
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.PackageManager;
    using Xunit;

    /// <summary>
    /// The package manager's main window (606) lists the installed packages and runs the export
    /// and delete commands on the selected one through its progress form.
    /// </summary>
    public class MainFormTests
    {
        [Fact]
        public void TheMainWindowExportsAndDeletesTheSelectedPackage()
        {
            WindowThread.Run(() =>
            {
                PackageEnvironment.Start();
                var repository = SystemManager.GetService<IModuleRepository>();
                var packageFile = PackageEnvironment.CreatePackageFile("main-form", "Documentation", "main.txt", "main text");
                Assert.Null(repository.InstallPackage(packageFile, packageFile.FullName));
                using (var form = new MainForm())
                {
                    form.Show();
                    var item = form.Packages.Items.Cast<ListViewItem>().Single(i => ((PackageManifest)i.Tag).GetModule("main.txt") != null);
                    var manifest = (PackageManifest)item.Tag;
                    item.Selected = true;

                    var exportFolder = new DirectoryInfo(Path.Combine(PackageEnvironment.Root.FullName, "main-form-export"));
                    form.ExportPackages(exportFolder);
                    Assert.Single(exportFolder.GetFiles("*.lpk"));

                    // The list is read again after each command, so the package is selected anew.
                    form.Packages.Items.Cast<ListViewItem>().Single(i => manifest.Equals(i.Tag)).Selected = true;
                    form.DeletePackages();
                    Assert.False(repository.InstalledPackagesDictionary.Contains(manifest));
                    Assert.DoesNotContain(form.Packages.Items.Cast<ListViewItem>(), i => ((PackageManifest)i.Tag).GetModule("main.txt") != null);
                }
            });
        }
    }
}
