/*
 * Parses the template package configuration XML. The root must be PlcDesignerTemplatesPackage with
 * a non-empty Name. Each Template child with a non-empty Name and a Version that Version.TryParse
 * accepts is stored, and other Template elements are skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
  /// <summary>
  /// Instances come only from Read or subclasses, since the constructor is protected.
  /// </summary>
  internal class PlcDesignerTemplatesConfiguration
  {
    /// <summary>
    /// Template name to version, with case-sensitive keys; Add throws ArgumentException on a
    /// duplicate name.
    /// </summary>
    private readonly Dictionary<string, Version> projectTemplates = new Dictionary<string, Version>();

    protected PlcDesignerTemplatesConfiguration() { }

    public static PlcDesignerTemplatesConfiguration Read(FileInfo configurationFile)
    {
      var doc = new XmlDocument();
      // Load errors propagate to the caller; only structural mismatches return null.
      doc.Load(configurationFile.FullName);

      var plcDesignerTemplatesConfiguration = new PlcDesignerTemplatesConfiguration();

      var element = doc.DocumentElement;
      if (element == null)
      {
        return null;
      }

      if (element.Name != "PlcDesignerTemplatesPackage")
      {
        return null;
      }

      plcDesignerTemplatesConfiguration.PackageName = element.GetAttribute("Name");
      if (string.IsNullOrEmpty(plcDesignerTemplatesConfiguration.PackageName))
      {
        return null;
      }

      var nodes = element.SelectNodes("Template");
      if (nodes != null)
      {
        foreach (var node in nodes)
        {
          var nodeElement = node as XmlElement;
          if (nodeElement != null)
          {
            var templateName = nodeElement.GetAttribute("Name");
            Version templateVersion;
            if (!Version.TryParse(nodeElement.GetAttribute("Version"), out templateVersion))
            {
              templateVersion = null;
            }

            if (!string.IsNullOrEmpty(templateName) && (templateVersion != null))
            {
              plcDesignerTemplatesConfiguration.projectTemplates.Add(templateName, templateVersion);
            }
          }
        }
      }

      return plcDesignerTemplatesConfiguration;
    }

    public string PackageName { get; private set; }

    public System.Collections.Generic.IEnumerable<string> TemplateNames { get { return this.projectTemplates.Keys; } }

    /// <summary>
    /// Returns null for a name not in the configuration.
    /// </summary>
    public Version GetVersion(string templateName)
    {
      if (this.projectTemplates.ContainsKey(templateName))
      {
        return this.projectTemplates[templateName];
      }

      return null;
    }

    public bool Contains(string templateName)
    {
      return this.projectTemplates.ContainsKey(templateName);
    }
  }
}
