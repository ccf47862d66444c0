/*
 * Holds the document's version and creation time as string attributes. They are either set when a
 * document is created or taken from a stored property list.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    /// <summary>
    /// Version and creation time of the document, kept as string attributes.
    /// </summary>
    public class DescriptionInformationElement : ElementBase
    {
        internal const string ElementDescriptionInformation = "DescriptionInformation";
        private const string AttributeDocumentVersion = "DocumentVersion";
        private const string AttributeCreationTime = "CreationTime";

        internal DescriptionInformationElement(Version documentVersion, string creationTime)
            : base(ElementDescriptionInformation)
        {
            // Stored through Version.ToString, so new Version(1, 2, 3) becomes "1.2.3", and a null
            // version throws NullReferenceException. creationTime is kept exactly as given.
            SetProperty(AttributeDocumentVersion, documentVersion.ToString());
            SetProperty(AttributeCreationTime, creationTime);
        }

        internal DescriptionInformationElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementDescriptionInformation, propertyList)
        {
        }
    }
}
