/*
 * Root node of a safety document, named LanrovelSafetyDocument, with the document language and
 * schema version as attributes. It has four kinds of top-level children: description information,
 * a checksum list, a safety option and a resource block. Each kind has a getter returning the
 * first child of that exact type and an Add method that appends a new one. CreateChildElement maps
 * child names back to those types when a document is rebuilt. Language and SchemaVersion are kept
 * as strings and re-parsed on each read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class SafetyDocumentElement : ElementBase
    {
        internal const string ElementLanrovelSafetyDocument = "LanrovelSafetyDocument";
        private const string AttributeLanguage = "Lang";
        private const string AttributeSchemaVersion = "SchemaVersion";

        public SafetyDocumentElement(CultureInfo language, System.Version schemaVersion)
            : base(ElementLanrovelSafetyDocument)
        {
            Language = language;
            SchemaVersion = schemaVersion;
        }

        internal SafetyDocumentElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementLanrovelSafetyDocument, propertyList)
        {
        }

        /// <summary>
        /// True exactly when a ResourceElement child exists.
        /// </summary>
        public bool IsResource
        {
            get
            {
                return Resource != null;
            }
        }

        /// <summary>
        /// Stored as CultureInfo.ToString, which is the culture name such as "de-DE". Each read
        /// builds a new CultureInfo from it, so a missing attribute throws.
        /// </summary>
        public CultureInfo Language
        {
            get
            {
                return new CultureInfo(GetProperty(AttributeLanguage));
            }

            private set
            {
                // A null language throws here before anything is stored.
                SetProperty(AttributeLanguage, value.ToString());
            }
        }

        /// <summary>
        /// Same round trip as Language: stored via Version.ToString and parsed on each read, so new
        /// Version(2, 1) is kept as "2.1".
        /// </summary>
        public Version SchemaVersion
        {
            get
            {
                return new Version(GetProperty(AttributeSchemaVersion));
            }

            private set
            {
                SetProperty(AttributeSchemaVersion, value.ToString());
            }
        }

        public DescriptionInformationElement DescriptionInformation
        {
            get
            {
                return GetFirstElement<DescriptionInformationElement>();
            }
        }

        /// <summary>
        /// creationTime is passed on as a string, and appending does not replace an earlier
        /// DescriptionInformation.
        /// </summary>
        public DescriptionInformationElement AddDescriptionInformation(Version documentVersion, string creationTime)
        {
            DescriptionInformationElement element = new DescriptionInformationElement(documentVersion, creationTime);
            AddElement(element);
            return element;
        }

        public ChecksumListElement ChecksumList
        {
            get
            {
                return GetFirstElement<ChecksumListElement>();
            }
        }

        public ChecksumListElement AddChecksumList()
        {
            ChecksumListElement element = new ChecksumListElement();
            AddElement(element);
            return element;
        }

        public SafetyOptionElement SafetyOption
        {
            get
            {
                return GetFirstElement<SafetyOptionElement>();
            }
        }

        public SafetyOptionElement AddSafetyOption()
        {
            SafetyOptionElement element = new SafetyOptionElement();
            AddElement(element);
            return element;
        }

        public ResourceElement Resource
        {
            get
            {
                return GetFirstElement<ResourceElement>();
            }
        }

        public ResourceElement AddResource()
        {
            ResourceElement element = new ResourceElement();
            AddElement(element);
            return element;
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            // DescriptionInformation and ChecksumList are matched by literal names. SafetyOption
            // and Resource use the constants their classes also pass as element names, so those
            // two stay in step.
            switch (name)
            {
                case "DescriptionInformation":
                    return new DescriptionInformationElement(propertyList);
                case "ChecksumList":
                    return new ChecksumListElement(propertyList);
                case SafetyOptionElement.ElementSafetyOption:
                    return new SafetyOptionElement(propertyList);
                case ResourceElement.ElementResource:
                    return new ResourceElement(propertyList);
            }
            return null;
        }
    }
}
