/*
 * The values a verification rests on: serial number, safety address and project safety address
 * (either may be null), parameter set checksum, axis type and CIP Safety target identifier.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Safety.Model.CipSafety;

namespace Lanrovel.Safety.Model
{
    public interface IVerificationParameters
    {
        string SerialNumber { get; }

        ushort? SafetyAddress { get; }

        ushort? ProjectSafetyAddress { get; }

        Checksum ParametersetChecksum { get; }

        ushort AxisType { get; }

        TunId TargetUniqueIdentifier { get; }
    }
}
