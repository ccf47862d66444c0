using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    /// <summary>
    /// One row of an identification list: the connection a device is looked for on (in no part,
    /// written from the identification list's host and the list, which creates it from an
    /// identification info).
    /// </summary>
    public class IdentificationItem
    {
        public IdentificationItem(IdentificationInfo identificationInfo)
        {
            this.IdentificationInfo = identificationInfo;
        }

        public IdentificationInfo IdentificationInfo { get; }

        public IConnection Connection => this.IdentificationInfo?.Connection;

        /// <summary>True when the identification of this connection was cancelled.</summary>
        public bool Aborted { get; set; }

        /// <summary>The result of the identification; null until it ran or when it failed.</summary>
        public IIdentificationResult IdentificationResult { get; set; }

        /// <summary>True for the second axis of a double-axis device, found beside the connections asked for.</summary>
        public bool DoubleAxisCheck { get; set; }

        /// <summary>The device created from the result, when the device may be created.</summary>
        public IDevice Device { get; set; }
    }
}
