/*
 * An abstract view model that holds a device's station name and its IP address, subnet mask and
 * gateway as byte arrays. SlaveModel and MasterModel fill these properties from a connector in
 * LoadData. Each setter stores the value and then raises PropertyChanged with that property's
 * name, even when the value is unchanged.
 */
namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using PELTELOR.ElreVia.DeviceEditor.Util;

    /// <summary>
    /// View Model class containing <see cref="PELTELOR.ElreVia.ProfinetIO.Data.IPNIODeviceIdentificationBase"/> information.
    /// </summary>
    internal abstract class IdentificationModel : AbstractViewModel, Data.IPNIODeviceIdentificationBase
    {
        private string stationName;
        /// <summary>
        /// Each setter stores the array reference it is given, so changing an array's bytes in
        /// place raises no notification.
        /// </summary>
        private byte[] ipAddress;
        private byte[] subnetMask;
        private byte[] defaultGateway;

        public string StationName
        {
            get { return this.stationName; }
            set
            {
                stationName = value;
                // There is no equality check: assigning the same name again still notifies every
                // listener.
                NotifyPropertyChanged("StationName");
            }
        }

        public byte[] IPAddress
        {
            get { return this.ipAddress; }
            set
            {
                ipAddress = value;
                NotifyPropertyChanged("IPAddress");
            }
        }

        public byte[] SubnetMask
        {
            get { return this.subnetMask; }
            set
            {
                subnetMask = value;
                NotifyPropertyChanged("SubnetMask");
            }
        }

        public byte[] DefaultGateway
        {
            get { return this.defaultGateway; }
            set
            {
                defaultGateway = value;
                NotifyPropertyChanged("DefaultGateway");
            }
        }
    }
}
