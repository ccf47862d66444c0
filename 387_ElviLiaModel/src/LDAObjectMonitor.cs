/*
 * Adds an object address, made of an index and a subindex, to the monitor attributes shared from
 * the base.
 */
using System;
using System.Globalization;

namespace ElviLia.Model
{
    public class LDAObjectMonitor : LDAMonitorBase
    {
        public const string ObjectMonitorElementName = "ObjectMonitor";
        public const string IndexAttributeName = "Index";
        public const string SubIndexAttributeName = "SubIndex";

        public LDAObjectMonitor(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = ObjectMonitorElementName;
        }

        public LDAObjectMonitor(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        public int Index
        {
            // The index is stored as hexadecimal and the subindex as decimal. Index 0x2000 with
            // subindex 3 is written as Index="2000" and SubIndex="3". "X4" pads to at least four
            // digits, so 26 becomes "001A".
            get { return Int32.Parse(GetAttribute(IndexAttributeName), NumberStyles.HexNumber, CultureInfo.InvariantCulture); }
            set { SetAttribute(IndexAttributeName, value.ToString("X4", CultureInfo.InvariantCulture)); }
        }

        public int SubIndex
        {
            get { return Int32.Parse(GetAttribute(SubIndexAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(SubIndexAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }
    }
}
