/*
 * Places package modules in a folder named after the manifest's Content under the repository root.
 * When the manifest's InstallGuid property equals "true" in any letter case, they go instead into
 * a subfolder named by the package IdString. GetInstallDirectory computes that folder for all
 * three operations and creates the id subfolder on demand, so even a lookup through GetModuleFile
 * can create it. GetModuleFile falls back to the plain Content folder when the file is absent from
 * the install folder, and RemoveModule deletes whatever file that lookup returns. Paths are
 * checked with EnsureInsideRepository before use.
 */
#region Using directives

using System;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.SystemManagement.Utilities;
using Stream = System.IO.Stream;
using System.IO;
#endregion

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
  /// <summary>
  /// Installs a package module into the specified directory.
  /// </summary>
  [CLSCompliant(false)]
  public class StandardInstallStrategy : DefaultInstallStrategy
  {
    /// <summary>
    /// Strategy name
    /// </summary>
    public override string Name
    {
      get { return "StandardStrategy"; }
    }

    /// <summary>
    /// Extracts the specified package module and copies the content to the package modules folder.
    /// </summary>
    /// <param name="package">LPK package.</param>
    /// <param name="packageModule">Package module.</param>
    /// <param name="moduleRepositoryRootFolder">The package module root folder.</param>
    /// <returns>The package module file content.</returns>
    public override FileInfo InstallModule(LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
    {

      if (package == null)
      {

        throw new ArgumentNullException("package");

      }

      if (packageModule == null)
      {

        throw new ArgumentNullException("packageModule");

      }

      if (moduleRepositoryRootFolder == null)
      {

        throw new ArgumentNullException("moduleRepositoryRootFolder");

      }

      // get install directory
      DirectoryInfo installDirectory = GetInstallDirectory(package.PackageManifest, moduleRepositoryRootFolder);

      return PackageManager.ExtractModule(package, packageModule, installDirectory);

    }

    /// <summary>
    /// RemoveModule
    /// </summary>
    /// <param name="packageManifest">PackageManifest</param>
    /// <param name="packageModule">PackageModule</param>
    /// <param name="moduleRepositoryRootFolder">DirectoryInfo</param>
    public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
    {

      // Goes through GetModuleFile, so its argument checks and its Content-folder fallback apply
      // here too. A missing module file is not an error.
      FileInfo moduleFile = GetModuleFile(packageManifest, packageModule, moduleRepositoryRootFolder);

      if (moduleFile == null)
      {
        return;
      }

      if (moduleFile.Exists)
      {

        moduleFile.Delete();

      }

      // for GUID-Packages: If this package was the last one then delete it.
      RemoveEmptyDirectory(GetInstallDirectory(packageManifest, moduleRepositoryRootFolder));
    }

    /// <summary>
    /// GetModuleFile
    /// </summary>
    /// <param name="packageManifest">PackageManifest</param>
    /// <param name="packageModule">PackageModule</param>
    /// <param name="moduleRepositoryRootFolder">DirectoryInfo</param>
    /// <returns></returns>
    public override FileInfo GetModuleFile(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
    {

      if (packageManifest == null)
      {

        throw new ArgumentNullException("packageManifest");

      }

      if (packageModule == null)
      {

        throw new ArgumentNullException("packageModule");

      }

      if (moduleRepositoryRootFolder == null)
      {

        throw new ArgumentNullException("moduleRepositoryRootFolder");

      }

      DirectoryInfo installDirectory = GetInstallDirectory(packageManifest, moduleRepositoryRootFolder);

      FileInfo moduleFile = installDirectory.AddFileName(packageModule.Name);
      // Fallback for a module not found in the computed folder, for example one sitting directly
      // in the Content folder of a manifest whose InstallGuid is true. The fallback path is
      // returned even if that file does not exist either.
      if (!moduleFile.Exists)
      {
        installDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content);
        moduleFile = installDirectory.AddFileName(packageModule.Name);
      }

      EnsureInsideRepository(moduleFile, moduleRepositoryRootFolder);

      return moduleFile;
    }

    /// <summary>
    /// Prefix check on normalized full paths that each end in one separator, compared ignoring
    /// case. It throws ArgumentException when the item lies outside the root and does nothing for a
    /// null item.
    /// </summary>
    private static void EnsureInsideRepository(FileSystemInfo item, DirectoryInfo rootFolder)
    {
      if (item == null)
      {
        return;
      }

      string rootPath = Path.GetFullPath(rootFolder.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      string itemPath = Path.GetFullPath(item.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      if (!itemPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
      {
        throw new ArgumentException("Package path is outside of the module repository folder.");
      }
    }


    private static DirectoryInfo GetInstallDirectory(PackageManifest packageManifest, DirectoryInfo moduleRepositoryRootFolder)
    {
      DirectoryInfo installDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content);
      EnsureInsideRepository(installDirectory, moduleRepositoryRootFolder);
      // Only a property value of "true", in any letter case, switches to the package specific
      // folder; a missing property or any other value keeps the plain Content folder.
      if (packageManifest.Properties.Contains("InstallGuid") && packageManifest.Properties["InstallGuid"].Equals("true", StringComparison.OrdinalIgnoreCase))
      {
        // installation into package specific folder
        installDirectory = installDirectory.Combine(packageManifest.IdString);
        // The id segment is checked before Create, so a folder outside the root is never created.
        EnsureInsideRepository(installDirectory, moduleRepositoryRootFolder);
        if (!installDirectory.Exists)
        {
          installDirectory.Create();
        }
      }

      return installDirectory;
    }
  }
}
