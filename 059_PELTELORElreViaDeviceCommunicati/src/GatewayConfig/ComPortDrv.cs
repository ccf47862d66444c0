/*
 * Holds the editable configuration of one serial-port gateway interface and offers a second,
 * shared-memory one with the same shape. Raw name/value setting nodes enter through UpdateSetting,
 * which parses each text into typed properties. InterfaceSettingsAvailable lazily builds the fixed
 * catalogue of settings an editor may show. AddGatewayOnlineConfigSetting pairs incoming online
 * values with that catalogue by config string. Validation runs through the IDataErrorInfo indexer
 * and CheckError, which share one last-error field, so Error always reflects whichever check ran
 * most recently.
 */
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// A gateway-time instance with the configuration of the serial port
    /// </summary>
    [TypeGuid("{C85C6465-1F7B-4A27-BC5E-5571019120CF}")]
    public class ComPortDrv : AbstractDriver, IDataErrorInfo, IGatewayConfigInterface
    {
        /// <summary>
        /// Starts at -1 and is only changed through InstanceNr; nothing in this class reads it for
        /// parsing or validation.
        /// </summary>
        private int _nInstanceNr = -1;

        /// <summary>
        /// Stays null until InterfaceSettingsAvailable is first read, then holds the cached
        /// catalogue for the life of the instance.
        /// </summary>
        private List<GatewayDefaultConfigSetting> _InterfaceSettings;

        /// <summary>
        /// Only ever appended to by AddGatewayOnlineConfigSetting, so entries accumulate across
        /// calls and are never replaced or removed here.
        /// </summary>
        private List<GatewayOnlineConfigSetting> _InterfaceSettingsOnline = new List<GatewayOnlineConfigSetting>();

        /// <summary>
        /// Generated once at construction, so two instances built from identical settings still
        /// report different AssociatedDriverGuid values.
        /// </summary>
        private readonly Guid _guidAssociatedDriver = Guid.NewGuid();

        private int _nRouterInstanceNr = -1;

        /// <summary>
        /// Starts at 1, the lower bound of the Port restriction built in
        /// InterfaceSettingsAvailable.
        /// </summary>
        private int _nComPort = 1;

        /// <summary>
        /// Starts at 57600, the same value given as ExplicitDefault for the Baudrate catalogue
        /// entry.
        /// </summary>
        private int _nBaudrate = 57600;

        private string _stPrefix;

        private string _stLocalAddress;

        private ComParity _parity;

        /// <summary>
        /// Holds an internal code rather than the stop-bit count: UpdateSetting stores 1, 2 or 3
        /// for "1", "1.5" or "2", and -1 for anything else, which is also the starting value.
        /// </summary>
        private int _nStopBits = -1;

        /// <summary>
        /// The three CheckStates encode true, false and not given; Indeterminate is the starting
        /// point and what a null setting maps back to.
        /// </summary>
        private CheckState _EnableAutoAddressing = CheckState.Indeterminate;

        private CheckState _nHalfDuplex = CheckState.Indeterminate;

        private CheckState _nEnableRtsToggle = CheckState.Indeterminate;

        /// <summary>
        /// -1 marks a timeout that was never set or could not be parsed as an integer.
        /// </summary>
        private int _nPortTimeout = -1;

        /// <summary>
        /// Uses 0 for RS232, 1 for RS485 and -1 for anything else, as UpdateSetting assigns.
        /// </summary>
        private int _nPhysicalMode = -1;

        /// <summary>
        /// Shared by the indexer, the private checks and CheckError; each check overwrites it, and
        /// the indexer clears it on success.
        /// </summary>
        private string _lastError = string.Empty;

        #region IGatewayConfigInterfaceClass

        /// <summary>
        /// Get the Interface type value.
        /// </summary> 
        public GatewayConfigInterfaceType InterfaceType
        {
            get { return GatewayConfigInterfaceType.SERIAL_PORT; }
        }

        public string HumanReadableName
        {
            get { return Strings.InterfaceName_COM; }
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
            // A null node is ignored, and any ConfigString that matches no case label leaves every
            // property unchanged.
            if (data != null)
            {
                // Labels are compared as exact, case-sensitive strings, so they must match the
                // ConfigString keys created in InterfaceSettingsAvailable character for character.
                switch (data.ConfigString)
                {
                    case "Name":
                        this.Name = data.Setting;
                        break;

                    case "Port":
                        int nComPort = -1;

                        // When parsing fails, the previous port number is kept; for example "COM3"
                        // leaves ComPort at its old value.
                        if (int.TryParse(data.Setting, out nComPort))
                        {
                            this.ComPort = nComPort;
                        }

                        break;

                    case "Baudrate":
                        int nBaudrate = -1;

                        // As with Port, a text that is not an integer leaves the current baudrate
                        // untouched instead of resetting it.
                        if (int.TryParse(data.Setting, out nBaudrate))
                        {
                            this.Baudrate = nBaudrate;
                        }

                        break;

                    case "EnableAutoAddressing":
                        bool bEnableAutoAddress = false;

                        // Null is the only input that resets to Indeterminate; a non-null text
                        // that bool.TryParse rejects, such as "yes", leaves the current state as
                        // it was.
                        if (data.Setting == null)
                        {
                            this.EnableAutoAddressing = CheckState.Indeterminate;
                        }
                        else
                        {
                            // bool.TryParse ignores case and surrounding whitespace, so " True "
                            // gives Checked, whereas the HalfDuplex and RTS cases below need an
                            // exact match with Strings.TRUE or Strings.FALSE.
                            if (bool.TryParse(data.Setting, out bEnableAutoAddress))
                            {
                                if (bEnableAutoAddress == true)
                                {
                                    this.EnableAutoAddressing = CheckState.Checked;
                                }
                                else
                                {
                                    this.EnableAutoAddressing = CheckState.Unchecked;
                                }
                            }
                        }

                        break;

                    case "LocalAddress":
                        // Stored as raw text without parsing; its numeric range is checked only
                        // later by CheckLocalAddress.
                        this.LocalAddress = data.Setting;

                        break;

                    case "Parity":
                        // Matching is case-sensitive, so "odd" or an empty string falls through to
                        // ComParity.Undefined rather than keeping the old parity.
                        if (data.Setting == "ODD")
                        {
                            this.Parity = ComParity.OddParity;
                        }
                        else if (data.Setting == "EVEN")
                        {
                            this.Parity = ComParity.EvenParity;
                        }
                        else if (data.Setting == "NONE")
                        {
                            this.Parity = ComParity.NoParity;
                        }
                        else
                        {
                            this.Parity = ComParity.Undefined;
                        }

                        break;

                    case "Stopbit":
                        // Each accepted text maps to a code, not a count: "1.5" becomes 2 and "2"
                        // becomes 3, while "1,5" or null gives -1.
                        if (data.Setting == "1")
                        {
                            this.StopBit = 1;
                        }
                        else if (data.Setting == "1.5")
                        {
                            this.StopBit = 2;
                        }
                        else if (data.Setting == "2")
                        {
                            this.StopBit = 3;
                        }
                        else
                        {
                            this.StopBit = -1;
                        }

                        break;

                    case "HalfDuplexAutoNegotiate":
                        // Anything other than exact Strings.TRUE or Strings.FALSE, including null,
                        // gives Indeterminate, so an unrecognised value always overwrites the
                        // previous state.
                        if (data.Setting == Strings.TRUE)
                        {
                            this.HalfDuplex = CheckState.Checked;
                        }
                        else if (data.Setting == Strings.FALSE)
                        {
                            this.HalfDuplex = CheckState.Unchecked;
                        }
                        else
                        {
                            this.HalfDuplex = CheckState.Indeterminate;
                        }

                        break;

                    case "EnableRtsToggleHandshake":
                        // Same three-way mapping as HalfDuplexAutoNegotiate: exact true text gives
                        // Checked, exact false text gives Unchecked, and anything else gives
                        // Indeterminate.
                        if (data.Setting == Strings.TRUE)
                        {
                            this.EnableRtsToggleHandshake = CheckState.Checked;
                        }
                        else if (data.Setting == Strings.FALSE)
                        {
                            this.EnableRtsToggleHandshake = CheckState.Unchecked;
                        }
                        else
                        {
                            this.EnableRtsToggleHandshake = CheckState.Indeterminate;
                        }

                        break;

                    case "PortTimeout":
                        int nTimeout = -1;

                        // Unlike Port and Baudrate, a failed parse here resets to -1 rather than
                        // keeping the previous timeout.
                        if (int.TryParse(data.Setting, out nTimeout))
                        {
                            this.PortTimeout = nTimeout;
                        }
                        else
                        {
                            this.PortTimeout = -1;
                        }

                        break;

                    case "PhysicalMode":
                        // Accepts only the exact texts "RS232" and "RS485"; any other value,
                        // including lower case, gives -1.
                        if (data.Setting == "RS232")
                        {
                            this.PhysicalMode = 0;
                        }
                        else if (data.Setting == "RS485")
                        {
                            this.PhysicalMode = 1;
                        }
                        else
                        {
                            this.PhysicalMode = -1;
                        }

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
            if (AssociatedInterface == GatewayConfigInterfaceType.SERIAL_PORT)
            {
                // Reading InterfaceSettingsAvailable here builds the catalogue if needed, so this
                // call may run before any editor has asked for it.
                foreach (GatewayDefaultConfigSetting itFoundDefaultConfigSetting in this.InterfaceSettingsAvailable)
                {
                    // A ConfigString absent from the catalogue adds nothing, and calling twice
                    // with the same string appends two separate online entries.
                    if (itFoundDefaultConfigSetting.ConfigString == ConfigString)
                    {
                        // Each online entry keeps a reference to its matching catalogue entry, so
                        // the editor type and restrictions come from the default definition, not
                        // from the caller.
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
                // Returns the live list rather than a copy, so callers that change it change this
                // instance's online settings.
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
                // Built once on first access; later reads return the same list object, so changes
                // made by callers persist between calls.
                if (this._InterfaceSettings == null)
                {
                    // Ten entries are added below, in display order: Name, Port, Baudrate,
                    // EnableAutoAddressing, LocalAddress, Parity, Stopbit,
                    // HalfDuplexAutoNegotiate, EnableRtsToggleHandshake and PortTimeout.
                    this._InterfaceSettings = new List<GatewayDefaultConfigSetting>();

                    // Name 
                    GatewayDefaultConfigSetting NameItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorPlainText, Res.ParamName, "Name", Strings.Docu_Name, null, true, false);
                    this._InterfaceSettings.Add(NameItem);

                    // COM Port
                    List<string> PortItemRestriction = new List<string>();
                    PortItemRestriction.Add("1"); PortItemRestriction.Add("1024"); // Min and Max value
                    // The fifth argument is the config string that AddGatewayOnlineConfigSetting
                    // matches against and that must equal a case label in UpdateSetting.
                    GatewayDefaultConfigSetting PortItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorNumericalUpDown, Res.ParamPort, "Port", Strings.Docu_SerialPort, PortItemRestriction, true, false);
                    this._InterfaceSettings.Add(PortItem);

                    // Baudrate
                    List<string> baudrateItemRestriction = new List<string>();
                    // These eight rates are added as the restriction list for a numerical up-down
                    // editor, and explicit limits are also set below.
                    baudrateItemRestriction.Add("2400");
                    baudrateItemRestriction.Add("4800");
                    baudrateItemRestriction.Add("9600");
                    baudrateItemRestriction.Add("19200");
                    baudrateItemRestriction.Add("38400");
                    baudrateItemRestriction.Add("57600");
                    baudrateItemRestriction.Add("115200");
                    baudrateItemRestriction.Add("230400");
                    GatewayDefaultConfigSetting BaudrateItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorNumericalUpDown, Res.ParamBaudrate, "Baudrate", Strings.Docu_Baudrate, baudrateItemRestriction, true, false);
                    // ExplicitMinimum 2400, ExplicitMaximum int.MaxValue and ExplicitDefault 57600
                    // are set on the item after construction; 57600 matches the field's starting
                    // value.
                    BaudrateItem.ExplicitMinimum = 2400;
                    BaudrateItem.ExplicitMaximum = int.MaxValue;
                    BaudrateItem.ExplicitDefault = 57600;
                    this._InterfaceSettings.Add(BaudrateItem);

                    // AutoAddressingItem
                    List<string> AutoAddressingItemRestriction = new List<string>();
                    // The allowed texts are taken from Strings.TRUE and Strings.FALSE, while
                    // UpdateSetting parses this setting with bool.TryParse, so it also accepts
                    // other spellings that TryParse understands.
                    AutoAddressingItemRestriction.Add(Strings.TRUE); AutoAddressingItemRestriction.Add(Strings.FALSE);
                    GatewayDefaultConfigSetting AutoAddressingItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorEnum, Res.ParamEnableAutoAddressing, "EnableAutoAddressing", Strings.Docu_AutoAddressing, AutoAddressingItemRestriction, false, true);
                    this._InterfaceSettings.Add(AutoAddressingItem);

                    // Local-Address                 
                    List<string> LocalAddressRestiction = new List<string>();
                    LocalAddressRestiction.Add("1"); LocalAddressRestiction.Add("1"); LocalAddressRestiction.Add("255"); // Min max value
                    GatewayDefaultConfigSetting LocalAddressItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorNumericalUpDown, Res.ParamLocalAddress, "LocalAddress", Strings.Docu_LocalAddress, LocalAddressRestiction, true, true);
                    this._InterfaceSettings.Add(LocalAddressItem);

                    // Parity
                    List<string> ParityItemRestriction = new List<string>();
                    // These texts match the comparisons in UpdateSetting exactly, so choosing one
                    // from this list always yields a defined ComParity.
                    ParityItemRestriction.Add("NONE"); ParityItemRestriction.Add("ODD"); ParityItemRestriction.Add("EVEN");
                    GatewayDefaultConfigSetting ParityItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorEnum, Res.ParamParity, "Parity", Strings.Docu_Parity, ParityItemRestriction, false, true);
                    this._InterfaceSettings.Add(ParityItem);

                    // Stopbit
                    List<string> StopbitItemRestriction = new List<string>();
                    // The displayed values stay in their text form here; UpdateSetting turns them
                    // into the 1, 2 and 3 codes stored in StopBit.
                    StopbitItemRestriction.Add("1"); StopbitItemRestriction.Add("1.5"); StopbitItemRestriction.Add("2");
                    GatewayDefaultConfigSetting StopbitItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorEnum, Res.ParamStopbits, "Stopbit", Strings.Docu_Stopbits, StopbitItemRestriction, false, true);
                    this._InterfaceSettings.Add(StopbitItem);

                    // Duplex
                    List<string> HalfDuplexAutoNegotiateItemRestriction = new List<string>();
                    // False is listed before true here, the reverse of the AutoAddressing list
                    // above.
                    HalfDuplexAutoNegotiateItemRestriction.Add(Strings.FALSE); HalfDuplexAutoNegotiateItemRestriction.Add(Strings.TRUE);
                    GatewayDefaultConfigSetting HalfDuplexAutoNegotiateItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorEnum, Res.ParamDuplex, "HalfDuplexAutoNegotiate", Strings.Docu_HalfDuplexAutoNegotiate, HalfDuplexAutoNegotiateItemRestriction, false, true);
                    this._InterfaceSettings.Add(HalfDuplexAutoNegotiateItem);

                    // RtsToggleHandShaking
                    List<string> RtsToggleHandShakingItemRestriction = new List<string>();
                    RtsToggleHandShakingItemRestriction.Add(Strings.FALSE); RtsToggleHandShakingItemRestriction.Add(Strings.TRUE);
                    GatewayDefaultConfigSetting RtsToggleHandShakingItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorEnum, Res.ParamRtsToggleHandshaking, "EnableRtsToggleHandshake", Strings.Docu_RtsToggleHandshaking, RtsToggleHandShakingItemRestriction, false, true);
                    this._InterfaceSettings.Add(RtsToggleHandShakingItem);

                    // Port Timeout
                    List<string> PortTimeOutItemRestriction = new List<string>();
                    PortTimeOutItemRestriction.Add("0"); PortTimeOutItemRestriction.Add("1"); PortTimeOutItemRestriction.Add("100"); // Min Max default - value     
                    // PhysicalMode, although handled by UpdateSetting, has no catalogue entry, so
                    // AddGatewayOnlineConfigSetting ignores online values with that config string.
                    GatewayDefaultConfigSetting PortTimeOutItem = new GatewayDefaultConfigSetting(GatewayConfigInterfaceType.SERIAL_PORT, GatewayConfigNodeEditorType.EditorNumericalUpDown, Res.ParamSerialPortTimeout, "PortTimeout", Strings.Docu_SerialPortTimeout, PortTimeOutItemRestriction, true, true);
                    this._InterfaceSettings.Add(PortTimeOutItem);
                }

                return this._InterfaceSettings;
            }
        }

        #endregion

        #region ComPortDrvOptions

        /// <summary>
        /// Gets or sets the Instance-Nr of the communication interface (e.g. 6, where 6 is the number of an individual
        /// SERCOMM Service Handler)
        /// </summary>
        public int InstanceNr
        {
            get { return this._nInstanceNr; }
            set { this._nInstanceNr = value; }
        }

        /// <summary>
        /// Gets or sets the Router Instance.
        /// </summary>
        public int RouterInstanceNr
        {
            get { return this._nRouterInstanceNr; }
            set { this._nRouterInstanceNr = value; }
        }

        /// <summary>
        /// Gets or sets the COM port number (1-1024)
        /// </summary>
        public int ComPort
        {
            get { return this._nComPort; }
            set { this._nComPort = value; }
        }

        /// <summary>
        /// Gets or sets the Baudrate for the communication
        /// </summary>
        public int Baudrate
        {
            get { return this._nBaudrate; }
            set { this._nBaudrate = value; }
        }

        /// <summary>
        /// Gets or sets a prefix character string (max. 32 characters) send in network communications to the next router downstream.
        /// </summary>
        public string Prefix
        {
            get { return this._stPrefix; }
            set { this._stPrefix = value; }
        }

        /// <summary>
        /// Gets or sets the network address of the router used in communications with the next router downstream, for example, headless PLC server.
        /// </summary>
        public string LocalAddress
        {
            get { return this._stLocalAddress; }
            set { this._stLocalAddress = value; }
        }

        /// <summary>
        /// Gets or sets the parity
        /// </summary>
        public ComParity Parity
        {
            get { return this._parity; }
            set { this._parity = value; }
        }

        /// <summary>
        /// Gets or sets the Stop Bit
        /// </summary>
        public int StopBit
        {
            // Returns the internal code assigned by UpdateSetting (1, 2, 3 or -1), not a number of
            // stop bits.
            get { return this._nStopBits; }
            set { this._nStopBits = value; }
        }

        /// <summary>
        /// Gets or sets the state of the enable auto addressing functionality.
        /// Automatic router address assignment.
        /// If selected, a communication path over this link can be established without a specific target address
        /// (only single drop) and the target is automatically assigned the target address 255.
        /// </summary>
        public CheckState EnableAutoAddressing
        {
            get { return this._EnableAutoAddressing; }
            set { this._EnableAutoAddressing = value; }
        }

        /// <summary>
        /// Gets or sets the Half Duplex state
        /// </summary>
        public CheckState HalfDuplex
        {
            get { return this._nHalfDuplex; }
            set { this._nHalfDuplex = value; }
        }

        /// <summary>
        /// Gets or sets the Toggle State
        /// </summary>
        public CheckState EnableRtsToggleHandshake
        {
            get { return this._nEnableRtsToggle; }
            set { this._nEnableRtsToggle = value; }
        }

        /// <summary>
        /// Gets or sets the Port Timeout. Specifies a time limit (in ms) during which a serial interface waits for a character or string
        /// arriving from another interface. When “0” is set, the interface waits until the whole character string
        /// arrives independent of how much time this takes.
        /// </summary>
        public int PortTimeout
        {
            get { return this._nPortTimeout; }
            set { this._nPortTimeout = value; }
        }

        /// <summary>
        /// Gets or sets the Serial Port mode.
        /// </summary>
        public int PhysicalMode
        {
            get { return this._nPhysicalMode; }
            set { this._nPhysicalMode = value; }
        }

        #endregion

        #region IDataErrorInfo Member
        /// <summary>
        /// Get last error
        /// </summary>
        /// <returns>the error- message</returns>
        public string Error
        {
            // Returns whatever the most recent check left behind, so its value depends on which
            // column the indexer was last asked about.
            get { return _lastError; }
        }

        /// <summary>
        /// Indexer to check data
        /// </summary>
        /// <param name="columnName">Name of the column</param>
        /// <returns>the error message</returns>
        public string this[string columnName]
        {
            get
            {
                // Each check may write _lastError through an out parameter, and this flag decides
                // whether that text is kept or cleared.
                bool check = false;

                switch (columnName)
                {
                    case "Name":
                        check = this.CheckDriverName();
                        break;

                    case "Baudrate":
                        check = this.CheckBaudRate();
                        break;

                    case "LocalAddress":
                        check = this.CheckLocalAddress();
                        break;

                    // ComPort and EnableAutoAddressing share the default path and are always
                    // treated as valid.
                    case "ComPort":
                    case "EnableAutoAddressing":
                    default:
                        check = true;
                        break;
                }

                // On success the error is cleared even if a check left text in it; on failure the
                // message written by the check is returned and also stays available through Error.
                if (check)
                {
                    _lastError = string.Empty;
                }

                return _lastError;
            }
        }

        private bool CheckDriverName()
        {
            // With no DriverManager, the name passes without touching _lastError; otherwise the
            // manager decides and writes its message directly into the field.
            return this.DriverManager == null || this.DriverManager.CheckDriverName(this, out _lastError);
        }

        private bool CheckLocalAddress()
        {
            // An empty or null address passes without writing _lastError; otherwise it must parse
            // as an unsigned number between 0 and 100, so "50" passes and "150" fails.
            return string.IsNullOrEmpty(this.LocalAddress) || Validator.CheckNumber<uint>(this.LocalAddress, out _lastError, 0u, 100u);
        }

        private bool CheckBaudRate()
        {
            // The check runs on the stored integer: 1200 fails with Res.ErrorInvalidValue, while
            // 1201 and the default 57600 pass.
            if (this.Baudrate <= 1200)
            {
                _lastError = Res.ErrorInvalidValue;
                return false;
            }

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
            // The checks short-circuit in the order name, local address, baudrate, so only the
            // first failing check writes its message and the base class check runs only when all
            // three pass.
            if (this.CheckDriverName() && this.CheckLocalAddress() && this.CheckBaudRate())
            {
                return base.CheckError(out message);
            }

            // The message is whatever the failing check wrote to _lastError, and in this branch
            // the method returns true without consulting the base class.
            message = _lastError;
            return true;
        }

        #endregion
    }
}
