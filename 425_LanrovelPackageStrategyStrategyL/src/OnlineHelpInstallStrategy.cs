#region Using directives

using System;
using System.Globalization;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;

using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.SystemManagement.Utilities;
using Lanrovel.PackageStrategy.StrategyLibrary.Properties;
using System.IO;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
#endregion

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
  /// <summary>
  /// Installs a help package into the engineer help directory.
  /// </summary>
  [CLSCompliant(false)]
  public class OnlineHelpInstallStrategy : DefaultInstallStrategy
  {
    #region fields

    private ITracing tracing;
    private const string LanguagePropertyName = "Language";

    #endregion

    #region IInstallStrategy members

    /// <summary>
    /// Strategy name
    /// </summary>
    public override string Name
    {
      get { return "OnlineHelpInstallStrategy"; }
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

      // Splits on underscores so the first and last segments can be dropped; "A_B_C_D" with
      // version 1.0 becomes "B_C (1.0)".
      string[] parts = packageManifest.PackageName.Text.Split('_');
      string newName = packageManifest.PackageName.Text;

      // exclude the first and the last part of the package name
      // calc online help if the package is different to developer Package
      if (parts.Length > 2 && !newName.StartsWith("Developer package", StringComparison.OrdinalIgnoreCase))
      {

        newName = string.Join("_", parts, 1, parts.Length - 2);

      }

      return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", newName, packageManifest.Version);

    }

    /// <summary>
    /// Install module containing help files
    /// </summary>
    /// <param name="package">LPK package.</param>
    /// <param name="packageModule">Help package module.</param>
    /// <param name="moduleRepositoryRootFolder">The help repository root folder.</param>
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

      // Only manifests whose Content is exactly "Help" are accepted, compared case-sensitively;
      // any other content throws before anything is extracted.
      if (package.PackageManifest.Content != "Help")
      {

        throw new ArgumentException("Package is not a help package.");

      }

      DirectoryInfo helpFolder = GetHelpFolder(package.PackageManifest, moduleRepositoryRootFolder);

      return PackageManager.ExtractModule(package, packageModule, helpFolder);
    
    }

    /// <summary>
    /// Removes the help module file and the help folder if it is empty afterwards.
    /// </summary>
    /// <param name="packageManifest">PackageManifest</param>
    /// <param name="packageModule">PackageModule</param>
    /// <param name="moduleRepositoryRootFolder">DirectoryInfo</param>
    public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
    {

      FileInfo moduleFile = GetModuleFile(packageManifest, packageModule, moduleRepositoryRootFolder);
      if (moduleFile == null)
      {

        return;

      }

      // The folder is taken before the delete so it can be checked for emptiness afterwards.
      DirectoryInfo helpFolder = moduleFile.Directory;

      if (moduleFile.Exists)
      {

        // Clearing attributes first lets a read-only module file be deleted instead of throwing.
        moduleFile.Attributes = FileAttributes.Normal;

        moduleFile.Delete();

      }

      if (helpFolder != null && helpFolder.Exists)
      {

        // Files and subfolders are both counted, so a folder holding other help packages'
        // language subfolders is kept.
        if (helpFolder.GetFileSystemInfos().Length <= 0)
        {

          // A failure to delete the emptied folder is traced and swallowed, so removal of the
          // module itself still counts as done.
          try
          {

            helpFolder.Delete(true);

          }
          catch (Exception exception)
          {

            Tracing.Exception("Can not delete help modules folder", exception);

          }

        }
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

      // The file lives under Content, then the optional Language subfolder, matching where
      // InstallModule extracts it.
      FileInfo moduleFile = GetHelpFolder(packageManifest, moduleRepositoryRootFolder).AddFileName(packageModule.Name);
      EnsureInsideRepository(moduleFile, moduleRepositoryRootFolder);

      return moduleFile;

    }

    /// <summary>
    /// Updates the view nodes after installation
    /// </summary>
    /// <param name="packageManifest">PackageManifest</param>
    /// <param name="viewNodes">View nodes</param>
    public override void UpdateViewNodes(PackageManifest packageManifest, IReadOnlyCollection<ViewNode> viewNodes)
    {

      if (packageManifest == null || viewNodes == null)
      {

        return;

      }

      // only content of type help is interested in view node actions
      if (packageManifest.Content != "Help")
      {

        return;

      }

      // nothing to do if no update needed
      if (viewNodes.Count == 0)
      {

        return;

      }

      try
      {

        // localize single view nodes name depended on culture settings
        foreach (ViewNode viewNode in viewNodes)
        {

          // Only names wrapped in percent signs are resource keys; "%intro%" looks up "INTRO".
          // Other names are left untouched.
          if (viewNode.Name.StartsWith("%", StringComparison.Ordinal) && viewNode.Name.EndsWith("%", StringComparison.Ordinal))
          {

            string key = viewNode.Name.Substring(1, (viewNode.Name.Length - 2)).ToUpper(CultureSettings.InvariantSettings);
            // The current language is set even if the lookup returns null, unlike the per-culture
            // loop below.
            string name = Resources.ResourceManager.GetString(key, CultureSettings.Language);

            viewNode.SetText(CultureSettings.Language, name);

            // and process all package cultures
            foreach (CultureInfo culture in packageManifest.Cultures)
            {

              name = Resources.ResourceManager.GetString(key, culture);

              if (!string.IsNullOrEmpty(name))
              {

                viewNode.SetText(culture, name);

              }
            }
          }
        }
      }
      catch (Exception exception)
      {

        Tracing.Exception("Error while updating view nodes", exception);

      }
    }

    #endregion

    /// <summary>
    /// Gets the help folder.
    /// </summary>
    /// <param name="packageManifest">The package manifest.</param>
    /// <param name="moduleRepositoryRootFolder">The help repository root folder.</param>
    /// <returns>Help folder.</returns>
    private static DirectoryInfo GetHelpFolder(PackageManifest packageManifest, DirectoryInfo moduleRepositoryRootFolder)
    {

      // Layout is root\Content, plus root\Content\Language when the manifest carries a Language
      // property.
      DirectoryInfo helpFolder = moduleRepositoryRootFolder.Combine(packageManifest.Content);
      if (packageManifest.Properties.Contains(OnlineHelpInstallStrategy.LanguagePropertyName))
      {

        helpFolder = helpFolder.Combine(packageManifest.Properties[OnlineHelpInstallStrategy.LanguagePropertyName]);

      }

      // Content and Language come from the manifest, so the resolved folder is checked to stay
      // under the root.
      EnsureInsideRepository(helpFolder, moduleRepositoryRootFolder);

      return helpFolder;
    
    }

    /// <summary>
    /// Throws when the full path of item does not lie under rootFolder; a null item passes.
    /// </summary>
    private static void EnsureInsideRepository(FileSystemInfo item, DirectoryInfo rootFolder)
    {
      if (item == null)
      {
        return;
      }

      // Both paths end in a separator before comparing, so a sibling like "Repo2" does not pass as
      // inside "Repo". Comparison ignores case.
      string rootPath = Path.GetFullPath(rootFolder.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      string itemPath = Path.GetFullPath(item.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      if (!itemPath.StartsWith(rootPath, StringComparison.OrdinalIgnoreCase))
      {
        throw new ArgumentException("Package path is outside of the module repository folder.");
      }
    }

    #region properties

    /// <summary>
    /// Lazy create  tracing object using first use
    /// </summary>
    private ITracing Tracing
    {
      // Created on first use and cached; not synchronized, so concurrent first calls may each
      // create one.
      get
      {
        return this.tracing ?? (this.tracing = SystemManager.GetTracing(this));
      }
    }

    #endregion
  }
}
