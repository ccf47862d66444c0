// Written from its callers (DeviceService.ParseGetDeviceState, SafetyOnlineDevice, the multiple download
// handler; in no part): the safety controller's device state as its last "get device state" reply gave it.
using System;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    /// <summary>
    /// The device state of a safety controller: whether a boot application and its pin are on the device,
    /// the controller's state, firmware, node name, tele access state and whether the connection is confirmed.
    /// </summary>
    public class SafetyOnlineInformationDeviceState
    {
        // Field names as the test helper's data manipulation reads them by reflection (_stFirmware).
        private bool _bHasBootAppOnDevice;
        private bool _bHasBootAppPin;
        private SrtsOnlineDeviceState _srtsDeviceState = SrtsOnlineDeviceState.UNDEFINED;
        private string _stFirmware = string.Empty;
        private string _stNodeName = string.Empty;
        private bool _bConfirmedConnection;
        private SoiTeleAccessState _teleAccessState = SoiTeleAccessState.TAS_LEGACY;

        internal bool HasBootAppOnDevice { get { return _bHasBootAppOnDevice; } set { _bHasBootAppOnDevice = value; } }
        internal bool HasBootAppPin { get { return _bHasBootAppPin; } set { _bHasBootAppPin = value; } }
        internal SrtsOnlineDeviceState SrtsDeviceState { get { return _srtsDeviceState; } set { _srtsDeviceState = value; } }
        internal string Firmware { get { return _stFirmware; } set { _stFirmware = value; } }
        internal string NodeName { get { return _stNodeName; } set { _stNodeName = value; } }
        internal bool ConfirmedConnection { get { return _bConfirmedConnection; } set { _bConfirmedConnection = value; } }
        internal SoiTeleAccessState TeleAccessState { get { return _teleAccessState; } set { _teleAccessState = value; } }

        /// <summary>
        /// Checks the values of a parsed reply: a controller state or tele access state that the protocol does
        /// not define, or a missing firmware or node name text, is a corrupt reply (SrtsOnlineException).
        /// </summary>
        internal void CheckData(SrtsOnlineDeviceState state, bool bHasBootAppOnDevice, bool bHasBootAppPin,
            string stFirmware, string stNodeName, bool bConfirmedConnection, SoiTeleAccessState teleAccessState)
        {
            if (!Enum.IsDefined(typeof(SrtsOnlineDeviceState), state))
                throw new SrtsOnlineException("Unexpected device state 0x" + ((ushort)state).ToString("X4") + " in the reply of the safety device");
            if (!Enum.IsDefined(typeof(SoiTeleAccessState), teleAccessState))
                throw new SrtsOnlineException("Unexpected tele access state in the reply of the safety device");
            if (stFirmware == null || stNodeName == null)
                throw new SrtsOnlineException("Firmware or node name missing in the reply of the safety device");
        }
    }
}
