using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Index and subindex that address a parameter on the device.
    /// </summary>
    public class ParameterId
    {
        public ParameterId(int index, int subIndex)
        {
            Index = index;
            SubIndex = subIndex;
        }

        public int Index { get; private set; }

        public int SubIndex { get; private set; }
    }
}
