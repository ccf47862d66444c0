/*
 * Builds help packages from parameter hint XML files whose ParameterHints/FileIdentification
 * element, or else codelist/FileInfo, carries a ProductFamily attribute. Import clears the culture
 * list and calls DoImport, which reads the file and records its Language culture in
 * importedCultures. DoImport adds the file as module when it is new, newer or forced. On success
 * Import fills the manifest, adds a localized display path per recorded culture and bumps the
 * HelpVersion property.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
  /// <summary>
  /// This Class is capable to import ParameterHint files and to build help packages out of it.
  /// </summary>
  public class ParameterHintsImportStrategy : DefaultImportStrategy
  {
    /// <summary>
    /// Obtained in the constructor; used only to log an unparsable Language attribute.
    /// </summary>
    private readonly ITracing tracing;

    private const string FileIdentificationXPath = "ParameterHints/FileIdentification";
    private const string FileInfoXPath = "codelist/FileInfo";
    private const string ProductFamilyAttribute = "ProductFamily";
    private const string VersionAttribute = "Version";
    private const string LanguageAttribute = "Language";

    /// <summary>
    /// Cultures from the Language attribute, without duplicates; Read fills it and Import reads it
    /// for localized display nodes, so Import clears it at the start of each run.
    /// </summary>
    private readonly List<CultureInfo> importedCultures = new List<CultureInfo>();

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ParameterHintsImportStrategy()
    {
      this.tracing = SystemManager.GetTracing(this);
    }

    /// <summary>
    /// Check if it's possible to import a specific file.
    /// </summary>
    /// <param name="import">Import file.</param>
    public override bool IsSupported(FileInfo import)
    {
      // A null argument throws, while a missing file only gives false.
      if (import == null)
      {
        throw new ArgumentNullException(nameof(import));
      }

      if (!import.Exists)
      {
        return false;
      }

      return IsParameterHintFile(import);
    }

    /// <summary>
    /// Name to show for import options.
    /// </summary>
    public override string DisplayName
    {
      get { return Resources.ParameterHintsImportText; }
    }

    /// <summary>
    /// Defines the text that is used in a file selection dialog to select the files that will get imported.
    /// </summary>
    public override string ImportFileSelectText
    {
      get { return Resources.ParameterHintsSelectText; }
    }

    /// <summary>
    /// Import a parameter hints file to a new package
    /// </summary>
    /// <param name="package">A empty lpk package.</param>
    /// <param name="importInfo">The file that needs to be imported.</param>
    /// <param name="forceImport">Defines if import should be forced for trial modus.</param>
    /// <returns>Information about the import process.</returns>
    public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
    {
      if (package == null)
      {
        throw new ArgumentNullException(nameof(package));
      }

      if (importInfo == null)
      {
        throw new ArgumentNullException(nameof(importInfo));
      }

      if (!importInfo.Exists)
      {
        throw new ArgumentException("importInfo does not exists.");
      }

      this.importedCultures.Clear();
      // Stays Skipped when DoImport returns neither error nor result, that is when an existing
      // module is at least as new and import was not forced.
      ImportResult importResult = ImportResult.Skipped;
      string languageFamily = null;
      var importFileResult = DoImport(package, importInfo, forceImport);
      if (importFileResult.ErrorObject != null)
      {
        // An unreadable or unsupported file comes back as Failed with the error text.
        return new ImportResultObject(importInfo, package, ImportResult.Failed, importFileResult.ErrorObject as string);
      }
      else if (importFileResult.ResultObject != null)
      {
        importResult = ImportResult.Ok;
        languageFamily = importFileResult.ResultObject.ProductFamily;
      }

      if (importResult == ImportResult.Ok)
      {
        package.PackageManifest.Content = "Help";
        package.PackageManifest.InstallStrategyName = "ParameterHintsStrategy";

        package.PackageManifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "ParameterHints {0}", languageFamily);
        package.PackageManifest.SetDisplayNodes(new[]
                                                    {
                                                      "Parameter hints",
                                                      languageFamily
                                                    }, CultureInfo.InvariantCulture);

        // A culture whose resources give no "ParameterHints" string gets no localized display
        // path.
        foreach (var culture in this.importedCultures)
        {
          var display = Resources.ResourceManager.GetString("ParameterHints", culture);
          if (!string.IsNullOrEmpty(display))
          {
            package.PackageManifest.SetDisplayNodes(new[] { display, languageFamily }, culture);
          }
        }

        package.PackageManifest.Properties["HelpType"] = "ParameterHints";
        package.PackageManifest.Properties[ProductFamilyAttribute] = languageFamily;
        // HelpVersion counts imports into this package: when absent it becomes "1", and an
        // existing "3" becomes "4".
        var iVersion = 1;
        if (package.PackageManifest.Properties.Contains("HelpVersion") && int.TryParse(package.PackageManifest.Properties["HelpVersion"], NumberStyles.Integer, CultureInfo.InvariantCulture, out iVersion))
        {
          iVersion++;
        }

        package.PackageManifest.Properties["HelpVersion"] = iVersion.ToString(CultureInfo.InvariantCulture);
        // The returned name is the package name without its extension plus ".lpk", e.g.
        // "ParameterHints Drives.lpk".
        var lpkName = Path.GetFileNameWithoutExtension(package.PackageManifest.PackageName.Text) + ".lpk";
        return new ImportResultObject(importInfo, package, importResult, lpkName, null);
      }
      else
      {
        return new ImportResultObject(importInfo, package, importResult);
      }
    }

    /// <summary>
    /// Check if the import needs to contain an allowed import file.
    /// </summary>
    public override bool ContainsImportFile
    {
      get { return false; }
    }

    /// <summary>
    /// Reads the parameter hints file and adds it as module to the package.
    /// </summary>
    private IResult<FileIdentification> DoImport(LPK package, FileInfo importFile, bool forceImport)
    {
      var packageManager = SystemManager.GetService<IPackageManager>();

      FileIdentification fileIdentification = Read(importFile);
      if (fileIdentification == null)
      {
        return new Result<FileIdentification>(null, Resources.ParameterHintsFileNotSupported);
      }

      // A module with the same file name is replaced only when the file version is higher or
      // forceImport is set; equal versions give an empty result, which Import reports as Skipped.
      var existingModule = package.GetModule(importFile.Name);

      if (((existingModule == null) || (fileIdentification.Version > existingModule.Version)) || forceImport)
      {
        packageManager.AddModule(package, importFile, fileIdentification.Version);
        return new Result<FileIdentification>(fileIdentification, null);
      }
      else
      {
        return new Result<FileIdentification>(null, null);
      }
    }

    /// <summary>
    /// Same element and attribute check as Read, without building a result; any load or XPath
    /// exception means unsupported.
    /// </summary>
    private static bool IsParameterHintFile(FileInfo file)
    {
      try
      {
        var document = new XmlDocument();
        document.Load(file.FullName);
        XmlElement fileIdNode = document.SelectSingleNode(FileIdentificationXPath) as XmlElement;
        if (fileIdNode == null)
        {
          fileIdNode = document.SelectSingleNode(FileInfoXPath) as XmlElement;
          if (fileIdNode == null)
          {
            return false;
          }
        }

        if (fileIdNode.Attributes[ProductFamilyAttribute] == null)
        {
          return false;
        }

        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Returns null when the file cannot be loaded, lacks the identification element, or has a
    /// missing or empty ProductFamily.
    /// </summary>
    private FileIdentification Read(FileInfo file)
    {
      var document = new XmlDocument();
      try
      {
        document.Load(file.FullName);
      }
      catch
      {
        return null;
      }

      XmlElement fileIdNode = document.SelectSingleNode(FileIdentificationXPath) as XmlElement;
      if (fileIdNode == null)
      {
        fileIdNode = document.SelectSingleNode(FileInfoXPath) as XmlElement;
        if (fileIdNode == null)
        {
          return null;
        }
      }

      if (fileIdNode.Attributes[ProductFamilyAttribute] == null)
      {
        return null;
      }

      var result = new FileIdentification
      {
        ProductFamily = fileIdNode.GetAttribute(ProductFamilyAttribute)
      };
      if (string.IsNullOrEmpty(result.ProductFamily))
      {
        return null;
      }

      var version = fileIdNode.GetAttribute(VersionAttribute);
      int iVersion;
      // The version must be a whole number: "7" becomes 7.0, while a missing or non-integer value
      // such as "2.5" falls back to 1.0.
      result.Version = int.TryParse(version, out iVersion) ? new Version(iVersion, 0) : new Version(1, 0);

      var languageString = fileIdNode.GetAttribute(LanguageAttribute);
      if (!string.IsNullOrEmpty(languageString))
      {
        try
        {
          // An invalid culture name is traced and ignored, so the file still imports, only without
          // that localized display path.
          var culture = new CultureInfo(languageString);
          if (!this.importedCultures.Contains(culture))
          {
            this.importedCultures.Add(culture);
          }
        }
        catch (Exception e)
        {
          this.tracing.Exception(e);
        }
      }

      return result;
    }

    /// <summary>
    /// Result of Read: the product family used for naming, and the version compared with an
    /// existing module.
    /// </summary>
    private class FileIdentification
    {
      public string ProductFamily { get; set; }

      public Version Version { get; set; }
    }
  }
}
