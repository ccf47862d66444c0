/*
 * Imports the selected package objects into the module repository on a thread-pool thread,
 * reporting start, per-package and final messages and a percentage through the optional progress
 * sink. Each package's file name comes from the selection and is passed to InstallPackage. A
 * non-null returned string or an exception is reported and marks the result as failed, but the
 * loop carries on. Cancellation is checked before each package, and after the loop an existing
 * dictionary view file is installed. The package dictionary file is updated in every case,
 * including cancellation and exceptions.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PackageManager.Properties;

namespace Lanrovel.PackageManager.Commands
{
    internal class ImportPackagesCommand : IPackagesCommand
    {
        private readonly IModuleRepository moduleRepository;
        private readonly ImportSelection importSelection;

        public ImportPackagesCommand(IModuleRepository moduleRepository, ImportSelection importSelection)
        {
            this.moduleRepository = moduleRepository;
            this.importSelection = importSelection;
        }

        #region Implementation of IPackagesCommand

        public string Name
        {
            get { return Resources.ImportingPackages; }
        }

        public bool CanBeCanceled
        {
            get { return true; }
        }

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            ExecuteResult result = new ExecuteResult();

            // The token given to Task.Run stops the work only if it is cancelled before the
            // delegate starts, and then awaiting throws. After that, cancellation is seen only by
            // the check made before each package.
            await Task.Run(() =>
                           {
                               try
                               {
                                   int handledPackages = 0;
                                   int importedPackages = 0;
                                   // packageCount is fixed here. When it is zero the loop body
                                   // never runs, so the percentage divisions below never divide by
                                   // zero.
                                   int packageCount = importSelection.Packages.Count();

                                   progress?.Report(new ProgressMessage(Resources.ImportingPackages, packageCount));

                                   foreach (var package in importSelection.Packages)
                                   {
                                       // Packages already imported stay installed. The break only
                                       // skips the remaining ones, and the code after the loop
                                       // still runs.
                                       if (cancellationToken.IsCancellationRequested)
                                       {
                                           progress?.Report(new ProgressMessage(Resources.ImportCancelled));
                                           result.IsCancelled = true;
                                           break;
                                       }

                                       // This is the percentage before this package: with 4
                                       // packages and 1 handled it is 1 * 100.0 / 4 = 25.
                                       progress?.Report(new ProgressValue(Convert.ToInt32(handledPackages * 100.0 / packageCount), package.PackageManifest.PackageName.Text));

                                       try
                                       {
                                           string fileNameForImport = importSelection.GetPackageFileName(package.PackageManifest);
                                           // A null file name is passed as an empty string. A
                                           // non-null return string is treated as an error text
                                           // rather than as success.
                                           string wrongModuleVersion = moduleRepository.InstallPackage(package, false, fileNameForImport ?? string.Empty);

                                           // handledPackages advances only when InstallPackage
                                           // returns, so a package that throws does not move the
                                           // percentage.
                                           handledPackages++;

                                           progress?.Report(new ProgressValue(Convert.ToInt32(handledPackages * 100.0 / packageCount)));

                                           if (wrongModuleVersion != null)
                                           {
                                               progress?.Report(new ProgressMessage(wrongModuleVersion));
                                               result.HasError = true;
                                           }
                                           else
                                           {
                                               importedPackages++;
                                           }
                                       }
                                       catch (Exception ex)
                                       {
                                           // The whole exception object, not only its message, is
                                           // formatted into the reported text.
                                           progress?.Report(new ProgressMessage(string.Format(CultureInfo.InvariantCulture, Resources.ErrorInstallingPackage, package.PackageManifest.PackageName.Text, ex)));
                                           result.HasError = true;
                                       }
                                   }

                                   if (importSelection.PackageDictionaryViewFile != null &&
                                       importSelection.PackageDictionaryViewFile.Exists)
                                   {
                                       moduleRepository.InstallPackageDictionaryView(importSelection.PackageDictionaryViewFile);
                                   }

                                   progress?.Report(new ProgressMessage(Resources.PackagesImported, importedPackages));
                                   progress?.Report(new ProgressValue(100, string.Empty));
                               }
                               finally
                               {
                                   // This runs even after cancellation or an exception, so the
                                   // dictionary file is updated for whatever was installed before
                                   // the stop.
                                   moduleRepository.UpdatePackageDictionaryFile();
                               }
                           }, cancellationToken);

            return result;
        }

        #endregion
    }
}
