using Lanrovel.Safety.Model.CipSafety;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// The values a confirmation procedure shows the user and computes its confirmation code from.
    /// </summary>
    public interface IConfirmationParameterValues
    {
        string SerialNumber { get; }

        ushort? SafetyAddress { get; }

        ushort AxisType { get; }

        /// <summary>The safety address configured in the project, as the strategy read it.</summary>
        ushort? ProjectSafetyAddress { get; }

        /// <summary>The safety address the device itself reports.</summary>
        ushort DeviceSafetyAddress { get; }

        Checksum ParameterSetChecksum { get; }

        TunId TargetUniqueIdentifier { get; }

        SafetyFirmwareVersions SafetyFirmwareVersions { get; }
    }

    /// <summary>
    /// Firmware and bootloader versions of the safety unit and the power unit.
    /// </summary>
    public class SafetyFirmwareVersions
    {
        public System.Version SafetyFirmwareVersion { get; set; }

        public System.Version SafetyBootloaderVersion { get; set; }

        public System.Version PowerUnitFirmwareVersion { get; set; }

        public System.Version PowerUnitBootloaderVersion { get; set; }
    }

    /// <summary>
    /// State of the safety firmware on the device.
    /// </summary>
    public enum FirmwareStatus
    {
        Ok,
        Missing,
        Corrupted,
        Changed
    }
}
