/*
 * Immutable holder for a device's serial number, safety address and axis type, which the iSeries
 * muting strategy reads to calculate its start-muting confirmation code.
 */
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.MutingInputStates
{
    internal class IdentificationParameters : IIdentificationParameters
    {
        public IdentificationParameters(string serialNumber, ushort safetyAddress, ushort axisType)
        {
            SerialNumber = serialNumber;
            SafetyAddress = safetyAddress;
            AxisType = axisType;
        }

        /// <summary>
        /// AxisType stays at 0 here, so it adds nothing to the confirmation code.
        /// </summary>
        public IdentificationParameters(string serialNumber, ushort safetyAddress)
        {
            SerialNumber = serialNumber;
            SafetyAddress = safetyAddress;
        }

        public string SerialNumber { get; }
        public ushort SafetyAddress { get; }
        public ushort AxisType { get; }
    }
}
