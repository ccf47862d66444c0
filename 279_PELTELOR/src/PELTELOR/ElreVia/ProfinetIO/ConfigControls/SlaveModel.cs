namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ProfinetIO.Data;

    /// <summary>
    /// Implementation of the <see cref="PELTELOR.ElreVia.ProfinetIO.Data.ISlaveIdentification"/> interface.
    /// </summary>
    internal class SlaveModel : IdentificationModel, ISlaveIdentification
    {
        private byte[] mac;

        public byte[] Mac
        {
            get { return this.mac; }
            set
            {
                mac = value;
                NotifyPropertyChanged("Mac");
            }
        }

        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            long id = e.Parameter.Id;

            // Only a change of the slave parameter set triggers a reload; any other parameter
            // leaves the loaded values in place.
            bool result = (id == Parameters.SlaveParameters.Id);

            return result;
        }

        /// <summary>
        /// Loads all data from a connector by update the corresponding properties.
        /// </summary>
        /// <param name="con"></param>
        public override void LoadData(IConnector con)
        {
            // Each assignment below raises its own PropertyChanged, so one load sends five
            // notifications.
            SlaveIdentification ident = SlaveData.LoadSlaveIdentification(con);

            this.IPAddress = ident.IPAddress;
            this.SubnetMask = ident.SubnetMask;
            this.DefaultGateway = ident.DefaultGateway;
            this.StationName = ident.StationName;

            this.Mac = ident.Mac;
        }

        /// <summary>
        /// Saves all from a device to the connector.
        /// </summary>
        /// <param name="con">Connector to save data to.</param>
        public override void SaveData(IConnector con)
        {
            SlaveData.UpdateSlaveIdentification(con, this);
        }
    }
}
