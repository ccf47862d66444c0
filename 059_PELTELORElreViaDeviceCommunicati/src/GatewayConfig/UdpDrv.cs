/*
 * Holds the configuration of one UDP gateway interface and converts it between the string
 * key/value form used by the gateway configuration editor and typed properties. Values arrive
 * through UpdateSetting or UpdateGlobalValue. Per-interface values (address, mask, port index, PPP
 * address, cycle time) live in instance fields. The rest (interface count, default port index,
 * adapter sorting, broadcasts, bind and sort options) live in static fields shared by every
 * UdpDrv, and GetGlobalValue reads them back as strings. InterfaceSettingsAvailable lazily builds
 * setting descriptors whose ConfigString keys match the keys the other methods switch on. Integer
 * settings use -1 and tri-state settings use Indeterminate to mean "not set".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.DeviceCommunicationEditor.TargetSupportHelper;
using System.Net;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// UDP driver that is both a configurable gateway interface and a data-bound object that
    /// reports validation errors per property.
    /// </summary>
    [TypeGuid("{A1BD4105-EAE5-4165-A811-2F1F857212EE}")]
    public class UdpDrv : AbstractDriver, IDataErrorInfo, IGatewayConfigInterface
    {
        public UdpDrv()
            : base()
        {
        }

        #region IGatewayConfigInterface Members
        /// <summary>
        /// Fixed to UDP; AddGatewayOnlineConfigSetting relies on this value to accept only settings
        /// meant for this interface type.
        /// </summary>
        public GatewayConfigInterfaceType InterfaceType
        {
            get { return GatewayConfigInterfaceType.UDP; }
        }

        public string HumanReadableName
        {
            get { return Strings.InterfaceName_UDP_IP; }
        }

        /// <summary>
        /// A fresh GUID is generated for each instance, so two UdpDrv objects never share an
        /// AssociatedDriverGuid; nothing in this class stores or restores it.
        /// </summary>
        private readonly Guid _guidAssociatedDriver = Guid.NewGuid();

        public Guid AssociatedDriverGuid
        {
            get { return _guidAssociatedDriver; }
        }

        /// <summary>
        /// Applies one key/value pair to the matching property. Keys are compared case-sensitively
        /// and must equal the ConfigString values registered in InterfaceSettingsAvailable; an
        /// unknown key changes nothing.
        /// </summary>
        public void UpdateSetting(ConfigNodeData data)
        {
            // A null node is ignored so callers can pass lookup results without checking them
            // first.
            if (data == null)
                return;

            switch (data.ConfigString)
            {
                case "Name":
                    Name = data.Setting;
                    break;

                case "ipaddress":
                    IPAddress ip = null;
                    if (IPAddress.TryParse(data.Setting, out ip))
                        IpAddress = ip.GetAddressBytes();
                    else
                        IpAddress = new byte[4];
                    break;

                // Same parsing rule as the IP address: an invalid mask becomes four zero bytes.
                case "networkmask":
                    IPAddress nm = null;
                    if (IPAddress.TryParse(data.Setting, out nm))
                        NetworkMask = nm.GetAddressBytes();
                    else
                        NetworkMask = new byte[4];
                    break;

                // An unparseable index resets to -1, which the "PortIndex" validator then reports
                // as out of range.
                case "portindex":
                    int iIndex = 0;
                    if (Int32.TryParse(data.Setting, out iIndex))
                        PortIndex = iIndex;
                    else
                        PortIndex = -1;
                    break;

                // Unlike the other address keys, a non-null but unparseable value leaves the
                // previous PPP address untouched; only an explicit null clears it.
                case "PPPRemoteAddress":
                    IPAddress pppRemAddr = null;
                    if (data.Setting == null)
                        PppRemoteAddress = null;
                    else if (IPAddress.TryParse(data.Setting, out pppRemAddr))
                        PppRemoteAddress = pppRemAddr.GetAddressBytes();
                    break;

                // MaxInterfaces is static, so this write affects every UdpDrv instance, not only
                // this one.
                case "MaxInterfaces":
                    int iMaxInt = -1;
                    if (Int32.TryParse(data.Setting, out iMaxInt))
                        MaxInterfaces = iMaxInt;
                    else
                        MaxInterfaces = -1;
                    break;

                // The cycle time is per instance; -1 marks a missing or invalid value.
                case "UdpSysSocketUpdateCycleTime":
                    int iUdpTime = -1;
                    if (Int32.TryParse(data.Setting, out iUdpTime))
                        UdpCycleTime = iUdpTime;
                    else
                        UdpCycleTime = -1;
                    break;

                case "DefaultPortIndex":
                    int iDefPortIndex = -1;
                    if (Int32.TryParse(data.Setting, out iDefPortIndex))
                        DefaultPortIndex = iDefPortIndex;
                    else
                        DefaultPortIndex = -1;
                    break;

                // String equality is ordinal and case-sensitive, so any text other than exactly
                // Strings.TRUE or Strings.FALSE leaves the flag Indeterminate, which
                // GetGlobalValue treats as "no value".
                case "SortAdaptersAtStartup":
                    if (data.Setting == Strings.TRUE)
                        SortAdapters = CheckState.Checked;
                    else if (data.Setting == Strings.FALSE)
                        SortAdapters = CheckState.Unchecked;
                    else
                        SortAdapters = CheckState.Indeterminate;
                    break;

                case "SendGlobalBroadcast":
                    if (data.Setting == Strings.TRUE)
                        SendGlobalBroadcasts = CheckState.Checked;
                    else if (data.Setting == Strings.FALSE)
                        SendGlobalBroadcasts = CheckState.Unchecked;
                    else
                        SendGlobalBroadcasts = CheckState.Indeterminate;
                    break;

                // The setting is matched against enum member names, and the enum's integer value
                // is stored. For example, "UDP_BIND_TWO_SOCKETS" stores
                // (int)UdpBindOption.UDP_BIND_TWO_SOCKETS, and anything else stores -1.
                case "BindOption":
                    if (data.Setting == Enum.GetName(typeof(UdpBindOption), UdpBindOption.UDP_BIND_ADDRESS))
                        BindOptions = (int)UdpBindOption.UDP_BIND_ADDRESS;
                    else if (data.Setting == Enum.GetName(typeof(UdpBindOption), UdpBindOption.UDP_BIND_INADDR_ANY))
                        BindOptions = (int)UdpBindOption.UDP_BIND_INADDR_ANY;
                    else if (data.Setting == Enum.GetName(typeof(UdpBindOption), UdpBindOption.UDP_BIND_TWO_SOCKETS))
                        BindOptions = (int)UdpBindOption.UDP_BIND_TWO_SOCKETS;
                    else
                        BindOptions = -1;
                    break;

                // Same name-to-integer mapping as BindOption, using UdpSortOption names.
                case "SortOption":
                    if (data.Setting == Enum.GetName(typeof(UdpSortOption), UdpSortOption.UDP_PACKET_SORT_NONE))
                        SortOptions = (int)UdpSortOption.UDP_PACKET_SORT_NONE;
                    else if (data.Setting == Enum.GetName(typeof(UdpSortOption), UdpSortOption.UDP_PACKET_SORT_INCOMING))
                        SortOptions = (int)UdpSortOption.UDP_PACKET_SORT_INCOMING;
                    else if (data.Setting == Enum.GetName(typeof(UdpSortOption), UdpSortOption.UDP_PACKET_SORT_OUTGOING))
                        SortOptions = (int)UdpSortOption.UDP_PACKET_SORT_OUTGOING;
                    else
                        SortOptions = -1;
                    break;
            }
        }

        /// <summary>
        /// Online values collected from a connected gateway, each linked to its descriptor; the
        /// list only grows through AddGatewayOnlineConfigSetting.
        /// </summary>
        private List<GatewayOnlineConfigSetting> _InterfaceSettingsOnline = new List<GatewayOnlineConfigSetting>();

        public List<GatewayOnlineConfigSetting> InterfaceSettingsOnline
        {
            get { return _InterfaceSettingsOnline; }
        }

        /// <summary>
        /// Wraps a value read online in a GatewayOnlineConfigSetting tied to its descriptor.
        /// Settings for other interface types, or with a key that has no descriptor, are silently
        /// dropped.
        /// </summary>
        public void AddGatewayOnlineConfigSetting(GatewayConfigInterfaceType AssociatedInterface, String ConfigString, String Value)
        { 
            if (AssociatedInterface == GatewayConfigInterfaceType.UDP)
            {
                // Descriptor keys are distinct, so one call adds at most one entry. Repeated calls
                // for the same key add further entries instead of replacing the earlier one.
                foreach (GatewayDefaultConfigSetting gcns in InterfaceSettingsAvailable)
                {
                    if (gcns.ConfigString == ConfigString)
                    {
                        GatewayOnlineConfigSetting onlineSetting = new GatewayOnlineConfigSetting(gcns, AssociatedInterface, ConfigString, Value);
                        _InterfaceSettingsOnline.Add(onlineSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Built on first access and then reused for the lifetime of this instance.
        /// </summary>
        private List<GatewayDefaultConfigSetting> _InterfaceSettings;

        /// <summary>
        /// Each descriptor pairs an editor type, a display name, the ConfigString key used by
        /// UpdateSetting and the global methods, a help text, and an optional list of values handed
        /// to the editor. Descriptors flagged IsGlobalSetting correspond exactly to the static
        /// properties served by GetGlobalValue and UpdateGlobalValue.
        /// </summary>
        public List<GatewayDefaultConfigSetting> InterfaceSettingsAvailable
        {
            get
            {
                // Lazy construction; the same list object is returned afterwards, so changes a
                // caller makes to it persist in later reads.
                if (_InterfaceSettings == null)
                {
                    _InterfaceSettings = new List<GatewayDefaultConfigSetting>();

                    // Driver name
                    GatewayDefaultConfigSetting gcns1 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorPlainText,
                        Res.ParamName,
                        "Name",
                        Strings.Docu_Name,
                        null,
                        true,
                        false);
                    _InterfaceSettings.Add(gcns1);

                    // IP address
                    List<string> listConfigValues2 = new List<string>();
                    // The value list handed to the IP address editor holds one address string.
                    listConfigValues2.Add("127.0.0.1");
                    GatewayDefaultConfigSetting gcns2 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorIpAddress,
                        Res.ParamIPAddress,
                        "ipaddress",
                        Strings.Docu_TcpIpAddress,
                        listConfigValues2,
                        true,
                        true);
                    _InterfaceSettings.Add(gcns2);

                    // Network mask
                    List<string> listConfigValues3 = new List<string>();
                    listConfigValues3.Add("255.255.255.0");
                    GatewayDefaultConfigSetting gcns3 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorIpAddress,
                        Res.ParamNetworkMask,
                        "networkmask",
                        Strings.Docu_NetworkMask,
                        listConfigValues3,
                        true,
                        true);

                    _InterfaceSettings.Add(gcns3);

                    // Port index
                    List<string> listConfigValues4 = new List<string>();
                    // The numeric editors receive two or three numeric strings; which position the
                    // editor uses for what is decided by the editor, not here.
                    listConfigValues4.Add("0");
                    listConfigValues4.Add("3");
                    GatewayDefaultConfigSetting gcns4 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorNumericalUpDown,
                        Res.ParamPortIndex,
                        "portindex",
                        Strings.Docu_UdpIpPortIndex,
                        listConfigValues4,
                        false,
                        true);
                    _InterfaceSettings.Add(gcns4);

                    // Remote address for PPP
                    List<string> listConfigValues5 = new List<string>();
                    listConfigValues5.Add("127.0.0.1");
                    GatewayDefaultConfigSetting gcns5 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorIpAddress,
                        Res.ParamPppAddress,
                        "PPPRemoteAddress",
                        Strings.Docu_PppAddress,
                        listConfigValues5,
                        true,
                        true);
                    _InterfaceSettings.Add(gcns5);

                    // Update cycle time for UDP socket connection
                    List<string> listConfigValues6 = new List<string>();
                    listConfigValues6.Add("0");
                    listConfigValues6.Add("5");
                    listConfigValues6.Add("60");
                    GatewayDefaultConfigSetting gcns6 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorNumericalUpDown,
                        Res.ParamUdpCycleTime,
                        "UdpSysSocketUpdateCycleTime",
                        Strings.Docu_UdpMaxCycleTime,
                        listConfigValues6,
                        true,
                        true);
                    _InterfaceSettings.Add(gcns6);

                    // Maximum interface number
                    List<string> listConfigValues7 = new List<string>();
                    listConfigValues7.Add("0");
                    listConfigValues7.Add("5");
                    listConfigValues7.Add("15");
                    GatewayDefaultConfigSetting gcns7 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorNumericalUpDown,
                        Res.ParamUdpMaxInterfaces,
                        "MaxInterfaces",
                        Strings.Docu_UdpMaxInterfaces,
                        listConfigValues7,
                        true,
                        true);
                    // From here on, descriptors marked global correspond to static properties, so
                    // their values are shared by all UDP interfaces.
                    gcns7.IsGlobalSetting = true;
                    _InterfaceSettings.Add(gcns7);

                    // Global broadcast
                    List<string> listConfigValues8 = new List<string>();
                    // The boolean choices use the same Strings.FALSE/Strings.TRUE texts that
                    // UpdateSetting and the global methods compare against, so a selected entry
                    // round-trips.
                    listConfigValues8.Add(Strings.FALSE);
                    listConfigValues8.Add(Strings.TRUE);
                    GatewayDefaultConfigSetting gcns8 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamUdpSendGlobalBroadcast,
                        "SendGlobalBroadcast",
                        Strings.Docu_UdpSendGlobalBroadcast,
                        listConfigValues8,
                        false,
                        true);
                    gcns8.IsGlobalSetting = true;
                    _InterfaceSettings.Add(gcns8);

                    // Default port index
                    List<string> listConfigValues9 = new List<string>();
                    listConfigValues9.Add("0");
                    listConfigValues9.Add("3");
                    listConfigValues9.Add("3");
                    GatewayDefaultConfigSetting gcns9 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorNumericalUpDown,
                        Res.ParamNewPortIndex,
                        "DefaultPortIndex",
                        Strings.Docu_UdpIpNewPortIndex,
                        listConfigValues9,
                        false,
                        true);
                    gcns9.IsGlobalSetting = true;
                    _InterfaceSettings.Add(gcns9);

                    // Sort adapters
                    List<string> listConfigValues10 = new List<string>();
                    listConfigValues10.Add(Strings.FALSE);
                    listConfigValues10.Add(Strings.TRUE);
                    GatewayDefaultConfigSetting gcns10 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamSortAdaptersAtStartup,
                        "SortAdaptersAtStartup",
                        Strings.Docu_UdpIpSortAdapters,
                        listConfigValues10,
                        false,
                        true);
                    gcns10.IsGlobalSetting = true;
                    _InterfaceSettings.Add(gcns10);

                    // Bind options
                    List<string> listConfigValues11 = new List<string>();
                    // Choices are the enum member names, matching the names UpdateSetting compares
                    // and GetGlobalValue returns.
                    listConfigValues11.Add(Enum.GetName(typeof(UdpBindOption), UdpBindOption.UDP_BIND_ADDRESS));
                    listConfigValues11.Add(Enum.GetName(typeof(UdpBindOption), UdpBindOption.UDP_BIND_INADDR_ANY));
                    listConfigValues11.Add(Enum.GetName(typeof(UdpBindOption), UdpBindOption.UDP_BIND_TWO_SOCKETS));
                    GatewayDefaultConfigSetting gcns11 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamUdpBindOptions,
                        "BindOption",
                        Strings.Docu_UdpBindOptions,
                        listConfigValues11,
                        false,
                        true);
                    gcns11.IsGlobalSetting = true;
                    _InterfaceSettings.Add(gcns11);

                    // Sort options
                    List<string> listConfigValues12 = new List<string>();
                    listConfigValues12.Add(Enum.GetName(typeof(UdpSortOption), UdpSortOption.UDP_PACKET_SORT_NONE));
                    listConfigValues12.Add(Enum.GetName(typeof(UdpSortOption), UdpSortOption.UDP_PACKET_SORT_INCOMING));
                    listConfigValues12.Add(Enum.GetName(typeof(UdpSortOption), UdpSortOption.UDP_PACKET_SORT_OUTGOING));
                    GatewayDefaultConfigSetting gcns12 = new GatewayDefaultConfigSetting(
                        GatewayConfigInterfaceType.UDP,
                        GatewayConfigNodeEditorType.EditorEnum,
                        Res.ParamUdpSortOptions,
                        "SortOption",
                        Strings.Docu_UdpSortOptions,
                        listConfigValues12,
                        false,
                        true);
                    gcns12.IsGlobalSetting = true;
                    _InterfaceSettings.Add(gcns12);
                }
                
                return _InterfaceSettings;
            }
        }
        #endregion

        #region IGatewaySupportsGlobalSettings Members

        /// <summary>
        /// Returns the string form of a shared setting, or null when it is unset (-1 or
        /// Indeterminate) or the key is not one of the six global keys.
        /// </summary>
        public override string GetGlobalValue(string stSetting)
        {
            // Handled as a separate early return before the else-if chain; an unset count falls
            // through and the chain then finds no match, ending at null.
            if (stSetting == "MaxInterfaces" && MaxInterfaces > -1)
                return MaxInterfaces.ToString();

            // Converts the stored integer back to its member name, e.g. (int)UDP_BIND_INADDR_ANY
            // gives "UDP_BIND_INADDR_ANY". An integer with no matching member yields null.
            if (stSetting == "BindOption" && BindOptions > -1)
                return Enum.GetName(typeof(UdpBindOption), BindOptions);
            else if (stSetting == "SortOption" && SortOptions > -1)
                return Enum.GetName(typeof(UdpSortOption), SortOptions);
            else if (stSetting == "SendGlobalBroadcast")
            {
                // Indeterminate matches neither branch, so control leaves the chain and null is
                // returned.
                if (SendGlobalBroadcasts == CheckState.Checked)
                    return Strings.TRUE;
                else if (SendGlobalBroadcasts == CheckState.Unchecked)
                    return Strings.FALSE;
            }
            else if (stSetting == "DefaultPortIndex" && DefaultPortIndex > -1)
                return DefaultPortIndex.ToString();

            else if (stSetting == "SortAdaptersAtStartup")
            {
                if (SortAdapters == CheckState.Checked)
                    return Strings.TRUE;
                else if (SortAdapters == CheckState.Unchecked)
                    return Strings.FALSE;
            }

            return null;
        }

        /// <summary>
        /// Writes a shared setting from its string form. Invalid input leaves the current value
        /// unchanged, unlike UpdateSetting, which resets to -1 or Indeterminate.
        /// </summary>
        public override void UpdateGlobalValue(string stSetting, string stValue)
        {
            // Shared out target for the integer parses; it is read only when the matching TryParse
            // succeeds.
            int iI = 0;

            if (stSetting == "MaxInterfaces" && Int32.TryParse(stValue, out iI))
                MaxInterfaces = iI;

            else if (stSetting == "BindOption")
            {
                UdpBindOption option;
                // Enum.TryParse with the generic out overload is case-sensitive, so the value must
                // match the member name as written.
                if (Enum.TryParse(stValue, out option))
                    BindOptions = (int)option;
            }
            else if (stSetting == "SortOption")
            {
                UdpSortOption option;
                if (Enum.TryParse(stValue, out option))
                    SortOptions = (int)option;
            }
            else if (stSetting == "SendGlobalBroadcast")
            {
                // Values other than exactly Strings.TRUE or Strings.FALSE are ignored and keep the
                // previous state.
                if (stValue == Strings.TRUE)
                    SendGlobalBroadcasts = CheckState.Checked;
                if (stValue == Strings.FALSE)
                    SendGlobalBroadcasts = CheckState.Unchecked;
            }
            else if (stSetting == "DefaultPortIndex" && Int32.TryParse(stValue, out iI))
                DefaultPortIndex = iI;

            else if (stSetting == "SortAdaptersAtStartup")
            {
                if (stValue == Strings.TRUE)
                    SortAdapters = CheckState.Checked;
                if (stValue == Strings.FALSE)
                    SortAdapters = CheckState.Unchecked;
            }
        }

        #endregion

        /// <summary>
        /// Raw address bytes as set by UpdateSetting; null until an "ipaddress" value has been
        /// applied.
        /// </summary>
        private byte[] _ipAddress;

        public byte[] IpAddress
        {
            get
            {
                return this._ipAddress;
            }
            set
            {
                this._ipAddress = value;
            }
        }

        private byte[] _networkMask;

        public byte[] NetworkMask
        {
            get
            {
                return this._networkMask;
            }
            set
            {
                this._networkMask = value;
            }
        }

        /// <summary>
        /// -1 means no port index has been set yet, and it fails the 0-to-3 check in the indexer.
        /// </summary>
        private int _portIndex = -1;

        public int PortIndex
        {
            get
            {
                return this._portIndex;
            }
            set
            {
                this._portIndex = value;
            }
        }

        /// <summary>
        /// Stays null when no PPP address is configured, or after an explicit null setting.
        /// </summary>
        private byte[] _pppRemoteAddress;

        public byte[] PppRemoteAddress
        {
            get
            {
                return this._pppRemoteAddress;
            }
            set
            {
                this._pppRemoteAddress = value;
            }
        }

        /// <summary>
        /// Static, so the value is shared by all UdpDrv instances and survives individual
        /// instances.
        /// </summary>
        private static int _nMaxUdpInterfaces = -1;
        public static int MaxInterfaces
        {
            get
            {
                return _nMaxUdpInterfaces;
            }
            set
            {
                _nMaxUdpInterfaces = value;
            }
        }

        /// <summary>
        /// Per-instance value, unlike the other numeric settings, which are static.
        /// </summary>
        private int _nUdpCycleTime = -1; 
        public int UdpCycleTime
        {
            get
            {
                return _nUdpCycleTime;
            }
            set
            {
                _nUdpCycleTime = value;
            }
        }

        /// <summary>
        /// Static and shared, like MaxInterfaces; -1 means unset.
        /// </summary>
        private static int _nDefaultPortIndex = -1;
        public static int DefaultPortIndex
        {
            get
            {
                return _nDefaultPortIndex;
            }
            set
            {
                _nDefaultPortIndex = value;
            }
        }

        /// <summary>
        /// Tri-state: Checked and Unchecked map to Strings.TRUE/FALSE, and Indeterminate means no
        /// value.
        /// </summary>
        private static CheckState _sortAdapters = CheckState.Indeterminate;
        public static CheckState SortAdapters
        {
            get
            {
                return _sortAdapters;
            }
            set
            {
                _sortAdapters = value;
            }
        }

        /// <summary>
        /// Same tri-state convention as SortAdapters, shared across instances.
        /// </summary>
        private static CheckState _sendGlobalBroadcasts = CheckState.Indeterminate;
        public static CheckState SendGlobalBroadcasts
        {
            get
            {
                return _sendGlobalBroadcasts;
            }
            set
            {
                _sendGlobalBroadcasts = value;
            }
        }

        /// <summary>
        /// Holds the integer value of a UdpBindOption member, or -1 when unset.
        /// </summary>
        private static int _nBindOptions = -1;
        public static int BindOptions
        {
            get
            {
                return _nBindOptions;
            }
            set
            {
                _nBindOptions = value;
            }
        }

        /// <summary>
        /// Holds the integer value of a UdpSortOption member, or -1 when unset.
        /// </summary>
        private static int _nSortOptions = -1;
        public static int SortOptions
        {
            get
            {
                return _nSortOptions;
            }
            set
            {
                _nSortOptions = value;
            }
        }

        /// <summary>
        /// Written as a side effect of every indexer lookup, so Error reflects only the most
        /// recently validated property.
        /// </summary>
        string _lastError = string.Empty;
        #region IDataErrorInfo Members

        /// <summary>
        /// Returns the message from the last indexer call, not an aggregate over all properties.
        /// </summary>
        public string Error
        {
            get { return _lastError; }
        }

        /// <summary>
        /// Validates a single property by name and returns its error text; an empty string means
        /// valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                switch (columnName)
                {
                    case "IpAddress":
                        // Validator.CheckIp writes its message straight into _lastError through
                        // the out parameter.
                        Validator.CheckIp(this.IpAddress, out _lastError);
                        break;
                    case "Name":
                        // Name uniqueness can only be checked when a driver manager is attached;
                        // without one the name is accepted.
                        if (DriverManager != null)
                            DriverManager.CheckDriverName(this, out _lastError);
                        else
                            _lastError = String.Empty;
                        break;
                    case "PortIndex":
                        // Only indices 0 to 3 are accepted. For example, PortIndex = 4 or the
                        // initial -1 produces Res.ErrorInvalidValue.
                        if (this.PortIndex < 0 || this.PortIndex > 3)
                            _lastError = Res.ErrorInvalidValue;
                        else
                            _lastError = String.Empty;
                        break;
                    // Properties without a rule, such as NetworkMask or PppRemoteAddress, always
                    // validate as correct and clear any earlier message.
                    default:
                        _lastError = String.Empty;
                        break;
                }
                return _lastError;
            }
        }

        #endregion

    }
}
