/*
 * Bundles an error code, an index and subindex, and a description into one record that cannot
 * change after construction; errorDescription becomes Description.
 */
using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    public class SafetyError
    {
        public SafetyError(uint errorCode, int index, int subIndex, string errorDescription)
        {
            ErrorCode = errorCode;
            Index = index;
            SubIndex = subIndex;
            Description = errorDescription;
        }

        public uint ErrorCode { get; private set; }

        public int Index { get; private set; }

        public int SubIndex { get; private set; }

        public string Description { get; private set; }
    }
}
