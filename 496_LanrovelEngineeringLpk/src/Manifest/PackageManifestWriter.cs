/*
 * Serializes a PackageManifest into the XML layout that PackageManifestReader parses, using the
 * same ElementNames. Write(PackageManifest, Stream) builds an in-memory document with a
 * PackageManifest root carrying SchemaVersion, fills it through Write(PackageManifest,
 * XmlElement), and saves it as indented UTF-8 text. The element overload appends sections in a
 * fixed order: Identification, Description, the manifest's Property elements, History,
 * InstallationInfo, then one Module element per module. Some values are derived while writing,
 * such as ProductLine and TypeName from the display nodes, and a module without a version is given
 * one.
 */
using System;
using System.Globalization;
using System.Text;
using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Xml;

    /// <summary>Writer for the package manifest information.</summary>
    public static class PackageManifestWriter
    {
        /// <summary>Holds the current schema version.</summary>
        /// <remarks>Only updated, if a node is added.</remarks>
        private const string SchemaVersion = "1.2";

        /// <summary>Writes the specified package manifest to the specified stream.</summary>
        /// <remarks>The stream is not closed in this method.</remarks>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="stream">The stream.</param>
        public static void Write(PackageManifest packageManifest, Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement(ElementNames.PackageManifestNode);
            doc.AppendChild(element);

            // Define schema version.
            element.SetAttribute(ElementNames.SchemaVersionAttribute, SchemaVersion);

            // The element overload adds only child content, so the PackageManifest root name and
            // SchemaVersion attribute exist only when writing through this stream overload.
            Write(packageManifest, element);

            // Output uses two-space indentation and CRLF line breaks; Encoding.UTF8 makes the
            // writer emit a byte order mark at the start of the stream.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true,
                IndentChars = "  ",                
                NewLineChars = "\r\n"
            };

            // Because these settings leave CloseOutput at its default of false, closing the writer
            // flushes and releases it without closing the caller's stream.
            XmlWriter writer = XmlWriter.Create(stream, settings);
            doc.Save(writer);
            writer.Flush();
            writer.Close();

        }

        /// <summary>Writes the specified package manifest to the specified XML element.</summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent XML element.</param>
        public static void Write(PackageManifest packageManifest, [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Reviewed. Suppression is OK here."), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Reviewed. Suppression is OK here.")] XmlElement parent)
        {
            // All elements are created from the parent's owner document, which AppendChild
            // requires; the order of the calls below fixes the order of the sections in the
            // output, while the reader looks each section up by name.
            XmlDocument doc = parent.OwnerDocument;
      
            WriteIdentification(doc, packageManifest, parent);
            WriteDescription(doc, packageManifest, parent);
            WriteProperties(doc, packageManifest.Properties, parent);
            WriteHistory(doc, packageManifest.PackageHistory, parent);
            WriteInstallationInfo(doc, packageManifest.InstallationInfo, parent);

            // Write all modules
            foreach (PackageModule module in packageManifest.Modules)
            {
                // Modules returns a copy in key order of the manifest's sorted dictionary, so
                // Module elements come out sorted by module name.
                WritePackageModule(doc, module, parent);
            }
        }

        /// <summary>Writes the identification related information to XML.</summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent.</param>
        private static void WriteIdentification(XmlDocument doc, PackageManifest packageManifest, XmlElement parent)
        {
            XmlElement identificationNode = doc.CreateElement(ElementNames.IdentificationNode);
            parent.AppendChild(identificationNode);

            // The manifest's Version must be set, since its ToString is called unconditionally;
            // IdString supplies the id text the reader turns back into a Guid.
            CreateElement(doc, identificationNode, ElementNames.IdNode, packageManifest.IdString);
            CreateElement(doc, identificationNode, ElementNames.VersionNode, packageManifest.Version.ToString());

            // An empty or null company writes no Company element, and the reader then leaves the
            // company untouched.
            if (!string.IsNullOrEmpty(packageManifest.Company))
            {
                CreateElement(doc, identificationNode, ElementNames.CompanyNode, packageManifest.Company);
            }
        }

        /// <summary>Writes the description information to XML.</summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "no more objects implement IDisposable")]
        private static void WriteDescription(XmlDocument doc, PackageManifest packageManifest, XmlElement parent)
        {
            XmlElement descriptionNode = doc.CreateElement(ElementNames.DescriptionNode);
            parent.AppendChild(descriptionNode);
            
            // Localized name, display nodes and content text are written by
            // LocalizedText.WriteToXml under the given element name, matching the ReadFromXml
            // calls on the reader side.
            packageManifest.PackageName.WriteToXml(doc, descriptionNode, ElementNames.NameNode);
            
            CreateElement(doc, descriptionNode, ElementNames.ContentNode, packageManifest.Content);
            
            // ContentForView falls back to Content when unset, so the element is written only for
            // an explicit value that differs from Content; e.g. Content "Drives" with no
            // ContentForView writes nothing, and the reader then reproduces the same fallback.
            if (!string.IsNullOrEmpty(packageManifest.ContentForView) && !packageManifest.Content.Equals(packageManifest.ContentForView))
            {
                CreateElement(doc, descriptionNode, ElementNames.ContentForViewNode, packageManifest.ContentForView);
            }

            CreateElement(doc, descriptionNode, ElementNames.InstallStrategyNameNode, packageManifest.InstallStrategyName);

            // The Install element is always written with the fixed values Type="Global" and
            // Versions="Single"; the reader does not map it back onto the manifest.
            XmlElement installNode = doc.CreateElement(ElementNames.InstallNode);
            descriptionNode.AppendChild(installNode);
            installNode.SetAttribute(ElementNames.InstallTypeAtttribute, ElementNames.InstallTypeValue);
            installNode.SetAttribute(ElementNames.InstallVersionsAttribute, ElementNames.InstallVersionsValue);

            packageManifest.DisplayNodesText.WriteToXml(doc, descriptionNode, ElementNames.DisplayNodesNode);
            LocalizedText text = packageManifest.DisplayNodesText;
            // ProductLine and TypeName are derived from the invariant display-nodes text and
            // default to "---": text "Drives@Servo@Compact" yields ProductLine "Drives" and
            // TypeName "Servo", text "Drives" leaves TypeName "---", and empty text leaves both at
            // "---". The reader does not read these elements back.
            string productLine = "---";
            string typeName = "---";
            if (!string.IsNullOrEmpty(text.Text))
            {
                // Split on non-empty text returns at least one part, so only the second index can
                // be missing.
                ReadOnlyCollection<string> textParts = PackageManifest.SplitDisplayNodes(text.Text);
                if (textParts.Count > 0)
                {
                    productLine = textParts[0];
                }
                if (textParts.Count > 1)
                {
                    typeName = textParts[1];
                }
            }

            CreateElement(doc, descriptionNode, ElementNames.ProductLineNode, productLine);
            CreateElement(doc, descriptionNode, ElementNames.TypeNameNode, typeName);

            // ReleaseCode is written with invariant culture so the reader's invariant parse gets
            // the same integer back.
            CreateElement(doc, descriptionNode, ElementNames.ReleaseCodeNode, packageManifest.ReleaseCode.ToString(CultureInfo.InvariantCulture));
            packageManifest.ContentText.WriteToXml(doc, descriptionNode, ElementNames.ContentTextNode);
        }

        /// <summary>Writes the custom properties to XML.</summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="parent">The parent.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "no more objects implement IDisposable")]
        private static void WriteProperties(XmlDocument doc, PropertyCollection properties, XmlElement parent)
        {
            // Each key becomes one Property element with Name and Value attributes appended
            // directly under parent, which is where ReadProperties looks for both the manifest
            // root and module elements; the order follows the dictionary's enumeration.
            foreach (string key in properties.Keys)
            {
                XmlElement propertyElement = doc.CreateElement(ElementNames.PropertyNode);
                propertyElement.SetAttribute(ElementNames.NameAttribute, key);
                propertyElement.SetAttribute(ElementNames.ValueAttribute, properties[key]);

                parent.AppendChild(propertyElement);
            }
        }

        /// <summary>Writes the history.</summary>
        /// <param name="doc">The document.</param>
        /// <param name="packageHistory">The package history.</param>
        /// <param name="parent">The parent.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "no more objects implement IDisposable")]
        private static void WriteHistory(XmlDocument doc, PackageHistory packageHistory, XmlElement parent)
        {
            // A null history writes nothing, and a manifest read back from such XML keeps its
            // default empty history.
            if (packageHistory == null)
            {
                return;
            }

            XmlElement historyElement = doc.CreateElement(ElementNames.HistoryElementName);
            parent.AppendChild(historyElement);

            // Timestamps are formatted with invariant culture, the format the reader's invariant
            // TryParse expects; the DateTimeKind is not written.
            historyElement.SetAttribute(
                ElementNames.CreatedAtAttributeName,
                packageHistory.CreatedAt.ToString(CultureInfo.InvariantCulture));

            historyElement.SetAttribute(
                ElementNames.UpdatedAtAttributeName,
                packageHistory.UpdatedAt.ToString(CultureInfo.InvariantCulture));

            // Items are written in the order HistoryItems yields them, and the reader adds them
            // back in document order.
            foreach (HistoryItem item in packageHistory.HistoryItems)
            {
                XmlElement historyItemElement = doc.CreateElement(ElementNames.HistoryItemElementName);
                historyElement.AppendChild(historyItemElement);

                historyItemElement.SetAttribute(
                    ElementNames.DateTimeAttributeName,
                    item.DateTime.ToString(CultureInfo.InvariantCulture));

                // Item text goes into a CDATA section rather than escaped text, and the reader
                // recovers it through InnerText.
                XmlCDataSection cDataItem = doc.CreateCDataSection(item.Text);
                historyItemElement.AppendChild(cDataItem);
            }
        }

        /// <summary>Writes information about installation to XML.</summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="installationInfo">Installation information of this package.</param>
        /// <param name="parent">The parent XML element.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "no more objects implement IDisposable")]
        private static void WriteInstallationInfo(XmlDocument doc, PackageInstallationInfo installationInfo, XmlElement parent)
        {
            // No InstallationInfo element is written for a package without installation info, so
            // the reader leaves that property null.
            if (installationInfo == null)
            {
                return;
            }

            XmlElement installationInfoElement = doc.CreateElement(ElementNames.InstallationInfoElementName);
            parent.AppendChild(installationInfoElement);

            // Time and Size use invariant formatting to match the reader, whose size parse accepts
            // plain digits only.
            CreateElement(
                doc,
                installationInfoElement,
                ElementNames.InstallationTimeElementName,
                installationInfo.InstallationTime.ToString(CultureInfo.InvariantCulture));

            CreateElement(doc, installationInfoElement, ElementNames.InstallationSourceElementName, installationInfo.InstallationSource);

            CreateElement(
                doc,
                installationInfoElement,
                ElementNames.InstallationSizeElementName,
                installationInfo.SizeOfInstalledFiles.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>Writes the package module to XML.</summary>
        /// <param name="doc">The XML document.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="parent">The parent.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "no more objects implement IDisposable")]
        private static void WritePackageModule(XmlDocument doc, PackageModule packageModule, XmlElement parent)
        {
            // Each module gets a Module element with a fixed Item="File" attribute, which the
            // reader ignores, plus a Path attribute and Version and Name children, the layout the
            // reader's Module branch expects; legacy ModuleInfo entries read earlier are therefore
            // saved in this form.
            XmlElement modulesElement = doc.CreateElement(ElementNames.ModuleNode);
            parent.AppendChild(modulesElement);

            modulesElement.SetAttribute(ElementNames.ItemAttribute, "File");

            // A missing version is replaced on the module object itself, not only in the output,
            // so writing changes the manifest in memory; e.g. a legacy module gets Version 0.0 and
            // writes "0.0".
            if (packageModule.Version == null)
            {
                packageModule.Version = new Version(0, 0);
            }

            modulesElement.SetAttribute(ElementNames.PathAttribute, packageModule.Path);
            CreateElement(doc, modulesElement, ElementNames.VersionNode, packageModule.Version.ToString());
            CreateElement(doc, modulesElement, ElementNames.NameNode, packageModule.Name);

            // Module properties are written under the Module element so they are read back into
            // that module rather than into the manifest.
            WriteProperties(doc, packageModule.Properties, modulesElement);
        }
      
        /// <summary>Creates the element with innerText.</summary>
        /// <param name="doc">The document.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "no more objects implement IDisposable")]
        private static void CreateElement(XmlDocument doc, XmlElement parent, string name, string value)
        {
            // Setting InnerText stores the value as escaped text, so characters such as < or &
            // come back unchanged through the reader's InnerText.
            XmlElement element = doc.CreateElement(name);
            parent.AppendChild(element);
            element.InnerText = value;
        }
    }
}
