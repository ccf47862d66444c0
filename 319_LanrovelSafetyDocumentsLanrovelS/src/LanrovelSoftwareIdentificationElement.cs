/*
 * Software identification node that stores two System.Version values as their string forms in the
 * Version and InternalVersion attributes, and parses them back on every read.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Documents.LanrovelSafetyDocument
{
    public class LanrovelSoftwareIdentificationElement : ElementBase
    {
        internal const string ElementLanrovelSoftwareIdentification = "LanrovelSoftwareIdentification";
        private const string AttributeVersion = "Version";
        private const string AttributeInternalVersion = "InternalVersion";

        internal LanrovelSoftwareIdentificationElement(Version version, Version internalVersion)
            : base(ElementLanrovelSoftwareIdentification)
        {
            Version = version;
            InternalVersion = internalVersion;
        }

        internal LanrovelSoftwareIdentificationElement(IEnumerable<ElementProperty> propertyList)
            : base(ElementLanrovelSoftwareIdentification, propertyList)
        {
        }

        public Version Version
        {
            get
            {
                // Parses afresh on each read, so a missing or malformed attribute throws; a stored
                // "1.2.3" returns a new Version 1.2.3.
                return new Version(GetProperty(AttributeVersion));
            }
            private set
            {
                SetProperty(AttributeVersion, value.ToString());
            }
        }

        public Version InternalVersion
        {
            get
            {
                return new Version(GetProperty(AttributeInternalVersion));
            }
            private set
            {
                SetProperty(AttributeInternalVersion, value.ToString());
            }
        }
    }
}
