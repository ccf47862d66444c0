/*
 * Reads a firmware description XML file into plain properties: the product number as a Guid, the
 * document version, product family, name, revision, info text and the company name for the package
 * manifest. Call Read before using the properties. Id, DocumentVersion, ProductRevision and the
 * company name keep their prior values when their element or attribute is absent. Malformed XML,
 * GUID or version text raises an exception from the framework parse calls rather than a false
 * return.
 */
using System;
using System.IO;
using System.Xml;
using Lanrovel.Implementations.Packages;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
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
        private const string CompanyNameForPackageManifestElement = "CompanyNameForPackageManifest";

        public Guid Id { get; set; }

        public Version DocumentVersion { get; set; }

        public string ProductFamily { get; set; }

        public string ProductName { get; set; }

        public string ProductRevision { get; set; }

        public string ProductInfoText { get; set; }

        public FileInfo DescriptionFile { get; private set; }

        public string CompanyNameForPackageManifest { get; private set; }

        public bool Read(FileInfo descriptionFile)
        {
            // DescriptionFile is set before the existence check, so it holds the file even when
            // the method then throws.
            DescriptionFile = descriptionFile;

            if (!descriptionFile.Exists)
            {
                throw new ArgumentException("Description file does not exists.");
            }

            var xml = new XmlDocument();
            
            xml.Load(descriptionFile.FullName);
            
            // Returns false only when the loaded document has no root element; every other outcome
            // is true or an exception.
            if (xml.DocumentElement == null)
            {
                return false;
            }

            // <ProductNumber>
            var productId = PackageHelper.Read(xml.DocumentElement, ProductNumberElement);
            // A blank product number leaves Id unchanged (Guid.Empty on a new instance); non-blank
            // text that is not in a Guid format makes the Guid constructor throw.
            if (!string.IsNullOrWhiteSpace(productId))
            {
                Id = new Guid(productId);
            }

            // <DescriptionInformation DocumentVersion="1.0" DocumentDate="2007-07-27" Language="de-DE">
            var descriptionInformation = xml.DocumentElement[DescriptionInformationElement];
            if (descriptionInformation != null)
            {
                var documentVersion = descriptionInformation.GetAttribute(DocumentVersionAttribute);
                if (!string.IsNullOrEmpty(documentVersion))
                {
                    // The Version constructor needs two to four numeric parts, e.g. "1.0" gives
                    // 1.0, while "1" or "a.b" throws.
                    DocumentVersion = new Version(documentVersion);
                }
            }

            // The revision is the raw text of this element's Version attribute, not parsed into a
            // Version.
            var lanrovelSoftwareConfiguration = xml.DocumentElement[LanrovelSoftwareIdentificationElement];
            if (lanrovelSoftwareConfiguration != null)
            {
                var version = lanrovelSoftwareConfiguration.GetAttribute(VersionAttribute);
                if (!string.IsNullOrEmpty(version))
                {
                    ProductRevision = version;
                }
            }
            ProductFamily = PackageHelper.Read(xml.DocumentElement, ProductFamilyElement);
            ProductName = PackageHelper.Read(xml.DocumentElement, ProductNameElement);
            ProductInfoText = PackageHelper.Read(xml.DocumentElement, ProductInfoTextElement);

            // Only a direct child of the root is looked up; an empty element stores an empty
            // string.
            var companyNode = xml.DocumentElement.SelectSingleNode(CompanyNameForPackageManifestElement);

            var companyElement = companyNode as XmlElement;
            if(companyElement != null && companyElement.InnerText != null)
            {
                CompanyNameForPackageManifest = companyElement.InnerText;
            }

            return true;
        }
    }
}
