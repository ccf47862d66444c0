using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// The controller of a device's status page (StatusPageControlDevice): the status page controller, whose device
    /// state and device status it shows together in the page's submodule tree; the page has no alarm list.
    /// </summary>
    internal class StatusPageControllerDevice : StatusPageController
    {
        internal StatusPageControllerDevice(StatusPageControlDevice view)
            : base(new DeviceView(view))
        {
        }

        private sealed class DeviceView : IStatusPageView
        {
            private readonly StatusPageControlDevice control;
            private DiagController.DeviceStates deviceState = DiagController.DeviceStates.Off;
            private DeviceStatusData lastData;

            internal DeviceView(StatusPageControlDevice control)
            {
                this.control = control;
            }

            public void DisplayAlarms(List<AlarmNotification> alarms)
            {
            }

            public void ClearAlarms()
            {
                control.ClearAlarms();
            }

            /// <summary>The tree is drawn again for the new state with the last status read (cleared when the device is off).</summary>
            public void ChangeDeviceState(DiagController.DeviceStates deviceState, bool moduleStatesUpdated)
            {
                this.deviceState = deviceState;
                if (deviceState == DiagController.DeviceStates.Off)
                    lastData = null;
                control.DisplayDiag(deviceState, lastData);
            }

            public void DisplayDiag(DeviceStatusData data)
            {
                lastData = data;
                control.DisplayDiag(deviceState, data);
            }

            public void ShowError(string message)
            {
                control.ShowError(message);
            }
        }
    }
}
