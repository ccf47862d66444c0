using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.SystemManagement.Utilities;
using Unity;

namespace Lanrovel.Implementations.ModuleRepository
{
   /// <summary>
   /// An private implementation of the <see cref="IPrivateModuleRepository" /> service.
   /// </summary>
   [Component]
   public class PrivateModuleRepository
   : IPrivateModuleRepository
   {
      private readonly ITracing tracing;
      private IPackageManager packageManager;
      /// <summary>
      /// Keyed by manifest, so equal manifests share one entry, one extraction folder and one
      /// install counter.
      /// </summary>
      private readonly Dictionary<PackageManifest, PackageInfo> repository = new Dictionary<PackageManifest, PackageInfo>();
      /// <summary>
      /// Guards every read and write of the dictionary; the public methods may be called from
      /// several threads.
      /// </summary>
      private readonly object repositoryLock = new object();


      #region - Constructor -

      /// <summary>
      /// Initializes a new instance of the <see cref="PrivateModuleRepository" /> class.
      /// </summary>
      public PrivateModuleRepository()
      {
         tracing = SystemManager.GetTracing(this);
      }

      #endregion


      #region - Service dependencies -

      /// <summary>
      /// Gets or sets the <see cref="IPackageManager" /> service.
      /// </summary>
      [Dependency]
      public IPackageManager PackageManager
      {
         get
         {
            // Injection is deferred until first use, so a repository built without the container
            // still gets its package manager.
            if (packageManager == null)
            {
               SystemManager.InjectServices(this);
            }
            return packageManager;
         }
         set
         {
            packageManager = value;
         }
      }

      #endregion


      #region - IPrivateModuleRepository members -

      /// <summary>
      /// Gets the <see cref="PackageManifest" />s the repository contains.
      /// </summary>
      /// <exception cref="ObjectDisposedException">This service instance is already disposed.</exception>
      public IEnumerable<PackageManifest> PackageManifests
      {
         get
         {
            IEnumerable<PackageManifest> result;

            lock (repositoryLock)
            {
               // Copied to a list inside the lock so callers can enumerate without holding it
               // while packages are added or removed.
               result = repository.Keys.ToList();
            }

            return result;
         }
      }

      /// <summary>
      /// Gets or sets the directory where the <see cref="PrivateModuleRepository" /> can store its data.
      /// </summary>
      /// <value>The directory where the <see cref="PrivateModuleRepository" /> can store its data.</value>
      public DirectoryInfo RepositoryDirectory { get; private set; }

      /// <summary>
      /// Adds a <see cref="PackageManifest" /> to the target.
      /// </summary>
      /// <param name="packageFile">The <see cref="FileInfo" /> referencing the packageFile.</param>
      /// <returns>The installed package's metadata information as a <see cref="PackageManifest" />.</returns>
      /// <exception cref="ArgumentNullException"><paramref name="packageFile" /> is <see langword="null" />.</exception>
      /// <exception cref="FileNotFoundException">There is no file at the <paramref name="packageFile" /> location.</exception>
      /// <exception cref="ObjectDisposedException">This service instance is already disposed.</exception>
      public PackageManifest AddPackage(FileInfo packageFile)
      {
         tracing.EnterService(packageFile);

         if (packageFile == null)
         {
            throw new ArgumentNullException(nameof(packageFile));
         }

         if (!packageFile.Exists)
         {
            throw new FileNotFoundException(packageFile.Name);
         }

         // The package is opened before the lock is taken, so slow file reads do not block other
         // callers.
         var package = LPK.Open(packageFile, FileAccess.Read);

         lock (repositoryLock)
         {
            // Only the first install of a manifest extracts modules; later installs just raise the
            // counter and reuse the folder.
            if (!repository.ContainsKey(package.PackageManifest))
            {
               // Extraction runs inside the lock so two concurrent adds of the same package cannot
               // both create and fill the folder.
               var directory = ExtractPackage(package);
               repository.Add(package.PackageManifest, new PackageInfo(directory));
            }
            else
            {
               repository[package.PackageManifest].IncrementInstallationCounter();
            }
         }

         package.PackageManifest.IsPrivate = true;

         tracing.LeaveService(package.PackageManifest);
         return package.PackageManifest;
      }

      /// <summary>
      /// Clears the <see cref="PrivateModuleRepository" /> service.
      /// </summary>
      /// <remarks>This removes also the data subdirectory the service maintains in the system.</remarks>
      public void Clear()
      {
         tracing.EnterService();
         lock (repositoryLock)
         {
            // Iterates a copy of the keys because the dictionary is read while looping and cleared
            // afterwards.
            foreach (var manifest in new List<PackageManifest>(repository.Keys))
            {
               var directory = repository[manifest].Directory;
               try
               {
                  directory.Delete(true);
               }
               catch (Exception exc)
               {
                  // A folder that cannot be deleted is traced and skipped, so the remaining
                  // folders and the dictionary are still cleared.
                  tracing.Exception(exc);
               }
            }

            repository.Clear();
         }
         tracing.LeaveService();
      }

      /// <summary>
      /// Determines whether the target contains a data of the given <see cref="PackageManifest" />.
      /// </summary>
      /// <param name="packageManifest">The <see cref="PackageManifest" />.</param>
      /// <returns><see langword="true" /> if the service contains a data of the given <see cref="PackageManifest" />; otherwise <see langword="false" />.</returns>
      public bool Contains(PackageManifest packageManifest)
      {
         // Thread synchronization.
         lock (repositoryLock)
         {
            return repository.ContainsKey(packageManifest);
         }
      }

      /// <summary>
      /// Gets the file represented by every <see cref="PackageModule" /> of the given <see cref="PackageManifest" /> at the target.
      /// </summary>
      /// <param name="packageManifest">The <see cref="PackageManifest" />.</param>
      /// <returns>An <see cref="IEnumerable{FileInfo}" /> the represents every item of the <see cref="PackageManifest.Modules" /> list.</returns>
      /// <exception cref="ArgumentNullException"><paramref name="packageManifest" /> is <see langword="null" />.</exception>
      /// <exception cref="ObjectDisposedException">This service instance is already disposed.</exception>
      /// <exception cref="InvalidOperationException">The given <see cref="PackageManifest" /> is not registered at the target.</exception>
      public IEnumerable<FileInfo> GetPackageModuleFiles(PackageManifest packageManifest)
      {
         tracing.EnterService(packageManifest);
         var result = GetPackageModuleFiles(packageManifest, null);
         tracing.LeaveService(result);
         return result;
      }

      /// <summary>
      /// Gets the file represented by every <see cref="PackageModule" /> of the given <see cref="PackageManifest" /> at the target that satisties the conditions specified by the given predicate.
      /// </summary>
      /// <param name="packageManifest">The <see cref="PackageManifest" />.</param>
      /// <param name="predicate">A delegate containing <see cref="PackageModule" /> conditions.</param>
      /// <returns>An <see cref="IEnumerable{FileInfo}" /> the represents every item of the <see cref="PackageManifest.Modules" /> list that satisties the conditions specified by the given predicate.</returns>
      /// <exception cref="ArgumentNullException"><paramref name="packageManifest" /> is <see langword="null" />.</exception>
      /// <exception cref="ObjectDisposedException">This service instance is already disposed.</exception>
      /// <exception cref="InvalidOperationException">The given <see cref="PackageManifest" /> is not registered at the target.</exception>
      public IEnumerable<FileInfo> GetPackageModuleFiles(PackageManifest packageManifest, Predicate<PackageModule> predicate)
      {
         tracing.EnterService(packageManifest, predicate);

         if (packageManifest == null)
         {
            throw new ArgumentNullException(nameof(packageManifest));
         }

         // Checked first so an unknown manifest gives this exception rather than a
         // KeyNotFoundException from the indexer.
         if (!Contains(packageManifest))
         {
            throw new InvalidOperationException("Package manifest does not exist at private repository.");
         }

         var files = new List<FileInfo>();

         DirectoryInfo packageDirectory;
         lock (repositoryLock)
         {
            // Only the directory lookup is locked; building the file list afterwards works on the
            // manifest's own module list.
            packageDirectory = repository[packageManifest].Directory;
         }

         if (packageDirectory == null)
         {
            throw new InvalidOperationException("Package directory not found at private repository.");
         }

         foreach (var module in packageManifest.Modules)
         {
            // A null predicate selects every module.
            if ((predicate == null) || predicate(module))
            {
               // Paths are only composed from the folder and module name; the files themselves are
               // not checked for existence.
               var file = packageDirectory.AddFileName(module.Name);
               files.Add(file);
            }
         }
         tracing.LeaveService(files);
         return files;
      }

      /// <summary>
      /// Removes the <see cref="PackageManifest" />s and its data subdirectory from the repository.
      /// </summary>
      /// <param name="packageManifest">The <see cref="PackageManifest" />.</param>
      /// <exception cref="ArgumentNullException"><paramref name="packageManifest" /> is <see langword="null" />.</exception>
      /// <exception cref="ObjectDisposedException">This service instance is already disposed.</exception>
      /// <exception cref="InvalidOperationException">The given <see cref="PackageManifest" /> is not registered at the target.</exception>
      public void RemovePackage(PackageManifest packageManifest)
      {
         tracing.EnterService(packageManifest);

         if (packageManifest == null)
         {
            throw new ArgumentNullException(nameof(packageManifest));
         }

         // The check and the later lookup take the lock separately, so another thread could remove
         // the entry in between.
         if (!Contains(packageManifest))
         {
            throw new InvalidOperationException("Package manifest does not exist at private repository.");
         }

         lock (repositoryLock)
         {
            var package = repository[packageManifest];
            // With two or more installs only the counter drops; for example a count of 3 becomes 2
            // and the folder stays.
            if (package.InstallationCounter > 1)
            {
               package.DecrementInstallationCounter();
            }
            else
            {
               var directory = package.Directory;
               try
               {
                  // The last install deletes the folder; a failed delete is traced and the entry
                  // is still removed.
                  directory.Delete(true);
               }
               catch (Exception exc)
               {
                  tracing.Exception(exc);
               }

               repository.Remove(packageManifest);
            }
         }

         tracing.LeaveService();
      }

      #endregion


      #region - Private methods -

      private DirectoryInfo ExtractPackage(LPK package)
      {
         tracing.EnterMethod(package);

         // Falls back to the system temporary directory the first time a package is extracted.
         if (RepositoryDirectory == null)
         {
            RepositoryDirectory = SystemManager.TemporaryDirectory;
         }
         // The folder name is the manifest id and version, so each version of a package gets its
         // own folder.
         var relativeDataDirectoryName = string.Format("{0}_V{1}", package.PackageManifest.IdString, package.PackageManifest.Version);
         var directory = RepositoryDirectory.Combine(relativeDataDirectoryName);
         // Leftover content from an earlier run is wiped so the folder holds only this package's
         // modules.
         if (directory.Exists)
         {
            directory.Delete(true);
         }
         directory.Create();
         // Refreshes the cached DirectoryInfo state so Exists reflects the folder just created.
         directory.Refresh();

         foreach (var module in package.Modules)
         {
            PackageManager.ExtractModule(package, module, directory);
         }

         tracing.LeaveMethod(directory);
         return directory;
      }

      #endregion


      #region internal sub-classes

      /// <summary>
      /// Tracks one extracted package folder and how many times the package has been installed.
      /// </summary>
      private class PackageInfo
      {
         public PackageInfo(DirectoryInfo directory)
         {
            Directory = directory;
            // A new entry always stands for one install.
            InstallationCounter = 1;
         }

         public DirectoryInfo Directory { get; }
         public int InstallationCounter { get; private set; }

         public void IncrementInstallationCounter()
         {
            ++InstallationCounter;
         }

         public void DecrementInstallationCounter()
         {
            // The counter never goes below zero.
            if (InstallationCounter > 0)
            {
               --InstallationCounter;
            }
         }
      }

      #endregion
   }
}
