using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Net;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{

    /// <summary>
    /// Holds TCP driver specific settings
    /// </summary>
    [TypeGuid("{A21BC4A1-B9C4-4AE2-B63C-F7784C548E64}")]
    public class TcpDrv : AbstractDriver, IDataErrorInfo, IGatewayConfigInterface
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
        /// The listen port for TCP/IP connections.
        /// </summary>
        int _listenPort = 11743;

        /// <summary>
        /// The inactivity timeout for a TCP/IP connection.
        /// </summary>
        string _InactivityTimeout;

        /// <summary>
        /// The IP address to listen on
        /// </summary>
        byte[] _ipAddress;

        /// <summary>
        /// A client shall be created.
        /// </summary>
        CheckState _enableClient = CheckState.Indeterminate;

        /// <summary>
        /// A server shall be created.
        /// </summary>
        CheckState _enableServer = CheckState.Indeterminate;

        /// <summary>
        /// Full access to the local network is permitted or access is limited to the local host
        /// </summary>
        CheckState _localAccessOnly = CheckState.Indeterminate;

        /// <summary>
        /// local address
        /// </summary>
        byte[] _localAddress;

        /// <summary>
        /// peer address
        /// </summary>
        byte[] _peerAddress;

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
                return GatewayConfigInterfaceType.TCP;
            }
        }

        /// <summary>
        /// Gets a human readable string interface's name
        /// </summary>
        public string HumanReadableName
        {
            get
            {
                return Strings.InterfaceName_TCP_IP;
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
            // A null data leaves every setting unchanged; no error is raised.
            if (data != null)
            {
                // Shared out variable for the three address cases; each TryParse overwrites it
                // before it is read.
                IPAddress iPAddress = null;

                switch (data.ConfigString)
                {
                    case "ipaddress":
                        // An unparsable or null setting becomes the four-byte all-zero address
                        // rather than keeping the old value. A parsed IPv6 string yields 16 bytes,
                        // so callers cannot assume a length of four.
                        if (IPAddress.TryParse(data.Setting, out iPAddress))
                            IpAddress = iPAddress.GetAddressBytes();
                        else
                            IpAddress = new byte[4];
                        break;
                    case "ListenPort":
                        int port = 0;
                        // On a failed parse the port falls back to 11743, the same value the field
                        // starts with and the middle entry of the ListenPort defaults. The parsed
                        // value is not range checked, so 0 or 70000 is stored as given.
                        if (int.TryParse(data.Setting, out port)) 
                            ListenPort = port;
                        else 
                            ListenPort = 11743;
                        break;
                    case "InactivityTimeout":
                        int inactivityTimeout = 0;
                        // Null clears the timeout, a numeric string is stored as the original
                        // text, and any other text leaves the previous value in place. For example
                        // "abc" keeps an earlier "60", while "0060" is stored as "0060".
                        if (data.Setting == null)
                            InactivityTimeout = null;
                        else if(int.TryParse(data.Setting, out inactivityTimeout)) 
                            InactivityTimeout = data.Setting;
                        break;
                    case "EnableClient":
                        // The string is compared with Strings.TRUE and Strings.FALSE exactly, so a
                        // differing case or spelling falls through to Indeterminate, the same
                        // state as never having been set.
                        if (data.Setting == Strings.TRUE)
                            EnableClient = CheckState.Checked;
                        else if (data.Setting == Strings.FALSE)
                            EnableClient = CheckState.Unchecked;
                        else
                            EnableClient = CheckState.Indeterminate;
                        break;
                    case "EnableServer":
                        if (data.Setting == Strings.TRUE)
                            EnableServer = CheckState.Checked;
                        else if (data.Setting == Strings.FALSE)
                            EnableServer = CheckState.Unchecked;
                        else
                            EnableServer = CheckState.Indeterminate;
                        break;
                    case "LocalAccessOnly":
                        if (data.Setting == Strings.TRUE)
                            LocalAccessOnly = CheckState.Checked;
                        else if (data.Setting == Strings.FALSE)
                            LocalAccessOnly = CheckState.Unchecked;
                        else
                            LocalAccessOnly = CheckState.Indeterminate;
                        break;
                    case "LocalAddress":
                        if (IPAddress.TryParse(data.Setting, out iPAddress))
                            LocalAddress = iPAddress.GetAddressBytes();
                        else
                            LocalAddress = new byte[4];
                        break;
                    case "PeerAddress":
                        if (IPAddress.TryParse(data.Setting, out iPAddress))
                            PeerAddress = iPAddress.GetAddressBytes();
                        else
                            PeerAddress = new byte[4];
                        break;
                    // Unknown config strings are ignored so that keys for other settings pass
                    // through without effect.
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
            // Settings for any other interface type are ignored, so one call can be offered to
            // every driver.
            if (AssociatedInterface == GatewayConfigInterfaceType.TCP)
            {
                // Only keys that appear in the available settings are accepted; an unknown
                // ConfigString adds nothing. Calling twice with the same key adds a second entry,
                // since nothing checks for duplicates.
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
            // The live list is returned, so callers that add or clear entries change this driver's
            // online settings directly.
            get { return _InterfaceSettingsOnline; }
        }

        /// <summary>
        /// Gets a list of settings that can be made for this interface
        /// </summary>
        public List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
        {
            get
            {
                // The list is built once on first access and then reused, so later changes to any
                // setting object persist for this instance.
                if (_InterfaceSettings == null)
                {
                    _InterfaceSettings = new List<GatewayDefaultConfigSetting>();

                    // IP address
                    List<string> defaultVal1 = new List<string>();
                    defaultVal1.Add("127.0.0.1");
                    GatewayDefaultConfigSetting configSetting1 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorIpAddress,
                        Res.ParamIPAddress,
                        "ipaddress",
                        Strings.Docu_TcpIpAddress,
                        defaultVal1,
                        true,
                        true);
                    _InterfaceSettings.Add(configSetting1);

                    // Port
                    List<string> defaultVal2 = new List<string>();
                    // Numeric up-down settings list three values; read as minimum, default and
                    // maximum this gives 1000, 11743 and 65535, and the 11743 matches the field
                    // initialiser and the parse fallback.
                    defaultVal2.Add("1000");
                    defaultVal2.Add("11743");
                    defaultVal2.Add("65535");
                    GatewayDefaultConfigSetting configSetting2 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorNumericalUpDown,
                        Res.ParamPort,
                        "ListenPort",
                        Strings.Docu_TcpListenPort,
                        defaultVal2,
                        true,
                        false);
                    _InterfaceSettings.Add(configSetting2);

                    // Inactivity engine timeout
                    List<string> defaultVal3 = new List<string>();
                    // The same three-value pattern gives 30, 60 and 600 for the timeout.
                    defaultVal3.Add("30");
                    defaultVal3.Add("60");
                    defaultVal3.Add("600");
                    GatewayDefaultConfigSetting configSetting3 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorNumericalUpDown,
                        Res.ParamInactivityTimeout,
                        "InactivityTimeout",
                        Strings.Docu_TcpInactivityTimeout,
                        defaultVal3,
                        true,
                        true);
                    _InterfaceSettings.Add(configSetting3);

                    // Enable client
                    List<string> defaultVal4 = new List<string>();
                    // For the enum settings the first entry comes first in the list; the client
                    // and server lists put TRUE first, while LocalAccessOnly puts FALSE first.
                    defaultVal4.Add(Strings.TRUE);
                    defaultVal4.Add(Strings.FALSE);
                    GatewayDefaultConfigSetting configSetting4 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamEnableClient,
                        "EnableClient",
                        Strings.Docu_TcpEnableClient,
                        defaultVal4,
                        false,
                        true);
                    _InterfaceSettings.Add(configSetting4);

                    // Enable server
                    List<string> defaultVal5 = new List<string>();
                    defaultVal5.Add(Strings.TRUE);
                    defaultVal5.Add(Strings.FALSE);
                    GatewayDefaultConfigSetting configSetting5 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamEnableServer,
                        "EnableServer",
                        Strings.Docu_TcpEnableServer,
                        defaultVal5,
                        false,
                        true);
                    _InterfaceSettings.Add(configSetting5);

                    // Local access only
                    List<string> defaultVal6 = new List<string>();
                    defaultVal6.Add(Strings.FALSE);// false is by definition the default
                    defaultVal6.Add(Strings.TRUE);
                    GatewayDefaultConfigSetting configSetting6 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamLocalAccessOnly,
                        "LocalAccessOnly",
                        Strings.Docu_TcpLocalAccessOnly,
                        defaultVal6,
                        false,
                        true);
                    _InterfaceSettings.Add(configSetting6);

                    // Local address
                    List<string> defaultVal7 = new List<string>();
                    defaultVal7.Add("127.0.0.1");
                    GatewayDefaultConfigSetting configSetting7 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorIpAddress,
                        Res.ParamLocalAddress,
                        "LocalAddress",
                        Strings.Docu_TcpLocalAddress,
                        defaultVal7,
                        true,
                        true);
                    _InterfaceSettings.Add(configSetting7);

                    // Peer address
                    List<string> defaultVal8 = new List<string>();
                    defaultVal8.Add("127.0.0.1");
                    GatewayDefaultConfigSetting configSetting8 = new GatewayDefaultConfigSetting
                        (GatewayConfigInterfaceType.TCP,
                        GatewayConfigNodeEditorType.EditorIpAddress,
                        Res.ParamPeerAddress,
                        "PeerAddress",
                        Strings.Docu_TcpPeerAddress,
                        defaultVal8,
                        true,
                        true);
                    _InterfaceSettings.Add(configSetting8);
                    
                }
                return _InterfaceSettings;
            }
        }

        #endregion

        #region TCP/IP Setting Properties

        /// <summary>
        /// Gets or sets the inactivity timeout
        /// </summary>
        public string InactivityTimeout
        {
            get
            {
                return _InactivityTimeout;
            }
            set
            {
                _InactivityTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the IP address for the server
        /// </summary>
        public byte[] IpAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets an integer value that signifies the TCP/IP listener port
        /// </summary>
        public int ListenPort
        {
            get
            {
                return _listenPort;
            }
            set
            {
                _listenPort = value;
            }
        }

        /// <summary>
        /// Gets or sets a CheckState value that signifies whether a client should be created
        /// </summary>
        public CheckState EnableClient
        {
            get
            {
                return _enableClient;
            }
            set
            {
                _enableClient = value;
            }
        }

        /// <summary>
        /// Gets or sets a CheckState value that signifies whether a server should be created
        /// </summary>
        public CheckState EnableServer
        {
            get
            {
                return _enableServer;
            }
            set
            {
                _enableServer = value;
            }
        }

        /// <summary>
        /// Gets or sets a CheckState value that signifies whether full access to the local network is permitted or access is limited to the local host
        /// </summary>
        public CheckState LocalAccessOnly
        {
            get
            {
                return _localAccessOnly;
            }
            set
            {
                _localAccessOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets the IP address for local address
        /// </summary>
        public byte[] LocalAddress
        {
            get { return _localAddress; }
            set
            {
                _localAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the IP address for peer address
        /// </summary>
        public byte[] PeerAddress
        {
            get { return _peerAddress; }
            set
            {
                _peerAddress = value;
            }
        }
        #endregion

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
                // Each lookup recomputes _lastError, so Error reports only the result of the most
                // recent column queried, not a summary for the whole object.
                switch (columnName)
                {
                    case "ipaddress":
                        Validator.CheckIp(IpAddress, out _lastError);
                        break;
                    case "LocalAddress":
                        Validator.CheckIp(LocalAddress, out _lastError);
                        break;
                    case "PeerAddress":
                        Validator.CheckIp(PeerAddress, out _lastError);
                        break;
                    // Columns without a check clear the error, which also wipes an address error
                    // raised by an earlier lookup.
                    default:
                        _lastError = string.Empty;
                        break;
                }
              
                return _lastError;
            }
        }
    }
}
