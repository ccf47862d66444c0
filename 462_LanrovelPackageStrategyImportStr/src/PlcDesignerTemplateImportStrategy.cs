/*
 * Imports a template configuration XML, read through PlcDesignerTemplatesConfiguration, as a
 * package whose modules are the template files it lists beside it. Import first checks whether the
 * package already matches the configuration by module names and versions; if so, the result is
 * Skipped and the modules stay. Otherwise the manifest is set for application templates, all
 * modules are cleared and each listed template is added with its configured version. Each template
 * must lie inside the configuration folder and exist.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
  /// <summary>
  /// Import strategy for importing PLC Designer templates.
  /// </summary>
  public class PlcDesignerTemplateImportStrategy : DefaultImportStrategy
  {
    /// <summary>
    /// Check if it's possible to import a specific file.
    /// </summary>
    /// <param name="import">Import file.</param>
    public override bool IsSupported(FileInfo import)
    {
      try
      {
        // Supported means Read returns a configuration; XML and argument errors, including a
        // duplicate template name, count as unsupported.
        return (import != null) && (PlcDesignerTemplatesConfiguration.Read(import) != null);
      }
      catch (XmlException)
      {
        return false;
      }
      catch (ArgumentException)
      {
        return false;
      }
    }

    /// <summary>
    /// Name to show for import options.
    /// </summary>
    public override string DisplayName
    {
      get { return Resources.PlcDesignerTemplateImportText; }
    }

    /// <summary>
    /// Defines the text that is used in a file selection dialog to select the files that will get imported.
    /// </summary>
    public override string ImportFileSelectText
    {
      get { return Resources.PlcDesignerTemplateSelectText; }
    }

    /// <summary>
    /// Import a PLC Designer template configuration file to a new package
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

      if ((importInfo == null) || (!importInfo.Exists))
      {
        throw new ArgumentException("PLC Designer template configuration file does not exists.");
      }

      if (importInfo.DirectoryName == null)
      {
        throw new ArgumentException("PLC Designer template configuration file invalid.");
      }

      package.PackageManifest.PackageName.Text = importInfo.Name;

      // The file name set just above stays as package name on Failed and Skipped results returned
      // before the manifest is filled.
      var plcDesignerTemplateConfiguration = PlcDesignerTemplatesConfiguration.Read(importInfo);
      if (plcDesignerTemplateConfiguration == null)
      {
        return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.ErrorPlcDesignerTemplateFormat);
      }

      bool cleanPackageAndUpdateTemplateFiles = false;

      // The package is rebuilt when the module count differs, a module is not configured, the
      // configuration has a newer version, or a template has no module. Example: modules a 1.0 and
      // b 1.0 against a 1.1 and b 1.0 trigger a rebuild; identical names and versions give
      // Skipped.
      if (package.Modules.Count() != plcDesignerTemplateConfiguration.TemplateNames.Count())
      {
        cleanPackageAndUpdateTemplateFiles = true;
      }
      else
      {
        foreach (var module in package.Modules)
        {
          if (!plcDesignerTemplateConfiguration.Contains(module.Name))
          {
            cleanPackageAndUpdateTemplateFiles = true;
          }
          else if (plcDesignerTemplateConfiguration.GetVersion(module.Name) > module.Version)
          {
            cleanPackageAndUpdateTemplateFiles = true;
          }
        }

        foreach (var configurationTemplateName in plcDesignerTemplateConfiguration.TemplateNames)
        {
          if (!package.Modules.Any(packageModule => packageModule.Name == configurationTemplateName))
          {
            cleanPackageAndUpdateTemplateFiles = true;
            break;
          }
        }
      }

      if (!cleanPackageAndUpdateTemplateFiles)
      {
        return new ImportResultObject(importInfo, package, ImportResult.Skipped);
      }

      package.PackageManifest.Content = "ApplicationTemplate";
      package.PackageManifest.InstallStrategyName = "StandardStrategy";
      package.PackageManifest.PackageName.Text = plcDesignerTemplateConfiguration.PackageName;
      package.PackageManifest.Properties["InstallGuid"] = "true";

      package.PackageManifest.SetDisplayNodes(
        new[] { "Tool dependent" },
        CultureInfo.InvariantCulture);

      package.PackageManifest.SetDisplayNodes(
        new[] { "Tool Version abhängige" },
        new CultureInfo("de-DE"));

      package.ClearModules();
      var pm = SystemManager.GetService<IPackageManager>();
      // Names are resolved against the configuration folder; a failure here returns after
      // ClearModules, with the templates added so far left in the package.
      foreach (var configurationTemplateName in plcDesignerTemplateConfiguration.TemplateNames)
      {
        var templateFile = new FileInfo(Path.Combine(importInfo.DirectoryName, configurationTemplateName));
        // A name such as "..\x.t" that resolves outside the folder is rejected as a format error.
        if (!IsInsideDirectory(importInfo.DirectoryName, templateFile.FullName))
        {
          return new ImportResultObject(importInfo, package, ImportResult.Failed, Resources.ErrorPlcDesignerTemplateFormat);
        }

        if (!templateFile.Exists)
        {
          return new ImportResultObject(importInfo, package, ImportResult.Failed, string.Format(CultureInfo.InvariantCulture, Resources.ErrorPlcDesignerTemplateFileNotExists, configurationTemplateName));
        }

        var module = pm.AddModule(package, templateFile, plcDesignerTemplateConfiguration.GetVersion(configurationTemplateName));
        // Each added module is tagged PLCDesignerTemplate = "1".
        module.Properties["PLCDesignerTemplate"] = "1";
      }

      return new ImportResultObject(importInfo, package, ImportResult.Ok);
    }

    /// <summary>
    /// Both paths are made absolute and the base gets exactly one trailing separator, so "C:\cfg"
    /// accepts "C:\cfg\a.t" but not "C:\cfg2\a.t"; case is ignored.
    /// </summary>
    private static bool IsInsideDirectory(string directory, string path)
    {
      var baseDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      return Path.GetFullPath(path).StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase);
    }
  }
}
