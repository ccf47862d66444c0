/*
 * Reads an application template XML file and exposes its application, device and file-list entries
 * as typed properties for the build-up strategy. The constructor loads the whole document once. If
 * loading fails, the document is dropped, and every property falls back to null, an empty value or
 * a fixed default. Each property runs its own XPath query against the loaded document, so reading
 * a property never changes state. The application-level text lookups share GetApplicationProperty,
 * which returns null on a miss so each caller can pick its own default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Lanrovel.SystemManagement.Utilities;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal class ApplicationTemplate
    {
        /// <summary>
        /// Kept so that relative file entries in the template can be resolved against this file's
        /// directory.
        /// </summary>
        private readonly FileInfo applicationTemplateFile;
        
        /// <summary>
        /// Set to null by the constructor when loading fails; every member checks for null before
        /// querying it.
        /// </summary>
        private readonly XmlDocument applicationTemplateDocument = new XmlDocument();
        /// <summary>
        /// Loads the file eagerly. Any load failure, such as a missing file or malformed XML, is
        /// swallowed and marks the template as unreadable rather than throwing.
        /// </summary>
        public ApplicationTemplate(FileInfo applicationTemplateFile)
        {
            this.applicationTemplateFile = applicationTemplateFile;

            try
            {
                applicationTemplateDocument.Load(applicationTemplateFile.FullName);
            }
            catch
            {
                applicationTemplateDocument = null;
            }
        }

        /// <summary>
        /// True only when the document loaded and its root element is named exactly
        /// "ApplicationTemplate". The comparison is case-sensitive.
        /// </summary>
        public bool IsApplicationTemplate => applicationTemplateDocument != null &&
                                             applicationTemplateDocument.DocumentElement != null &&
                                             applicationTemplateDocument.DocumentElement.Name ==
                                             "ApplicationTemplate";

        /// <summary>
        /// Unknown means the document did not load or has no ApplicationTemplate/Application/Type
        /// element.
        /// </summary>
        public ApplicationTemplateType Type
        {
            get
            {
                if (applicationTemplateDocument == null) return ApplicationTemplateType.Unknown;

                var type =
                    applicationTemplateDocument.SelectSingleNode(@"ApplicationTemplate/Application/Type");
                if (type == null) return ApplicationTemplateType.Unknown;

                // Any type text other than "Lanrovel" is treated as a user template, including an
                // empty element.
                return type.InnerText == "Lanrovel" ? ApplicationTemplateType.Lanrovel : ApplicationTemplateType.User;
            }
        }

        /// <summary>
        /// Falls back to "Application Template" when the Name element is absent. An empty Name
        /// element yields an empty string, not the fallback.
        /// </summary>
        public string Name => GetApplicationProperty("Name") ?? "Application Template";

        /// <summary>
        /// Each non-empty File entry is passed to AddFileName on the template file's directory.
        /// Only entries whose resulting file exists are returned, so references to missing files
        /// are dropped silently. An unloaded document gives an empty list, never null.
        /// </summary>
        public IEnumerable<FileInfo> Files
        {
            get
            {
                var list = new List<FileInfo>();

                if (applicationTemplateDocument == null) return list;

                var files =
                    applicationTemplateDocument.SelectNodes(@"ApplicationTemplate/Application/Files/File");
                if (files == null || files.Count == 0) return list;

                foreach (XmlNode file in files)
                {
                    if (string.IsNullOrEmpty(file.InnerText)) continue;

                    var fileInfo = applicationTemplateFile.Directory.AddFileName(file.InnerText);
                    if (fileInfo.Exists) list.Add(fileInfo);
                }

                return list;
            }
        }

        /// <summary>
        /// Returns null when the document is unloaded or has no Device element. Otherwise it
        /// returns Family then Type, leaving out empty or missing attributes, so the array can have
        /// zero, one or two items.
        /// </summary>
        public string[] DisplayNodes
        {
            get
            {
                if (applicationTemplateDocument == null) return null;

                var deviceIdNode =
                    applicationTemplateDocument.SelectSingleNode(@"ApplicationTemplate/Device") as XmlElement;
                if (deviceIdNode == null) return null;

                var nodes = new List<string>();
                var family = deviceIdNode.GetAttribute("Family");
                if (!string.IsNullOrEmpty(family)) nodes.Add(family);

                var type = deviceIdNode.GetAttribute("Type");
                if (!string.IsNullOrEmpty(type)) nodes.Add(type);

                return nodes.ToArray();
            }
        }

        /// <summary>
        /// Null when there is no Device element. XmlElement.GetAttribute returns an empty string
        /// when the attribute itself is missing.
        /// </summary>
        public string DeviceProductKey
        {
            get
            {
                if (applicationTemplateDocument == null) return null;

                var deviceIdNode =
                    applicationTemplateDocument.SelectSingleNode(@"ApplicationTemplate/Device") as XmlElement;
                if (deviceIdNode == null) return null;

                return deviceIdNode.GetAttribute("ProductKey");
            }
        }

        /// <summary>
        /// Same null and empty-string rules as DeviceProductKey, applied to the Version attribute.
        /// </summary>
        public string DeviceVersion
        {
            get
            {
                if (applicationTemplateDocument == null) return null;

                var deviceIdNode =
                    applicationTemplateDocument.SelectSingleNode(@"ApplicationTemplate/Device") as XmlElement;
                if (deviceIdNode == null) return null;

                return deviceIdNode.GetAttribute("Version");
            }
        }

        /// <summary>
        /// Defaults to "1.0" only when the Version element is absent.
        /// </summary>
        public string Version => GetApplicationProperty("Version") ?? "1.0";

        public string Manufacturer => GetApplicationProperty("Manufacturer") ?? string.Empty;

        /// <summary>
        /// Matches the Description element whose Language attribute is "en"; returns an empty
        /// string when there is none.
        /// </summary>
        public string DescriptionEn => GetApplicationProperty("Description", "Language", "en") ?? string.Empty;

        public string DescriptionDe => GetApplicationProperty("Description", "Language", "de") ?? string.Empty;

        private string GetApplicationProperty(string name, string attributeName = null, string attributeValue = null)
        {
            if (applicationTemplateDocument != null)
            {
                var xpath = string.IsNullOrEmpty(attributeName)
                    ? string.Format(CultureInfo.InvariantCulture, @"ApplicationTemplate/Application/{0}", name)
                    : string.Format(CultureInfo.InvariantCulture,
                        @"ApplicationTemplate/Application/{0}[@{1}='{2}']", name, attributeName, attributeValue);

                var node = applicationTemplateDocument.SelectSingleNode(xpath);
                if (node != null) return node.InnerText;
            }

            return null;
        }
    }
}
