/*
 * Serializes a PackageManifest to XML in a fixed section order: identification, description,
 * properties, history, installation info, then one element per module. Write(Stream) wraps the
 * content in a PackageManifest root with schema version 1.2 and saves it as indented UTF-8.
 * Write(XmlElement) instead appends the sections to an element of an existing document. Dates and
 * numbers are formatted with the invariant culture, so PackageManifestReader parses them the same
 * way on any machine.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace DrameTro.Manifest
{
  /// <summary>
  /// Writer for package manifests.
  /// </summary>
  public static class PackageManifestWriter
  {
    /// <summary>
    /// Written only as a root attribute. PackageManifestReader does not read it.
    /// </summary>
    private const string SchemaVersion = "1.2";

    /// <summary>
    /// Writes the specified package manifest to the specified stream.
    /// </summary>
    public static void Write(
      PackageManifest packageManifest, Stream stream)
    {
      XmlDocument doc = new XmlDocument();
      XmlElement rootNode = doc.CreateElement("PackageManifest");
      doc.AppendChild(rootNode);
      rootNode.SetAttribute("SchemaVersion", SchemaVersion);
      Write(packageManifest, rootNode);

      XmlWriterSettings settings = new XmlWriterSettings
      {
        Encoding = Encoding.UTF8,
        Indent = true,
        IndentChars = "  ",
        NewLineChars = "\r\n",
      };
      // CloseOutput keeps its default of false, so closing the writer flushes it but leaves the
      // caller's stream open.
      XmlWriter writer = XmlWriter.Create(stream, settings);
      doc.Save(writer);
      writer.Flush();
      writer.Close();
    }

    /// <summary>
    /// Writes the specified package manifest to the specified xml element.
    /// </summary>
    public static void Write(PackageManifest packageManifest, XmlElement parent)
    {
      XmlDocument doc = parent.OwnerDocument;

      WriteIdentification(doc, packageManifest, parent);
      WriteDescription(doc, packageManifest, parent);
      WriteProperties(doc, packageManifest.Properties, parent);
      WriteHistory(doc, packageManifest.PackageHistory, parent);
      WriteInstallationInfo(doc, packageManifest.InstallationInfo, parent);

      foreach (PackageModule module in packageManifest.Modules)
      {
        WritePackageModule(doc, module, parent);
      }
    }

    private static void WriteIdentification(XmlDocument doc, PackageManifest packageManifest, XmlElement parent)
    {
      XmlElement ident = doc.CreateElement("Identification");
      parent.AppendChild(ident);
      CreateElement(doc, ident, "Id", packageManifest.IdString);
      // A null Version throws at this point.
      CreateElement(doc, ident, "Version", packageManifest.Version.ToString());
    }

    private static void WriteDescription(XmlDocument doc, PackageManifest packageManifest, XmlElement parent)
    {
      XmlElement desc = doc.CreateElement("Description");
      parent.AppendChild(desc);
      packageManifest.PackageName.WriteToXml(doc, desc, "Name");
      CreateElement(doc, desc, "Content", packageManifest.Content);
      // ContentForView is written only when it differs from Content. Because that getter falls
      // back to Content, an unset value is skipped and reads back as Content.
      if (!string.IsNullOrEmpty(packageManifest.ContentForView) &&
        !packageManifest.Content.Equals(packageManifest.ContentForView))
      {
        CreateElement(doc, desc, "ContentForView", packageManifest.ContentForView);
      }
      CreateElement(doc, desc, "InstallStrategyName", packageManifest.InstallStrategyName);

      // write Global behaviour
      XmlElement installBehaviour = doc.CreateElement("Install");
      // The Install element is written with the fixed values Global and Single for every manifest.
      // PackageManifestReader does not read it.
      desc.AppendChild(installBehaviour);
      installBehaviour.SetAttribute("Type", "Global");
      installBehaviour.SetAttribute("Versions", "Single");

      packageManifest.DisplayNodesText.WriteToXml(doc, desc, "DisplayNodes");
      LocalizedText displayNodesMetaInfo = packageManifest.DisplayNodesText;
      // ProductLine and TypeName come from the first two '@'-separated display nodes of the
      // invariant text, with "---" for each missing part. For example, "A@B@C" gives A and B, and
      // "A" gives A and "---".
      string productLine = "---";
      string typeName = "---";

      if (!string.IsNullOrEmpty(displayNodesMetaInfo.Text))
      {
        ReadOnlyCollection<string> displayNodesList =
          PackageManifest.SplitDisplayNodes(displayNodesMetaInfo.Text);
        if (displayNodesList.Count > 0)
          productLine = displayNodesList[0];
        if (displayNodesList.Count > 1)
          typeName = displayNodesList[1];
      }
      CreateElement(doc, desc, "ProductLine", productLine);
      CreateElement(doc, desc, "TypeName", typeName);
      CreateElement(doc, desc, "ReleaseCode", packageManifest.ReleaseCode.ToString(CultureInfo.InvariantCulture));
      packageManifest.ContentText.WriteToXml(doc, desc, "ContentText");
    }

    private static void WriteProperties(XmlDocument doc, PropertyCollection properties, XmlElement parent)
    {
      // Each pair becomes a Property element with Name and Value attributes, appended directly
      // under the parent, which is the layout ReadProperties expects.
      foreach (string key in properties.Keys)
      {
        XmlElement propertyElement = doc.CreateElement("Property");
        propertyElement.SetAttribute("Name", key);
        propertyElement.SetAttribute("Value", properties[key]);
        parent.AppendChild(propertyElement);
      }
    }

    private static void WriteHistory(XmlDocument doc, PackageHistory packageHistory, XmlElement parent)
    {
      if (packageHistory == null)
        return;
      XmlElement history = doc.CreateElement("History");
      parent.AppendChild(history);
      // Both dates use the invariant culture so ReadHistory parses them back.
      history.SetAttribute("CreatedAt", packageHistory.CreatedAt.ToString(CultureInfo.InvariantCulture));
      history.SetAttribute("UpdatedAt", packageHistory.UpdatedAt.ToString(CultureInfo.InvariantCulture));
      foreach (HistoryItem item in packageHistory.HistoryItems)
      {
        XmlElement historyItem = doc.CreateElement("HistoryItem");
        history.AppendChild(historyItem);
        historyItem.SetAttribute("DateTime", item.DateTime.ToString(CultureInfo.InvariantCulture));
        // The item text goes into a CDATA section so that markup characters are kept unescaped.
        // The reader recovers the text through InnerText.
        XmlCDataSection dataSection = doc.CreateCDataSection(item.Text);
        historyItem.AppendChild(dataSection);
      }
    }

    private static void WriteInstallationInfo(XmlDocument doc, PackageInstallationInfo installationInfo, XmlElement parent)
    {
      if (installationInfo == null)
        return;
      XmlElement installInfo = doc.CreateElement("InstallationInfo");
      parent.AppendChild(installInfo);
      CreateElement(doc, installInfo, "Time", installationInfo.InstallationTime.ToString(CultureInfo.InvariantCulture));
      CreateElement(doc, installInfo, "Source", installationInfo.InstallationSource);
      // Size is written as plain digits, which is the only form the reader's NumberStyles.None
      // accepts.
      CreateElement(doc, installInfo, "Size", installationInfo.SizeOfInstalledFiles.ToString(CultureInfo.InvariantCulture));
    }

    private static void WritePackageModule(XmlDocument doc, PackageModule packageModule, XmlElement parent)
    {
      XmlElement result = doc.CreateElement("Module");
      parent.AppendChild(result);
      result.SetAttribute("Item", "File");
      // A null version is replaced with 0.0 on the module object itself, so writing changes the
      // manifest's module. ModuleInfo modules come from the reader with null versions.
      if (packageModule.Version == null)
        packageModule.Version = new Version(0, 0);
      result.SetAttribute("Path", packageModule.Path);
      CreateElement(doc, result, "Version", packageModule.Version.ToString());
      CreateElement(doc, result, "Name", packageModule.Name);
      WriteProperties(doc, packageModule.Properties, result);
    }

    /// <summary>
    /// Appends a child element with the given name and text. InnerText escapes markup, and the
    /// child is added even when the value is empty.
    /// </summary>
    private static void CreateElement(XmlDocument doc, XmlElement parent, string name, string value)
    {
      XmlElement result = doc.CreateElement(name);
      parent.AppendChild(result);
      result.InnerText = value;
    }
  }
}
