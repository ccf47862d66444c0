namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using System.Collections.Generic;
    using System.Linq;

    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor.Util;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.ProfinetIO.Data;

    /// <summary>
    /// Implementation of the <see cref="PELTELOR.ElreVia.ProfinetIO.Data.IMasterConfig"/> interface.
    /// </summary>
    internal class MasterModel : IdentificationModel, IMasterConfig
    {
        private byte[] byFirstIPAddress;
        private byte[] byLastIPAddress;
        private byte[] byDefaultSlaveSubnetMask;
        private byte[] byDefaultSlaveGateway;

        private bool _SetIOPSBadInStop;
        private bool _IOxSMappedAlways;
        public ushort _SubstitutionMode;

        private ushort _watchdogInterval;
        private bool _watchdogEnabled;
        private bool _watchdogActive;

        /// <summary>
        /// IP address of first slave to be automatically configured by PROFINET IO master.
        /// </summary>
        public byte[] FirstIPAddress
        {
            get { return this.byFirstIPAddress; }
            set
            {
                byFirstIPAddress = value;
                NotifyPropertyChanged("FirstIPAddress");
            }
        }

        /// <summary>
        /// IP address of last slave to be automatically configured by PROFINET IO master.
        /// </summary>
        public byte[] LastIPAddress
        {
            get { return this.byLastIPAddress; }
            set
            {
                byLastIPAddress = value;
                NotifyPropertyChanged("LastIPAddress");
            }
        }

        /// <summary>
        /// Default subnet mask of auto-configured slaves.
        /// </summary>
        public byte[] DefaultSlaveSubnetMask
        {
            get { return this.byDefaultSlaveSubnetMask; }
            set
            {
                byDefaultSlaveSubnetMask = value;
                NotifyPropertyChanged("DefaultSlaveSubnetMask");
            }
        }

        /// <summary>
        /// Default gateway of auto-configured slaves.
        /// </summary>
        public byte[] DefaultSlaveGateway
        {
            get { return this.byDefaultSlaveGateway; }
            set
            {
                byDefaultSlaveGateway = value;
                NotifyPropertyChanged("DefaultSlaveGateway");
            }
        }

        /// <summary>
        /// Flag to indicate if all input values of the automation project are set bad in  
        /// master of target system STOP.
        /// </summary>
        public bool SetIOPSBadInStop
        {
            get { return this._SetIOPSBadInStop; }
            set
            {
                _SetIOPSBadInStop = value;
                NotifyPropertyChanged("SetIOPSBadInStop");
            }
        }

        /// <summary>
        /// Flag to indicate if all IOxS variables are always mapped.
        /// </summary>
        public bool IOxSMappedAlways
        {
            get { return this._IOxSMappedAlways; }
            set
            {
                _IOxSMappedAlways = value;
                NotifyPropertyChanged("IOxSMappedAlways");
            }
        }

        /// <summary>
        /// Set only by LoadData: true when the loaded struct version is 1 or higher. It raises no
        /// notification.
        /// </summary>
        public bool IOxSettingsPanelEnabled { get; private set; }

        /// <summary>
        /// Activates substitution in IO Controller.
        /// </summary>
        public ushort SubstitutionMode
        {
            get { return this._SubstitutionMode; }
            set
            {
                _SubstitutionMode = value;
                NotifyPropertyChanged("SubstitutionMode");
            }
        }

        /// <summary>
        /// Set only by LoadData: true from struct version 3.
        /// </summary>
        public bool SubstitutionModeEnabled { get; private set; }

        /// <summary>
        /// IO Controller heartbeat watchdog interval.
        /// </summary>
        public ushort WatchdogInterval
        {
            get { return this._watchdogInterval; }
            set
            {
                this._watchdogInterval = value;
                NotifyPropertyChanged("WatchdogInterval");
            }
        }

        /// <summary>
        /// Enables activation of IO Controller heartbeat watchdog.
        /// </summary>
        public bool WatchdogEnabled
        {
            get { return this._watchdogEnabled; }
            set
            {
                // Unlike the other setters this raises no PropertyChanged.
                this._watchdogEnabled = value;
            }
        }

        /// <summary>
        /// Activates the IO Controller heartbeat watchdog.
        /// </summary>
        public bool WatchdogActive
        {
            get { return _watchdogActive; }
            // An empty property name in PropertyChanged tells listeners that all properties may
            // have changed.
            set { _watchdogActive = value; NotifyPropertyChanged(""); }
        }

        public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            long id = e.Parameter.Id;

            // Reloads for parameter IDs 18 through 512, both inclusive, and for 0x70000001 alone.
            // Changes to any other ID are ignored.
            bool result = (id >= 18 && id <= 512) ||
                          (id == 0x70000001);

            return result;
        }

        /// <summary>
        /// Loads device instance run-time data to display in dialogs.
        /// </summary>
        public override void LoadData(IConnector con)
        {
            MasterConfig data = MasterData.LoadMasterConfig(con);

            this.IPAddress = data.IPAddress;
            this.SubnetMask = data.SubnetMask;
            this.DefaultGateway = data.DefaultGateway;
            this.StationName = data.StationName;

            this.FirstIPAddress = data.FirstIPAddress;
            this.LastIPAddress = data.LastIPAddress;
            this.DefaultSlaveSubnetMask = data.DefaultSlaveSubnetMask;
            this.DefaultSlaveGateway = data.DefaultSlaveGateway;

            // Below struct version 1 the IOxS fields are not read and keep whatever value they
            // had.
            IOxSettingsPanelEnabled = data.ioxs.structVersion >= 1;
            if (IOxSettingsPanelEnabled)
            {
                // Only 0x80 reads as false; any other byte counts as bad in stop. SaveData writes
                // 0x80 or 0x60, so both settings survive a save and reload.
                SetIOPSBadInStop = !(data.ioxs.IOPSInStop == 0x80);
                IOxSMappedAlways = data.ioxs.PSInputAlways;
            }

            // Substitution mode is read only from struct version 3 on; otherwise it keeps its
            // previous value.
            SubstitutionModeEnabled = data.ioxs.structVersion >= 3;
            if (SubstitutionModeEnabled)
            {
                SubstitutionMode = data.ioxs.SubstitutionMode;
            }

            // WatchdogActive raises the all-properties notification before WatchdogEnabled and
            // WatchdogInterval are assigned.
            WatchdogActive = data.WatchdogActive;
            WatchdogEnabled = data.WatchdogEnabled;
            WatchdogInterval = data.WatchdogInterval;
        }

        /// <summary>
        /// Saves all from a device to the connector.
        /// </summary>
        /// <param name="con">Connector to save data to.</param>
        public override void SaveData(IConnector con)
        {
            MasterData.UpdateMasterConfig(con, this);

            // The controller options struct is read from the host parameter set after
            // UpdateMasterConfig has run.
            PELTELOR.ElreVia.DeviceEditor.Util.ParameterSetAdapter parameterSetAdapter = new DeviceEditor.Util.ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            StructParameter dataParam = parameterSetAdapter.ReadStruct(ProfinetMasterConstants.ControllerOptions);
            // Without this struct neither the IOxS settings nor the substitution mode are written.
            if (dataParam.Exists)
            {
                uint structVersion = (uint)dataParam.ReadNumber<uint>("structVersion");

                if (structVersion >= 1)
                {
                    StructParameter ioxsParam = dataParam.ReadStruct("IOxSSettings");

                    //
                    // bit 7 set = previously provided values are still valid.
                    // bit 7 not set = IOPS `BAD state if controller is in stop
                    //
                    byte iopsInStop = 0x60;
                    if (!this.SetIOPSBadInStop)
                    {
                        iopsInStop = 0x80;
                    }
                    // Written as a 16# hex literal, e.g. 0x60 becomes 16#60.
                    ioxsParam.Write("IOPSInStop", string.Format("16#{0:X2}", iopsInStop));
                    // Both PSInputDataMapped and CSOutputDataMapped take the single
                    // IOxSMappedAlways value.
                    ioxsParam.Write("PSInputDataMapped", IOxSMappedAlways);
                    ioxsParam.Write("CSOutputDataMapped", IOxSMappedAlways);
                }

                if (structVersion >= 2)
                {
                    dataParam.Write("SubstitutionMode", SubstitutionMode);
                }
            }

            // Each port control saves its own data to the same connector after the controller
            // options. An empty list writes nothing more.
            foreach (PortConfigControl control in portControls)
            {
                control.SaveData(con);
            }
        }

        public void FireChange()
        {
            // Raised under the name Change, which matches no property, so it only reaches
            // listeners that do not filter by name.
            this.NotifyPropertyChanged("Change");
        }

        internal List<PortConfigControl> portControls = new List<PortConfigControl>();
    }
}
