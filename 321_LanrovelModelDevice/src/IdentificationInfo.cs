/*
 * Bundles a connection with a device description for it; both are get-only and set once in a
 * constructor.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Model.Device
{
    public class IdentificationInfo
    {
        public IdentificationInfo(IConnection connection, IDeviceDescription deviceDescription)
        {
            Connection = connection;
            DeviceDescription = deviceDescription;
        }

        /// <summary>
        /// Only the connection is set here, so DeviceDescription stays null.
        /// </summary>
        public IdentificationInfo(IConnection connection)
        {
            Connection = connection;
        }

        public IConnection Connection { get; }

        public IDeviceDescription DeviceDescription { get; }
    }
}
