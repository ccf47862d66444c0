/*
 * Builds a PackageManifest from manifest XML laid out as PackageManifestWriter writes it.
 * Read(XmlElement) runs the section readers in a fixed order over the root's direct children.
 * Identification and Description are required and throw when they are absent. Properties, history,
 * installation info and modules are optional. Modules come from Module elements, or from
 * ModuleInfo elements only when no Module element exists.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DrameTro.Manifest
{
  /// <summary>
  /// Reads a package manifest xml.
  /// </summary>
  public static class PackageManifestReader
  {
    /// <summary>
    /// Reads the package manifest xml stream.
    /// </summary>
    public static PackageManifest Read(Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException("stream");

      XmlDocument doc = new XmlDocument();
      doc.Load(stream);
      XmlElement parent = doc.DocumentElement;
      if (parent == null)
        throw new PackageReadException("Manifest file does not contain root node.");
      return Read(parent);
    }

    /// <summary>
    /// Reads the package manifest xml.
    /// </summary>
    public static PackageManifest Read(XmlElement manifestElement)
    {
      // The new manifest starts with a random Id and version 1.0, which ReadIdentification
      // overwrites.
      PackageManifest packageManifest = new PackageManifest();
      ReadIdentification(packageManifest, manifestElement);
      ReadDescription(packageManifest, manifestElement);
      ReadProperties(packageManifest.Properties, manifestElement);
      ReadHistory(packageManifest, manifestElement);
      ReadInstallationInfo(packageManifest, manifestElement);
      // ReadModules returns false only when no element of that name exists, so ModuleInfo elements
      // are a fallback. A document that has both kinds yields only its Module elements.
      if (!ReadModules(packageManifest, manifestElement, "Module"))
        ReadModules(packageManifest, manifestElement, "ModuleInfo");
      return packageManifest;
    }

    private static void ReadIdentification(PackageManifest packageManifest, XmlNode parent)
    {
      XmlElement ident = parent.SelectSingleNode("Identification") as XmlElement;
      if (ident == null)
        throw new PackageReadException("Document does not contain identification node.");
      // Id and Version are mandatory. An empty or malformed value makes the Guid or Version
      // constructor throw, rather than PackageReadException.
      packageManifest.Id = new Guid(Read(ident, "Id"));
      packageManifest.Version = new Version(Read(ident, "Version"));
    }

    private static void ReadDescription(PackageManifest packageManifest, XmlNode parent)
    {
      XmlElement desc = parent.SelectSingleNode("Description") as XmlElement;
      if (desc == null)
        throw new PackageReadException("Document does not contain description node.");
      if (desc.OwnerDocument == null)
        throw new PackageReadException("Description node is not part of a XML document.");

      // Name, ContentText and DisplayNodes are read through LocalizedText. The other children are
      // read as plain inner text.
      packageManifest.PackageName.ReadFromXml(desc, "Name");

      packageManifest.Content = Read(desc, "Content");
      packageManifest.ContentText.ReadFromXml(desc, "ContentText");
      // ContentForView is set only when it is present and non-empty, so otherwise the property
      // keeps falling back to Content.
      string contentString = Read(desc, "ContentForView");
      if (!string.IsNullOrEmpty(contentString))
        packageManifest.ContentForView = contentString;
      packageManifest.InstallStrategyName = Read(desc, "InstallStrategyName");
      packageManifest.DisplayNodesText.ReadFromXml(desc, "DisplayNodes");
      string releaseCodeAsString = Read(desc, "ReleaseCode");
      int releaseCode;
      // An absent or non-numeric ReleaseCode leaves the default of 0. NumberStyles.Number accepts
      // signs and thousands separators, so "1,200" gives 1200.
      if (!string.IsNullOrEmpty(releaseCodeAsString) && int.TryParse(releaseCodeAsString, NumberStyles.Number,
                                                                     CultureInfo.InvariantCulture,
                                                                     out releaseCode))
        packageManifest.ReleaseCode = releaseCode;
    }

    private static void ReadProperties(PropertyCollection properties, XmlElement parent)
    {
      if (parent == null)
        return;
      // Only direct Property children are read. Elements without a Name are skipped, and a missing
      // Value becomes an empty string. A repeated Name throws, because Dictionary.Add rejects
      // duplicate keys.
      XmlNodeList propertyNodes = parent.SelectNodes("Property");
      if (propertyNodes == null)
        return;
      foreach (XmlNode node in propertyNodes)
      {
        XmlElement propertyElement = node as XmlElement;
        if (propertyElement != null)
        {
          string name = propertyElement.GetAttribute("Name");
          string value = propertyElement.GetAttribute("Value");
          if (!string.IsNullOrEmpty(name))
            properties.Add(name, value);
        }
      }
    }

    private static void ReadHistory(PackageManifest packageManifest, XmlElement parent)
    {
      XmlElement history = parent.SelectSingleNode("History") as XmlElement;
      if (history == null)
        return;
      // A History element replaces the manifest's existing history. Without one, the history set
      // by the constructor stays.
      PackageHistory packageHistory = new PackageHistory();
      packageManifest.PackageHistory = packageHistory;
      DateTime createdAt;
      // Dates are parsed with the invariant culture, matching how the writer formats them. An
      // absent or unparseable date leaves that property untouched.
      if (history.HasAttribute("CreatedAt") && DateTime.TryParse(history.Attributes["CreatedAt"].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out createdAt))
      {
        packageHistory.CreatedAt = createdAt;
      }
      DateTime updatedAt;
      if (history.HasAttribute("UpdatedAt") && DateTime.TryParse(history.Attributes["UpdatedAt"].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out updatedAt))
      {
        packageHistory.UpdatedAt = updatedAt;
      }
      var historyItems = history.SelectNodes("HistoryItem");
      if (historyItems != null)
      {
        // Each HistoryItem node is cast to XmlElement. An item with a bad or missing date gets
        // DateTime.MinValue. Its text comes from InnerText, which includes CDATA content.
        foreach (XmlElement item in historyItems)
        {
          var dateTime = DateTime.MinValue;
          DateTime itemDateTime;
          if (item.HasAttribute("DateTime") && DateTime.TryParse(item.Attributes["DateTime"].Value, CultureInfo.InvariantCulture, DateTimeStyles.None, out itemDateTime))
          {
            dateTime = itemDateTime;
          }
          packageHistory.AddHistoryItem(dateTime, item.InnerText);
        }
      }
    }

    private static void ReadInstallationInfo(PackageManifest packageManifest, XmlElement parent)
    {
      XmlElement installInfo = parent.SelectSingleNode("InstallationInfo") as XmlElement;
      if (installInfo == null)
        return;
      DateTime installationTime = DateTime.MinValue;
      // The indexer picks the first child element named Time. A missing or unparseable Time yields
      // DateTime.MinValue.
      XmlElement timeNode = installInfo["Time"];
      if (timeNode != null)
      {
        if (!DateTime.TryParse(timeNode.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.None, out installationTime))
          installationTime = DateTime.MinValue;
      }
      string installationSource = string.Empty;
      XmlElement sourceNode = installInfo["Source"];
      if (sourceNode != null)
        installationSource = sourceNode.InnerText;
      long size = 0;
      XmlElement sizeNode = installInfo["Size"];
      if (sizeNode != null)
      {
        // NumberStyles.None accepts digits only, so a value such as "1,024" or "-5" gives a size
        // of 0.
        if (!long.TryParse(sizeNode.InnerText, NumberStyles.None, CultureInfo.InvariantCulture, out size))
          size = 0;
      }
      packageManifest.InstallationInfo = new PackageInstallationInfo(installationTime, installationSource, size);
    }

    private static bool ReadModules(
      PackageManifest packageManifest, XmlNode parent, string moduleNodeName)
    {
      XmlNodeList moduleNodes = parent.SelectNodes(moduleNodeName);
      if (moduleNodes != null && moduleNodes.Count > 0)
      {
        foreach (XmlNode node in moduleNodes)
        {
          XmlElement module = node as XmlElement;
          if (module != null)
          {
            PackageModule packageModule = null;
            // A Module element carries a Path attribute plus Name and Version children. An empty
            // or missing Version child makes new Version throw.
            if (module.Name == "Module")
            {
              Version version = new Version(Read(module, "Version"));
              string name = Read(module, "Name");
              packageModule = new PackageModule(module.GetAttribute("Path"), name, version);
            }
            else if (module.Name == "ModuleInfo")
            {
              // ModuleInfo supplies only ItemName, which is used as both path and name. The
              // version is null, and the writer later replaces it with 0.0.
              var name = module.GetAttribute("ItemName");
              packageModule = new PackageModule(name, name, null);
            }

            if (packageModule != null)
            {
              // AddModule keys modules by name, so a later module with the same name replaces an
              // earlier one.
              packageManifest.AddModule(packageModule);
              ReadProperties(packageModule.Properties, module);
            }
          }
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the inner text of the first child matching the XPath name, or an empty string when
    /// there is none.
    /// </summary>
    private static string Read(XmlNode parent, string name)
    {
      XmlNode node = parent.SelectSingleNode(name);
      if (node == null)
        return string.Empty;
      return node.InnerText;
    }
  }
}
