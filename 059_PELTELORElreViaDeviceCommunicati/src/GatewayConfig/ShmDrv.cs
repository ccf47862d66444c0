namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// A gateway-time instance with the configuration of the Shared-memory
    /// </summary>
    [TypeGuid("{911D4AC9-E70E-4E6D-8812-5D0C9426A0F8}")]
    public class ShmDrv : AbstractDriver, IDataErrorInfo, IGatewayConfigInterface
    {
        private List<GatewayDefaultConfigSetting> _InterfaceSettings;

        /// <summary>
        /// Grows with each matching call and is never cleared, so repeated reads add duplicates.
        /// </summary>
        private List<GatewayOnlineConfigSetting> _InterfaceSettingsOnline = new List<GatewayOnlineConfigSetting>();

        /// <summary>
        /// A new GUID per instance, so each shared memory driver has its own associated driver id.
        /// </summary>
        private readonly Guid _guidAssociatedDriver = Guid.NewGuid();

        /// <summary>
        /// Empty means no forced address, which CheckForcedAddress accepts.
        /// </summary>
        private string _ForcedAddress = string.Empty;

        private string _lastError = string.Empty;

        #region IGatewayConfigInterfaceClass

        /// <summary>
        /// Get the Interface type value.
        /// </summary> 
        public GatewayConfigInterfaceType InterfaceType
        {
            get { return GatewayConfigInterfaceType.SHARED_MEMORY; }
        }

        public string HumanReadableName
        {
            get { return Strings.InterfaceName_ShmMem; }
        }
        /// <summary>
        /// Gets the AssociatedDriverGuid
        /// </summary>
        public Guid AssociatedDriverGuid
        {
            get { return this._guidAssociatedDriver; }
        }

        /// <summary>
        /// Update one configuration setting
        /// </summary>
        /// <param name="data">a setting node of a device configuration</param>
        public void UpdateSetting(ConfigNodeData data)
        {
            if (data != null)
            {
                switch (data.ConfigString)
                {
                    case "BaseName":
                        this.Name = data.Setting;
                        break;

                    case "ForcedAddress":
                        this.ForcedAddress = data.Setting;
                        break;
                }
            }
        }

        /// <summary>
        /// Add the Gateway Time Configuration string information
        /// </summary>
        /// <param name="AssociatedInterface">The associated Gateway config device</param>
        /// <param name="ConfigString">the Configuration string identifier</param>
        /// <param name="Value">The Configuration string parameter</param>
        public void AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, string ConfigString, string Value)
        {
            // sanity check for associated interface
            if (AssociatedInterface == GatewayConfigInterfaceType.SHARED_MEMORY)
            {
                foreach (GatewayDefaultConfigSetting itFoundDefaultConfigSetting in this.InterfaceSettingsAvailable)
                {
                    if (itFoundDefaultConfigSetting.ConfigString == ConfigString)
                    {
                        GatewayOnlineConfigSetting DeviceConfigSettingItem = new GatewayOnlineConfigSetting(itFoundDefaultConfigSetting, AssociatedInterface, ConfigString, Value);

                        this._InterfaceSettingsOnline.Add(DeviceConfigSettingItem);
                    }
                }
            }
        }

        /// <summary>
        /// Get all available settings of the Communication driver
        /// </summary>
        public List<GatewayOnlineConfigSetting> InterfaceSettingsOnline
        {
            get
            {
                return this._InterfaceSettingsOnline;
            }
        }

        /// <summary>
        /// Get all avaiable settings of the Communication driver
        /// </summary>
        public List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
        {
            get
            {
                if (this._InterfaceSettings == null)
                {
                    this._InterfaceSettings = new List<GatewayDefaultConfigSetting>();

                    // Port
                    List<string> PortItemRestriction = new List<string>();
                    // Three entries as the comment orders them: minimum 0, maximum 0 and default
                    // 65535, which the validator below does not follow.
                    PortItemRestriction.Add("0"); PortItemRestriction.Add("0"); PortItemRestriction.Add("65535"); // Min Max and Default value
                    GatewayDefaultConfigSetting PortItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SHARED_MEMORY, GatewayConfigNodeEditorType.EditorNumericalUpDown, Res.ParamForcedAddress, "ForcedAddress", Strings.Docu_ForcedAddress, PortItemRestriction, true, true);
                    this._InterfaceSettings.Add(PortItem);
                }

                return this._InterfaceSettings;
            }
        }

        #endregion

        #region ShmMemDrv Options

        /// <summary>
        /// Gets or sets the start address (in hexadecimal) to which the ForcedAddress parameter refers to.
        /// Forced base-address-offset for shared memory interface. If present, the instance of type „SHMEM“ is created with a non-dynamic
        /// shared memory address. This can be used for shared memory communication with DOS ElreVia 2.3. This address offset is
        /// 1000h if absent or empty value is used. The shared memory size is 256k, which means that address offsets e.g. 1400000h and
        /// 1800000h are possible.
        /// </summary>
        public string ForcedAddress
        {
            get { return this._ForcedAddress; }
            set { this._ForcedAddress = value; }
        }

        #endregion

        #region IDataErrorInfo Member

        /// <summary>
        /// Get last error
        /// </summary>
        /// <returns>the error-message</returns>
        public string Error
        {
            get { return _lastError; }
        }

        /// <summary>
        /// Indexer to check data
        /// </summary>
        /// <param name="columnName">Name of the column</param>
        /// <returns>error message</returns>
        public string this[string columnName]
        {
            get
            {
                // Unlike the serial port driver, every column resets or overwrites _lastError, so
                // a stale message never survives a lookup.
                switch (columnName)
                {
                    case "Name":
                        // Without a manager the name is not checked and reports no error.
                        if (this.DriverManager != null)
                        {
                            this.DriverManager.CheckDriverName(this, out _lastError);
                        }
                        else
                        {
                            _lastError = string.Empty;
                        }

                        break;

                    case "ForcedAddress":
                        this.CheckForcedAddress(out _lastError);
                        break;

                    default:
                        _lastError = string.Empty;
                        break;
                }

                return _lastError;
            }
        }

        /// <summary>
        /// Empty or null counts as valid; otherwise the text must parse as an int from -1 to
        /// int.MaxValue, e.g. "4096" passes and "abc" fails.
        /// </summary>
        private bool CheckForcedAddress(out string message)
        {
            if (!string.IsNullOrEmpty(this.ForcedAddress))
            {
                return Validator.CheckNumber<int>(this.ForcedAddress, out message, -1, int.MaxValue);
            }

            message = string.Empty;
            return true;
        }

        #endregion

        #region ICheckableByManager Member

        /// <summary>
        /// call DriverManger to check
        /// </summary>
        /// <returns>error</returns>
        public override bool CheckError(out string message)
        {
            // The base result is tried first; only when it returns false is the forced address
            // checked, and its message then replaces the base one.
            return base.CheckError(out message) || !this.CheckForcedAddress(out message);
        }
        #endregion
    }
}
