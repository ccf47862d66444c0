// Written from its callers: one section of a safety device's protocol parameter blob, as the SDD file's
// stack parameter info gives it (bit offset and length; the configuration section is marked).
using System.Globalization;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public class BlobSection
    {
        public BlobSection(string stBitOffset, string stBitLength)
        {
            BitOffset = int.Parse(stBitOffset, CultureInfo.InvariantCulture);
            BitLength = int.Parse(stBitLength, CultureInfo.InvariantCulture);
        }

        public int BitOffset { get; private set; }

        public int BitLength { get; private set; }

        /// <summary>Whether the section holds the protocol's configuration.</summary>
        public bool IsConfig { get; set; }
    }
}
