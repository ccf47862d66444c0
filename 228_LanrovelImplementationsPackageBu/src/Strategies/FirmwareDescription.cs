/*
 * Reads a firmware description XML file into plain properties used to fill an LPK manifest. Read
 * sets every property from direct child elements of the root, so the properties are meaningful
 * only after Read has been called. Missing elements leave Id empty, DocumentVersion and
 * ProductRevision null, and the three text properties as empty strings. Malformed GUID or version
 * text throws out of Read.
 */
using System;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal class FirmwareDescription
    {
        private const string ProductNumberElement = "ProductNumber";
        private const string DocumentVersionAttribute = "DocumentVersion";
        private const string VersionAttribute = "Version";
        private const string ProductFamilyElement = "ProductFamily";
        private const string ProductNameElement = "ProductName";
        private const string LanrovelSoftwareIdentificationElement = "LanrovelSoftwareIdentification";
        private const string ProductInfoTextElement = "ProductInfoText";
        private const string DescriptionInformationElement = "DescriptionInformation";
        
        /// <summary>
        /// Stays Guid.Empty unless a non-blank ProductNumber element is present.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Null when DescriptionInformation or its DocumentVersion attribute is missing.
        /// </summary>
        public Version DocumentVersion { get; set; }

        public string ProductFamily { get; set; }

        public string ProductName { get; set; }

        public string ProductRevision { get; set; }

        public string ProductInfoText { get; set; }

        /// <summary>
        /// Assigned before the existence check, so it names the file even when Read throws.
        /// </summary>
        public FileInfo DescriptionFile { get; private set; }

        public void Read(FileInfo descriptionFile)
        {
            DescriptionFile = descriptionFile;

            if (!descriptionFile.Exists)
               throw new FileNotFoundException(@"Description file does not exists.", descriptionFile.Name);

            var document = new XmlDocument();
            document.Load(descriptionFile.FullName);
            if (document.DocumentElement == null)
                throw new BuildPackageException(@"Description file does not contain root element");

            // The text must be a valid GUID format, or the Guid constructor throws
            // FormatException.
            var productNumber = Read(document.DocumentElement, ProductNumberElement);
            if (!string.IsNullOrWhiteSpace(productNumber)) Id = new Guid(productNumber);

            // The XmlElement indexer returns the first direct child element with this name, or
            // null.
            var descriptionInformation = document.DocumentElement[DescriptionInformationElement];
            if (descriptionInformation != null)
            {
                var documentVersion = descriptionInformation.GetAttribute(DocumentVersionAttribute);
                // new Version throws on text such as "1" or "1.x"; it needs two to four numeric
                // parts.
                if (!string.IsNullOrEmpty(documentVersion)) DocumentVersion = new Version(documentVersion);
            }

            var identification = document.DocumentElement[LanrovelSoftwareIdentificationElement];
            if (identification != null)
            {
                var version = identification.GetAttribute(VersionAttribute);
                if (!string.IsNullOrEmpty(version)) ProductRevision = version;
            }

            // These read as empty strings when absent, so "---" checks by callers never see null.
            ProductFamily = Read(document.DocumentElement, ProductFamilyElement);
            ProductName = Read(document.DocumentElement, ProductNameElement);
            ProductInfoText = Read(document.DocumentElement, ProductInfoTextElement);
        }

        /// <summary>
        /// SelectSingleNode with a bare name matches only direct children of parent. Both a null
        /// parent and no match give an empty string.
        /// </summary>
        private static string Read(XmlNode parent, string name)
        {
            if (parent == null) return string.Empty;

            var node = parent.SelectSingleNode(name);
            if (node == null) return string.Empty;

            return node.InnerText;
        }
    }
}
