/*
 * Exposes a software identification element as a description identity. The encoded type and the
 * version are read through from the element on each access, while the count of identification
 * constraints is computed once at construction.
 */
using System;
using DorsaVo;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Device.Description
{
    internal class DescriptionIdentity : IDescriptionIdentity
    {
        private readonly LXDLanrovelSoftwareIdentification lanrovelSoftwareIdentification;
        private readonly int countOfIdentificationConstraints;

        public DescriptionIdentity(LXDLanrovelSoftwareIdentification lanrovelSoftwareIdentification)
        {
            this.lanrovelSoftwareIdentification = lanrovelSoftwareIdentification;
            // Counts each code and object value pattern, plus one for each of the SubClass,
            // ProjectName and ProductCodeComplete properties that is present. For example, two
            // code patterns, one object pattern and a SubClass give 4.
            countOfIdentificationConstraints = lanrovelSoftwareIdentification.CodeValuePatterns.Count + lanrovelSoftwareIdentification.ObjectValuePatterns.Count;
            if (lanrovelSoftwareIdentification.GetPropertyValue("SubClass") != null) countOfIdentificationConstraints++;
            if (lanrovelSoftwareIdentification.GetPropertyValue("ProjectName") != null) countOfIdentificationConstraints++;
            if (lanrovelSoftwareIdentification.GetPropertyValue("ProductCodeComplete") != null) countOfIdentificationConstraints++;
        }

        public string EncodedType
        {
            get { return lanrovelSoftwareIdentification.EncodedType; }
        }

        public Version Version
        {
            get { return lanrovelSoftwareIdentification.TypedVersion; }
        }

        public int CountOfIdentificationConstraints
        {
            get { return countOfIdentificationConstraints; }
        }
    }
}
