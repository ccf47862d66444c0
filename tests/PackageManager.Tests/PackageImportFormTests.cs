namespace PackageManager.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.PackageManager;
    using Xunit;

    /// <summary>
    /// The package import dialog (606) reads a folder through the module repository's import
    /// preparation and hands the checked packages on.
    /// </summary>
    public class PackageImportFormTests
    {
        private static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void TheDialogListsThePackagesOfTheFolderAndInstallsTheCheckedOnes()
        {
            WindowThread.Run(() =>
            {
                PackageEnvironment.Start();
                var packageFile = PackageEnvironment.CreatePackageFile("import-dialog", "Documentation", "dialog.txt", "dialog text");
                using (var form = new PackageImportForm(packageFile.Directory, false))
                {
                    // The handle first, as Mono raises Load inside the handle's creation when Show makes it,
                    // before InvokeRequired holds: a quick scan ended on its worker thread instead.
                    var handle = form.Handle;
                    form.Show();
                    var buttonInstall = Find(form, "buttonInstall");
                    var watch = Stopwatch.StartNew();
                    while (!buttonInstall.Enabled && watch.Elapsed < TimeSpan.FromSeconds(60))
                    {
                        Application.DoEvents();
                    }

                    Assert.True(buttonInstall.Enabled);
                    Assert.Contains("1", Find(form, "labelStatistics").Text);

                    // The hash values of the checked packages are copied through the progress form.
                    ((Button)Find(form, "buttonCopyHashValues")).PerformClick();
                    var hash = new HashValue();
                    hash.Compute(packageFile, HashValue.BestHashAlgorithm);
                    Assert.Equal(packageFile.Name + "\t" + hash.ToByteArrayString(), Clipboard.GetText().Trim());

                    ((Button)buttonInstall).PerformClick();

                    var selected = Assert.Single(form.ImportSelection.Packages);
                    Assert.NotNull(selected.PackageManifest.GetModule("dialog.txt"));
                    Assert.Equal(packageFile.Name, form.ImportSelection.GetPackageFileName(selected.PackageManifest));
                }
            });
        }
    }
}
