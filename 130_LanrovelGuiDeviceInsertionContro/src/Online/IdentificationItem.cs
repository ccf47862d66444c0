using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Model.Device;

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
    }
}
