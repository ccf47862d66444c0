/*
 * Central table of the numeric IDs and string keys that the CIP device editor shares. It holds
 * device-type codes, parameter IDs for DeviceNet and EtherNet/IP devices, and base values for
 * repeated per-connection and per-parameter entries. It also holds names of structured types,
 * their members and parameter sections. CIPHelper.IntToDeviceType turns the *_TYPE codes into
 * CipDeviceType values, and CIPHelper.GetIecType builds type names with STANDARD_TYPES. Every
 * member is a compile-time const except targetRequiredConfigVersion, which is static readonly
 * because System.Version is a class and cannot be const.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public static class CIPConstants
    {
        #region Language
        
        /// <summary>
        /// Culture-style language keys; the values are compared as plain strings, so the exact
        /// lowercase spelling matters to any code matching on them.
        /// </summary>
        public const string LANG_DE = "de-de";
        public const string LANG_EN = "en-en";

        #endregion

        #region device types

        /// <summary>
        /// Only six of the *_TYPE codes are mapped by CIPHelper.IntToDeviceType; this one,
        /// ETHERNET_TYPE and ETHERNET_PARENT_TYPE fall through there and yield CipDeviceType.NONE.
        /// </summary>
        public const int CANBUS_TYPE                    = 15;    // CAN bus (i.e ISG device of CanOpen)
	    
        /// <summary>
        /// Mapped to CipDeviceType.DEVICENETSCANNER by CIPHelper.IntToDeviceType, and the next code
        /// to DEVICENETTARGET.
        /// </summary>
        public const int DEVICENETSCANNER_TYPE          = 48;    // scanner device
	    public const int DEVICENETTARGET_TYPE           = 49;    // target device

        /// <summary>
        /// Parameter IDs of DeviceNet devices; 256 is also used by ETHERNETIPSCANNER_IPADDRESS and
        /// ETHERNETIP_IPADDRESS, so an ID only has meaning together with the device type it belongs
        /// to.
        /// </summary>
        public const int DEVICENET_NODEID               = 256;
        public const int DEVICENET_UCMM_SUPPORT         = 261;
        public const int DEVICENET_UCMM_GROUP           = 262;
        public const int DEVICENET_FRAG_TIMEOUT         = 263;
        /// <summary>
        /// 8192, 8193 and 8194 are consecutive, so the config-data info, path and data parameters
        /// sit next to each other.
        /// </summary>
        public const int DEVICENET_CONFIGDATAINFO       = 8192;
        public const int DEVICENET_CONFIGDATAPATH       = 8193;
        public const int DEVICENET_CONFIGDATA           = 8194;
	  
        /// <summary>
        /// 100, 101, 102 and 120 are the EtherNet/IP codes CIPHelper.IntToDeviceType maps to
        /// SCANNER, TARGET, MODULE and ADAPTER.
        /// </summary>
        public const int ETHERNETIPSCANNER_TYPE         = 100;   // Device type Ethernet/IP Scanner
        public const int ETHERNETIPTARGET_TYPE          = 101;   // Device type EtherNet/IP Target
        public const int ETHERNETIPMODUL_TYPE           = 102;   // dummy for parser
        public const int ETHERNET_TYPE                  = 110;   // Device type Ethertnet device
        public const int ETHERNET_PARENT_TYPE           = 111;   // Device type Ethertnet device ParentNode
        public const int ETHERNETIPADAPTER_TYPE         = 120;   // Ethernet/IP adapter

        public const int ETHERNETIP_COMPONENT           = 4116;
        public const int ETHERNETIPADAPTER_COMPONENT    = 4118;

        #endregion device types

        #region DeviceIdentification
        public const string ETHERNETIP_CIFX_SCANNER_DEVICE_ID = "0000 100A";    // informs the type of the device. In this case "Generic Device".
        public const string ETHERNETIP_FENVAVEL_SCANNER_DEVICE_ID = "0000 100B";    // informs the type of the device. In this case "Generic Device".
        #endregion DeviceIdentification

        #region fileID

        public const string PREFIX_COMMON = "Common";
        public const string INTERFACE_EDS = "EDS";
        public const string FILEID_NATIVEDESCRIPTION = "NativeDescription";
        /// <summary>
        /// Concatenation gives the key "Common.File.EDS.NativeDescription"; changing any of the
        /// three parts above changes this key as well.
        /// </summary>
        public const string FILEKEY_COMMON_EDS = PREFIX_COMMON + ".File." + INTERFACE_EDS + "." + FILEID_NATIVEDESCRIPTION;
        #endregion fileID

        /// <summary>
        /// Declared long so the sums built from it in the bitOffsets region stay long; 0x10000000
        /// is 268435456.
        /// </summary>
        public const long CIP_NUMBEROFCONNECTIONS = 0x10000000;
        #region ethernetip

        // configuration version
        public const int CIPTARGET_INITIALIZED = 16;
        /// <summary>
        /// Name paired with the numeric value CIPTARGET_INITIALIZED, 16.
        /// </summary>
        public const string CIPTARGET_INITIALIZED_NAME = "INITIALIZED";


        /// <summary>
        /// These two IDs are 0 and 1, and they overlap ETHERNETIPSCANNER_SUPPORTED_FUNCTIONS, which
        /// is also 0.
        /// </summary>
        public const int ETHERNET_IPADDRESS = 0;
        public const int ETHERNET_SUBNETMASK = 1;

        // Ethernet/IP scanner
        public const int ETHERNETIPSCANNER_SUPPORTED_FUNCTIONS = 0;
        /// <summary>
        /// IDs 2, 3 and 4 follow SUPPORTED_FUNCTIONS at 0; no ID 1 is declared for the scanner
        /// here.
        /// </summary>
        public const int ETHERNETIPSCANNER_VENDOR = 2;
        public const int ETHERNETIPSCANNER_MODELNAME = 3;
        public const int ETHERNETIPSCANNER_CONFIGURATOR_OPTIONS = 4;

        /// <summary>
        /// String option keys used with the configurator options parameter above; they are matched
        /// by exact spelling.
        /// </summary>
        public const string ETHERNETIPSCANNER_CONFIGURATOR_OPTIONS_SHOW_CYCLE_TIME_CONFLICTS = "ShowCycleTimeConflicts";
        public const string ETHERNETIPSCANNER_CONFIGURATOR_OPTIONS_CREATE_IO_CHANNELS = "CreateIoChannels";

        /// <summary>
        /// IP, subnet and gateway take 256, 257 and 258 in order.
        /// </summary>
        public const int ETHERNETIPSCANNER_IPADDRESS = 256;
        public const int ETHERNETIPSCANNER_SUBNETMASK = 257;
        public const int ETHERNETIPSCANNER_GATEWAYADDRESS = 258;
        public const int ETHERNETIPSCANNER_CONFIGURATION_DEPRECATED = 272;
        public const int ETHERNETIPSCANNER_TCPFLAGS = 273;
        /// <summary>
        /// 2000, 2002, 2003, 2004, 2007 and 2008 leave 2001, 2005 and 2006 unassigned in this
        /// table.
        /// </summary>
        public const int ETHERNETIPSCANNER_VENDORCODE = 2000;
        public const int ETHERNETIPSCANNER_PRODUCTCODE = 2002;
        public const int ETHERNETIPSCANNER_MAJORREVISION = 2003;
        public const int ETHERNETIPSCANNER_MINORREVISION = 2004;
        public const int ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE = 2007;
        public const int ETHERNETIPSCANNER_OPTIONS = 2008;
        [System.Obsolete("Parameter ID has never been registered in FS_DeviceTree! Intersection with other Parameter IDs possible!")]
        public const int ETHERNETIPSCANNER_TOTALCNTINPUTS = 2009;
        [System.Obsolete("Parameter ID has never been registered in FS_DeviceTree! Intersection with other Parameter IDs possible!")]
        public const int ETHERNETIPSCANNER_TOTALCNTOUTPUTS = 2010;

        // Ethernet/IP target
        public const int ETHERNETIP_WATCHDOG = 0x70000001;
        /// <summary>
        /// Same value as VERSION_PARAM, 0x70001000, so both names address the same parameter ID.
        /// </summary>
        public const int ETHERNETIP_CONFIG_VERSION = 0x70001000;
        public const int ETHERNETIP_REQUIRED_CONFIG_VERSION = 2009; // Configuration version of Elrevia V3.5 SP7 (Default)
        /// <summary>
        /// The two page flags differ only in the low bits, 0x30000001 and 0x30000002.
        /// </summary>
        public const int ETHERNETIP_SHOWLOGGERPAGE = 0x30000001;
        public const int ETHERNETIP_SHOWTAGSPAGE = 0x30000002;

        // Ethernet/IP scanner

        public const int ETHERNETIP_DUMMY = 0x001;
        /// <summary>
        /// 256 to 257 hold addresses and 512 to 516 hold identity fields, in the order vendor code,
        /// product type, product code, major revision and minor revision.
        /// </summary>
        public const int ETHERNETIP_IPADDRESS = 256;
        public const int ETHERNETIP_MACADDRESS = 257;
        public const int ETHERNETIP_VENDCODE = 512;
        public const int ETHERNETIP_PRODTYPE = 513;
        public const int ETHERNETIP_PRODCODE = 514;
        public const int ETHERNETIP_MAJREV = 515;
        public const int ETHERNETIP_MINREV = 516;
        public const int ETHERNETIPSCAN_SERIALNUMER = 102;    // device parameter who was used in software before V3.3 and needs no migration

        // Ethernet/IP target
        public const int ETHERNETIP_KEYING = 517;
        /// <summary>
        /// 517 to 520 continue the identity block, then 544 to 546 start a separate block.
        /// </summary>
        public const int ETHERNETIP_VENDORNAME = 518;
        public const int ETHERNETIP_SUPPORTS_INHIBIT_TIME_MS = 519;
        public const int ETHERNETIP_SUPPORTS_INHIBIT_TIME_USEC = 520;
        public const int ETHERNETIP_BOOTP = 544;
        public const int ETHERNETIP_STOREIP = 545;
        public const int ETHERNETIP_IO_CHANNEL_GENERATION_FOR_PADDING_BITS = 546;

        #endregion ethernetip

        #region bitOffsets

        // EtherNet/IP
        public const long ETHERNETIP_FIRSTCONNECTION                = CIP_NUMBEROFCONNECTIONS + 0x00000001;
        /// <summary>
        /// Each block starts at CIP_NUMBEROFCONNECTIONS plus a 1-based offset, with 0x1000 between
        /// blocks. Worked out, the blocks start at 0x10000001, 0x10001001, 0x10002001 and
        /// 0x10003001.
        /// </summary>
        public const long ETHERNETIP_FIRSTCONNECTIONCONFIGDATA      = CIP_NUMBEROFCONNECTIONS + 0x00001001;
        public const long ETHERNETIP_FIRSTCONNECTIONPATH            = CIP_NUMBEROFCONNECTIONS + 0x00002001;
        public const long ETHERNETIP_FIRSTCONNECTIONHEARTBEATMULTIPLIER
                                                                   = CIP_NUMBEROFCONNECTIONS + 0x00003001;

        // DeviceNet
        public const long DEVICENET_FIRSTCONNECTION                 = 0x10010000;
        /// <summary>
        /// Step between successive DeviceNet connections; added once to DEVICENET_FIRSTCONNECTION
        /// it gives 0x11010000.
        /// </summary>
        public const long DEVICENET_CONNECTIONINCREMENT             = 0x01000000;
        /// <summary>
        /// Bases 0x10020000 to 0x10070000 advance by 0x10000 per kind of entry.
        /// </summary>
        public const long DEVICENET_FIRSTINPUTCONNECTIONENTRY       = 0x10020000;
        public const long DEVICENET_FIRSTINPUTCONNECTIONPATH        = 0x10030000;
        public const long DEVICENET_FIRSTOUTPUTCONNECTIONENTRY      = 0x10040000;
        public const long DEVICENET_FIRSTOUTPUTCONNECTIONPATH       = 0x10050000;
        public const long DEVICENET_FIRSTINPUTCHANNEL               = 0x10060000;
        /// <summary>
        /// Channels step by 1 from their base, unlike connections, which step by 0x01000000.
        /// </summary>
        public const long DEVICENET_INPUTCHANNELINCREMENT           = 0x00000001;
        public const long DEVICENET_FIRSTOUTPUTCHANNEL              = 0x10070000;
        public const long DEVICENET_OUTPUTCHANNELINCREMENT          = 0x00000001;


        // Ethernet/IP

        public const long ETHERNETIP_FIRSTINPUTCHANNEL              = 0x10010000;
        /// <summary>
        /// These EtherNet/IP bases reuse the numbers of the DeviceNet bases above; for example
        /// 0x10010000 is also DEVICENET_FIRSTCONNECTION, so the device family decides which is
        /// meant.
        /// </summary>
        public const long ETHERNETIP_FIRSTOUTPUTCHANNEL             = 0x10020000;
        public const long ETHERNETIP_FIRSTINPUTPARAM                = 0x10030000;
        public const long ETHERNETIP_FIRSTOUTPUTPARAM               = 0x10040000;

        /// <summary>
        /// The CIP parameter bases continue the 0x10000 spacing up to 0x10080000.
        /// </summary>
        public const long ETHERNETIP_FIRSTINPUTCIPBASEPARAMN        = 0x10050000;
        public const long ETHERNETIP_FIRSTOUTPUTCIPBASEPARAMN       = 0x10060000;
        public const long ETHERNETIP_FIRSTINPUTCIPPARAMN            = 0x10070000;
        public const long ETHERNETIP_FIRSTOUTPUTCIPPARAMN           = 0x10080000;
        
        // version
        public const long VERSION_PARAM                             = 0x70001000;

        /// <summary>
        /// Same layout as the connection block: a count ID at 0x20000000, with the first entry,
        /// path and value 1, 0x1001 and 0x2001 above it.
        /// </summary>
        public const long ETHERNETIP_NUMBEROFPARAMETERS             = 0x20000000;
        public const long ETHERNETIP_FIRSTPARAMETER                 = 0x20000001;
        public const long ETHERNETIP_FIRSTPARAMETERPATH             = 0x20001001;
        public const long ETHERNETIP_FIRSTPARAMETERVALUE            = 0x20002001;

        #endregion

        #region META

        /// <summary>
        /// Bit-field name; the KEYING_* strings below name its individual bits.
        /// </summary>
        public const string KEYINGBITFIELD = "Keying";

        public const string KEYING_DEVICETYPE = "CheckDeviceType";
        public const string KEYING_VENDORCODE = "CheckVendorCode";
        public const string KEYING_PRODUCTCODE = "CheckProductCode";
        public const string KEYING_MAJORREV = "CheckMajorRevision";
        public const string KEYING_MINORREV = "CheckMinorRevision";
        public const string KEYING_COMPBIT = "CompatibilityBit";

        /// <summary>
        /// The name of a structured type, followed by the names of its members; the same pattern
        /// repeats for each Struct* name below.
        /// </summary>
        public const string STRUCTCIPPARAMETER = "StructCIPParameter";
        public const string CIP_PARAMETER_SIZE = "Size";
        public const string CIP_PARAMETER_PATHSIZE = "PathSize";
        public const string CIP_PARAMETER_ABORTIFERROR = "AbortIfError";
        public const string CIP_PARAMETER_JUMPTOLINE = "JumpToLine";
        public const string CIP_PARAMETER_LINE = "Line";

        /// <summary>
        /// EtherNet/IP connection structure name; its member names follow.
        /// </summary>
        public const string STRUCTETHERNETIPCONNECTION      = "StructEthernetIPConnection";
        public const string ETHERNETIP_CONNECTION_CONNECTIONNUMBER = "ConnectionNumber";
        public const string ETHERNETIP_CONNECTION_RPI = "RPI";
        public const string ETHERNETIP_CONNECTION_TIMEOUTMULTIPLIER = "TimeoutMultiplier";
        public const string ETHERNETIP_CONNECTION_APPLICATIONTYPE = "ApplicationType";
        public const string ETHERNETIP_CONNECTION_OTCONNECTIONPARAMS = "OTConnectionParams";
        public const string ETHERNETIP_CONNECTION_TOCONNECTIONPARAMS = "TOConnectionParams";
        public const string ETHERNETIP_LARGE_CONNECTION_OTCONNECTIONPARAMS = "LargeOTConnectionParams";
        public const string ETHERNETIP_LARGE_CONNECTION_TOCONNECTIONPARAMS = "LargeTOConnectionParams";
        public const string ETHERNETIP_CONNECTION_TRANSPORTTYPE = "TransportType";
        public const string ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITSCANNER = "TransmissionInhibitTimeScanner";
        public const string ETHERNETIP_CONNECTION_DUMMY = "Dummy";
        public const string ETHERNETIP_CONNECTION_TRANSMISSIONINHIBITTARGET = "TransmissionInhibitTimeTarget";
        public const string ETHERNETIP_CONNECTION_CONNECTIONFLAGS = "ConnectionFlags";
        public const string ETHERNETIP_CONNECTION_CONNECTIONPATHSIZE = "ConnectionPathSize";
        public const string ETHERNETIP_CONNECTION_CONFIG1SIZE = "Config1Size";
        public const string ETHERNETIP_CONNECTION_CONFIG2SIZE = "Config2Size";
        
        /// <summary>
        /// The DeviceNet structures reuse member names such as "RPI", "PathSize" and "Size" that
        /// also appear in the EtherNet/IP and parameter structures.
        /// </summary>
        public const string STRUCTDEVICENETCONNECTION = "StructDeviceNetConnection"; 
        public const string DEVICENET_CONNECTION_RPI = "RPI";                
        public const string DEVICENET_CONNECTION_PROD_INHIBITTIME = "ProductionInhibitTime";
        public const string DEVICENET_CONNECTION_ACK_TIMER = "AcknowledgeTimer";
        public const string DEVICENET_CONNECTION_CONNECTIONTYPE = "ConnectionType";
        public const string DEVICENET_CONNECTION_WATCHDOG_TIMEOUTACTION = "WatchdogTimeoutAction";
        public const string DEVICENET_CONNECTION_USE_OUTPUTBIT = "UseOutputBit";

        public const string STRUCTDEVICENETCONNECTIONENTRY = "StructDeviceNetConnectionEntry";
        public const string DEVICENET_CONNECTIONENTRY_ENABLE = "Enable";
        public const string DEVICENET_CONNECTIONENTRY_PATHSIZE = "PathSize";
        public const string DEVICENET_CONNECTIONENTRY_SIZE = "Size";

        public const string STRUCTDEVICENETCONFIGINFO = "StructDeviceNetConfigAssemblyInfo";
        public const string DEVICENET_CONFIGINFO_PATHSIZE = "ConfigPathSize";
        public const string DEVICENET_CONFIGINFO_SIZE = "ConfigSize";

        /// <summary>
        /// Each section name is paired with a description string, for use with
        /// SectionHelper.GetOrCreateSection.
        /// </summary>
        public const string ETHERNETIP_PARAMETER_SECTION = "ParameterSection";
        public const string ETHERNETIP_PARAMETER_SECTION_DESCRIPTION = "Device parameters";
        
        public const string CIP_CONNECTION_SECTION = "Connections";
        public const string CIP_CONNECTION_SECTION_DESCRIPTION = "Device connections";

        public const string DEVICENET_CONFIG_SECTION = "Configuration";
        public const string DEVICENET_INPUT_SECTION = "Input";
        public const string DEVICENET_OUTPUT_SECTION = "Output";
        public const string ETHERNETIP_PARAMETER_PATH = "ParameterPath";
        public const string ETHERNETIP_CONNECTION_PATH = "ConnectionPath";

        /// <summary>
        /// Local bit-field type names for byte, word and dword widths.
        /// </summary>
        public const string LOCAL_BITFIELD_BYTE = "TBitFieldByte";
        public const string LOCAL_BITFIELD_WORD = "TBitFieldWord";
        public const string LOCAL_BITFIELD_DWORD = "TBitFieldDWord";
        /// <summary>
        /// Type-name prefixes; CIPHelper.GetIecType puts STANDARD_TYPES in front of a type string
        /// when withNamespace is true.
        /// </summary>
        public const string LOCAL_TYPES = "localTypes:";
        public const string STANDARD_TYPES = "std:";

        /// <summary>
        /// Entry names for the parameter structures, followed by their member names.
        /// </summary>
        public const string CIP_PARAMN_ENTRY        = "CIPParamN"; 
        public const string CIP_BASEPARAMN_ENTRY    = "CIPBaseParamN"; 
        public const string CIP_PARAMN_NAME         = "Name";
        public const string CIP_PARAMN_HELPSTRING   = "HelpString";
        public const string CIP_PARAMN_READONLY     = "ReadOnly";
        public const string CIP_PARAMN_BITSIZE      = "BitSize";
        public const string CIP_PARAMN_DATASIZE     = "DataSize";
        public const string CIP_PARAMN_DATATYPE     = "DataType";
        public const string CIP_PARAMN_MINVALUE     = "MinValue";
        public const string CIP_PARAMN_MAXVALUE     = "MaxValue";
        public const string CIP_PARAMN_DEFAULTVALUE = "DefaultValue";
        public const string CIP_PARAMN_SCALING_MULTIPLIER = "ScalingMultiplier";
        public const string CIP_PARAMN_SCALING_DIVISOR = "ScalingDivisor";
        public const string CIP_PARAMN_SCALING_BASE = "ScalingBase";
        public const string CIP_PARAMN_SCALING_OFFSET = "ScalingOffset";
        public const string CIP_PARAMN_LINKING_MULTIPLIER = "LinkingMultiplier";
        public const string CIP_PARAMN_LINKING_DIVISOR = "LinkingDivisor";
        public const string CIP_PARAMN_LINKING_BASE = "LinkingBase";
        public const string CIP_PARAMN_LINKING_OFFSET = "LinkingOffset";
        public const string CIP_PARAMN_SUPPORTS_SCALING = "SupportsScaling";
        public const string CIP_PARAMN_SUPPORTS_SCALINGLINKS = "SupportsScalingLinks";

        /// <summary>
        /// A format string: string.Format(IECSTRING, "abc") yields 'abc' with single quotes.
        /// </summary>
        public const string IECSTRING = "'{0}'";

        public const int DEFAULT_EDS_SPACING      = 8;
        public const int DEFAULT_EDS_COMMENTSPACING = 24;
        #endregion
        
        /// <summary>
        /// 65533 fits in 16 bits, two below ushort.MaxValue of 65535.
        /// </summary>
        public const int MAX_OT_SIZE = 65533; // the maximum size of a connection is 65533 bytes
        public const int MAX_TO_SIZE = 65533; // the maximum size of a connection is 65533 bytes

        public static readonly System.Version targetRequiredConfigVersion = new System.Version(3, 5, 6, 0);
    }
}
