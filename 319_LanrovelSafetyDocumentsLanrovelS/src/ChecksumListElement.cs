/*
 * Represents the ChecksumList element of a safety document and its three checksum children, each
 * reached through a typed property. CreateChildElement builds a ChecksumElement for each of the
 * three known child names and returns null for any other name. Each ChecksumElement exposes its
 * CRC attribute as stored text.
 */
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    /// <summary>
    /// List of the document's checksums.
    /// </summary>
    public class ChecksumListElement : ElementBase
    {
        /// <summary>
        /// Passed to the base class by both constructors.
        /// </summary>
        internal const string ElementChecksumList = "ChecksumList";

        internal ChecksumListElement() : base(ElementChecksumList)
        {
        }

        internal ChecksumListElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementChecksumList, propertyList)
        {
        }

        public ChecksumElement ChecksumParameters
        {
            get { return GetFirstElement<ChecksumElement>(ChecksumElement.ElementChecksumParameters); }
        }

        public ChecksumElement ChecksumParameterDefaultValues
        {
            get { return GetFirstElement<ChecksumElement>(ChecksumElement.ElementChecksumParameterDefaultValues); }
        }

        public ChecksumElement ChecksumParameterNames
        {
            get { return GetFirstElement<ChecksumElement>(ChecksumElement.ElementChecksumParameterNames); }
        }

        public override ElementBase CreateChildElement(string name, IEnumerable<ElementProperty> propertyList)
        {
            switch (name)
            {
                case ChecksumElement.ElementChecksumParameters:
                case ChecksumElement.ElementChecksumParameterDefaultValues:
                case ChecksumElement.ElementChecksumParameterNames:
                    // All three names share one class; only the element name tells the checksums
                    // apart.
                    return new ChecksumElement(name, propertyList);
            }
            return null;
        }
    }

    /// <summary>
    /// One checksum of the list, kept as the text of its CRC attribute.
    /// </summary>
    public class ChecksumElement : ElementBase
    {
        internal const string ElementChecksumParameters = "ChecksumParameters";
        internal const string ElementChecksumParameterDefaultValues = "ChecksumParameterDefaultValues";
        internal const string ElementChecksumParameterNames = "ChecksumParameterNames";
        private const string AttributeCrc = "CRC";

        internal ChecksumElement(string name, IEnumerable<ElementProperty> propertyList)
            : base(name, propertyList)
        {
        }

        public string Crc
        {
            // Returned as the stored string, neither parsed nor checked against the document's
            // content.
            get { return GetProperty(AttributeCrc); }
        }
    }
}
