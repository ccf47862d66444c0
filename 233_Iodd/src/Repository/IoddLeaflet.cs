/*
 * Converts an installed device description to and from one Iodd element of the repository index.
 * GetLeaflet takes the identity, vendor, file and per-language texts from a read
 * IoLinkDeviceDescription. Write stores them as attributes plus DeviceName and DeviceFamily child
 * elements. Read parses them back and rebuilds the main file's full path from the ids. Names and
 * families are kept as ordered language–text pairs whose first entry is the primary language,
 * which GetText falls back to.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Iodd.Abstractions;

namespace Iodd.Repository {

    /// <summary>
    /// One entry of the repository's index file: identity, release date and vendor of an installed
    /// device description, its device name and family per language, and its main file. The entry keeps
    /// only the main file's name; Read places it below the repository directory as
    /// VendorId\DeviceId\ProfileRevision\DocumentVersion\name, where Install puts it.
    /// </summary>
    public class IoddLeaflet {

        private const string XmlIodd = "Iodd";
        private const string XmlVendorId = "VendorId";
        private const string XmlDeviceId = "DeviceId";
        private const string XmlRevision = "Revision";
        private const string XmlDocumentVersion = "DocumentVersion";
        private const string XmlReleaseDate = "ReleaseDate";
        private const string XmlVendorName = "VendorName";
        private const string XmlMainFile = "MainFile";
        private const string XmlDeviceName = "DeviceName";
        private const string XmlDeviceFamily = "DeviceFamily";
        private const string XmlLanguage = "Language";
        private const string XmlText = "Text";

        // Primary language first: it answers for a language that has no text of its own.
        private readonly List<KeyValuePair<string, string>> deviceNames = new();
        private readonly List<KeyValuePair<string, string>> deviceFamilies = new();

        /// <summary>
        /// Instances come only from GetLeaflet and Read.
        /// </summary>
        private IoddLeaflet() {
        }

        public uint VendorId { get; private set; }

        public uint DeviceId { get; private set; }

        public IoddIdentifier.ProfileRevision Revision { get; private set; }

        public string DocumentVersion { get; private set; }

        public string ReleaseDate { get; private set; }

        public string VendorName { get; private set; }

        /// <summary>
        /// After Read, this is the rebuilt path below the repository directory. After GetLeaflet,
        /// it is the description's own file path, or null when the description has no file.
        /// </summary>
        public string MainFilePath { get; private set; }

        /// <summary>
        /// The device name in the given language, else in the primary language; empty if none is known.
        /// </summary>
        public string GetDeviceName(string languageId) {
            return GetText(deviceNames, languageId);
        }

        /// <summary>
        /// The device family in the given language, else in the primary language; empty if none is known.
        /// </summary>
        public string GetDeviceFamily(string languageId) {
            return GetText(deviceFamilies, languageId);
        }

        /// <summary>
        /// The leaflet of a read description; its main file is the description's file.
        /// </summary>
        public static IoddLeaflet GetLeaflet(IoLinkDeviceDescription ioLinkDeviceDescription) {
            // A description without an Identifier is rejected, since the ids, revision and
            // document version all come from it.
            if(ioLinkDeviceDescription?.Identifier == null) {
                throw new ArgumentNullException(nameof(ioLinkDeviceDescription));
            }

            IoddLeaflet leaflet = new() {
                VendorId = ioLinkDeviceDescription.Identifier.VendorId,
                DeviceId = ioLinkDeviceDescription.Identifier.DeviceId,
                Revision = ioLinkDeviceDescription.Identifier.Revision,
                DocumentVersion = ioLinkDeviceDescription.Identifier.DocumentVersion,
                ReleaseDate = ioLinkDeviceDescription.ReleaseDate,
                VendorName = ioLinkDeviceDescription.Vendor,
                MainFilePath = ioLinkDeviceDescription.FileInfo?.FullName
            };
            // When the description has no primary language, "en" keys the first entry.
            string primaryLanguageId = ioLinkDeviceDescription.PrimaryLanguageId ?? "en";
            AddTexts(leaflet.deviceNames, primaryLanguageId, ioLinkDeviceDescription.DeviceName, ioLinkDeviceDescription.DeviceNameTranslations);
            AddTexts(leaflet.deviceFamilies, primaryLanguageId, ioLinkDeviceDescription.DeviceFamily, ioLinkDeviceDescription.DeviceFamilyTranslations);
            return leaflet;
        }

        /// <summary>
        /// Appends the leaflet as an Iodd element to the index element.
        /// </summary>
        public static void Write(IoddLeaflet leaflet, XmlElement parentElement, XmlDocument xmlDocument) {
            XmlElement ioddElement = xmlDocument.CreateElement(XmlIodd);
            ioddElement.SetAttribute(XmlVendorId, leaflet.VendorId.ToString(CultureInfo.InvariantCulture));
            ioddElement.SetAttribute(XmlDeviceId, leaflet.DeviceId.ToString(CultureInfo.InvariantCulture));
            ioddElement.SetAttribute(XmlRevision, IoddIdentifier.GetProfileRevisionText(leaflet.Revision));
            ioddElement.SetAttribute(XmlDocumentVersion, leaflet.DocumentVersion);
            // A missing release date or vendor name is written as an empty attribute, so Read gets
            // an empty string back rather than null.
            ioddElement.SetAttribute(XmlReleaseDate, leaflet.ReleaseDate ?? string.Empty);
            ioddElement.SetAttribute(XmlVendorName, leaflet.VendorName ?? string.Empty);
            // Only the bare file name is stored; Read rebuilds the directory part from the ids.
            ioddElement.SetAttribute(XmlMainFile, Path.GetFileName(leaflet.MainFilePath));
            WriteTexts(ioddElement, XmlDeviceName, leaflet.deviceNames, xmlDocument);
            WriteTexts(ioddElement, XmlDeviceFamily, leaflet.deviceFamilies, xmlDocument);
            parentElement.AppendChild(ioddElement);
        }

        /// <summary>
        /// Null for an entry without valid ids, document version or main file name.
        /// </summary>
        public static IoddLeaflet Read(XmlElement ioddElement, string repositoryDirectory) {
            // NumberStyles.None accepts digits only, with no sign, whitespace or separators, so
            // "+42" or " 42" makes the whole entry unreadable.
            if(!uint.TryParse(ioddElement.GetAttribute(XmlVendorId), NumberStyles.None, CultureInfo.InvariantCulture, out uint vendorId) ||
                !uint.TryParse(ioddElement.GetAttribute(XmlDeviceId), NumberStyles.None, CultureInfo.InvariantCulture, out uint deviceId)) {
                return null;
            }

            string documentVersion = ioddElement.GetAttribute(XmlDocumentVersion);
            // Path.GetFileName strips any directory from the stored name, so only a bare name is
            // joined to the repository path.
            string mainFile = Path.GetFileName(ioddElement.GetAttribute(XmlMainFile));
            if(string.IsNullOrEmpty(documentVersion) || string.IsNullOrEmpty(mainFile)) {
                return null;
            }

            IoddIdentifier.ProfileRevision revision = IoddIdentifier.ProfileRevision.Unknown;
            // The stored text is compared with the text of each known revision. Anything else
            // stays Unknown, and Unknown's own text then becomes the path segment.
            foreach(IoddIdentifier.ProfileRevision candidate in new[] { IoddIdentifier.ProfileRevision.OneDotZero, IoddIdentifier.ProfileRevision.OneDotOne }) {
                if(IoddIdentifier.GetProfileRevisionText(candidate) == ioddElement.GetAttribute(XmlRevision)) {
                    revision = candidate;
                }
            }

            // Example path: repository directory R, VendorId 310, DeviceId 1025, revision text T
            // and document version 1.2 combine to R, 310, 1025, T, 1.2 and then the main file
            // name.
            IoddLeaflet leaflet = new() {
                VendorId = vendorId,
                DeviceId = deviceId,
                Revision = revision,
                DocumentVersion = documentVersion,
                ReleaseDate = ioddElement.GetAttribute(XmlReleaseDate),
                VendorName = ioddElement.GetAttribute(XmlVendorName),
                MainFilePath = Path.Combine(repositoryDirectory, vendorId.ToString(), deviceId.ToString(), IoddIdentifier.GetProfileRevisionText(revision), documentVersion, mainFile)
            };
            // Child elements are read in document order, so the primary-language entry that Write
            // put first stays first.
            ReadTexts(ioddElement, XmlDeviceName, leaflet.deviceNames);
            ReadTexts(ioddElement, XmlDeviceFamily, leaflet.deviceFamilies);
            return leaflet;
        }

        private static void AddTexts(List<KeyValuePair<string, string>> texts, string primaryLanguageId, string primaryText, IDictionary<string, string> translations) {
            // The primary entry prefers the translation for the primary language and otherwise
            // uses the plain text. The other translations follow in dictionary order. Example:
            // primary "en" with translations {en: A, de: B} gives [(en, A), (de, B)].
            if(translations == null || !translations.TryGetValue(primaryLanguageId, out string text)) {
                text = primaryText;
            }
            texts.Add(new KeyValuePair<string, string>(primaryLanguageId, text));
            if(translations == null) {
                return;
            }

            foreach(KeyValuePair<string, string> translation in translations) {
                if(translation.Key != primaryLanguageId) {
                    texts.Add(translation);
                }
            }
        }

        private static string GetText(List<KeyValuePair<string, string>> texts, string languageId) {
            foreach(KeyValuePair<string, string> text in texts) {
                // Entries with an empty text are passed over, so a blank translation falls back to
                // the first entry.
                if(text.Key == languageId && !string.IsNullOrEmpty(text.Value)) {
                    return text.Value;
                }
            }

            // The first entry is the primary language after GetLeaflet; after Read, it is
            // whichever entry came first in the index.
            return texts.Count > 0 ? texts[0].Value ?? string.Empty : string.Empty;
        }

        private static void WriteTexts(XmlElement ioddElement, string elementName, List<KeyValuePair<string, string>> texts, XmlDocument xmlDocument) {
            foreach(KeyValuePair<string, string> text in texts) {
                XmlElement textElement = xmlDocument.CreateElement(elementName);
                textElement.SetAttribute(XmlLanguage, text.Key);
                // A null text is written as an empty attribute.
                textElement.SetAttribute(XmlText, text.Value ?? string.Empty);
                ioddElement.AppendChild(textElement);
            }
        }

        private static void ReadTexts(XmlElement ioddElement, string elementName, List<KeyValuePair<string, string>> texts) {
            foreach(XmlNode node in ioddElement.ChildNodes) {
                // Only elements with the requested name are taken; the other text list and any
                // other children are skipped.
                if(node is XmlElement textElement && textElement.Name == elementName) {
                    texts.Add(new KeyValuePair<string, string>(textElement.GetAttribute(XmlLanguage), textElement.GetAttribute(XmlText)));
                }
            }
        }
    }
}
