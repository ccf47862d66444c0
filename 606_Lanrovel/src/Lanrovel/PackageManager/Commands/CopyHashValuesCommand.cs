// In no part; written from the package import dialog, its caller.
namespace Lanrovel.PackageManager.Commands
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Copies the hash values of the files of the selected packages to the clipboard, one line
    /// "file name, tab, hash" a package, so that they can be compared with a published list.
    /// </summary>
    internal class CopyHashValuesCommand : IPackagesCommand
    {
        private readonly IPrepareImportResult prepareImportResult;

        private readonly ReadOnlyCollection<LPK> selectedPackages;

        public CopyHashValuesCommand(IPrepareImportResult prepareImportResult, ReadOnlyCollection<LPK> selectedPackages)
        {
            this.prepareImportResult = prepareImportResult;
            this.selectedPackages = selectedPackages;
        }

        public string Name => "Copy hash values";

        public bool CanBeCanceled => true;

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            var result = new ExecuteResult();
            // Keeps only the installable files whose package is among the selected ones, in the
            // order of InstallablePackages. A selected package that is not installable is left out
            // without an error.
            var files = this.prepareImportResult.InstallablePackages.Where(f => this.selectedPackages.Contains(f.Package)).ToList();
            var text = new StringBuilder();
            await Task.Run(
                () =>
                {
                    // Cancellation is checked only before each file, so a file that is already
                    // being hashed is finished first.
                    for (int i = 0; i < files.Count && !cancellationToken.IsCancellationRequested; i++)
                    {
                        // Integer division: with 3 files the reported values are 0, 33 and 66, and
                        // 100 follows after the loop. With no files the body never runs, so the
                        // division is never reached.
                        progress?.Report(new ProgressValue(i * 100 / files.Count, files[i].PackageFileName));
                        var hash = files[i].GetPackageFileHashValue();
                        // A file without a hash marks the whole result as failed and is reported
                        // by name, but the other files are still copied.
                        if (hash == null)
                        {
                            result.HasError = true;
                            progress?.Report(new ProgressMessage(files[i].PackageFileName));
                            continue;
                        }

                        text.AppendFormat(CultureInfo.InvariantCulture, "{0}\t{1}", files[i].PackageFileName, hash.ToByteArrayString()).AppendLine();
                    }
                },
                cancellationToken);

            result.IsCancelled = cancellationToken.IsCancellationRequested;
            // The clipboard is left unchanged when the run was cancelled or no file gave a hash; a
            // cancelled run copies nothing, not even the lines already built.
            if (!result.IsCancelled && text.Length > 0)
            {
                Clipboard.SetText(text.ToString());
            }

            progress?.Report(new ProgressValue(100));
            return result;
        }
    }
}
