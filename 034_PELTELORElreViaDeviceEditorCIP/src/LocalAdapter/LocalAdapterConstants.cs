/*
 * Gathers the numeric parameter IDs, type and sub-parameter names, file keys and error keys used
 * by the local adapter editor. The ID blocks are spaced so that related IDs differ by fixed
 * amounts. Connection IDs start at 1000, and their path blocks sit 1000 apart. Channel IDs fill
 * blocks of 10000, and a fixed distance leads from each channel block to its parameter block.
 */
namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
	/// <summary>
	/// Class LocalAdapterConstants
	/// </summary>
	public static class LocalAdapterConstants
	{
        #region LOCAL PARAMETER CONSTANTS

        public const int PARAMETERID_MODULE_SELECTEDMODULEKEY = 1;
        public const int PARAMETERID_DEVICEINFO = 2;
        public const int PARAMETERID_ENABLEACD = 4;
        public const int PARAMETERID_ENABLE_LLDP = 6;
        public const int PARAMETERID_SUPPORTACD = 7;
        public const int PARAMETERID_ENABLE_QOS = 8;
        public const int PARAMETERID_ASSEMBLY_ARRAY = 10;
        public const int PARAMETERID_ASSEMBLY_ARRAY_LENGTH = 11;

        /// <summary>
        /// Connection IDs form a block from 1000: the count first, then the first connection one
        /// above it at 1001.
        /// </summary>
        public const int PARAMETERID_NUMOFCONNECTIONS = 1000;
        public const int PARAMETERID_FIRSTCONNECTION = 1001;

        /// <summary>
        /// The path block starts at 2000, and its default counterpart starts 1000 higher at 3000.
        /// </summary>
        public const int PARAMETERID_FIRSTCONNECTIONPATH = 2000;
        public const int PARAMETERID_FIRSTCONNECTIONPATHDEFAULT = 3000;
        
        /// <summary>
        /// These repeat the values 10 and 11 that the assembly array and array-length IDs above
        /// also use.
        /// </summary>
        public const int PARAMETERID_MODULE_INPUTCHANNEL_ASSEMBLY = 10;
        public const int PARAMETERID_MODULE_OUTPUTCHANNEL_ASSEMBLY = 11;

		/// <summary>
		/// Adding this distance to a channel block's first ID gives the start of its parameter
		/// block: input 10000 + 20000 = 30000 and output 20000 + 20000 = 40000, matching the
		/// FIRST*_PARAMN values below.
		/// </summary>
		public const int PARAMETERID_MODULE_CHANNEL_PARAMN_DISTANCE = 20000;

		public const int PARAMETERID_MODULE_FIRSTINPUTCHANNEL = 10000;
		public const int PARAMETERID_MODULE_FIRSTOUTPUTCHANNEL = 20000;

		/// <summary>
		/// Each channel block holds 10000 IDs, so inputs fill 10000 to 19999 and end just below the
		/// first output ID at 20000.
		/// </summary>
		public const int MAX_CHANNELS = 10000;

		/// <summary>
		/// Input parameter IDs span 30000 to 39999, which is 10000 values, the same size as
		/// MAX_CHANNELS.
		/// </summary>
		public const int PARAMETERID_MODULE_FIRSTINPUT_PARAMN = 30000;
		public const int PARAMETERID_MODULE_LASTINPUT_PARAMN = 39999;

		/// <summary>
		/// Output parameter IDs likewise span 40000 to 49999.
		/// </summary>
		public const int PARAMETERID_MODULE_FIRSTOUTPUT_PARAMN = 40000;
		public const int PARAMETERID_MODULE_LASTOUTPUT_PARAMN = 49999;

        #endregion

        #region LOCAL OBJECT

        /// <summary>
        /// The connection and base-parameter type names are this prefix followed by the type name,
        /// for example "localTypes:" + "Connection".
        /// </summary>
        public const string LOCALTYPE = "localTypes:";
        public const string LOCALTYPE_CONNECTION = "localTypes:Connection";
        public const string LOCALTYPE_BASEPARAMN = "localTypes:CIPBaseParamN";

        //SubParameter names for parameters of type localTypes:Connection (PARAMETERID_FIRSTCONNECTION)
        public const string SUBPARAM_NAME_IPADDRESS = "IPAddress";
        public const string SUBPARAM_NAME_MACADDRESS = "MACAddress";
        public const string SUBPARAM_NAME_TCPPORT = "TCPPort";
        public const string SUBPARAM_NAME_UDPPORT = "UDPPort";
        public const string SUBPARAM_NAME_VENDORNAME = "VendorName";
        public const string SUBPARAM_NAME_VENDORID = "VendorID";
        public const string SUBPARAM_NAME_PRODUCTNAME = "ProductName";
        public const string SUBPARAM_NAME_PRODUCTCODE = "ProductCode";
        public const string SUBPARAM_NAME_MAJORREVISION = "MajorRevision";
        public const string SUBPARAM_NAME_MINORREVISION = "MinorRevision";
        public const string SUBPARAM_CONNECTION_NUMBER = "ConnectionNumber";
        public const string SUBPARAM_CONNECTION_TRIGGER = "TriggerTransport";
        public const string SUBPARAM_CONNECTION_PARAMETERS = "ConnectionParameters";
        public const string SUBPARAM_CONNECTION_OTRPI = "OTRPI";
        public const string SUBPARAM_CONNECTION_TORPI = "TORPI";
        public const string SUBPARAM_CONNECTION_TOSIZE = "TOSize";
        public const string SUBPARAM_CONNECTION_OTSIZE = "OTSize";
        public const string SUBPARAM_CONNECTION_TARGETCONFIGSIZE = "TargetConfigSize";
        public const string SUBPARAM_CONNECTION_PATHSIZE = "ConnectionPathSize";

        //SubParameter names for parameters of type localTypes:CIPBaseParamN (PARAMETERID_MODULE_FIRSTINPUT_PARAMN)
        public const string SUBPARAM_BASEPARAMN_READONLY = "ReadOnly";
        public const string SUBPARAM_BASEPARAMN_BITSIZE = "BitSize";
        public const string SUBPARAM_BASEPARAMN_DATASIZE = "DataSize";

        public const string PARAM_SECTION_DEVICEPARAMETERS = "DeviceParamters";
        public const string PARAM_SECTION_DEVICECONNECTIONS = "Connections";
        #endregion

        #region TYPES

        public const string PREFIX_COMMON = "Common";
        public const string INTERFACE_EDS = "EDS";
        public const string ADAPTER_DEVICE = "Adapter";
        public const string EDSTYPE_MODULE = "Module";
        public const string EDSTYPE_CHASSIS = "Chassis";

        /// <summary>
        /// Each key joins PREFIX_COMMON, "File", INTERFACE_EDS and ADAPTER_DEVICE with dots, then
        /// ends with EDSTYPE_CHASSIS or EDSTYPE_MODULE.
        /// </summary>
        public const string FILEKEY_CHASSIS_EDS = "Common.File.EDS.Adapter.Chassis";
        public const string FILEKEY_MODULE_EDS = "Common.File.EDS.Adapter.Module";

        public const string ETHERNETIP_ADAPTER_NAMESPACE = "IoDrvEtherNetIPAdapter";
        public const string CIPOBJECT_NAMESPACE = "CIP_Object";
        public const string PROXY_ASSEMBLY_DATATYPE = "ProxyAssembly";

        #endregion

        #region ERRORS
        /// <summary>
        /// The value of each error key is the same as its constant's name.
        /// </summary>
        public const string DeviceDescriptionConverterError = "DeviceDescriptionConverterError";
        public const string ImportError = "ImportError";
        #endregion

        public const int MAXOTSIZE = 65429;
        public const int MAXTOSIZE = 65533;
    }
}
