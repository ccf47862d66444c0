namespace Lanrovel.Safety.DeviceFunctions.Verification
{
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Model.CipSafety;

    /// <summary>
    /// The values of one verification as the device functions hand them to the user.
    /// </summary>
    public class VerificationParameters : IVerificationParameters
    {
        /// <summary>Values for display only: a serial number and the project's safety address.</summary>
        public VerificationParameters(string serialNumber, ushort? projectSafetyAddress)
        {
            this.SerialNumber = serialNumber;
            this.SafetyAddress = projectSafetyAddress;
            this.ProjectSafetyAddress = projectSafetyAddress;
        }

        /// <summary>Values of a parameter set release.</summary>
        public VerificationParameters(string serialNumber, Checksum parametersetChecksum, ushort axisType)
        {
            this.SerialNumber = serialNumber;
            this.ParametersetChecksum = parametersetChecksum;
            this.AxisType = axisType;
        }

        public string SerialNumber { get; }

        public ushort? SafetyAddress { get; }

        public ushort? ProjectSafetyAddress { get; }

        public Checksum ParametersetChecksum { get; }

        public ushort AxisType { get; }

        public TunId TargetUniqueIdentifier { get; }
    }
}
