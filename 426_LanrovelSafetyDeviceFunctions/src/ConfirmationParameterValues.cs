namespace Lanrovel.Safety.DeviceFunctions
{
    using Lanrovel.Safety.Model;
    using Lanrovel.Safety.Model.CipSafety;

    /// <summary>
    /// The values of one confirmation as a strategy read them from the device.
    /// </summary>
    public class ConfirmationParameterValues : IConfirmationParameterValues
    {
        /// <summary>Values for display only: a serial number and an address.</summary>
        public ConfirmationParameterValues(string serialNumber, ushort? safetyAddress)
        {
            this.SerialNumber = serialNumber;
            this.SafetyAddress = safetyAddress;
        }

        /// <summary>Values of a parameter set release.</summary>
        public ConfirmationParameterValues(string serialNumber, Checksum parameterSetChecksum, ushort axisType)
        {
            this.SerialNumber = serialNumber;
            this.ParameterSetChecksum = parameterSetChecksum;
            this.AxisType = axisType;
        }

        /// <summary>
        /// Values of an address, encoder, acknowledge or firmware confirmation: the safety address
        /// read from the device, the project's safety address and the axis type (0x2004:0).
        /// </summary>
        public ConfirmationParameterValues(string serialNumber, ushort? safetyAddress, ushort? projectSafetyAddress, ushort axisType, TunId targetUniqueIdentifier)
        {
            this.SerialNumber = serialNumber;
            this.SafetyAddress = safetyAddress;
            this.AxisType = axisType;
            this.ProjectSafetyAddress = projectSafetyAddress;
            this.TargetUniqueIdentifier = targetUniqueIdentifier;
        }

        public string SerialNumber { get; }

        public ushort? SafetyAddress { get; }

        public ushort AxisType { get; }

        public ushort? ProjectSafetyAddress { get; }

        public ushort DeviceSafetyAddress { get; }

        public Checksum ParameterSetChecksum { get; }

        public TunId TargetUniqueIdentifier { get; }

        public SafetyFirmwareVersions SafetyFirmwareVersions { get; set; }
    }
}
