/*
 * Describes one scope channel by source, type, segment and offset. ToString prints Type in
 * hexadecimal, so Type 26 shows as "1A".
 */
using System;

namespace LoadIdentificationAddIn.ContainerClasses
{
    public class ScopeChannel
    {
        public int Source { get; set; }
        public int Type { get; set; }
        public int Segment { get; set; }
        public uint Offset { get; set; }

        public ScopeChannel()
        { }

        public override String ToString()
        {
            return String.Format("Source: {0}. Type: {1}. Segment: {2}. Offset: {3}.", this.Source, this.Type.ToString("X"), this.Segment, this.Offset);
        }
    }
}
