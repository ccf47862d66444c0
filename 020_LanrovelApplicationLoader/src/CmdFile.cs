/*
 * Reads a download job into per-device settings, either from an INI-style command or script file
 * or from one parsed batch line, and exposes them as read-only collections. The file constructor
 * hands an InIFile to ParseCmdFile, which reads the global COMMUNICATION and COMMON keys, checks
 * the DEVICEnnn sections, then walks each device in order. For each device it derives a server
 * name and server address string from NodeAddress and completes the address from the IP and NetId
 * values. Every device list receives exactly one entry per device, so index i in each list
 * describes the same device. Parsing stops at the first problem, sets Error to a
 * CommandReturnValues code and leaves Check false, so callers should test Check before reading the
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Lanrovel.ApplicationLoader.Resources;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// class which holds the data provided by a command (batch mode) or script (command line) file.
    /// </summary>
    public class CmdFile
    {
        #region internal definitions

        // command and script file structure
        private const string SectionCommunication = "COMMUNICATION";
        private const string ElementBaudRate = "BaudRate";
        private const string SectionCommon = "COMMON";
        private const string ElementNumberOfDevices = "NumberOfDevices";
        private const string ElementShowProcessing = "ShowProcessing";
        private const string ElementExitAfterDownload = "ExitAfterDownload";
        private const string SectionDevice = "DEVICE";
        private const string ElementNodeAddress = "NodeAddress";
        private const string ElementSdo = "SDO";
        private const string ElementIp = "IP";
        private const string ElementApplicationFileSet = "ApplicationFileSet";
        private const string ElementBinFile = "BinFile";
        private const string ElementAddDataFile = "AddDataFile";
        private const string ElementParameterSetFile = "ParameterSetFile";
        private const string ElementDuplicateParameterSet = "DuplicateParameterSet";
        private const string ElementStartAfterDownload = "StartAfterDownload";
        private const string ElementRebootAfterDownload = "RebootAfterDownload";
        private const string ElementControllerEnableAfterDownload = "ControllerEnableAfterDownload";
        private const string ElementAp = "AP";
        private const string ElementFtpUser = "FtpUser";
        private const string ElementFtpPassword = "FtpPassword";
        private const string ElementAdsNetId = "NetId";
        private const string ElementAdsUser = "AuthenticateUser";
        private const string ElementAdsPassword = "AuthenticatePassword";
        private const string ElementLoaderPassword = "LoaderPassword";
        private const string ElementSaveParameterSetFile = "SaveParameterSetFile";
        private const string ElementDisablePdbIdCheck = "DisablePdbIdCheck";
        /// <summary>
        /// Passed as the default to every read. A returned value equal to it (compared ignoring
        /// case) is how the parser tells a missing key from a value the file actually gives.
        /// </summary>
        private const string DummyDefault = "02FA335F-5A2B-4ba3-BD7F-E1269754263E";

        // global data
        private int _baudRate;
        /// <summary>
        /// Global values from the COMMON section; when a key is missing, ShowProcessing and
        /// ExitAfterDownload become 0 in the file path.
        /// </summary>
        private int numberOfDevices;
        private int showProcessing;
        private int exitAfterDownload;

        // device related data
        private List<string> nodeAddress;
        private List<string> serverName;
        private List<string> serverAddressData;
        private List<string> applicationFileSet;
        private List<string> binFile;
        private List<string> addDataFile;
        private List<string> parameterSetFile;
        private List<int> sdo;
        private List<string> ip;
        /// <summary>
        /// AP index per device, limited to 1..16 when read from a file and 1 when absent.
        /// </summary>
        private List<uint> ap;
        private List<int> duplicateParameterSet;
        private List<int> startAfterDownload;
        private List<int> controllerEnableAfterDownload;
        private List<int> rebootAfterDownload;
        private List<string> ftpUser;
        private List<string> ftpPassword;
        /// <summary>
        /// Numeric text after the first dot of an ADS NodeAddress; it stays 0 for any other server
        /// kind.
        /// </summary>
        private List<int> ecatAddress;
        private List<string> netId;
        private List<string> authenticateUser;
        private List<string> authenticatPassword;
        private List<string> loaderPassword;
        private List<int> saveParameterSetFile;
        private List<int> disablePdbIdCheck;

        // other defines
        public const string LanrovelOpcSystemBusServer = "Lanrovel OPC Systembus Server";
        /// <summary>
        /// Server identifiers compared exactly, with case, against the text before the first dot of
        /// NodeAddress to choose how the address data is built.
        /// </summary>
        private const string LanrovelOpcLecomServer = "Lanrovel OPC Lecom Server";
        private const string LanrovelOpcDiagnosticsServer = "Lanrovel OPC Diagnostics Server";
        private const string LanrovelOpcEthernetServer = "Lanrovel OPC Ethernet Server";
        private const string EasyTcpIp = "EASY TCP/IP";
        private const string EasyOpcUa = "EASY OPC UA";
        private const string EasyUSB = "EASY USB";
        private const string LanrovelDigitecOpcTunnel = "Lanrovel Digitec OPC Tunnel";
        private const string LanrovelAdsEtherCatServer = "Lanrovel OPC ADS Ethercat Server";
        private const string LanrovelLd2AdsEtherCatServer = "EASY ADS EtherCAT";
        #endregion internal definitions

        /// <summary>
        /// Check is true only after a full successful parse or an accepted batch line. Error holds
        /// the CommandReturnValues code of the first failure and is not set on success.
        /// </summary>
        public bool Check { get; set; }
        public int Error { get; set; }

        /// <summary>
        /// constructor using cmd file (initial version)
        /// </summary>
        public CmdFile(FileInfo cmdFile)
        {
            // first check if the file exists
            if (!cmdFile.Exists)
            {
                // Returning here leaves Check false and skips list creation, so no collection is
                // usable on this path.
                Error = CommandReturnValues.InvalidArguments;
                Check = false;
                return;
            }

            // preparation for ini file handling
            InIFile fileAsInI = new InIFile(cmdFile.FullName);

            // Iterate through the whole cmd file and check whether it is correct or not, log contents, mark questionable settings.
            Check = ParseCmdFile(fileAsInI);
        }

        /// <summary>
        /// Builds a single-device job from a batch line with fixed defaults: exit after download,
        /// no processing display, AP 1, every switch 0 and baud rate left at 0. Only the exact,
        /// case-sensitive tag "ETHERNET" is accepted; any other tag sets InvalidArguments and Check
        /// false.
        /// </summary>
        public CmdFile(BatchLineParserResult batchLine)
        {
            if (batchLine == null)
            {
                Error = CommandReturnValues.InvalidArguments;
                Check = false;
                return;
            }

            numberOfDevices = 1;
            showProcessing = 0;
            exitAfterDownload = 1;

            // Lists must exist before the Add calls below. Each list then gets one entry, so the
            // single device stays index 0 in every collection, matching the file parser's layout.
            this.InitDeviceParameter(numberOfDevices);

            // The batch line supplies only the application file set; the other three file slots
            // are empty strings, which still satisfies the file parser's rule that at least one
            // file is given.
            applicationFileSet.Add(batchLine.DataFile);
            binFile.Add(string.Empty);
            addDataFile.Add(string.Empty);
            parameterSetFile.Add(string.Empty);

            ap.Add(1);
            duplicateParameterSet.Add(0);
            startAfterDownload.Add(0);
            controllerEnableAfterDownload.Add(0);
            rebootAfterDownload.Add(0);
            disablePdbIdCheck.Add(0);
            saveParameterSetFile.Add(0);

            if (batchLine.Tag == "ETHERNET")
            {
                // Gives "Lanrovel OPC Ethernet Server.1", the same form a file NodeAddress would
                // use. Unlike the file path, the server name keeps the Ethernet server text.
                nodeAddress.Add(string.Format(CultureInfo.InvariantCulture, "{0}.1", LanrovelOpcEthernetServer));
                serverName.Add(LanrovelOpcEthernetServer);
                string ip_s = batchLine.Connection.Replace('.', '_');
                ip.Add(ip_s);
                serverAddressData.Add(string.Format(CultureInfo.InvariantCulture, "EPL:/{0}/", ip_s));
                loaderPassword.Add(batchLine.LoaderPassword);
                // -1 is the same "no SDO given" marker the file parser stores when the SDO key is
                // missing.
                sdo.Add(-1);
                ftpUser.Add(string.Empty);
                ftpPassword.Add(string.Empty);
                // The credential and ADS fields are filled with empty or zero entries only to keep
                // every list the same length as the device count.
                ecatAddress.Add(0);
                netId.Add(string.Empty);
                authenticateUser.Add(string.Empty);
                authenticatPassword.Add(string.Empty);
                Check = true;
            }
            else
            {
                Error = CommandReturnValues.InvalidArguments;
                Check = false;
            }
        }

        /// <summary>
        /// Init all cmd file elements with empty lists
        /// </summary>
        /// <param name="noOfDevices"></param>
        /// <returns></returns>
        private void InitDeviceParameter(int noOfDevices)
        {
            // The argument is only an initial capacity; every list starts empty. The parsers then
            // add exactly one element per device to each list, which is what keeps indexes
            // aligned.
            nodeAddress = new List<string>(noOfDevices);
            serverName = new List<string>(noOfDevices);
            serverAddressData = new List<string>(noOfDevices);
            applicationFileSet = new List<string>(noOfDevices);
            binFile = new List<string>(noOfDevices);
            addDataFile = new List<string>(noOfDevices);
            parameterSetFile = new List<string>(noOfDevices);
            sdo = new List<int>(noOfDevices);
            ip = new List<string>(noOfDevices);
            ap = new List<uint>(noOfDevices);
            duplicateParameterSet = new List<int>(noOfDevices);
            startAfterDownload = new List<int>(noOfDevices);
            controllerEnableAfterDownload = new List<int>(noOfDevices);
            rebootAfterDownload = new List<int>(noOfDevices);
            ftpUser = new List<string>(noOfDevices);
            ftpPassword = new List<string>(noOfDevices);
            ecatAddress = new List<int>(noOfDevices);
            netId = new List<string>(noOfDevices);
            authenticateUser = new List<string>(noOfDevices);
            authenticatPassword = new List<string>(noOfDevices);
            loaderPassword = new List<string>(noOfDevices);
            saveParameterSetFile = new List<int>(noOfDevices);
            disablePdbIdCheck = new List<int>(noOfDevices);
        }

        /// <summary>
        /// Parse cmd/script (ini file)
        /// </summary>
        /// <param name="cmdFileAsInI"></param>
        /// <returns></returns>
        private bool ParseCmdFile(InIFile cmdFileAsInI)
        {
            // reading baud rate
            var valueInIFile = cmdFileAsInI.InIReadValueTrimmed(SectionCommunication, ElementBaudRate, DummyDefault);
            // A missing BaudRate is not an error and yields 0. A present value that is not an
            // integer aborts the parse with CANBaudRateInvalidFormat.
            if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
            {
                _baudRate = 0;
            }
            else if (!int.TryParse(valueInIFile, out _baudRate))
            {
                Error = CommandReturnValues.CANBaudRateInvalidFormat;
                return false;
            }

            // reading number of devices
            valueInIFile = cmdFileAsInI.InIReadValueTrimmed(SectionCommon, ElementNumberOfDevices, DummyDefault);
            // NumberOfDevices is the only mandatory global key; without it no device section is
            // read at all.
            if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
            {
                Error = CommandReturnValues.NoEntryForNumberOfDevices;
                return false;
            }

            // number of devices
            if (!int.TryParse(valueInIFile, out numberOfDevices))
            {
                Error = CommandReturnValues.NumberOfDevicesInvalidValue;
                return false;
            }

            // number of devices allowed in a cmd file
            if (numberOfDevices <= 0 || numberOfDevices > 999)
            {
                Error = CommandReturnValues.NumberOfDevicesOutOfRange;
                return false;
            }

            // show processing
            valueInIFile = cmdFileAsInI.InIReadValueTrimmed(SectionCommon, ElementShowProcessing, DummyDefault);
            // ShowProcessing and ExitAfterDownload accept any integer; no range is checked here,
            // only the integer format.
            if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
            {
                showProcessing = 0;
            }
            else if (!int.TryParse(valueInIFile, out showProcessing))
            {
                Error = CommandReturnValues.ShowProcessingInvalidValue;
                return false;
            }
            
            // exit after download
            valueInIFile = cmdFileAsInI.InIReadValueTrimmed(SectionCommon, ElementExitAfterDownload, DummyDefault);
            if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
            {
                exitAfterDownload = 0;
            }
            else if (!int.TryParse(valueInIFile, out exitAfterDownload))
            {
                Error = CommandReturnValues.ExitAfterDownloadInvalidValue;
                return false;
            }

            // init device parameters
            InitDeviceParameter(numberOfDevices);

            // check number of device names
            List<string> sectionNames = cmdFileAsInI.ReadDeviceConfigSectionNames();
            // The number of device sections returned by the INI wrapper must equal NumberOfDevices
            // exactly. With NumberOfDevices=2 and three DEVICE sections the parse fails with
            // NumberOfDevicesInvalidValue.
            if (numberOfDevices != sectionNames.Count)
            {
                Error = CommandReturnValues.NumberOfDevicesInvalidValue;
                return false;
            }

            // check duplicate device sections
            for (int deviceIndex = 0; deviceIndex < numberOfDevices; deviceIndex++)
            {
                // device name, eg., DEVICE001
                string deviceName = string.Format(CultureInfo.InvariantCulture, "{0}{1:D3}", SectionDevice, deviceIndex + 1);

                // Collects every section whose name equals the expected one ignoring case, so
                // "DEVICE001" and "device001" together count as a duplicate.
                List<string> deviceDuplicate = sectionNames.FindAll(dName => (string.Compare(dName, deviceName, StringComparison.OrdinalIgnoreCase) == 0));

                if (deviceDuplicate.Count > 1)
                {
                    Error = CommandReturnValues.DuplicateDeviceIndex;
                    return false;
                }

                // Besides existing, the expected name must sit at the same position in the section
                // list. For two devices listed as DEVICE002 then DEVICE001, the first check
                // compares DEVICE002 with DEVICE001 and fails with DeviceDoesnotExist.
                if (deviceDuplicate.Count == 0 || string.Compare(sectionNames[deviceIndex], deviceName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    Error = CommandReturnValues.DeviceDoesnotExist;
                    return false;
                }
            }

            // The device loop is 1-based to build DEVICE001 and up, while the lists are 0-based,
            // so the current device is always at deviceIndex - 1 after its Add.
            for (int deviceIndex = 1; deviceIndex <= numberOfDevices; deviceIndex++)
            {
                // These flags are set by the server switch and later decide whether IP, FTP
                // credentials, NetId and ADS credentials are mandatory for this device.
                bool useIp = false;
                bool useFtpAuth = false;
                bool useAdsNetId = false;
                bool useAdsAuth = false;

                // device name, eg., DEVICE001
                string deviceName = string.Format(CultureInfo.InvariantCulture, "{0}{1:D3}", SectionDevice, deviceIndex);

                // node address, till we know whether it is CAN, LD2 or OPC, we keep is as it is in the cmd file
                nodeAddress.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementNodeAddress, DummyDefault));
                // A 0 placeholder is added before the switch so the ADS cases can overwrite this
                // device's slot by index.
                ecatAddress.Add(0);

                // A missing NodeAddress aborts with CANNodeAddressMisssing whatever the intended
                // interface is.
                if (string.Compare(nodeAddress[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    Error = CommandReturnValues.CANNodeAddressMisssing;
                    return false;
                }

                int addressInIFile;
                // A plain integer such as "12" selects the system bus server and is stored as the
                // address data unchanged ("12"), unlike the dotted form which produces
                // "can:/dev12/".
                if (int.TryParse(nodeAddress[deviceIndex - 1], out addressInIFile))
                {
                    // eg., NodeAddress=12, means, this is a CAN Interface (CANUVP)
                    serverName.Add(LanrovelOpcSystemBusServer);
                    serverAddressData.Add(addressInIFile.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    // TCP/IP/Opc/Easy identification sring does not always have the label, `1`, so adding it manually
                    if ((string.CompareOrdinal(EasyTcpIp, nodeAddress[deviceIndex - 1]) == 0)
                        || (string.CompareOrdinal(EasyOpcUa, nodeAddress[deviceIndex - 1]) == 0)
                        || (string.CompareOrdinal(EasyUSB, nodeAddress[deviceIndex - 1]) == 0))
                    {
                        // Only an exact, case-sensitive match on the TCP/IP, OPC UA or USB
                        // identifier gets ".1" appended, so these entries reach the dot split
                        // below and the later ".1" comparisons.
                        nodeAddress[deviceIndex - 1] += ".1";
                    }

                    // eg., NodeAddress= LOC.1, where LOC is the server name (namespace), and 1 is the node address (nodenumber)
                    int dotIndex = nodeAddress[deviceIndex - 1].IndexOf('.');
                    // Every non-numeric NodeAddress needs a dot; for example "ABC" fails with
                    // InvalidCommunicationAddressInServer.
                    if (dotIndex == -1)
                    {
                        Error = CommandReturnValues.InvalidCommunicationAddressInServer;
                        return false;
                    }

                    // The server name is the text before the first dot. "Lanrovel OPC Systembus
                    // Server.5" gives that server name and node id "5".
                    serverName.Add(nodeAddress[deviceIndex - 1].Substring(0, dotIndex));

                    // Each accepted case adds exactly one serverAddressData entry. The default
                    // case aborts, so an unknown server name never leaves the lists out of step.
                    switch (serverName[deviceIndex - 1])
                    {
                        // These servers get an empty address string, and since it starts with none
                        // of EPL, IPC or ADS, a given IP does not change it later.
                        case LanrovelOpcLecomServer: // presently, do not share serial ports, hence, it can not be used.
                        case EasyUSB:
                            serverAddressData.Add(string.Empty);
                            break;

                        case LanrovelOpcSystemBusServer:
                            // Everything after the first dot becomes the device number in the CAN
                            // address, for example ".12" gives "can:/dev12/". The text is not
                            // checked to be numeric here.
                            string nodeId = nodeAddress[deviceIndex - 1].Substring(dotIndex + 1, nodeAddress[deviceIndex - 1].Length - (dotIndex + 1));
                            serverAddressData.Add(string.Format(CultureInfo.InvariantCulture, "can:/dev{0}/", nodeId));
                            break;

                        case LanrovelOpcDiagnosticsServer:
                            string diagports = nodeAddress[deviceIndex - 1].Substring(dotIndex + 1, nodeAddress[deviceIndex - 1].Length - (dotIndex + 1));

                            // When the port text has a dash, only the piece after the first dash
                            // is kept. "2-5" gives "5" and thus "DDCMP:/HW-5:/", while a plain "0"
                            // gives the bare "DDCMP:/".
                            if (diagports.Contains("-"))
                            {
                                diagports = diagports.Split(new[] { '-' })[1];
                            }

                            // DDCMP:/HW-xx:/
                            serverAddressData.Add(string.Compare(diagports, "0", StringComparison.OrdinalIgnoreCase) == 0 ? "DDCMP:/" : string.Format(CultureInfo.InvariantCulture, "DDCMP:/HW-{0}:/", diagports));

                            break;

                        case LanrovelOpcEthernetServer:
                            useIp = true;
                            // The device is then handled under the TCP/IP server name. The "EPL:/"
                            // marker makes the IP step below replace the whole address with the
                            // dotted IP.
                            serverName[deviceIndex - 1] = EasyTcpIp; // Use Ethernet per LauncherUtil semantik
                            serverAddressData.Add("EPL:/");
                            break;

                        case EasyTcpIp: // will bring up login dialog
                            useIp = true;
                            serverAddressData.Add("EPL:/");
                            break;

                        // "IPC:" marks the address for completion from the IP value. The OPC UA
                        // node replaces it with the dotted IP, while the tunnel appends the IP and
                        // ".DM.".
                        case EasyOpcUa: // will bring up login dialog
                            useIp = true;
                            serverAddressData.Add("IPC:");
                            break;

                        case LanrovelDigitecOpcTunnel:
                            useIp = true;
                            useFtpAuth = true; // FTP credentials are required
                            serverAddressData.Add("IPC:");
                            break;

                        case LanrovelAdsEtherCatServer:
                            // The text after the dot must be a non-empty integer in invariant
                            // format; for example ".1001" gives an EtherCAT address of 1001, while
                            // ".x" fails with ECATAddressInvalid.
                            string ecatAddressString = nodeAddress[deviceIndex - 1].Substring(dotIndex + 1, nodeAddress[deviceIndex - 1].Length - (dotIndex + 1));
                            int ecat;
                            if (string.IsNullOrEmpty(ecatAddressString)
                                || !int.TryParse(ecatAddressString, NumberStyles.Integer, CultureInfo.InvariantCulture, out ecat))
                            {
                                Error = CommandReturnValues.ECATAddressInvalid;
                                return false;
                            }
                            ecatAddress[deviceIndex - 1] = ecat;
                            useIp = true; // For the IPC specifier code later to check, we fake here, that it has been entered in the FD.
                            // Both ADS servers require a NetId. Only this one also requires the
                            // AuthenticateUser and AuthenticatePassword keys.
                            useAdsNetId = true;
                            useAdsAuth = true;
                            /* this string is not yet complete!
                            It gets augmented once the IP and the ADS NetID have been read. */
                            serverAddressData.Add("ADS:/");
                            break;

                        case LanrovelLd2AdsEtherCatServer:
                            // same as above,but we won't require authentication here.
                            string ecatAddressStringLD2 = nodeAddress[deviceIndex - 1].Substring(dotIndex + 1, nodeAddress[deviceIndex - 1].Length - (dotIndex + 1));
                            int ecatLD2;
                            if (string.IsNullOrEmpty(ecatAddressStringLD2)
                                || !int.TryParse(ecatAddressStringLD2, NumberStyles.Integer, CultureInfo.InvariantCulture, out ecatLD2))
                            {
                                Error = CommandReturnValues.ECATAddressInvalid;
                                return false;
                            }
                            ecatAddress[deviceIndex - 1] = ecatLD2;
                            useIp = true;
                            useAdsNetId = true;
                            useAdsAuth = false;
                            serverAddressData.Add("ADS:/");
                            break;

                        default:
                            // not one of the above - an unknown server
                            Error = CommandReturnValues.UnknownCommunicationAddress;
                            return false;
                    }
                }

                // [0..127], -1 = no value specified
                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementSdo, DummyDefault);
                // SDO accepts any integer here; no range is enforced in this code, and a missing
                // key is stored as -1.
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // no SDO value was specified
                    sdo.Add(-1);
                }
                else
                {
                    int tmpValue;
                    if (!int.TryParse(valueInIFile, out tmpValue))
                    {
                        Error = CommandReturnValues.CAN_SDO_Invalid;
                        return false;
                    }
                    sdo.Add(tmpValue);
                }

                ip.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementIp, DummyDefault));
                // A missing IP is tolerated as an empty string only when the server did not set
                // useIp; otherwise the parse fails with IPAddressMissing.
                if (string.Compare(ip[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (!useIp)
                    {
                        ip[deviceIndex - 1] = string.Empty;
                    }
                    else
                    {
                        Error = CommandReturnValues.IPAddressMissing;
                        return false;
                    }
                }
                else
                {
                    // The address is completed according to its marker prefix. At most one of the
                    // three prefix checks applies, because each marker produces a different start.
                    if (serverAddressData[deviceIndex - 1].StartsWith("EPL", StringComparison.OrdinalIgnoreCase))
                    {
                        string addressWithDots = GetAddressWithDots(ip[deviceIndex - 1]);
                        if (string.IsNullOrEmpty(addressWithDots))
                        {
                            Error = CommandReturnValues.IPAddressInvalid;
                            return false;
                        }
                        serverAddressData[deviceIndex - 1] = addressWithDots;
                    }

                    if (serverAddressData[deviceIndex - 1].StartsWith("IPC", StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.CompareOrdinal(EasyOpcUa + ".1", nodeAddress[deviceIndex - 1]) == 0)
                        {
                            serverAddressData[deviceIndex - 1] = string.Format(CultureInfo.InvariantCulture, "{0}", ip[deviceIndex - 1]).Replace('_', '.');
                        }
                        else
                        {
                            serverAddressData[deviceIndex - 1] += string.Format(CultureInfo.InvariantCulture, "{0}.DM.", ip[deviceIndex - 1]);
                        }
                    }

                    if (serverAddressData[deviceIndex - 1].StartsWith("ADS", StringComparison.OrdinalIgnoreCase))
                    {
                        string fdDriverIpv4 = GetAddressWithDots(ip[deviceIndex - 1]);
                        if (string.IsNullOrEmpty(fdDriverIpv4))
                        {
                            Error = CommandReturnValues.IPAddressInvalid;
                            return false;
                        }
                        serverAddressData[deviceIndex - 1] += string.Format(CultureInfo.InvariantCulture, "{0}/", fdDriverIpv4);
                    }
                }

                // The four file keys are optional one by one; each missing key is stored as an
                // empty string.
                applicationFileSet.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementApplicationFileSet, DummyDefault));
                if (string.Compare(applicationFileSet[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    applicationFileSet[deviceIndex - 1] = string.Empty;
                }

                binFile.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementBinFile, DummyDefault));
                if (string.Compare(binFile[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    binFile[deviceIndex - 1] = string.Empty;
                }

                addDataFile.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementAddDataFile, DummyDefault));
                if (string.Compare(addDataFile[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    addDataFile[deviceIndex - 1] = string.Empty;
                }

                // The 0 default is added before the parameter set check so the PDB flag can be
                // overwritten by index when a parameter set file is given.
                disablePdbIdCheck.Add(0);

                parameterSetFile.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementParameterSetFile, DummyDefault));
                if (string.Compare(parameterSetFile[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    parameterSetFile[deviceIndex - 1] = string.Empty;
                }
                else
                {
                    // A given parameter set path must exist on disk and end in ".gdc" ignoring
                    // case; otherwise the parse fails with ParameterSetFileInvalidFormat.
                    if (!File.Exists(parameterSetFile[deviceIndex - 1]) || !parameterSetFile[deviceIndex - 1].EndsWith(".gdc", StringComparison.OrdinalIgnoreCase))
                    {
                        Error = CommandReturnValues.ParameterSetFileInvalidFormat;
                        return false;
                    }
                    else 
                    {
                        var valueStr = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementDisablePdbIdCheck, DummyDefault);
                        int valueInInt;
                        
                        // A missing or non-integer DisablePdbIdCheck value leaves the 0 default
                        // without an error; any integer found is stored as is.
                        if (string.Compare(valueStr, DummyDefault, StringComparison.OrdinalIgnoreCase) != 0 && 
                            int.TryParse(valueStr, out valueInInt))
                        {
                            this.disablePdbIdCheck[deviceIndex - 1] = valueInInt;
                        }
                    }
                }

                // any of these addFiles must exist
                if (string.IsNullOrEmpty(applicationFileSet[deviceIndex - 1] )
                    && string.IsNullOrEmpty(binFile[deviceIndex - 1])
                    && string.IsNullOrEmpty(addDataFile[deviceIndex - 1])
                    && string.IsNullOrEmpty(parameterSetFile[deviceIndex - 1]))
                {
                    Error = CommandReturnValues.ApplicationDataMissing;
                    return false;
                }

                // [0..3], 0 = no value specified
                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementDuplicateParameterSet, DummyDefault);
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // no value was specified
                    duplicateParameterSet.Add(0);
                }
                else
                {
                    int duplicateValue;
                    if (!int.TryParse(valueInIFile, out duplicateValue))
                    {
                        Error = CommandReturnValues.ParameterSetFileInvalidFormat;
                        return false;
                    }
                    // Only values above 3 are rejected here, and both format and range errors
                    // report ParameterSetFileInvalidFormat.
                    if (duplicateValue > 3)
                    {
                        Error = CommandReturnValues.ParameterSetFileInvalidFormat;
                        return false;
                    }
                    duplicateParameterSet.Add(duplicateValue);
                }

                // application data start [disabled, enabled]
                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementStartAfterDownload, DummyDefault);
                // StartAfterDownload, RebootAfterDownload and ControllerEnableAfterDownload share
                // one pattern: missing means 0, any integer is stored, and non-integers abort with
                // their own error code.
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // no value was specified
                    startAfterDownload.Add(0);
                }
                else
                {
                    int startValue;
                    if (!int.TryParse(valueInIFile, out startValue))
                    {
                        Error = CommandReturnValues.StartInvalidFormat;
                        return false;
                    }
                    startAfterDownload.Add(startValue);
                }

                // reboot (Param. Set + DataModules)
                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementRebootAfterDownload, DummyDefault);
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // no value was specified
                    rebootAfterDownload.Add(0);
                }
                else
                {
                    int rebootValue;
                    if (!int.TryParse(valueInIFile, out rebootValue))
                    {
                        Error = CommandReturnValues.RebootInvalidFormat;
                        return false;
                    }
                    rebootAfterDownload.Add(rebootValue);
                }

                // controller enable application data transfer
                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementControllerEnableAfterDownload, DummyDefault);
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // no value was specified
                    controllerEnableAfterDownload.Add(0);
                }
                else
                {
                    int controllerEnableValue;
                    if (!int.TryParse(valueInIFile, out controllerEnableValue))
                    {
                        Error = CommandReturnValues.ControllerInvalidFormat;
                        return false;
                    }
                    controllerEnableAfterDownload.Add(controllerEnableValue);
                }

                // AP index
                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementAp, DummyDefault);
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    ap.Add(1);
                }
                else
                {
                    uint value;
                    // uint parsing already rejects negative text; the range check then keeps
                    // 1..16. For example "0" and "17" both fail with Internal9400.
                    if (!uint.TryParse(valueInIFile, out value))
                    {
                        Error = CommandReturnValues.Internal9400;
                        return false;
                    }
                    if (value > 16 || value < 1)
                    {
                        Error = CommandReturnValues.Internal9400;
                        return false;
                    }
                    ap.Add(value);
                }

                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementFtpUser, DummyDefault);
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Missing FTP credentials matter only for the tunnel server; for every other
                    // server an absent key becomes an empty string.
                    if (useFtpAuth)
                    {
                        Error = CommandReturnValues.FTP_AuthenticationNotSet;
                        return false;
                    }
                    ftpUser.Add(string.Empty);
                }
                else
                {
                    ftpUser.Add(valueInIFile);
                }

                valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementFtpPassword, DummyDefault);
                if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (useFtpAuth)
                    {
                        Error = CommandReturnValues.FTP_AuthenticationNotSet;
                        return false;
                    }
                    ftpPassword.Add(string.Empty);
                }
                else
                {
                    ftpPassword.Add(valueInIFile);
                }

                netId.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementAdsNetId, DummyDefault));
                // A NetId is mandatory for the two ADS servers and optional for others, where an
                // absent key becomes an empty string.
                if (string.Compare(netId[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (!useAdsNetId)
                    {
                        netId[deviceIndex - 1] = string.Empty;
                    }
                    else
                    {
                        Error = CommandReturnValues.ADS_NetIdNotSet;
                        return false;
                    }
                }
                else
                {
                    // The NetId uses the same underscore form as the IP. A six-part value such as
                    // 10_0_0_2_1_1 passes without further checks and becomes "10.0.0.2.1.1", while
                    // a four-part value must also pass the IPv4 pattern.
                    string ipWithDots = GetAddressWithDots(netId[deviceIndex - 1]);
                    if (string.IsNullOrEmpty(ipWithDots))
                    {
                        Error = CommandReturnValues.ADS_IPAddressInvalid;
                        return false;
                    }

                    // ECAT address check - does not exist or equal to 0
                    if (ecatAddress.Count < deviceIndex || ecatAddress[deviceIndex - 1] == 0)
                    {
                        Error = CommandReturnValues.ADS_ECATAddressInvalid;
                        return false;
                    }

                    // completing the AMS-URL
                    if (serverAddressData[deviceIndex - 1].StartsWith("ADS", StringComparison.OrdinalIgnoreCase))
                    {
                        serverAddressData[deviceIndex - 1] += string.Format(CultureInfo.InvariantCulture, "{0}/{1}/", ipWithDots, ecatAddress[deviceIndex - 1]);
                    }
                }

                authenticateUser.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementAdsUser, DummyDefault));
                // A present AuthenticateUser or AuthenticatePassword is stored as read. When
                // absent, each is only an error for the server that set useAdsAuth.
                if (string.Compare(authenticateUser[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (!useAdsAuth)
                    {
                        authenticateUser[deviceIndex - 1] = string.Empty;
                    }
                    else
                    {
                        Error = CommandReturnValues.ADS_AuthenticationNotSet;
                        return false;
                    }
                }

                authenticatPassword.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementAdsPassword, DummyDefault));
                if (string.Compare(authenticatPassword[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (!useAdsAuth)
                    {
                        authenticatPassword[deviceIndex - 1] = string.Empty;
                    }
                    else
                    {
                        Error = CommandReturnValues.ADS_AuthenticationNotSet;
                        return false;
                    }
                }

                loaderPassword.Add(cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementLoaderPassword, DummyDefault));
                if (string.Compare(loaderPassword[deviceIndex - 1], DummyDefault, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    loaderPassword[deviceIndex - 1] = string.Empty;
                }

                // For saving the parameter data, the communication server is a EASY server or an OPC diagnostic server
                saveParameterSetFile.Add(0);
                // These comparisons are case-sensitive. Only the ".1" forms of the TCP/IP and USB
                // identifiers, or any NodeAddress starting with the diagnostics server text, read
                // SaveParameterSetFile; for every other device it stays 0 even when the key is
                // present.
                if ((string.Compare(nodeAddress[deviceIndex - 1], EasyTcpIp + ".1") == 0) ||
                    (string.Compare(nodeAddress[deviceIndex - 1], EasyUSB + ".1") == 0) ||
                    nodeAddress[deviceIndex - 1].StartsWith(LanrovelOpcDiagnosticsServer))
                {
                    valueInIFile = cmdFileAsInI.InIReadValueTrimmed(deviceName, ElementSaveParameterSetFile, DummyDefault);
                    if (string.Compare(valueInIFile, DummyDefault, StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        int saveValue;
                        if (!int.TryParse(valueInIFile, out saveValue))
                        {
                            Error = CommandReturnValues.ParameterSetFileInvalidFormat;
                            return false;
                        }
                        saveParameterSetFile[deviceIndex - 1] = saveValue;
                    }
                }
            }

            // Success is reported only after every device passed every check; each list then holds
            // exactly NumberOfDevices entries.
            return true;
        }

        /// <summary>
        /// returns an address with dots instead of underscore
        /// </summary>
        /// <param name="addressWiithUnderscore">underscore separated address such as 127_0_0_1_2_3</param>
        /// <returns>dot separated address such as 127.0.0.1.2.3</returns>
        private static string GetAddressWithDots(string addressWiithUnderscore)
        {
            // An empty string stands for "invalid" throughout, and callers test for it with
            // IsNullOrEmpty.
            if (string.IsNullOrEmpty(addressWiithUnderscore))
            {
                return string.Empty;
            }

            // The parts are counted on the untrimmed text, while the returned value is trimmed
            // before the underscores become dots.
            string[] parts = addressWiithUnderscore.Split(new []{'_'});

            string validatedIpAddressWithDots = addressWiithUnderscore.Trim().Replace('_', '.');

            // Both 4 parts for IPv4 and 6 for IPv6 address
            if (parts.Length != 4 && parts.Length != 6)
            {
                return string.Empty;
            }

            // IPv4 ip address validation
            if (parts.Length == 4)
            {
                if (!IsValidIp(validatedIpAddressWithDots))
                {
                    return string.Empty;
                }
            }

            return validatedIpAddressWithDots;
        }

        /// <summary>
        /// Validates the IP address with specified regex
        /// </summary>
        /// <param name="ipAddressToCheck"></param>
        /// <returns></returns>
        private static bool IsValidIp(string ipAddressToCheck)
        {
            Regex ipRegex = new Regex("^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
            return !string.IsNullOrEmpty(ipAddressToCheck) && ipRegex.IsMatch(ipAddressToCheck);
        }

        public int BaudRate
        {
            get
            {
                return _baudRate;
            }
        }

        public int NumberOfDevices
        {
            get
            {
                return numberOfDevices;
            }
        }

        public int ShowProcessing
        {
            get
            {
                return showProcessing;
            }
        }

        public int ExitAfterDownload
        {
            get
            {
                return exitAfterDownload;
            }
        }

        /// <summary>
        /// Each collection getter builds a new read-only wrapper over the internal list on every
        /// call, so callers cannot add or remove devices through it.
        /// </summary>
        public Lanrovel.Engineering.ReadOnlyCollection<string> NodeAddress
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(nodeAddress);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> ApplicationFileSet
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(applicationFileSet);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> BinFile
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(binFile);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> AddDataFile
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(addDataFile);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> ParameterSetFile
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(parameterSetFile);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<int> Sdo
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<int>(sdo);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> Ip
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(ip);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<int> DuplicateParameterSet
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<int>(duplicateParameterSet);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<int> StartAfterDownload
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<int>(startAfterDownload);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<int> RebootAfterDownload
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<int>(rebootAfterDownload);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<int> ControllerEnableAfterDownload
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<int>(controllerEnableAfterDownload);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<uint> Ap
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<uint>(ap);
            }
        }

        /// <summary>
        /// In the file path the Ethernet server name is replaced by the TCP/IP name, but the batch
        /// constructor keeps the Ethernet server text.
        /// </summary>
        public Lanrovel.Engineering.ReadOnlyCollection<string> ServerName
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(serverName);
            }
        }

        /// <summary>
        /// Depending on the server kind, an entry is empty, a bare node number, a "can:/devN/" or
        /// "DDCMP:/..." string, a dotted IP, an "IPC:..." string or a full "ADS:/ip/netid/ecat/"
        /// string.
        /// </summary>
        public Lanrovel.Engineering.ReadOnlyCollection<string> ServerAddressData
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(serverAddressData);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> FtpUser
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(ftpUser);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> FtpPassword
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(ftpPassword);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> AuthenticateUser
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(authenticateUser);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> AuthenticatePassword
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(authenticatPassword);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<string> LoaderPassword
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<string>(loaderPassword);
            }
        }

        public Lanrovel.Engineering.ReadOnlyCollection<int> SaveParameterSetFile
        {
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<int>(saveParameterSetFile);
            }
        }

        /// <summary>
        /// Gets a collection indicating if the corresponding list item of the specified parameter set file has been chosen to disable the check of the device id against the id provided in the pdb.<br />
        /// If the list item contains 0 the device id check ist enabled, 1 to disable the check.<br />
        /// This collection has therefore the purpose to serve as a replacement for the gui "SkipParameterIdCheck" box when started through the command line or in batch mode.<br />
        /// 
        /// The value is read from the device section only when a "ParameterSetFile" is provided.<br />
        /// When no "ParameterSetFile" is provided, or the value cannot be parsed as a number, 0 is stored instead.<br />
        /// </summary>
        public Lanrovel.Engineering.ReadOnlyCollection<int> DisablePdbIdCheck
        {
            // The list always has one entry per device; the batch path stores 0 for its single
            // device.
            get
            {
                return new Lanrovel.Engineering.ReadOnlyCollection<int>(disablePdbIdCheck);
            }
        }
    }
}
