using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    /// <summary>
    /// List of the document's checksums.
    /// </summary>
    public class ChecksumListElement : ElementBase
    {
        internal const string ElementChecksumList = "ChecksumList";

        internal ChecksumListElement() : base(ElementChecksumList)
        {
        }

        internal ChecksumListElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementChecksumList, propertyList)
        {
        }
    }
}
