/*
 * Turns a package manifest XML document into a PackageManifest object. Read(Stream) loads the XML
 * and passes its root element to Read(XmlElement), which creates an empty manifest and fills it
 * section by section, each private reader looking up children of the element it is given by the
 * names in ElementNames. The Identification and Description sections are required and raise
 * PackageReadException when absent, while properties, history, installation info and modules are
 * optional. Module entries are read from Module elements, falling back to legacy ModuleInfo
 * elements only when no Module element exists. The private Read helper supplies element text,
 * returning an empty string for a missing element.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    /// <summary>Reader for the package manifest information.</summary>
    public static class PackageManifestReader
    {
        /// <summary>Reads the specified stream and provides a package manifest.</summary>
        /// <param name="stream">The stream.</param>
        /// <returns>A package manifest.</returns>
        public static PackageManifest Read(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the document are not
            // fetched during Load; the whole stream is parsed into memory before any manifest
            // field is read, and malformed XML throws XmlException from Load.
            doc.XmlResolver = null;
            doc.Load(stream);
            XmlElement element = doc.DocumentElement;

            // DocumentElement is null only for a document without a root element; the root's own
            // name is not checked, so any root element is treated as the manifest element.
            if (element == null)
            {
                throw new PackageReadException("Manifest file does not contain root node.");
            }

            return Read(element);
        }

        /// <summary>Reads the specified package manifest XML element.</summary>
        /// <param name="manifestElement">The manifest element.</param>
        /// <returns>A package manifest.</returns>
        public static PackageManifest Read(XmlElement manifestElement)
        {
            if (manifestElement == null)
            {
                throw new ArgumentNullException("manifestElement");
            }

            // The manifest starts from the parameterless constructor, so anything a section reader
            // does not set keeps the constructor's and field initializers' defaults, such as an
            // empty property collection and a fresh PackageHistory.
            PackageManifest manifest = new PackageManifest();
            // Identification and Description run first and throw when their element is missing, so
            // a manifest lacking them fails before any optional section is read.
            ReadIdentification(manifest, manifestElement);
            ReadDescription(manifest, manifestElement);
            ReadProperties(manifest.Properties, manifestElement);
            ReadHistory(manifest, manifestElement);
            ReadInstallationInfo(manifest, manifestElement);

            // try to read in new manifest.xml structure Module -> if not available -> read as legacy ModuleInfo
            if (!ReadModules(manifest, manifestElement, ElementNames.ModuleNode))
            {  
                // ReadModules reports whether any element of the requested name exists; only a
                // document with no Module children at all is read again for legacy ModuleInfo
                // elements, so the two formats are not mixed in one result.
                ReadModules(manifest, manifestElement, ElementNames.ModuleInfoNode);
            }

            return manifest;
        }

        /// <summary>Reads the identification information and sets it to the given package manifest.</summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent.</param>
        private static void ReadIdentification(PackageManifest packageManifest, XmlNode parent)
        {
            // SelectSingleNode with a bare name selects the first direct child of that name.
            XmlElement identificationElement = parent.SelectSingleNode(ElementNames.IdentificationNode) as XmlElement;
            if (identificationElement == null)
            {
                throw new PackageReadException("Document does not contain identification node.");
            }

            // Id and Version are required in practice: a missing node yields an empty string, and
            // both the Guid and Version constructors throw on an empty or malformed string, e.g.
            // Version text "1.2.3" parses but "1.x" throws.
            packageManifest.Id = new Guid(Read(identificationElement, ElementNames.IdNode));
            packageManifest.Version = new Version(Read(identificationElement, ElementNames.VersionNode));

            // Company is assigned only when present and non-empty, so an absent Company element
            // leaves whatever company the new identifier already holds.
            var company = Read(identificationElement, ElementNames.CompanyNode);
            if (!string.IsNullOrEmpty(company))
            {
                packageManifest.Company = company;
            }
        }

        /// <summary>Reads the description information and sets it to the given package manifest.</summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent.</param>
        private static void ReadDescription(PackageManifest packageManifest, XmlNode parent)
        {
            XmlElement descriptionElement = parent.SelectSingleNode(ElementNames.DescriptionNode) as XmlElement;
            if (descriptionElement == null)
            {
                throw new PackageReadException("Document does not contain description node.");
            }

            // OwnerDocument is null only for a node that does not belong to a document; this is
            // checked before the localized-text readers below receive the element.
            if (descriptionElement.OwnerDocument == null)
            {
                throw new PackageReadException("Description node is not part of a XML document.");
            }

            // Localized Name, ContentText and DisplayNodes are handed to LocalizedText.ReadFromXml
            // together with the child element name, while plain-text fields go through the Read
            // helper and become empty strings when missing.
            packageManifest.PackageName.ReadFromXml(descriptionElement, ElementNames.NameNode);
            packageManifest.Content = Read(descriptionElement, ElementNames.ContentNode);
            packageManifest.ContentText.ReadFromXml(descriptionElement, ElementNames.ContentTextNode);
           
            // ContentForView is assigned only for a non-empty value, so an absent element keeps
            // the getter's fallback to Content.
            var contentForView = Read(descriptionElement, ElementNames.ContentForViewNode);
            if (!string.IsNullOrEmpty(contentForView))
            {
                packageManifest.ContentForView = contentForView;
            }

            // A missing InstallStrategyName element sets the property to an empty string rather
            // than leaving it null.
            packageManifest.InstallStrategyName = Read(descriptionElement, ElementNames.InstallStrategyNameNode);

            //// not mapped to object: Install element

            packageManifest.DisplayNodesText.ReadFromXml(descriptionElement, ElementNames.DisplayNodesNode);

            // ReleaseCode stays 0 unless the text parses as an int under invariant rules;
            // NumberStyles.Number also accepts surrounding spaces, a sign and thousands
            // separators, so " 1,234 " becomes 1234, while "abc" or a value beyond Int32 range is
            // ignored.
            string str = Read(descriptionElement, ElementNames.ReleaseCodeNode);
            int releaseCode;

            if (!string.IsNullOrEmpty(str) &&
                int.TryParse(str, NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out releaseCode))
            {
                packageManifest.ReleaseCode = releaseCode;
            }
        }

        /// <summary>Reads the custom properties and set them to the properties collection.</summary>
        /// <param name="properties">The properties.</param>
        /// <param name="parent">The parent.</param>
        private static void ReadProperties(PropertyCollection properties, XmlElement parent)
        {
            // Used both for the manifest root and for each module element, so properties are the
            // Property children of the element passed in, not deeper descendants.
            if (parent == null)
            {
                return;
            }

            XmlNodeList propertyNodes = parent.SelectNodes(ElementNames.PropertyNode);
            if (propertyNodes == null)
            {
                return;
            }

            foreach (XmlNode node in propertyNodes)
            {
                XmlElement propertyElement = node as XmlElement;
                if (propertyElement == null)
                {
                    continue;
                }
                
                // GetAttribute returns an empty string for a missing attribute, so a Property
                // without Value is stored with an empty value, while one without Name is skipped.
                string name = propertyElement.GetAttribute(ElementNames.NameAttribute);
                string value = propertyElement.GetAttribute(ElementNames.ValueAttribute);

                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                // Dictionary.Add throws ArgumentException when the same name appears twice under
                // one element, so a duplicate Property name aborts the whole read.
                properties.Add(name, value);
            }
        }

      
        /// <summary>Reads the history.</summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent.</param>
        private static void ReadHistory(PackageManifest packageManifest, XmlElement parent)
        {
            // Without a History element the manifest keeps the PackageHistory created by its field
            // initializer.
            XmlElement historyElement = parent.SelectSingleNode(ElementNames.HistoryElementName) as XmlElement;
            if (historyElement == null)
            {
                return;
            }
            
            // The new history is attached to the manifest first and then filled in place through
            // the local reference.
            PackageHistory history = new PackageHistory();
            packageManifest.PackageHistory = history;

            // Read history information.
            if (historyElement.HasAttribute(ElementNames.CreatedAtAttributeName))
            {
                // CreatedAt and UpdatedAt are parsed with invariant culture, matching the
                // invariant format the writer produces; unparsable text leaves the property at its
                // default.
                DateTime time;
                if (DateTime.TryParse(
                    historyElement.Attributes[ElementNames.CreatedAtAttributeName].Value,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out time))
                {
                    history.CreatedAt = time;
                }
            }

            if (historyElement.HasAttribute(ElementNames.UpdatedAtAttributeName))
            {
                DateTime time;
                if (DateTime.TryParse(
                    historyElement.Attributes[ElementNames.UpdatedAtAttributeName].Value,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out time))
                {
                    history.UpdatedAt = time;
                }
            }

            XmlNodeList historyNodes = historyElement.SelectNodes(ElementNames.HistoryItemElementName);
            if (historyNodes != null)
            {
                foreach (XmlElement element in historyNodes)
                {
                    // Each HistoryItem becomes one entry even when its DateTime attribute is
                    // absent or unparsable, in which case the item is stamped DateTime.MinValue.
                    DateTime time = DateTime.MinValue;
                    if (element.HasAttribute(ElementNames.DateTimeAttributeName))
                    {
                        DateTime dateTime;
                        if (DateTime.TryParse(
                            element.Attributes[ElementNames.DateTimeAttributeName].Value,
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.None,
                            out dateTime))
                        {
                            time = dateTime;
                        }
                    }

                    // InnerText returns the element's text including CDATA sections, which is how
                    // the writer stores item text.
                    history.AddHistoryItem(time, element.InnerText);
                }
            }
        }

        /// <summary>Reads information about installation from parent.</summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent.</param>
        private static void ReadInstallationInfo(PackageManifest packageManifest, XmlElement parent)
        {
            // Without an InstallationInfo element the InstallationInfo property is left untouched,
            // i.e. null for a newly read manifest.
            XmlElement installationInfoElement = parent.SelectSingleNode(ElementNames.InstallationInfoElementName) as XmlElement;
            if (installationInfoElement == null)
            {
                // no installation information
                return;
            }

            DateTime time = DateTime.MinValue;
            // The element indexer returns the first direct child element with the given name, or
            // null.
            XmlElement timeElement = installationInfoElement[ElementNames.InstallationTimeElementName];
            if (timeElement != null)
            {
                // Missing and unparsable times both end as DateTime.MinValue.
                if (!DateTime.TryParse(
                    timeElement.InnerText,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out time))
                {
                    time = DateTime.MinValue;
                }
            }

            string source = string.Empty;
            XmlElement sourceElement = installationInfoElement[ElementNames.InstallationSourceElementName];
            if (sourceElement != null)
            {
                source = sourceElement.InnerText;
            }

            long size = 0;
            XmlElement sizeElement = installationInfoElement[ElementNames.InstallationSizeElementName];
            if (sizeElement != null)
            {
                // NumberStyles.None accepts digits only, with no sign, whitespace or separators,
                // so "2048" parses but " 2048" or "2,048" falls back to 0.
                if (!long.TryParse(
                    sizeElement.InnerText,
                    NumberStyles.None,
                    NumberFormatInfo.InvariantInfo,
                    out size))
                {
                    size = 0;
                }
            }

            // The info is set through the internal setter, replacing any earlier value on the
            // manifest.
            packageManifest.InstallationInfo = new PackageInstallationInfo(time, source, size);
        }

        // <param name="moduleNodeName">Name of the module node, either "Module" or "ModuleInfo" are allowed.</param>
        /// <summary>Reads the modules and sets them to the package manifest.</summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="parent">The parent.</param>
        private static bool ReadModules(PackageManifest packageManifest, XmlNode parent, string moduleNodeName)
        {
            // SelectNodes with a bare name returns direct children only; the boolean result
            // reflects whether such elements exist, not whether any module was created from them.
            XmlNodeList nodes = parent.SelectNodes(moduleNodeName);
            if (nodes != null && nodes.Count > 0)
            {
                foreach (XmlNode node in nodes)
                {
                    XmlElement element = node as XmlElement;
                    if (element == null)
                    {
                        continue;
                    }

                    PackageModule module = null;

                    // The element's own name picks the format, so the same loop serves both the
                    // Module and the legacy ModuleInfo call.
                    if (element.Name == ElementNames.ModuleNode)
                    {
                        // A Module element needs a parseable Version child, since an empty string
                        // makes the Version constructor throw; Path comes from an attribute and is
                        // empty when absent.
                        Version version = new Version(Read(element, ElementNames.VersionNode));

                        string name = Read(element, ElementNames.NameNode);

                        module = new PackageModule(element.GetAttribute(ElementNames.PathAttribute), name, version);
                    }
                    else if (element.Name == ElementNames.ModuleInfoNode)
                    {
                        // Legacy ModuleInfo
                        string itemName = element.GetAttribute(ElementNames.ItemNameAttribute);
                        // Legacy entries carry only ItemName, which serves as both path and name,
                        // and have no version; the writer substitutes 0.0 when saving such a
                        // module.
                        module = new PackageModule(itemName, itemName, null);
                    }

                    if (module != null)
                    {
                        // AddModule stores modules keyed by name, so a later element with the same
                        // Name replaces an earlier one; properties are read into the module after
                        // it is added, which works because the manifest holds the same module
                        // object.
                        packageManifest.AddModule(module);
                        ReadProperties(module.Properties, element);
                    }
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>Read the innerText value from the parent node with the given name.
        /// If no node found, <see cref="string.Empty"/> is returned.</summary>
        /// <param name="parent">The parent.</param>
        /// <param name="name">The name.</param>
        private static string Read(XmlNode parent, string name)
        {
            // The name is evaluated as an XPath expression relative to parent and only the first
            // match is used; InnerText joins all descendant text of that node.
            XmlNode node = parent.SelectSingleNode(name);
            if (node == null)
            {
                return string.Empty;
            }

            return node.InnerText;
        }
    }
}
