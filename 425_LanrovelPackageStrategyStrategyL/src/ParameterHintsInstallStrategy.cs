/*
 * Installs, locates and removes parameter hint modules under a folder built from the repository
 * root, the manifest's Content, a fixed ParameterHints segment and, when the manifest's
 * ProductFamily property is not null, a product family segment. InstallModule, GetModuleFile and
 * RemoveModule each rebuild that path on their own, so a change to the layout has to be made in
 * all three. Each computed folder or file goes through EnsureInsideRepository before it is
 * extracted to, returned or deleted, and that check throws ArgumentException for a path that
 * resolves outside the root. GetDisplayName pairs a localized resource label with the manifest's
 * HelpVersion property.
 */
#region Using directives

using System;
using System.Globalization;

using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PackageStrategy.StrategyLibrary.Properties;
using Lanrovel.SystemManagement.Utilities;
using System.IO;

#endregion

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
  /// <summary>
  /// Installs a parameter hint package into the engineer parameter hint directory.
  /// </summary>
  [CLSCompliant(false)]
  public class ParameterHintsInstallStrategy : DefaultInstallStrategy
  {
    /// <summary>
    /// Strategy name
    /// </summary>
    public override string Name
    {
      get { return "ParameterHintsStrategy"; }
    }

    /// <summary>
    /// Returns the display name for a package.
    /// </summary>
    /// <param name="packageManifest">PackageManifest</param>
    /// <returns>The display name</returns>
    public override string GetDisplayName(PackageManifest packageManifest)
    {

      if (packageManifest == null)
      {

        return string.Empty;

      }

      // Placeholder for a HelpVersion that is absent or empty. For example, HelpVersion "2.1"
      // yields the ParameterHints resource text followed by " (2.1)", and a missing property
      // yields " (-)".
      string helpVersion = "-";

      if (packageManifest.Properties.Contains("HelpVersion"))
      {

        helpVersion = packageManifest.Properties["HelpVersion"];

        if (string.IsNullOrEmpty(helpVersion))
        {

          helpVersion = "-";

        }
      }

      return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", Resources.ParameterHints, helpVersion);

    }


    /// <summary>
    /// Install module containing parameter hint files
    /// </summary>
    /// <param name="package">LPK package.</param>
    /// <param name="packageModule">Parameter hint package module.</param>
    /// <param name="moduleRepositoryRootFolder">The parameter hint repository root folder.</param>
    /// <returns>File information of the extracted module file.</returns>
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

      // The layout is root, then Content, then ParameterHints. The product family level is added
      // below it only when the property is not null, so packages without one share the
      // ParameterHints folder itself.
      DirectoryInfo paramHintFolder
        = moduleRepositoryRootFolder
          .Combine(package.PackageManifest.Content)
          .Combine("ParameterHints");

      string productFamily = package.PackageManifest.Properties["ProductFamily"];

      if (productFamily != null)
      {
        paramHintFolder = paramHintFolder.Combine(productFamily);
      }

      if (paramHintFolder == null)
      {
        return null;
      }
      // Checked before extraction, so a Content or ProductFamily value with relative segments such
      // as .. cannot make PackageManager write outside the root.
      EnsureInsideRepository(paramHintFolder, moduleRepositoryRootFolder);
      return PackageManager.ExtractModule(package, packageModule, paramHintFolder);

    }

    /// <summary>
    /// Remove module containing parameter hint files
    /// </summary>
    /// <param name="packageManifest">Parameter hint package manifest.</param>
    /// <param name="packageModule">Parameter hint package module.</param>
    /// <param name="moduleRepositoryRootFolder">DirectoryInfo</param>
    public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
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

      // Kept apart from paramHintFolder so that, after the module is deleted, both the product
      // family folder and its ParameterHints parent can be tested for emptiness.
      DirectoryInfo parameterHintsFolderContent = moduleRepositoryRootFolder.Combine(packageManifest.Content).Combine("ParameterHints");

      DirectoryInfo paramHintFolder = parameterHintsFolderContent;

      string productFamily = packageManifest.Properties["ProductFamily"];
      if (productFamily != null)
      {

        paramHintFolder = parameterHintsFolderContent.Combine(productFamily);

      }

      FileInfo moduleFile = paramHintFolder.AddFileName(packageModule.Name);

      // All three paths are checked before anything is deleted, so a manifest whose values resolve
      // outside the root throws without touching the file system.
      EnsureInsideRepository(parameterHintsFolderContent, moduleRepositoryRootFolder);
      EnsureInsideRepository(paramHintFolder, moduleRepositoryRootFolder);
      EnsureInsideRepository(moduleFile, moduleRepositoryRootFolder);

      if (moduleFile.Exists)
      {
        moduleFile.Delete();
      }

      // Refresh drops the cached state of the DirectoryInfo, so Exists and the listings reflect
      // the deletion just made.
      paramHintFolder.Refresh();

      // The inner folder is removed first, and only when it has neither files nor subfolders. This
      // order lets the ParameterHints folder below become empty and be removed in the same call.
      // When no product family is set, both variables name the same folder, and the second check
      // finds it already gone.
      if (paramHintFolder.Exists && paramHintFolder.GetFiles().Length == 0 && paramHintFolder.GetDirectories().Length == 0)
      {
        paramHintFolder.Delete(true);
      }

      parameterHintsFolderContent.Refresh();

      if (parameterHintsFolderContent.Exists && parameterHintsFolderContent.GetFiles().Length == 0 && parameterHintsFolderContent.GetDirectories().Length == 0)
      {
        parameterHintsFolderContent.Delete(true);
      }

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

      DirectoryInfo parameterHintsFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content).Combine("ParameterHints");

      string productFamily = packageManifest.Properties["ProductFamily"];

      if (productFamily != null)
      {

        parameterHintsFolder = parameterHintsFolder.Combine(productFamily);

      }

      if (parameterHintsFolder == null)
      {

        return null;

      }

      // Only the returned file is checked against the root, not the folder on its own.
      FileInfo moduleFile = parameterHintsFolder.AddFileName(packageModule.Name);
      EnsureInsideRepository(moduleFile, moduleRepositoryRootFolder);

      return moduleFile;

    }

    /// <summary>
    /// Normalizes both paths with Path.GetFullPath, strips trailing separators and appends exactly
    /// one, then requires a case-insensitive prefix match. The added separator stops a sibling from
    /// matching: root C:\Repo gives C:\Repo\, and C:\Repo2\x becomes C:\Repo2\x\, which fails,
    /// while the root itself passes. A null item is accepted without a check.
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
  }
}
