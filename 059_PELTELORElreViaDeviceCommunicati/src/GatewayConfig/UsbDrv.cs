using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{

    /// <summary>
    /// Holds USB driver specific settings
    /// </summary>
    [TypeGuid("{3F4FF520-C2F4-4C04-9A48-64BF1070FC9E}")]
    public class UsbDrv : AbstractDriver, IDataErrorInfo, IGatewayConfigInterface
    {
        #region Member variables

        /// <summary>
        /// Description of member variable holding parameters for offline settings
        /// of this driver.
        /// </summary>
        private List<GatewayDefaultConfigSetting> _InterfaceSettings;

        /// <summary>
        /// Description of member variable holding parameters for online settings
        /// of this driver.
        /// </summary>
        private List<GatewayOnlineConfigSetting> _InterfaceSettingsOnline = new List<GatewayOnlineConfigSetting>();

        /// <summary>
        /// We need to guard this driver guid also
        /// </summary>
        private readonly Guid _guidAssociatedDriver = Guid.NewGuid();

        /// <summary>
        /// Holds the miniport driver name
        /// </summary>
        static string _stMiniportDriverName = string.Empty;

        /// <summary>
        /// Holds the vendor ID.
        /// </summary>
        string _stVendorId = string.Empty;

        /// <summary>
        /// Holds the device ID.
        /// </summary>
        string _stDeviceId = string.Empty;

        /// <summary>
        /// Holds the interface number.
        /// </summary>
        string _stInterface = string.Empty;

        /// <summary>
        /// Holds the configuration number.
        /// </summary>
        string _stConfig = string.Empty;

        /// <summary>
        /// Holds the IN endpoint.
        /// </summary>
        string _stEndpointIn = string.Empty;

        /// <summary>
        /// Holds the OUT endpoint.
        /// </summary>
        string _stEndpointOut = string.Empty;

        /// <summary>
        /// Holds the local address.
        /// </summary>
        string _localAddress = string.Empty;

        /// <summary>
        /// Holds if the half duplex shall be auto negotiated
        /// </summary>
        CheckState _autoHalfDuplexNegotiate = CheckState.Indeterminate;

        /// <summary>
        /// Holds if auto addressing is enabled
        /// </summary>
        CheckState _autoAddressing = CheckState.Indeterminate;

        /// <summary>
        /// Last error message
        /// </summary>
        string _lastError = string.Empty;

        #endregion

        #region IGatewayConfigInterface Members

        /// <summary>
        /// Gets a value that tells us about what kind of interface this class is designed for
        /// </summary>
        public GatewayConfigInterfaceType InterfaceType
        {
            get
            {
                return GatewayConfigInterfaceType.USB;
            }
        }

        /// <summary>
        /// Gets a string value that signifies the interface description
        /// </summary>
        public string HumanReadableName
        {
            get
            {
                return Strings.InterfaceName_USB;
            }
        }

        /// <summary>
        /// associated driver Guid
        /// </summary>
        public Guid AssociatedDriverGuid
        {
            get 
            { 
                return _guidAssociatedDriver; 
            }
        }

        /// <summary>
        /// Sets the settings this instance is settings
        /// </summary>
        /// <param name="data"></param>
        public void UpdateSetting(ConfigNodeData data)
        {
            // A null data leaves every setting unchanged.
            if (data != null)
            {
                switch (data.ConfigString)
                {
                    case "Name":
                        // Text values are stored as given, including null, without any parsing or
                        // range check; the numeric LocalAddress is kept as a string too.
                        Name = data.Setting;
                        break;
                    case "MiniportDriverName":
                        // MiniportDriverName is static, so setting it here changes the value seen
                        // by every UsbDrv instance.
                        MiniportDriverName = data.Setting;
                        break;
                    case "VendorId":
                        VendorId = data.Setting;
                        break;
                    case "DeviceId":
                        DeviceId = data.Setting;
                        break;
                    case "Interface":
                        Interface = data.Setting;
                        break;
                    case "Config":
                        Config = data.Setting;
                        break;
                    case "EndpointIn":
                        EndpointIn = data.Setting;
                        break;
                    case "EndpointOut":
                        EndpointOut = data.Setting;
                        break;
                    case "LocalAddress":
                        LocalAddress = data.Setting;
                        break;
                    case "HalfDuplexAutoNegotiate":
                        // Strings other than the exact TRUE or FALSE text map to Indeterminate.
                        if (data.Setting == Strings.TRUE)
                            AutoHalfDuplexNegotiate = CheckState.Checked;
                        else if (data.Setting == Strings.FALSE)
                            AutoHalfDuplexNegotiate = CheckState.Unchecked;
                        else
                            AutoHalfDuplexNegotiate = CheckState.Indeterminate; 
                        break;
                    case "EnableAutoAddressing":
                        if (data.Setting == Strings.TRUE)
                            AutoAddressing = CheckState.Checked;
                        else if (data.Setting == Strings.FALSE)
                            AutoAddressing = CheckState.Unchecked;
                        else
                            AutoAddressing = CheckState.Indeterminate;
                        break;
                    // Unknown keys are ignored.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// This method adds another gateway online configuration setting for this interface
        /// </summary>
        public void AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, string ConfigString, string Value)
        {
            // Settings tagged with another interface type are ignored.
            if (AssociatedInterface == GatewayConfigInterfaceType.USB)
            {
                // A key absent from the available settings is dropped, and repeating a key adds a
                // duplicate entry.
                foreach (GatewayDefaultConfigSetting setting in InterfaceSettingsAvailable)
                {
                    if (setting.ConfigString == ConfigString)
                    {
                        GatewayOnlineConfigSetting configSetting = new GatewayOnlineConfigSetting(setting, AssociatedInterface, ConfigString, Value);
                        _InterfaceSettingsOnline.Add(configSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a list of online communication setting for a gateway, specific to this interface
        /// </summary>
        public List<GatewayOnlineConfigSetting> InterfaceSettingsOnline
        {
            get { return _InterfaceSettingsOnline; }
        }

        /// <summary>
        /// Gets a list of settings that can be made for this interface
        /// </summary>
        public List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
        {
            get
            {
                if (_InterfaceSettings == null)
                {
                    _InterfaceSettings = new List<GatewayDefaultConfigSetting>();

                    // Instance name
                    List<string> defaultVal1 = new List<string>();
                    
                    // Name and MiniportDriverName offer a single default text rather than a range.
                    defaultVal1.Add("UsbLibDev0");
                    GatewayDefaultConfigSetting configSetting1 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.USB,
                        GatewayConfigNodeEditorType.EditorPlainText,
                        Res.ParamName,
                        "Name",
                        Strings.Docu_Name,
                        defaultVal1,
                        true,
                        false);
                    _InterfaceSettings.Add(configSetting1);

                    // Miniport driver
                    List<string> defaultVal2 = new List<string>();
                    defaultVal2.Add("CmpUsbMpdUsbLib");
                    GatewayDefaultConfigSetting configSetting2 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.USB,
                        GatewayConfigNodeEditorType.EditorPlainText,
                        Res.ParamMiniportDriver,
                        "MiniportDriverName",
                        Strings.Docu_UsbMiniportDriverName,
                        defaultVal2,
                        true,
                        true);
                    // Marked as global because its value is read and written through
                    // GetGlobalValue and UpdateGlobalValue and lives in a static, so it is shared
                    // by all USB instances.
                    configSetting2.IsGlobalSetting = true;
                    _InterfaceSettings.Add(configSetting2);

                    // Local address
                    List<string> defaultVal3 = new List<string>();
                    // Read as minimum, default and maximum this gives 1, 254 and 255 for the local
                    // address.
                    defaultVal3.Add("1");
                    defaultVal3.Add("254");
                    defaultVal3.Add("255");
                    GatewayDefaultConfigSetting configSetting3 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.USB,
                        GatewayConfigNodeEditorType.EditorNumericalUpDown,
                        Res.ParamLocalAddress,
                        "LocalAddress",
                        Strings.Docu_LocalAddress,
                        defaultVal3,
                        true,
                        true);
                    _InterfaceSettings.Add(configSetting3);

                    // Auto half duplex
                    List<string> defaultVal4 = new List<string>();
                    // FALSE comes first in both enum lists here.
                    defaultVal4.Add(Strings.FALSE);// false is by definition the default
                    defaultVal4.Add(Strings.TRUE);
                    GatewayDefaultConfigSetting configSetting4 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.USB,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamDuplex,
                        "HalfDuplexAutoNegotiate",
                        Strings.Docu_UsbHalfDuplexAutoNegotiate,
                        defaultVal4,
                        false,
                        true);
                    _InterfaceSettings.Add(configSetting4);

                    // Auto address
                    List<string> defaultVal5 = new List<string>();
                    defaultVal5.Add(Strings.FALSE);
                    defaultVal5.Add(Strings.TRUE);
                    GatewayDefaultConfigSetting configSetting5 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.USB,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamEnableAutoAddressing,
                        "EnableAutoAddressing",
                        Strings.Docu_UsbEnableAutoAddress,
                        defaultVal5,
                        false,
                        true);
                    _InterfaceSettings.Add(configSetting5);
                }
                return _InterfaceSettings;
            }
        }

        /// <summary>
        /// Called to retrive value for a special item. These settings have a corresponding configuration variable managed
        /// by the base class but must be owned by a specific driver.
        /// </summary>
        /// <param name="stSetting">Candidate items are the <see cref="GatewayConfig.GatewayConfigSettingsKeywords"/>.</param>
        /// <returns>The value of the item if somebody knows about the code or null if the code is unknown.</returns>
        public override string GetGlobalValue(string stSetting)
        {
            // Only MiniportDriverName is owned by this driver; every other key returns null to
            // mean the code is unknown.
            if (stSetting == "MiniportDriverName")
            {
                return MiniportDriverName;
            }
            return null;
        }

        /// <summary>
        /// Called to updateand apply the value. These settings have a corresponding configuration variable managed
        /// by the base class but must be owned by a specific driver.
        /// </summary>
        /// <param name="stSetting">Candidate items are the <see cref="GatewayConfig.GatewayConfigSettingsKeywords"/>.</param>
        /// <param name="stValue">The new value to apply.</param>
        public override void UpdateGlobalValue(string stSetting, string stValue)
        {
            // Other keys are silently ignored.
            if (stSetting == "MiniportDriverName")
            {
                MiniportDriverName = stValue;
            }
        }

        /// <summary>
        /// Gets or sets the miniport driver name
        /// </summary>
        public static string MiniportDriverName
        {
            // Static backing field: the value is shared process wide and starts as an empty
            // string.
            get { return _stMiniportDriverName; }
            set
            {
                _stMiniportDriverName = value;
            }
        }

        /// <summary>
        /// Gets or sets the vendor id.
        /// </summary>
        public string VendorId
        {
            get { return _stVendorId; }
            set
            {
                _stVendorId = value;
            }
        }

        /// <summary>
        /// Gets or sets the device id.
        /// </summary>
        public string DeviceId
        {
            get { return _stDeviceId; }
            set
            {
                _stDeviceId = value;
            }
        }

        /// <summary>
        /// Gets or sets the interface number.
        /// </summary>
        public string Interface
        {
            get { return _stInterface; }
            set
            {
                _stInterface = value;
            }
        }

        /// <summary>
        /// Gets or sets the configuration number.
        /// </summary>
        public string Config
        {
            get { return _stConfig; }
            set
            {
                _stConfig = value;
            }
        }

        /// <summary>
        /// Gets or sets the IN endpoint. (incoming telegrams to target, outgoing telegrams to host)
        /// </summary>
        public string EndpointIn
        {
            get { return _stEndpointIn; }
            set
            {
                _stEndpointIn = value;
            }
        }

        /// <summary>
        /// Gets or sets the OUT endpoint.   (outgoing telegrams from target, incoming telegrams from host)
        /// </summary>
        public string EndpointOut
        {
            get { return _stEndpointOut; }
            set
            {
                _stEndpointOut = value;
            }
        }

        /// <summary>
        /// Gets or sets the local address.
        /// </summary>
        public string LocalAddress
        {
            get { return _localAddress; }
            set
            {
                _localAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets a CheckState value that signifies whether half duplex shall be auto negotiated
        /// </summary>
        public CheckState AutoHalfDuplexNegotiate
        {
            get
            {
                return _autoHalfDuplexNegotiate;
            }
            set
            {
                _autoHalfDuplexNegotiate = value;
            }
        }

        /// <summary>
        /// Gets or sets a CheckState value that signifies whether auto addressing is enabled
        /// </summary>
        public CheckState AutoAddressing
        {
            get
            {
                return _autoAddressing;
            }
            set
            {
                _autoAddressing = value;
            }
        }
        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Implemented for IDataErrorInfo interface to support WPF databinding with 
        /// validitystate for textboxes
        /// </summary>
        public string Error
        {
            get
            {
                return _lastError;
            }
        }

        /// <summary>
        /// Implemented for IDataErrorInfo interface to support WPF databinding with 
        /// validitystate for textboxes
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Only Name is validated, and only when a DriverManager is present; without one
                // the name is reported valid.
                if (columnName == "Name")
                {
                    if (DriverManager != null)
                        DriverManager.CheckDriverName(this, out _lastError);
                    else
                        _lastError = string.Empty;
                }
                else
                {
                    // Any other column clears the error, overwriting an earlier name error, so
                    // Error only reflects the latest lookup.
                    _lastError = string.Empty;
                }
                return _lastError;
            }
        }
        #endregion

      
        /// <summary>
        /// Adds no checks of its own; the result is exactly the base class result.
        /// </summary>
        public override bool CheckError(out string message)
        {
            return base.CheckError(out message);
        }
    }
}
