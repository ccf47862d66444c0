using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// What identifies the device a muting password belongs to.
    /// </summary>
    public interface IIdentificationParameters
    {
        string SerialNumber { get; }

        ushort SafetyAddress { get; }

        ushort AxisType { get; }
    }
}
