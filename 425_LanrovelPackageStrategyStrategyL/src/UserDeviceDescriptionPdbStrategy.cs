/*
 * Installs user device description modules into a folder named by the package Id below the
 * manifest's Content folder, and decides whether an incoming package duplicates one already
 * installed. Removal deletes the whole Id folder or, when that folder is absent, the single module
 * file in the Content folder; GetModuleFile resolves paths with the same fallback.
 * GetInstallationState builds a PdbOnlineIdentificationAttributes for the incoming LPK and
 * compares it with one built from each installed manifest of the same Content. Identity rests on
 * the ProjectName and PDB_SWID_B manifest properties when both sides have them, and otherwise on
 * the first main document name read from the first module as an LDP file.
 */
#region Using directives

using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.Ldp;

using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.PackageStrategy.StrategyLibrary.Properties;
using Lanrovel.SystemManagement.Utilities;

using System.IO;
#endregion

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
  /// <summary>
  /// Installs a package module into the specified directory.
  /// </summary>
  [CLSCompliant(false)]
  public class UserDeviceDescriptionPdbStrategy : DefaultInstallStrategy
  {
    /// <summary>
    /// Strategy name
    /// </summary>
    public override string Name
    {
      get { return "UserDevicePdbStrategy"; }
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

      return packageManifest.PackageName.Text;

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

      // create device path if not exist.
      DirectoryInfo packageIdDirectory = moduleRepositoryRootFolder.Combine(package.PackageManifest.Content).Combine(package.PackageManifest.Id.ToString());

      if (packageIdDirectory == null)
      {

        return null;
      
      }

      // Checked before Create, so an Id or Content value that resolves outside the root never
      // creates a folder.
      EnsureInsideRepository(packageIdDirectory, moduleRepositoryRootFolder);

      if (!packageIdDirectory.Exists)
      {

        packageIdDirectory.Create();

      }

      // extract the file.
      return PackageManager.ExtractModule(package, packageModule, packageIdDirectory);
    }

    /// <summary>
    /// RemoveModule
    /// </summary>
    /// <param name="packageManifest">PackageManifest</param>
    /// <param name="packageModule">PackageModule</param>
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

      DirectoryInfo packageIdDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content).Combine(packageManifest.Id.ToString());

      // Falls back to the module file in the Content folder when the Id folder is absent.
      if (!packageIdDirectory.Exists)
      {

        packageIdDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content);
        // The fallback file is checked against the root before deletion, and the method returns
        // here whether or not the file existed.
        FileInfo contentModuleFile = new FileInfo(Path.Combine(packageIdDirectory.FullName, packageModule.Name));
        EnsureInsideRepository(contentModuleFile, moduleRepositoryRootFolder);
        if (contentModuleFile.Exists)
        {
          contentModuleFile.Delete();
        }

        return;

      }

      EnsureInsideRepository(packageIdDirectory, moduleRepositoryRootFolder);

      // Delete the content folder
      if (packageIdDirectory.Exists)
      {

        // The recursive delete removes every file in the Id folder, not only the named module, so
        // all modules of the package go at once.
        packageIdDirectory.Delete(true);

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

      DirectoryInfo packageIdDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content).Combine(packageManifest.Id.ToString());

      // Mirrors the fallback in RemoveModule, so the file returned here is the one RemoveModule
      // would delete in the Content case.
      if (!packageIdDirectory.Exists)
      {

        // Go for the content directory.
        packageIdDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content);

      }

      FileInfo moduleFile = new FileInfo(Path.Combine(packageIdDirectory.FullName, packageModule.Name));
      EnsureInsideRepository(moduleFile, moduleRepositoryRootFolder);

      return moduleFile;

    }

    /// <summary>
    /// Gets the InstallationState
    /// </summary>
    /// <param name="package">LPK package</param>
    /// <returns>InstallationState</returns>
    public override InstallationState GetInstallationState(LPK package)
    {

      if (package == null)
      {

        throw new ArgumentNullException("package");

      }

      try
      {

        // The candidate's identity comes from the LPK; installed ones are built from
        // manifests already in the repository.
        PdbOnlineIdentificationAttributes pkgIdentification = (PdbOnlineIdentificationAttributes)GetOnlineIdentificationAttributes(package);
        // Each installed manifest whose Content equals the candidate's, compared as an ordinal,
        // case-sensitive string, is tested. The first identity match reports the package as
        // installed and not installable.
        IModuleRepository moduleRepository = SystemManager.GetService<IModuleRepository>();
        foreach (PackageManifest installedPackageManifest in moduleRepository.InstalledPackagesDictionary.PackageManifests)
        {

          if (package.PackageManifest.Content.Equals(installedPackageManifest.Content))
          {

            PdbOnlineIdentificationAttributes oldPkgIdentification = GetIdentification(installedPackageManifest);

            // The incoming attributes are the receiver. For an LPK lacking either identification
            // property, this extracts its first module to a temporary folder to read the document
            // name.
            if (pkgIdentification.Equals(oldPkgIdentification))
            {

              return new InstallationState
              {

                IsInstallable = false,
                IsInstalled = true,
                Message = string.Format(CultureSettings.Language, Resources.UserDeviceDescriptionAlreadyInstalledText, installedPackageManifest.PackageName.Text),
                InstalledPackage = installedPackageManifest

              };

            }
          }
        }
      }
      catch (Exception exception)
      {

        // A failure anywhere in the comparison is recorded in ErrorMessage, and the method then
        // falls through to reporting the package as installable.
        this.ErrorMessage = exception.Message;

      }

      return new InstallationState
             {

               IsInstallable = true,
               IsInstalled = false

             };
    }

    /// <summary>
    /// GetIdentificationAttribute.
    /// </summary>
    /// <param name="package">LPK package</param>
    /// <returns>IdentificationAttribute</returns>
    public override IOnlineIdentificationAttributes GetOnlineIdentificationAttributes(LPK package)
    {

      if (package == null)
      {

        throw new ArgumentNullException("package");

      }

      // Each property stays null when absent, and a single null makes Equals fall back to
      // comparing document names.
      string projectName = null;
      if (package.PackageManifest.Properties.Contains("ProjectName"))
      {

        projectName = package.PackageManifest.Properties["ProjectName"];

      }

      string swidB = null;
      if (package.PackageManifest.Properties.Contains("PDB_SWID_B"))
      {

        swidB = package.PackageManifest.Properties["PDB_SWID_B"];

      }

      return new PdbOnlineIdentificationAttributes(package, projectName, swidB);

    }

    #region privates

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

    /// <summary>
    /// Reads the same properties as GetOnlineIdentificationAttributes but from an installed
    /// manifest. The resulting object therefore reads its document name from the repository's
    /// module file instead of extracting an LPK.
    /// </summary>
    private static PdbOnlineIdentificationAttributes GetIdentification(PackageManifest packageManifest)
    {

      string projectName = null;
      if (packageManifest.Properties.Contains("ProjectName"))
      {

        projectName = packageManifest.Properties["ProjectName"];

      }

      string swidB = null;
      if (packageManifest.Properties.Contains("PDB_SWID_B"))
      {

        swidB = packageManifest.Properties["PDB_SWID_B"];

      }

      return new PdbOnlineIdentificationAttributes(packageManifest, projectName, swidB);

    }

    #endregion

    #region PdbOnlineIdentificationAttributes class

    /// <summary>
    /// Identity of a user device description package, built from either an LPK or an installed
    /// manifest. Exactly one of Package and PackageManifest is set, and LxdFileName picks its
    /// source by which one is present.
    /// </summary>
    private class PdbOnlineIdentificationAttributes : IOnlineIdentificationAttributes
    {
      #region privates

      private string lxdFileName;

      #endregion

      #region constructor

      public PdbOnlineIdentificationAttributes(LPK package, string projectName, string swidB)
      {
        this.Package = package;
        this.ProjectName = projectName;
        this.SwidB = swidB;
      }

      public PdbOnlineIdentificationAttributes(PackageManifest packageManifest, string projectName,
        string swidB)
      {
        this.PackageManifest = packageManifest;
        this.ProjectName = projectName;
        this.SwidB = swidB;
      }

      #endregion

      #region properties

      private string ProjectName
      {
        get;
      }

      private string SwidB
      {
        get;
      }

      private string LxdFileName
      {
        get
        {
          // Caches only a non-null name. A null result is computed again on every access, which
          // for an LPK means extracting the module again.
          return this.lxdFileName ?? (this.lxdFileName = this.Package != null ? GetLxdFileName(this.Package) : GetLxdFileName(this.PackageManifest));
        }
      }

      private LPK Package
      {
        get;
      }

      private PackageManifest PackageManifest
      {
        get;
      }

      /// <summary>
      /// True only when both properties are non-null; empty strings still count as present.
      /// </summary>
      private bool HasManifestIdentification
      {
        get { return (this.ProjectName != null && this.SwidB != null); }
      }

      #endregion

      #region Private methods
      #region UserDeviceDescriptionPdbStrategy functions

      /// <summary>
      /// Gets lxd file name from package.
      /// </summary>
      /// <param name="package">LPK package</param>
      /// <returns>File name or null on error.</returns>
      private static string GetLxdFileName(LPK package)
      {

        // Declared outside the try so the finally block can delete the Import folder even when
        // extraction or reading fails.
        DirectoryInfo importDirectory = null;

        try
        {
          // extract pdb package module to temporary folder
          DirectoryInfo tempDirectory = SystemManager.GetService<IModuleRepository>().GlobalInstallationFolder.Combine("Temp");

          // create temp directory and Import folder under temp folder.
          if (!tempDirectory.Exists)
          {
            tempDirectory.Create();
          }

          importDirectory = tempDirectory.Combine("Import");
          if (!importDirectory.Exists)
          {
            importDirectory.Create();
          }

          IPackageManager packageManager = SystemManager.GetService<IPackageManager>();

          // Only the first module of the package is read for the document name.
          PackageModule packageModule = package.PackageManifest.Modules[0];
          FileInfo tempPackageModuleFile = packageManager.ExtractModule(package, packageModule, importDirectory);

          return GetDocumentName(tempPackageModuleFile);
        }
        catch
        {
          // Any failure, including one from creating folders or from the LDP reader, yields null,
          // which leaves this side without a document name for Equals.
          return null;
        }
        finally
        {
          // delete import directory
          if (importDirectory != null)
          {
            // Deleted recursively, together with anything else it held, after every attempt that
            // got as far as naming the folder.
            importDirectory.Delete(true);
          }
        }
      }

      private static string GetLxdFileName(PackageManifest packageManifest)
      {

        IModuleRepository moduleRepository = SystemManager.GetService<IModuleRepository>();

        PackageModule packageModule = packageManifest.Modules[0];
        FileInfo moduleFile = moduleRepository.GetModuleFile(packageManifest, packageModule.Name);

        // Only a module file with an .ldp extension, in any letter case, is read; any other
        // extension gives null without opening the file.
        if (!moduleFile.Extension.ToUpperInvariant().Equals(".LDP"))
        {
          return null;
        }

        return GetDocumentName(moduleFile);
      }

      private static string GetDocumentName(FileSystemInfo ldpFile)
      {
        // Open package module file and extract document name.
        LDP ldp = new LDP();
        ldp.Open(ldpFile.FullName, FileAccess.Read);
        var documentNames = ldp.GetMainDocumentNames();
        ldp.Close();

        // The first main document name stands for the whole package, and an LDP with no main
        // document gives null.
        if (documentNames.Count > 0)
        {
          return documentNames[0];
        }

        return null;
      }

      #endregion

      #endregion

      /// <summary>
      /// GetIdentificationText
      /// </summary>
      public string GetAttributeText
      {
        get
        {
          // Null properties concatenate as empty text, so a package with ProjectName P1 and no
          // SWID gives "P1, ".
          return ProjectName + ", " + SwidB;
        }
      }

      #region object members
      public override bool Equals(object obj)
      {
        PdbOnlineIdentificationAttributes pdbIdentificationAttributes = obj as PdbOnlineIdentificationAttributes;
        if (pdbIdentificationAttributes == null)
        {
          return false;
        }

        // Property identity is used only when both objects have it. If either lacks it, both are
        // compared by document name, which may extract or open module files. For example,
        // ProjectName P1 and SWID 42 on both sides match even if their documents differ.
        if (this.HasManifestIdentification && pdbIdentificationAttributes.HasManifestIdentification)
        {

          return (this.ProjectName.Equals(pdbIdentificationAttributes.ProjectName) && this.SwidB.Equals(pdbIdentificationAttributes.SwidB));

        }
        else
        {

          // Two null document names never match, so packages with neither usable properties nor a
          // readable LDP always count as different.
          if (this.LxdFileName != null && pdbIdentificationAttributes.LxdFileName != null && this.LxdFileName.Equals(pdbIdentificationAttributes.LxdFileName))
          {

            return true;

          }
        }

        return false;
      }

      public override int GetHashCode()
      {
        if (this.ProjectName != null && this.SwidB != null)
        {
          // Hashes from both properties when both are set, otherwise from the document name.
          return (this.ProjectName.GetHashCode() + this.SwidB.GetHashCode());
        }

        if (this.LxdFileName != null)
        {
          return this.LxdFileName.GetHashCode();
        }

        // Reached when neither both properties nor a document name are available.
        throw new NotSupportedException("Invalid object state");
      }
      #endregion
    }
    #endregion

  }

}
