/*
 * Gathers, in one abstract class with only static members, the numbers and texts that name
 * EtherCAT master, slave and module settings. Most numeric ids are uint values grouped by their
 * top bits. 0x3xxxxxxx holds master options and slave expert settings, 0x40xxxxxx and 0x41xxxxxx
 * hold adapters, addressing, identity and modules, and 0x5xxxxxxx holds sync managers and FMMUs.
 * 0x60xxxxxx to 0x62xxxxxx hold distributed clocks, FSoE, EoE, SDOs and IDNs, and 0x70xxxxxx holds
 * PDO entries. Text keys are built when the type is initialised by joining a prefix, an underscore
 * and a base text, so a base text appears in every key made from it. The nested Strings class
 * hands text lookups to the engine's resource manager.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.IO;
using System.Reflection;
using System.Resources;


namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>Define constants for the Ethercat Package</summary>
	public abstract class ETCConstants
	{
		/// <summary>The xml port id for the base unit of the safety connection.</summary>
		public static readonly long SAFETYPOSITIONID = 0x100000000L;
		
		/// <summary>
		/// These type numbers are const, not static readonly, so the compiler copies 64, 65, 67, 68
		/// and 151 into every caller. A change here reaches another assembly only after that
		/// assembly is rebuilt.
		/// </summary>
		public const int MASTER_TYPE = 64;
		public const int SLAVE_TYPE = 65;
		public const int MODULE_TYPE_PARENT = 67;
		public const int MODULE_TYPE = 68;
		public const int LOGICAL_TYPE = 151;

		/// <summary>The connector module types of master and slave under the names ETCHelper compares with.</summary>
		public const int ETC_MODULETYPE_MASTER = MASTER_TYPE;
		/// <summary>
		/// ETC_MODULETYPE_MASTER and ETC_MODULETYPE_SLAVE are defined from MASTER_TYPE and
		/// SLAVE_TYPE, so they stay 64 and 65 and follow any change to those two. Comparing against
		/// either name gives the same result.
		/// </summary>
		public const int ETC_MODULETYPE_SLAVE = SLAVE_TYPE;

		/// <summary>An FMMU's access: 1 reads the slave's inputs, 2 writes its outputs (the FMMU dialog's read and write flags).</summary>
		public const byte ETC_FMMUINPUT = 1;
		public const byte ETC_FMMUOUTPUT = 2;

		/// <summary>A sync manager's type for process data: 0 carries TxPDOs (inputs), 1 RxPDOs (outputs), as the PDO assignment reads it.</summary>
		public const byte ETC_SMINPUT = 0;
		/// <summary>
		/// ETC_SMINPUT is 0, which is also the default value of a byte, so a sync manager type
		/// field that was never assigned compares equal to the input type.
		/// </summary>
		public const byte ETC_SMOUTPUT = 1;
		/// <summary>A sync manager type no dialog choice gives; an output FMMU on it is placed at the last input address.</summary>
		public const byte ETC_SMCC = 4;

		/// <summary>FMMUs whose physical start lies in [ETC_PDOIN, ETC_PDOOUT), the sync manager registers (0x0800..0x087F,
		/// where the master polls the mailbox state), carry no process data.</summary>
		public const uint ETC_PDOIN = 0x0800;
		/// <summary>
		/// For example, a physical start of 0x0810 satisfies 0x0800 &lt;= start &lt; 0x0880 and
		/// lies in the register block, and 0x087F is the last address inside it. 0x0880, or 0x1000,
		/// lies outside.
		/// </summary>
		public const uint ETC_PDOOUT = 0x0880;

		/// <summary>Device and module types from these on are user-defined, no EtherCAT devices.</summary>
		public const int ETC_NOTVALID_DEVICE = 0x8000;
		/// <summary>
		/// 0x8000 is 32768, and both thresholds share it. The device numbers named in this class
		/// (64, 65 and 4422 to 4426) all lie below it, so none of them reaches the user-defined
		/// range.
		/// </summary>
		public const int ETC_NOTVALID_MODULE = 0x8000;

		/// <summary>The device types of the master and of the modular devices' kinds that the notification code tells
		/// apart (numbers of this part: the converter gives them to the descriptions it builds).</summary>
		public const int Master_Device = MASTER_TYPE;
		/// <summary>
		/// mod_AddOn_Device through SafetyController take the consecutive numbers 4422 to 4426, one
		/// per kind. Master_Device reuses MASTER_TYPE, so the master's device type and its type
		/// number are both 64.
		/// </summary>
		public const int mod_AddOn_Device = 4422;
		public const int hs_mod_Coupler_Device = 4423;
		public const int mod_Coupler_Device = 4424;
		public const int mod_Coupler_V2_Device = 4425;
		public const int SafetyController = 4426;
		
		/// <summary>Special start node for IEC mapping, virtual component</summary>
		public const int ETHERCAT_COMPONENT = 4101;
		
		/// <summary>start number for port component ids</summary>
		public const int FIRST_ETC_PHYSADDRESS = 1001;
	
		/// <summary>
		/// Unlike its public neighbours this value is internal, so the number 1006 can be read only
		/// by code in the same assembly.
		/// </summary>
		internal const int IOLinkExportAsOctet = 1006;
		
		/// <summary>Revision followup</summary>
		public static readonly string REVISIONSTART = "Revision=16#";
		
		/// <summary>
		/// These are static readonly rather than const, so callers read the value at run time. A
		/// change here takes effect without rebuilding the code that reads it, which also holds for
		/// every readonly id below.
		/// </summary>
		public static readonly string LANG_DE = "de-de";
		public static readonly string LANG_E = "en-en";
		
		/// <summary>
		/// ETC_MASTERTYPE and ETC_SLAVETYPE are 0x10 and 0x11. They are separate numbers from
		/// MASTER_TYPE (64) and SLAVE_TYPE (65) above, so one pair cannot stand in for the other.
		/// </summary>
		public static readonly uint ETC_MASTERTYPE =							0x00000010;
		public static readonly uint ETC_SLAVETYPE =								0x00000011;
		
		/// <summary>
		/// Master settings count up from 0x30000000. Some of these numbers recur among the slave
		/// expert settings further down: 0x30000000 is also ETC_EXPERTSETTINGS, 0x30010000 is also
		/// ETC_PDOASSIGN and 0x30015000 is also ETC_PDOCONFIG. The number alone therefore does not
		/// tell which group a value belongs to.
		/// </summary>
		public static readonly uint ETC_AUTOCONFIG =							0x30000000;
		/// <summary>
		/// The first master ids step by 0x5000 or 0x100 (0x30005000, 0x30010000, 0x30015000,
		/// 0x30015100). The rest sit in a block from 0x30025000 where related options take
		/// neighbouring numbers, such as the network name at 0x30025000 and its wide-string form at
		/// 0x30025001.
		/// </summary>
		public static readonly uint ETC_MASTER_CYCLETIME =						0x30005000;
		public static readonly uint ETC_MASTER_USELRW =							0x30010000;
		public static readonly uint ETC_MASTER_SLAVEAUTORESTART =				0x30015000;
		public static readonly uint ETC_MASTER_KEEPINPUTDATA =					0x30015100;
		public static readonly uint ETC_MASTER_NETWORKNAME =					0x30025000;
		public static readonly uint ETC_MASTER_NETWORKNAMEWSTRING =				0x30025001;
		public static readonly uint ETC_MASTER_SELECTNETWORKBYNAME =			0x30025100;
		public static readonly uint ETC_MASTER_COMPARENETWORKNAME =				0x30025101;
		public static readonly uint ETC_MASTER_ENABLETASKMESSAGE =				0x30025200;
		public static readonly uint ETC_MASTER_DISABLETASKGENERATION =			0x30025300;
		public static readonly uint ETC_MASTER_SCANALIASADDRESS =				0x30025500;
		public static readonly uint ETC_MASTER_SYNCOFFSET =						0x30025600;
		public static readonly uint ETC_MASTER_SYNCOFFSETINPUTS =				0x30025601;
		public static readonly uint ETC_MASTER_SYNCWINDOWMONITORING =			0x30025700;
		public static readonly uint ETC_MASTER_SYNCMODE =						0x30025701;
		/// <summary>
		/// The ENI export options run from 0x30025800 to 0x30025807 with 0x30025804 not assigned.
		/// The sync-unit pair starts again at 0x30025810.
		/// </summary>
		public static readonly uint ETC_MASTER_CUSTOMENIEXPORT =				0x30025800;
		public static readonly uint ETC_MASTER_ENIIGNOREMANUALADDRESS =			0x30025801; 
        public static readonly uint ETC_MASTER_USECYCLETIMES =                  0x30025802;        
		public static readonly uint ETC_MASTER_CYCLETIMESINPARAMETERS =			0x30025803;
		public static readonly uint ETC_MASTER_USEEXTERNALEVENT =				0x30025805;
		public static readonly uint ETC_MASTER_ENIEXPORTFORSIMULATION =			0x30025806;
		public static readonly uint ETC_MASTER_ENIEXPORTFORIOLINK =				0x30025807;
		public static readonly uint ETC_MASTER_ENABLESYNCUNITS =				0x30025810;
		public static readonly uint ETC_MASTER_SYNCUNITLIST =					0x30025811;
		/// <summary>
		/// Statistics and its clear command are adjacent, at 0x30030000 and 0x30030001, and the
		/// browse-button switch follows at 0x30030010.
		/// </summary>
		public static readonly uint ETC_MASTER_STATISTICS =						0x30030000;
		public static readonly uint ETC_MASTER_CLEARSTATISTICS =				0x30030001;
		public static readonly uint ETC_MASTER_HIDEBROWSEBUTTON =				0x30030010;
		
		/// <summary>
		/// These display and feature switches use low numbers just above ETC_AUTOCONFIG, and three
		/// of them equal expert-setting ids below. 0x30000001 is also ETC_CONTAINSALIGNMENT,
		/// 0x30000002 is also ETC_ETC_DELETEDPDOS, and 0x30000010 is also ETC_CHECKPRODUCTID.
		/// </summary>
		public static readonly uint ETC_MASTER_SHOWLOGGERPAGE =					0x30000001;
		public static readonly uint ETC_MASTER_NEWENINAMING =					0x30000002;
		public static readonly uint ETC_MASTER_SUPPORTMEMORYSERVICE =			0x30000003;
		public static readonly uint ETC_MASTER_HIDENICSETTINGS =				0x30000005;
		public static readonly uint ETC_MASTER_SHOWSAFETYCHANNELS =				0x30000007;
		public static readonly uint ETC_MASTER_SHOWSAFETYCONNECTIONS =			0x30000009;
		public static readonly uint ETC_MASTER_SHOWDCSTATISTICS =				0x3000000B;
		public static readonly uint ETC_MASTER_SUPPORTFIXEDADDRESSES =			0x30000010;
		/// <summary>
		/// This value is not in the master's 0x3xxxxxxx block. 0x70001000 lies between
		/// ETC_RXPDO_ENTRIES (0x70000000) and ETC_TXPDO_ENTRIES (0x70050000) at the end of the
		/// class.
		/// </summary>
		public static readonly uint ETC_MASTER_CONFIGVERSION =					0x70001000;
		
		/// <summary>
		/// The MAC ids come in pairs, ETC_MACADR1/2 at 0x40000005/6 and ETC_MACADRDEST1/2 at
		/// 0x40000007/8. The process-image output and input addresses follow at 0x40000009 and
		/// 0x4000000B.
		/// </summary>
		public static readonly uint ETC_MACADR1 =								0x40000005;
		public static readonly uint ETC_MACADR2 =								0x40000006;
		public static readonly uint ETC_MACADRDEST1 =							0x40000007;
		public static readonly uint ETC_MACADRDEST2 =							0x40000008;
		public static readonly uint ETC_PIMAGEOUTADR =							0x40000009;
		public static readonly uint ETC_PIMAGEINADR =							0x4000000B;
		
		/// <summary>
		/// The second adapter's settings sit 0x1000 higher than the first MAC ids. Its MAC at
		/// 0x40001005 and destination MAC at 0x40001007 keep the low digits of ETC_MACADR1
		/// (0x40000005) and ETC_MACADRDEST1 (0x40000007).
		/// </summary>
		public static readonly uint ETC_ENABLESECONDADAPTER =			    	0x40001000;
		public static readonly uint ETC_SECONDMACADR =				    		0x40001005;
		public static readonly uint ETC_SECONDMACADRDEST =						0x40001007;
		/// <summary>
		/// The second network-name options run in the order name, wide-string name, select-by-name,
		/// compare (0x40001009 to 0x4000100C). This is the same order the first adapter uses at
		/// 0x30025000, 0x30025001, 0x30025100 and 0x30025101.
		/// </summary>
		public static readonly uint ETC_MASTER_SECONDNETWORKNAME =				0x40001009;
		public static readonly uint ETC_MASTER_SECONDNETWORKNAMEWSTRING =		0x4000100A;
		public static readonly uint ETC_MASTER_SECONDSELECTNETWORKBYNAME =		0x4000100B;
		public static readonly uint ETC_MASTER_COMPARESECONDNETWORKNAME =		0x4000100C;
		
		/// <summary>
		/// The mailbox gateway switch and its IP address start a block another 0x1000 up, at
		/// 0x40002000 and 0x40002002.
		/// </summary>
		public static readonly uint ETC_ENABLEMAILBOXGATEWAY =					0x40002000;
		public static readonly uint ETC_MAILBOXGATEWAYIPADDRESS =				0x40002002;
		
		/// <summary>
		/// These two ids are small decimals, 1000 and 1001, far below the hex blocks around them.
		/// ETC_MODULARDEVICE equals FIRST_ETC_PHYSADDRESS (1001) in value, though one is uint and
		/// the other int.
		/// </summary>
		public static readonly uint ETC_MODULARDEVICEPROFILE =					1000;
		public static readonly uint ETC_MODULARDEVICE =							1001;


		/// <summary>
		/// The identity group starts with a count id at 0x40101800, whose display name is "Number
		/// of Identity Parameters". Vendor, product code, revision and serial number follow at
		/// 0x40101801 to 0x40101804.
		/// </summary>
		public static readonly uint ETC_IDENTITYPARA =							0x40101800;
		public static readonly uint ETC_VENDORIDSLAVE =							0x40101801;
		public static readonly uint ETC_PRODUCTCODESLAVE =						0x40101802;
		public static readonly uint ETC_REVNUMBEROFSLAVE =						0x40101803;
		public static readonly uint ETC_SERIALOFSLAVE =							0x40101804;

		/// <summary>
		/// The vendor texts use 0x40101A00 to 0x40101A02, and the device texts start at 0x40101A08,
		/// eight above the start of the vendor block.
		/// </summary>
		public static readonly uint ETC_VENDORURL =								0x40101A00;
		public static readonly uint ETC_VENDORCOMMENT =							0x40101A01;
		public static readonly uint ETC_VENDORDESCRIPTIONURL =					0x40101A02;
		public static readonly uint ETC_DEVICEURL =								0x40101A08;
		public static readonly uint ETC_DEVICECOMMENT =							0x40101A09;

		/// <summary>
		/// The slave addressing ids run from 0x40110000. Port number and name start at 0x40110010,
		/// the sync unit at 0x40110020, the diagnosis string and its acknowledge at 0x40110030, and
		/// the port B, C and D link delay times at 0x40110040 to 0x40110042. Each sub-group begins
		/// on a multiple of 0x10.
		/// </summary>
		public static readonly uint ETC_PHYSADRPARAADR =						0x40110000;
		public static readonly uint ETC_AUTOINCPARAADR =						0x40110001;
		public static readonly uint ETC_STATIONALIAS =							0x40110002;
		public static readonly uint ETC_OPTIONAL =								0x40110003;
		public static readonly uint ETC_PORTSTATUS =							0x40110004;
		public static readonly uint ETC_DEVICEIDENTADO =						0x40110005;
		public static readonly uint ETC_DEVICEIDENTMODE =						0x40110006;
		public static readonly uint ETC_FIXEDPHYSADR =							0x40110007;
		public static readonly uint ETC_PORTNUMBER =							0x40110010;
		public static readonly uint ETC_PORTNAME =								0x40110011;
		public static readonly uint ETC_SYNCUNIT =								0x40110020;
		public static readonly uint ETC_SEPARATESU =							0x40110021;
		public static readonly uint ETC_SLAVEDIAGSTRING =						0x40110030;
		public static readonly uint ETC_SLAVEDIAGSTRINGACK =					0x40110031;
		public static readonly uint ETC_SLAVE_DLTIMEPORTB =						0x40110040;
		public static readonly uint ETC_SLAVE_DLTIMEPORTC =						0x40110041;
		public static readonly uint ETC_SLAVE_DLTIMEPORTD =						0x40110042;
		
		/// <summary>
		/// The sync manager and FMMU ids begin at 0x50000000 and 0x50000020, 32 apart. The task and
		/// connection ids follow from 0x50001000, with the FSoE connection ids on the even numbers
		/// 0x50001030, 0x50001032 and 0x50001034.
		/// </summary>
		public static readonly uint ETC_SYNCMANPARAADR =						0x50000000;
		public static readonly uint ETC_FMMUPARAADR =							0x50000020;
		public static readonly uint ETC_FMMUTASKUSAGE =							0x50001000;
		public static readonly uint ETC_FMMUTASKLIST =							0x50001010;
		public static readonly uint ETC_BUSTASKGUID =							0x50001020;
		public static readonly uint ETC_FSOECONNECTIONGUID =					0x50001030;
		public static readonly uint ETC_FSOECONNECTIONSDEVGUID =				    0x50001032;
		public static readonly uint ETC_FSOECONNECTIONSIZES =					0x50001034;
		
		/// <summary>
		/// Each sync signal has a cycle time id with a nanosecond variant one above it. Sync0 uses
		/// 0x60005000 and 0x60005001, and sync1 uses 0x60025000 and 0x60025001, which is 0x20000
		/// higher.
		/// </summary>
		public static readonly uint ETC_DC_SYNC0CYCLETIME =						0x60005000;
		public static readonly uint ETC_DC_SYNC0CYCLETIMENANOSECONDS =			0x60005001;
		public static readonly uint ETC_DC_ENABLE =								0x60010000;
		public static readonly uint ETC_ENABLE_SYNC0 =							0x60015000;
		public static readonly uint ETC_DC_SYNC0CYCLEFACTOR =					0x60020000;
		public static readonly uint ETC_DC_SYNC0SHIFTTIME =						0x60020500;
		public static readonly uint ETC_DC_SYNC0SHIFTINPUTBASED =				0x60020505;
		
		public static readonly uint ETC_DC_SYNC1CYCLETIME =						0x60025000;
		public static readonly uint ETC_DC_SYNC1CYCLETIMENANOSECONDS =			0x60025001;
		public static readonly uint ETC_ENABLE_SYNC1	=						0x60030000;	
		public static readonly uint ETC_DC_SYNC1CYCLEFACTOR =					0x60035000;
		public static readonly uint ETC_DC_SYNC1SHIFTTIME =						0x60035500;
		public static readonly uint ETC_DC_SETTING =							0x60036000;
		public static readonly uint ETC_DC_CYCLICUNITCONTROL =					0x60036500;
		public static readonly uint ETC_DC_LATCH0CONTROL =						0x60036501;
		public static readonly uint ETC_DC_LATCH1CONTROL =						0x60036502;
		public static readonly uint ETC_DC_SYNC0SHIFTFACTOR =					0x60037000;
		public static readonly uint ETC_DC_SYNC1SHIFTFACTOR =					0x60037500;
		/// <summary>
		/// This id is numbered just above ETC_DC_ENABLE (0x60010000) rather than after 0x60037500.
		/// Sorted by value, it therefore falls between DC enable and ETC_ENABLE_SYNC0 (0x60015000).
		/// </summary>
		public static readonly uint ETC_DC_TIMELOOPCONTROLONLY =				0x60010008;
		
		/// <summary>
		/// FSoE settings use 0x6010xxxx and Ethernet-over-EtherCAT settings use 0x6011xxxx. Within
		/// EoE, the three switches at 0x60110000 to 0x60110002 come first and the IP settings start
		/// at 0x60110010.
		/// </summary>
		public static readonly uint ETC_FSOE_ADDRESS =							0x60100000;
		public static readonly uint ETC_FSOE_WATCHDOG =							0x60100002;
		public static readonly uint ETC_FSOE_SAFETYPARAMLENGTH =				0x60100004;
		public static readonly uint ETC_FSOE_SAFETYPARAM =						0x60100005;
		public static readonly uint ETC_FSOE_USERVERSION =						0x6010000a;
		public static readonly uint ETC_FSOE_COPYDATA =							0x60100010;
		public static readonly uint ETC_FSOE_NUMBEROFCRCSLAVES =				0x60100020;
		public static readonly uint ETC_FSOE_SAVECRCVALUE =						0x60100021;
		
		public static readonly uint ETC_EOE_ENABLED =							0x60110000;
		public static readonly uint ETC_EOE_VIRTUALMACID =						0x60110001;
		public static readonly uint ETC_EOE_IPPORTENABLED =						0x60110002;
		public static readonly uint ETC_EOE_IPADDRESS =							0x60110010;
		public static readonly uint ETC_EOE_SUBNETMASK =						0x60110011;
		public static readonly uint ETC_EOE_DEFAULTGATEWAY =					0x60110012;
		public static readonly uint ETC_EOE_DNSSERVER =							0x60110013;
		public static readonly uint ETC_EOE_DNSNAME =							0x60110014;
		
		/// <summary>
		/// Output mapping uses 0x01000000 for the count, 0x01000001 for the first output and
		/// 0x10000000 upward for the infos. The input ids repeat this layout with 0x02000000 and
		/// 0x20000000, so on both sides the low digits 0x10 to 0x13 stand for physical address,
		/// length, start bit and end bit.
		/// </summary>
		public static readonly uint ETC_MAPNUMBEROFOUTPUTS =					0x01000000;
		public static readonly uint ETC_OUT =									0x01000001;
		public static readonly uint ETC_MAPNUMBEROFOUTPUTINFOS =				0x10000000;
		public static readonly uint ETC_PHYSICALADDRESSOF1_OUTPUT =				0x10000010;
		public static readonly uint ETC_LENGTHFIRSTOUTPUT =						0x10000011;
		public static readonly uint ETC_STARTBITFIRSTOUTPUT =					0x10000012;
		public static readonly uint ETC_ENDBITFIRSTOUTPUT =						0x10000013;
		
		public static readonly uint ETC_MAPNUMBEROFINPUTS =						0x02000000;
		public static readonly uint ETC_INP =									0x02000001;
		public static readonly uint ETC_MAPNUMBEROFINPUTSINFOS =				0x20000000;
		public static readonly uint ETC_PHYSICALADDRESSOF1_INPUT =				0x20000010;
		public static readonly uint ETC_LENGTHFIRSTINPUT =						0x20000011;
		public static readonly uint ETC_STARTBITFIRSTINPUT =					0x20000012;
		public static readonly uint ETC_ENDBITFIRSTINPUT =						0x20000013;
		
		/// <summary>
		/// The slave expert settings count up from 0x30000000. The timeouts sit at steps of 0x10:
		/// SDO at 0x30000030, Init to PreOp at 0x30000040, PreOp to Op at 0x30000050, back to Init
		/// at 0x30000060 and back to SafeOp at 0x30000070.
		/// </summary>
		public static readonly uint ETC_EXPERTSETTINGS =						0x30000000;
		public static readonly uint ETC_CONTAINSALIGNMENT =						0x30000001;
		public static readonly uint ETC_ETC_DELETEDPDOS =						0x30000002;
		public static readonly uint ETC_INVISIBLE =								0x3000000A;
		public static readonly uint ETC_CHECKPRODUCTID =						0x30000010;
		public static readonly uint ETC_CHECKVENDORID =							0x30000020;
		public static readonly uint ETC_CHECKREVISIONNBR =						0x30000028;
		public static readonly uint ETC_SDOTIMEOUT =							0x30000030;
		public static readonly uint ETC_INITPREOPTIMEOUT =						0x30000040;
		public static readonly uint ETC_PREOPOPTIMEOUT =						0x30000050;
		public static readonly uint ETC_BACKTOINITTIMEOUT =						0x30000060;
		public static readonly uint ETC_BACKTOSAFEOPTIMEOUT =					0x30000070;
		public static readonly uint ETC_EEPROMBOOTSTRAP =						0x30000100;
		public static readonly uint ETC_USELRDLWR =								0x30000110;
		public static readonly uint ETC_ASSIGNTOPDI =							0x30000120;
		public static readonly uint ETC_DOWNLOADSLOTCONFIG =					0x30000130;
		/// <summary>
		/// This id is written before ETC_MAXSLOTCOUNT but holds the higher value, 0x30000132
		/// against 0x30000131. The slot settings together occupy 0x30000130 to 0x30000132.
		/// </summary>
		public static readonly uint ETC_DOWNLOADSLOTCONFIGTRANSITIONINIP =		0x30000132;
		public static readonly uint ETC_MAXSLOTCOUNT =							0x30000131;
		public static readonly uint ETC_MAILBOXCAPABILITIES =					0x30000140;
		/// <summary>
		/// ETC_IS_CC_SOURCE lies ten above ETC_MAILBOXCAPABILITIES (0x30000140 plus 0xA).
		/// </summary>
		public static readonly uint ETC_IS_CC_SOURCE  =				    		0x3000014A;
		
		public static readonly uint ETC_MDPINPUTSOFFSET =						0x30001000;
		public static readonly uint ETC_MDPOUTPUTSOFFSET =						0x30001010;
		public static readonly uint ETC_PDOASSIGN =								0x30010000;
		public static readonly uint ETC_PDOCONFIG =								0x30015000;
		public static readonly uint ETC_COMPLETEACCESS =						0x3001A000;
		/// <summary>
		/// The last three hex digits of each watchdog id repeat the register in its name:
		/// 0x30020400 for 0400, 0x30020410 for 0410 and 0x30020420 for 0420.
		/// </summary>
		public static readonly uint ETC_WATCHDOG_REG0400 =						0x30020400;
		public static readonly uint ETC_WATCHDOG_REG0410 =						0x30020410;
		public static readonly uint ETC_WATCHDOG_REG0420 =						0x30020420;
		
		/// <summary>
		/// The SDO count id is 0x61000000 and the list starts at 0x61001000, with an extended start
		/// 0x100000 higher at 0x61101000. The IDN ids below use the same layout one step up in the
		/// top byte (0x62000000, 0x62001000, 0x62101000).
		/// </summary>
		public static readonly uint ETC_NUMBER_OF_SDO_ADDRESS =					0x61000000;
		public static readonly uint ETC_SDO_START_ADDRESS = 					0x61001000;
		public static readonly uint ETC_SDO_START_ADDRESS_EXTENDED = 			0x61101000;
		
		public static readonly uint ETC_NUMBER_OF_IDN_ADDRESS =					0x62000000;
		public static readonly uint ETC_IDN_START_ADDRESS = 					0x62001000;
		public static readonly uint ETC_IDN_START_ADDRESS_EXTENDED = 			0x62101000;
		
		/// <summary>
		/// These short texts become FMMU keys once PREFIX_TFMMU and an underscore are put in front
		/// further down, so "globstartadr" turns into "TFMMU_globstartadr". The eight
		/// ETC_NAME_MMU_* texts that follow are display names for the same eight entries, in the
		/// same order.
		/// </summary>
		public static readonly string ETC_PARAMETER_MMU_GLOBSTARTADR =			"globstartadr";
		public static readonly string ETC_PARAMETER_MMU_LENGTH = 				"length";
		public static readonly string ETC_PARAMETER_MMU_STARTBIT =				"startbit";
		public static readonly string ETC_PARAMETER_MMU_ENDBIT =				"endbit";
		public static readonly string ETC_PARAMETER_MMU_PHYSSTARTADR =			"physstartadr";
		public static readonly string ETC_PARAMETER_MMU_LOGICALSTARTBIT =		"logstartbit";
		public static readonly string ETC_PARAMETER_MMU_ACCESS = 				"access";
		public static readonly string ETC_PARAMETER_MMU_FLAGS =					"flags";
		
		public static readonly string ETC_NAME_MMU_GLOBSTARTADR =				"Global Start Address";
		public static readonly string ETC_NAME_MMU_LENGTH = 					"Length";
		public static readonly string ETC_NAME_MMU_STARTBIT =					"StartBit";
		public static readonly string ETC_NAME_MMU_ENDBIT =						"EndBit";
		public static readonly string ETC_NAME_MMU_PHYSSTARTADR =				"Physical Start Address";
		public static readonly string ETC_NAME_MMU_LOGICALSTARTBIT =			"Logical Start Bit";
		public static readonly string ETC_NAME_MMU_ACCESS = 					"Access";
		public static readonly string ETC_NAME_MMU_FLAGS =						"Flags";

		public static readonly string PREFIX_TFMMU =							"TFMMU";
		/// <summary>
		/// Static fields are initialised in the order they are written, so PREFIX_TFMMU and the
		/// ETC_PARAMETER_MMU_* texts must stay above the fields built from them. If they were moved
		/// below, they would still be null here, and since concatenation treats null as empty the
		/// key would come out as "_globstartadr".
		/// </summary>
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_GLOBSTARTADR =
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_GLOBSTARTADR;
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_LENGTH = 
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_LENGTH;
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_STARTBIT = 
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_STARTBIT;
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_ENDBIT = 
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_ENDBIT;
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_PHYSSTARTADR = 
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_PHYSSTARTADR;
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_LOGICALSTARTBIT =	
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_LOGICALSTARTBIT;
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_ACCESS = 		
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_ACCESS;
		public static readonly string ETC_PREFX_ETC_PARAMETER_MMU_FLAGS =
																				PREFIX_TFMMU + "_" + ETC_PARAMETER_MMU_FLAGS;
		
		/// <summary>
		/// ETC_PARAMETER_SYNC_LENGTH is the same text, "length", as ETC_PARAMETER_MMU_LENGTH.
		/// ETC_PARAMETER_SYNC_VIRTUAL is fourth among these eight keys, but ETC_NAME_SYNC_VIRTUAL
		/// is seventh among the display names, so the two lists do not line up by position.
		/// </summary>
		public static readonly string ETC_PARAMETER_SYNC_PHYSADDR =				"physicalAddress";
		public static readonly string ETC_PARAMETER_SYNC_LENGTH = 				"length";
		public static readonly string ETC_PARAMETER_SYNC_FLAGTYPE =				"flagtypedir";
		public static readonly string ETC_PARAMETER_SYNC_VIRTUAL = 				"flagvirtual";
		public static readonly string ETC_PARAMETER_SYNC_FLAGEVENT =			"flagevent";
		public static readonly string ETC_PARAMETER_SYNC_FLAGCTRL =				"flagctrl";
		public static readonly string ETC_PARAMETER_SYNC_TYPE =					"synctype";
		public static readonly string ETC_PARAMETER_SYNC_OPONLY = 				"oponly";
		
		public static readonly string ETC_NAME_SYNC_PHYSADDR =					"Physical Address";
		public static readonly string ETC_NAME_SYNC_LENGTH = 					"Length";
		public static readonly string ETC_NAME_SYNC_FLAGTYPE =					"FlagTypeDir";
		public static readonly string ETC_NAME_SYNC_FLAGEVENT =					"FlagEvent";
		public static readonly string ETC_NAME_SYNC_FLAGCTRL =					"FlagControl";
        public static readonly string ETC_NAME_SYNC_TYPE =                      "SyncType";
        public static readonly string ETC_NAME_SYNC_VIRTUAL = 					"Virtual";
		public static readonly string ETC_NAME_SYNC_OPONLY = 					"OpOnly";
		
		/// <summary>
		/// Most display names here start with "DC". The latch and shift-factor names ("Latch 0
		/// control", "Shift 0 factor" and their counterparts) and "Time Loop Control Only" do not.
		/// </summary>
		public static readonly string ETC_NAME_DC_ENABLE =						"DC enable";
		public static readonly string ETC_NAME_DC_SYNC0_ENABLE =				"DC sync0 enable";
		public static readonly string ETC_NAME_DC_SYNC0_FACTOR =				"DC sync0 factor";
		public static readonly string ETC_NAME_DC_SYNC0CYCLETIME =				"DC sync0 cycletime";
		public static readonly string ETC_NAME_DC_SYNC1_ENABLE =				"DC sync1 enable";
		public static readonly string ETC_NAME_DC_SYNC1_FACTOR =				"DC sync1 factor";
		public static readonly string ETC_NAME_DC_SYNC1CYCLETIME =				"DC sync1 cycletime";
		public static readonly string ETC_NAME_DC_SYNC0SHIFTTIME =				"DC sync0 shift time";
		public static readonly string ETC_NAME_DC_SYNC1SHIFTTIME =				"DC sync1 shift time";
		public static readonly string ETC_NAME_DC_CYCLICUNITCONTROL = 			"DC cyclic unit control";
		public static readonly string ETC_NAME_DC_LATCH0CONTROL	=				"Latch 0 control";
		public static readonly string ETC_NAME_DC_LATCH1CONTROL =				"Latch 1 control";
		public static readonly string ETC_NAME_DC_SHIFT0_FACTOR =				"Shift 0 factor";
		public static readonly string ETC_NAME_DC_SHIFT1_FACTOR =				"Shift 1 factor";
		public static readonly string ETC_NAME_DC_TIMELOOPCONTROLONLY =			"Time Loop Control Only";
		public static readonly string ETC_NAME_DC_SYNC0SHIFTINPUTBASED =		"DC sync0 shift time input based";

		/// <summary>
		/// Each key here is "TSyncMgr_" plus a base text, for example "TSyncMgr_physicalAddress".
		/// Two take a different base: ETC_PREFX_PARAMETER_MMU_STARTBIT uses the FMMU text and reads
		/// "TSyncMgr_startbit", and ETC_PREFX_PARAMETER_SYNC_RESERVED reads "TSyncMgr_synctype".
		/// </summary>
		public static readonly string PREFIX_TSYNCMGR =							"TSyncMgr";
		public static readonly string ETC_PREFX_PARAMETER_SYNC_PHYSADDR =		PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_PHYSADDR;
		public static readonly string ETC_PREFX_PARAMETER_SYNC_LENGTH =			PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_LENGTH;
		public static readonly string ETC_PREFX_PARAMETER_MMU_STARTBIT =		PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_MMU_STARTBIT;
		public static readonly string ETC_PREFX_PARAMETER_SYNC_FLAGTYPE =		PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_FLAGTYPE;
		public static readonly string ETC_PREFX_PARAMETER_SYNC_FLAGEVENT =		PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_FLAGEVENT;
		public static readonly string ETC_PREFX_PARAMETER_SYNC_FLAGCTRL =		PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_FLAGCTRL;
		public static readonly string ETC_PREFX_PARAMETER_SYNC_RESERVED =		PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_TYPE;
		public static readonly string ETC_PREFX_PARAMETER_SYNC_VIRTUAL =		PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_VIRTUAL;
		public static readonly string ETC_PREFX_PARAMETER_SYNC_OPONLY =			PREFIX_TSYNCMGR + "_" +	ETC_PARAMETER_SYNC_OPONLY;
	
		/// <summary>
		/// The ETC_DESCR_* texts are the base names that PREFIX_PARAMETER or PREFIX_MAPPING turn
		/// into keys further down, so changing one changes every key built from it. For example,
		/// "VendorID" becomes "Parameter_VendorID".
		/// </summary>
		public static readonly string ETC_DESCR_IDENTITYPARA =					"Identity";
		public static readonly string ETC_DESCR_VENDORIDSLAVE =					"VendorID";
		public static readonly string ETC_DESCR_PRODUCTCODESLAVE =				"ProductCodeDesc";
		public static readonly string ETC_DESCR_REVNUMBEROFSLAVE =				"RevisionNumber";
		public static readonly string ETC_DESCR_SERIALOFSLAVE =					"SerialNumber";
		
		public static readonly string ETC_DESCR_PHYSADRPARAADR =				"PhysAddress";
		public static readonly string ETC_DESCR_AUTOINCPARAADR =				"SlaveAutoIncAddress";
		public static readonly string ETC_DESCR_STATIONALIAS =					"StationAlias";
		public static readonly string ETC_DESCR_OPTIONAL =						"Optional";
		public static readonly string ETC_DESCR_DEVICEIDENTMODE =				"DeviceIdenticationMode";
		public static readonly string ETC_DESCR_DEVICEIDENTADO =				"DeviceIdenticationADO";
		
		public static readonly string ETC_DESCR_SYNCMANPARAADR =				"NumberofSyncMan";
		public static readonly string ETC_DESCR_FMMUPARAADR =					"NumberofFMMU";
		
		/// <summary>
		/// ETC_DESCR_MAPNUMBEROFOUTPUTS is the base of three keys below.
		/// ETC_PARAMETER_MAPNUMBEROFOUTPUTS and ETC_PARAMETER_MAPOUTPUTS both read
		/// "Map_NumberOfOutputs", and ETC_PARAMETER_OUTPUTINFO reads "Mapping_NumberOfOutputs".
		/// </summary>
		public static readonly string ETC_DESCR_MAPNUMBEROFOUTPUTS = 			"NumberOfOutputs";
		public static readonly string ETC_DESCR_MAPNUMBEROFINPUTS = 			"NumberOfInputs";
		
		public static readonly string ETC_DESCR_MAPNUMBEROFOUTPUTSINFOS = 		"NumberOfOutputsInfos";
		public static readonly string ETC_DESCR_MAPNUMBEROFINPUTSINFOS = 		"NumberOfInputsInfos";

		public static readonly string ETC_DESCR_OUTPUTCHANNEL =					"OutputChannel";
		public static readonly string ETC_DESCR_INPUTCHANNEL =					"InputChannel";
		
		public static readonly string ETC_DESCR_PDOASSIGN =						"PDOAssign";
		public static readonly string ETC_DESCR_PDOCONFIG =						"PDOConfig";
		
		public static readonly string ETC_DESCR_PRODUCTCODECHECK =				"CheckProductID";
		public static readonly string ETC_DESCR_VENDORCODECHECK =				"CheckVendorID";
		public static readonly string ETC_DESCR_REVISIONNBRCHECK =				"CheckRevisionNumber";
		public static readonly string ETC_DESCR_COMPLETEACCESS =				"CompleteAccess";
		public static readonly string ETC_DESCR_USELRDLWR =						"UseLrdLrw";
		public static readonly string ETC_DESCR_ASSIGNTOPDI =					"AssignToPDI";
		public static readonly string ETC_DESCR_INVISIBLE =						"Invisible";
		public static readonly string ETC_DESCR_MAILBOXCAPABILITIES =			"MailboxCapabilities";
		public static readonly string ETC_DESCR_SYNCUNIT =						"SyncUnit";
		
		
		public static readonly string ETC_DESCR_DOWNLOADMODULEIDENTLIST	=		"Downloadslotconfig";
		public static readonly string ETC_DESCR_MAXSLOTCOUNT =					"MaxSlotCount";
		public static readonly string ETC_DESCR_DOWNLOADMODULEIDENTLISTTRANSITIONINIP = "DownloadslotconfigTransitionIP";
		
		public static readonly string ETC_DESCR_WATCHDOG_REG0400 =				"Watchdog_Reg_0400";
		public static readonly string ETC_DESCR_WATCHDOG_REG0410 =				"Watchdog_Reg_0410";
		public static readonly string ETC_DESCR_WATCHDOG_REG0420 =				"Watchdog_Reg_0420";
		public static readonly string ETC_DESCR_DLTIMEPORTB =					"LinkDelayTimeoutPortB";
		public static readonly string ETC_DESCR_DLTIMEPORTC =					"LinkDelayTimeoutPortC";
		public static readonly string ETC_DESCR_DLTIMEPORTD =					"LinkDelayTimeoutPortD";
		
		/// <summary>
		/// These texts become the DC keys further down, for example
		/// "Parameter_Distributedclockenable" for ETC_PARAMETER_DC_ENABLE. Each key repeats its
		/// text exactly as written here.
		/// </summary>
		public static readonly string ETC_DESCR_DC_ENABLE =						"Distributedclockenable";
		public static readonly string ETC_DESCR_DC_ENABLE_SYNC0 =				"Distributedclocksync0enable";
		public static readonly string ETC_DESCR_DC_SYNC0CYCLEFACTOR =			"Distributedclocksync0factor";
		public static readonly string ETC_DESCR_DC_SYNC0SHIFTFACTOR =			"Distributedclocksync0shiftfactor";
		public static readonly string ETC_DESCR_DC_SYNC0CYCLETIME =				"Distributedclocksync0cycletime";
		public static readonly string ETC_DESCR_DC_ENABLE_SYNC1 =				"Dsitributedclocksync1enable";
		public static readonly string ETC_DESCR_DC_SYNC1CYCLEFACTOR =			"Dsitributedclocksync1factor";
		public static readonly string ETC_DESCR_DC_SYNC1SHIFTFACTOR =			"Distributedclocksync1shiftfactor";
		public static readonly string ETC_DESCR_DC_SYNC1CYCLETIME =				"Distributedclocksync1cycletime";
		public static readonly string ETC_DESCR_DC_CYCLICUNITCONTROL =			"Distributedcyclicunitcontrol";
		public static readonly string ETC_DESCR_DC_SYNC0SHIFTTIME =				"Distributedclocksync0shifttime";
		public static readonly string ETC_DESCR_DC_SYNC1SHIFTTIME =				"Distributedclocksync1shifttime";
		public static readonly string ETC_DESCR_DC_TIMELOOPCONTROLONLYE =		"TimeLoopControlOnly";
		public static readonly string ETC_DESCR_DC_SYNC0SHIFTINPUTBASED =		"DistributedclockSync0ShiftInputBased";
		
		/// <summary>
		/// The first-channel texts are joined with PREFIX_MAPPING rather than PREFIX_PARAMETER,
		/// giving keys such as "Mapping_PhysicalAddressof1Output" and "Mapping_Lengthof1Input".
		/// </summary>
		public static readonly string ETC_DESCR_PHYADDOF1OUTPUT =				"PhysicalAddressof1Output";
		public static readonly string ETC_DESCR_PHYADDOF1INPUT =				"PhysicalAddressof1Input";
		public static readonly string ETC_DESCR_LENGTHOF1OUTPUT =				"Lengthof1Output";
		public static readonly string ETC_DESCR_LENGTHOF1INPUT =				"Lengthof1Input";
		public static readonly string ETC_DESCR_STARTBITOF1OUTPUT =				"StartBitof1Output";
		public static readonly string ETC_DESCR_STARTBITOF1INPUT =				"StartBitof1Input";
		public static readonly string ETC_DESCR_ENDBITOF1OUTPUT =				"EndBitof1Output";
		public static readonly string ETC_DESCR_ENDBITOF1INPUT =				"EndBitof1Input";
		
		/// <summary>
		/// ETC_DESCR_MAILBOXTIMEOUT holds "SDOTimeout", so its key below reads
		/// "Parameter_SDOTimeout" while its display name reads "Timeout SDO Access".
		/// </summary>
		public static readonly string ETC_DESCR_PREOPTIMEOUT =					"PreOpTimeout";
		public static readonly string ETC_DESCR_SAFEOPTIMEOUT =					"SafeOpTimeout";
		public static readonly string ETC_DESCR_MAILBOXTIMEOUT =				"SDOTimeout";
		public static readonly string ETC_DESCR_BACKTOINITTIMEOUT =				"BackToInitTimeout";
		public static readonly string ETC_DESCR_BACKTOSAFEOPTIMEOUT =			"BackToSafeopTimeout";
		public static readonly string ETC_DESCR_BOOTSTRAP =						"Bootstrap";
		public static readonly string ETC_DESCR_SEPARATESU =					"SeparateSu";

		/// <summary>
		/// The ETC_NAME_* texts are display strings. No field of this class joins them into a key,
		/// so changing one leaves every key unchanged.
		/// </summary>
		public static readonly string ETC_NAME_IDENTITYPARA =					"Number of Identity Parameters";
		public static readonly string ETC_NAME_VENDORIDSLAVE =					"Vendor Id of the Slave";
		public static readonly string ETC_NAME_PRODUCTCODESLAVE =				"Product Code of the Slave";
		public static readonly string ETC_NAME_REVNUMBEROFSLAVE =				"Revision Number of the Slave";
		public static readonly string ETC_NAME_SERIALOFSLAVE =					"Serialnumber of the Slave";
		
		public static readonly string ETC_NAME_PHYSADRPARAADR =					"Physical Address of the Slave";
		public static readonly string ETC_NAME_AUTOINCPARAADR =					"AutoIncr Address of the Slave";
		
		public static readonly string ETC_NAME_SYNCMANPARAADR =					"Number of SyncManagers of the Slave";
		public static readonly string ETC_NAME_FMMUPARAADR =					"Number of FMMUs of the Slave";
		
		public static readonly string ETC_NAME_MAPNUMBEROFINPUTS = 				"Number of Inputs";
		public static readonly string ETC_NAME_MAPNUMBEROFOUTPUTS = 			"Number of Outputs";
		public static readonly string ETC_NAME_NUMBEROFINPUTINFO = 				"Number of Infos about Inputs";
		public static readonly string ETC_NAME_NUMBEROFOUTPUTINFO = 			"Number of Infos about Outputs";
		/// <summary>
		/// The channel display names are the short "Out1" and "In1", while the keys built from
		/// ETC_DESCR_OUTPUTCHANNEL and ETC_DESCR_INPUTCHANNEL read "Mapping_OutputChannel" and
		/// "Mapping_InputChannel".
		/// </summary>
		public static readonly string ETC_NAME_OUTPUTCHANNEL =					"Out1";
		public static readonly string ETC_NAME_INPUTCHANNEL =					"In1";
		
		/// <summary>
		/// The product and vendor display names equal their description texts. The revision one
		/// reads "CheckRevisionNbr", whereas ETC_DESCR_REVISIONNBRCHECK reads
		/// "CheckRevisionNumber".
		/// </summary>
		public static readonly string ETC_NAME_PRODUCTCODECHECK =				"CheckProductID";
		public static readonly string ETC_NAME_VENDORCODECHECK =				"CheckVendorID";
		public static readonly string ETC_NAME_REVISIONCODECHECK =				"CheckRevisionNbr";
		public static readonly string ETC_NAME_USELRDLWR =						"Use Lrd/Lwr instead lof LRW";
		public static readonly string ETC_NAME_ASSIGNTOPDI =					"Assign to PDI";
		public static readonly string ETC_NAME_INVISIBLE =						"Invisible";
		public static readonly string ETC_NAME_MAILBOXCAPABILITIES =			"Mailbox capabilities";
		
		public static readonly string ETC_NAME_DOWNLOADMODULEIDENTLIST =		"Download slot config";
		public static readonly string ETC_NAME_MAXSLOTCOUNT =					"Max slot count";
		public static readonly string ETC_NAME_DOWNLOADMODULEIDENTLISTTRANSITIONINIP = 	"Download slot config in transition IP";
		
		public static readonly string ETC_NAME_WATCHDOG_REG0400 =				"Watchdog register 0400";
		public static readonly string ETC_NAME_WATCHDOG_REG0410 =				"Watchdog register 0410";
		public static readonly string ETC_NAME_WATCHDOG_REG0420 =				"Watchdog register 0420";
		public static readonly string ETC_NAME_PHYADDOF1OUTPUT = 				"Physical Address of 1. Output";
		public static readonly string ETC_NAME_PHYADDOF1INPUT = 				"Physical Address of 1. Input";
		public static readonly string ETC_NAME_LENGTHOF1OUTPUT = 				"Length of the first Output";
		public static readonly string ETC_NAME_LENGTHOF1INPUT = 				"Length of the first Input";
		public static readonly string ETC_NAME_STARTBITOFFIRSTOUTPUT = 			"StartBit of the first Output";
		public static readonly string ETC_NAME_STARTBITOFFIRSTINPUT = 			"StartBit of the first Input";
		public static readonly string ETC_NAME_ENDBITOFFIRSTOUTPUT = 			"EndBit of the first Output";
		public static readonly string ETC_NAME_ENDBITOFFIRSTINPUT = 			"EndBit of the first Input";
		
		/// <summary>
		/// ETC_NAME_SAFEOPTIMEOUT covers two transitions in one text, PreOp to SafeOp and SafeOp to
		/// Op. ETC_NAME_PREOPTIMEOUT names the Init to PreOp transition.
		/// </summary>
		public static readonly string ETC_NAME_PREOPTIMEOUT	= 					"Timeout Init to Preop";
		public static readonly string ETC_NAME_SAFEOPTIMEOUT = 					"Timeout Preop to Safeop, SafeOp to Op";
		public static readonly string ETC_NAME_MAILBOXTIMEOUT = 				"Timeout SDO Access";
		public static readonly string ETC_NAME_BACKTOINITTIMEOUT = 				"Timeout Back to Init";
		public static readonly string ETC_NAME_BACKTOSAFEOPTIMEOUT = 			"Timeout Back to SafeOp";
		public static readonly string ETC_NAME_BOOTSTRAP = 						"Bootstrap config data";
		public static readonly string ETC_NAME_SEPARATESU = 					"SeparateSu";	

		/// <summary>
		/// The three prefixes start each key family: "Parameter" for most settings, "Map" for the
		/// two counts and "Mapping" for the mapping details. For example,
		/// ETC_PARAMETER_IDENTITYPARA reads "Parameter_Identity".
		/// </summary>
		public static readonly string PREFIX_PARAMETER =						"Parameter";
		public static readonly string PREFIX_MAP =								"Map";
		public static readonly string PREFIX_MAPPING =							"Mapping";
		
		public static readonly string ETC_PARAMETER_IDENTITYPARA =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_IDENTITYPARA;
		public static readonly string ETC_PARAMETER_VENDORIDSLAVE =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_VENDORIDSLAVE;
		public static readonly string ETC_PARAMETER_PRODUCTCODESLAVE =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_PRODUCTCODESLAVE;
		public static readonly string ETC_PARAMETER_REVNUMBEROFSLAVE =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_REVNUMBEROFSLAVE;
		public static readonly string ETC_PARAMETER_SERIALOFSLAVE =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_SERIALOFSLAVE;
		
		public static readonly string ETC_PARAMETER_PHYSADRPARAADR =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_PHYSADRPARAADR;
		public static readonly string ETC_PARAMETER_AUTOINCPARAADR =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_AUTOINCPARAADR;
		
		public static readonly string ETC_PARAMETER_SYNCMANPARAADR =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_SYNCMANPARAADR;
		public static readonly string ETC_PARAMETER_FMMUPARAADR =
																				PREFIX_PARAMETER + "_" + ETC_DESCR_FMMUPARAADR;
		
		public static readonly string ETC_PARAMETER_MAPNUMBEROFOUTPUTS = 		
																				PREFIX_MAP + "_" + ETC_DESCR_MAPNUMBEROFOUTPUTS;
		public static readonly string ETC_PARAMETER_MAPNUMBEROFINPUTS = 		
																				PREFIX_MAP + "_" + ETC_DESCR_MAPNUMBEROFINPUTS;
		public static readonly string ETC_PARAMETER_MAPOUTPUTS = 				
																				PREFIX_MAP + "_" + ETC_DESCR_MAPNUMBEROFOUTPUTS;
		public static readonly string ETC_PARAMETER_OUTPUTINFO = 				
																				PREFIX_MAPPING + "_" + ETC_DESCR_MAPNUMBEROFOUTPUTS;
		public static readonly string ETC_PARAMETER_INPUTINFO = 				
																				PREFIX_MAPPING + "_" + ETC_DESCR_MAPNUMBEROFINPUTS;
		public static readonly string ETC_PARAMETER_MAPOUT1 =					
																				PREFIX_MAPPING + "_" + ETC_DESCR_OUTPUTCHANNEL;
		public static readonly string ETC_PARAMETER_MAPIN1 =					
																				PREFIX_MAPPING + "_" + ETC_DESCR_INPUTCHANNEL;
		public static readonly string ETC_PARAMETER_PHYSADDROF1OUTPUT = 		
																				PREFIX_MAPPING + "_" + ETC_DESCR_PHYADDOF1OUTPUT;
		public static readonly string ETC_PARAMETER_PHYSADDROF1INPUT = 			
																				PREFIX_MAPPING + "_" + ETC_DESCR_PHYADDOF1INPUT;
		
		/// <summary>
		/// These keys read "Parameter_PDOAssign" and "Parameter_PDOConfig", built from the
		/// description texts "PDOAssign" and "PDOConfig".
		/// </summary>
		public static readonly string ETC_PARAMETER_PDOASSIGN =					
																				PREFIX_PARAMETER + "_" + ETC_DESCR_PDOASSIGN;
		public static readonly string ETC_PARAMETER_PDOCONFIG =					
																				PREFIX_PARAMETER + "_" + ETC_DESCR_PDOCONFIG;
		
		public static readonly string ETC_PARAMETER_PRODUCTCODECHECK =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_PRODUCTCODECHECK;
		public static readonly string ETC_PARAMETER_VENDORCODECHECK =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_VENDORCODECHECK;
		public static readonly string ETC_PARAMETER_REVISIONCODECHECK =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_REVISIONNBRCHECK;
		public static readonly string ETC_PARAMETER_COMPLETEACCESS =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_COMPLETEACCESS;
		public static readonly string ETC_PARAMETER_USELRDLWR =					
																				PREFIX_PARAMETER + "_" + ETC_DESCR_USELRDLWR;
		public static readonly string ETC_PARAMETER_ASSIGNTOPDI =				
																				PREFIX_PARAMETER + "_" + ETC_DESCR_ASSIGNTOPDI;
		public static readonly string ETC_PARAMETER_INVISIBLE =					
																				PREFIX_PARAMETER + "_" + ETC_DESCR_INVISIBLE;
		public static readonly string ETC_PARAMETER_MAILBOXCAPABILITIES =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_MAILBOXCAPABILITIES;
		/// <summary>
		/// The slot keys read "Parameter_Downloadslotconfig", "Parameter_MaxSlotCount" and
		/// "Parameter_DownloadslotconfigTransitionIP".
		/// </summary>
		public static readonly string ETC_PARAMETER_DOWNLOADMODULEIDENTLIST	=		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DOWNLOADMODULEIDENTLIST;
		public static readonly string ETC_PARAMETER_MAXSLOTCOUNT =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_MAXSLOTCOUNT;
		public static readonly string ETC_PARAMETER_DOWNLOADMODULEIDENTLISTTRANSITIONINIP = 
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DOWNLOADMODULEIDENTLISTTRANSITIONINIP;
		
		
		public static readonly string ETC_PARAMETER_WATCHDOG_REG0400 =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_WATCHDOG_REG0400;
		public static readonly string ETC_PARAMETER_WATCHDOG_REG0410 =			 
																				PREFIX_PARAMETER + "_" + ETC_DESCR_WATCHDOG_REG0410;
		public static readonly string ETC_PARAMETER_WATCHDOG_REG0420 =			
		 
																				PREFIX_PARAMETER + "_" + ETC_DESCR_WATCHDOG_REG0420;
		/// <summary>
		/// Unlike their neighbours these three are each written on one line, but they are built the
		/// same way, for example "Parameter_LinkDelayTimeoutPortB".
		/// </summary>
		public static readonly string ETC_PARAMETER_DLTIMEPORTB =				PREFIX_PARAMETER + "_" + ETC_DESCR_DLTIMEPORTB;
		public static readonly string ETC_PARAMETER_DLTIMEPORTC =				PREFIX_PARAMETER + "_" + ETC_DESCR_DLTIMEPORTC;
		public static readonly string ETC_PARAMETER_DLTIMEPORTD =				PREFIX_PARAMETER + "_" + ETC_DESCR_DLTIMEPORTD;
		
		public static readonly string ETC_PARAMETER_PREOPTIMEOUT =				
																				PREFIX_PARAMETER + "_" + ETC_DESCR_PREOPTIMEOUT;
		public static readonly string ETC_PARAMETER_SAFEOPTIMEOUT =				
																				PREFIX_PARAMETER + "_" + ETC_DESCR_SAFEOPTIMEOUT;
		public static readonly string ETC_PARAMETER_MAILBOXTIMEOUT =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_MAILBOXTIMEOUT;
		public static readonly string ETC_PARAMETER_BACKTOINITTIMEOUT =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_BACKTOINITTIMEOUT;
		public static readonly string ETC_PARAMETER_BACKTOSAFEOPTIMEOUT =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_BACKTOSAFEOPTIMEOUT;
		public static readonly string ETC_PARAMETER_BOOTSTRAP =					
																				PREFIX_PARAMETER + "_" + ETC_DESCR_BOOTSTRAP;
		/// <summary>
		/// Each DC key is "Parameter_" followed by its ETC_DESCR_DC_* text, so the sync0 cycle time
		/// key reads "Parameter_Distributedclocksync0cycletime".
		/// </summary>
		public static readonly string ETC_PARAMETER_DC_ENABLE = 				
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_ENABLE;
		public static readonly string ETC_PARAMETER_DC_ENABLE_SYNC0 =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_ENABLE_SYNC0;
		public static readonly string ETC_PARAMETER_DC_SYNC0CYCLEFACTOR =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC0CYCLEFACTOR;
		public static readonly string ETC_PARAMETER_DC_SYNC0SHIFTFACTOR =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC0SHIFTFACTOR;
		public static readonly string ETC_PARAMETER_DC_SYNC0CYCLETIME =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC0CYCLETIME;
		public static readonly string ETC_PARAMETER_DC_ENABLE_SYNC1 =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_ENABLE_SYNC1;
		public static readonly string ETC_PARAMETER_DC_SYNC1CYCLEFACTOR =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC1CYCLEFACTOR;
		public static readonly string ETC_PARAMETER_DC_SYNC1SHIFTFACTOR =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC1SHIFTFACTOR;
		public static readonly string ETC_PARAMETER_DC_SYNC1CYCLETIME =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC1CYCLETIME;
		public static readonly string ETC_PARAMETER_DC_CYCLICUNITCONTROL =		
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_CYCLICUNITCONTROL;
		public static readonly string ETC_PARAMETER_DC_SYNC0SHIFTTIME =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC0SHIFTTIME;
		public static readonly string ETC_PARAMETER_DC_SYNC1SHIFTTIME =			
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC1SHIFTTIME;
		/// <summary>
		/// This key takes its text from ETC_DESCR_DC_TIMELOOPCONTROLONLYE and reads
		/// "Parameter_TimeLoopControlOnly".
		/// </summary>
		public static readonly string ETC_PARAMETER_DC_TIMELOOPCONTROLONLY =	
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_TIMELOOPCONTROLONLYE;
		public static readonly string ETC_PARAMETER_DC_SYNC0SHIFTINPUTBASED =	
																				PREFIX_PARAMETER + "_" + ETC_DESCR_DC_SYNC0SHIFTINPUTBASED;
		
		/// <summary>
		/// The length, start bit and end bit keys of the first channel use the "Mapping" prefix,
		/// for example "Mapping_Lengthof1Output".
		/// </summary>
		public static readonly string ETC_PARAMETER_LENGTHOF1OUTPUT =			
																				PREFIX_MAPPING + "_" + ETC_DESCR_LENGTHOF1OUTPUT;
		public static readonly string ETC_PARAMETER_LENGTHOF1INPUT = 			
																				PREFIX_MAPPING + "_" + ETC_DESCR_LENGTHOF1INPUT;
		public static readonly string ETC_PARAMETER_STARTBITOF1OUTPUT = 		
																				PREFIX_MAPPING + "_" + ETC_DESCR_STARTBITOF1OUTPUT;
		public static readonly string ETC_PARAMETER_STARTBITOF1INPUT = 			
																				PREFIX_MAPPING + "_" + ETC_DESCR_STARTBITOF1INPUT;
		public static readonly string ETC_PARAMETER_ENDBITOF1OUTPUT = 			
																				PREFIX_MAPPING + "_" + ETC_DESCR_ENDBITOF1OUTPUT;
		public static readonly string ETC_PARAMETER_ENDBITOF1INPUT = 			
																				PREFIX_MAPPING + "_" + ETC_DESCR_ENDBITOF1INPUT;
		/// <summary>
		/// The key reads "Parameter_SeparateSu", while ETC_NAME_SEPARATESU shows the bare
		/// "SeparateSu".
		/// </summary>
		public static readonly string ETC_PARAMETER_SEPARATESU =				
																				PREFIX_PARAMETER + "_" + ETC_DESCR_SEPARATESU;
		
		/// <summary>
		/// The RxPDO and TxPDO entries start 0x50000 apart, at 0x70000000 and 0x70050000, and their
		/// info entries likewise at 0x70100000 and 0x70150000. The gap of 0x50000 equals 0x500
		/// (1280) steps of ETX_RXPDO_INCREMENT (0x100).
		/// </summary>
		public static readonly uint ETC_RXPDO_ENTRIES =							0x70000000;
		public static readonly uint ETC_TXPDO_ENTRIES =							0x70050000;
		public static readonly uint ETC_RXPDO_INFOENTRIES =						0x70100000;
		public static readonly uint ETC_TXPDO_INFOENTRIES =						0x70150000;
		public static readonly uint ETX_RXPDO_INCREMENT =						0x00000100;
		/// <summary>
		/// ETC_NORXPDO and ETC_NOTXPDO sit in the 0x5xxxxxxx range with the sync manager and FMMU
		/// ids, not next to the PDO entry ids above.
		/// </summary>
		public static readonly uint ETC_NORXPDO =								0x50050000;
		public static readonly uint ETC_NOTXPDO =								0x50070000;
		
		/// <summary>
		/// Index, Name, DependOnSlot, DependOnSlotGroup, OverwrittenByModule and the two safety
		/// type names are the same texts as the entry field names that follow. The PDO and entry
		/// groups therefore share these strings.
		/// </summary>
		public static readonly string ETC_PARAMETER_PDO_TYPE_RXTX =				"RxTxPdo";
		public static readonly string ETC_PARAMETER_PDO_ENTRY =					"Entry";
		public static readonly string ETC_PARAMETER_PDO_INFO =					"PDO_Information";
		public static readonly string ETC_PARAMETER_PDO_EXCLUDE =				"Exclude";
		public static readonly string ETC_PARAMETER_PDO_NUMBEROFEXCLUDES =		"NumberofExcludes";
		public static readonly string ETC_PARAMETER_PDO_NUMBEROFENTRIES =		"NumberofEntries";
		public static readonly string ETC_PARAMETER_PDO_INDEX =					"Index";
		public static readonly string ETC_PARAMETER_PDO_NAME =					"Name";
		public static readonly string ETC_PARAMETER_PDO_FIXED =					"Fixed";
		public static readonly string ETC_PARAMETER_PDO_MANDATORY =				"Mandatory";
		public static readonly string ETC_PARAMETER_PDO_VIRTUAL =				"Virtual";
		public static readonly string ETC_PARAMETER_PDO_SM =					"Sm";
		public static readonly string ETC_PARAMETER_PDO_SU =					"Su";
		public static readonly string ETC_PARAMETER_PDO_DEPENDONSLOT =			"DependOnSlot";
		public static readonly string ETC_PARAMETER_PDO_DEPENDONSLOTGROUP =		"DependOnSlotGroup";
		public static readonly string ETC_PARAMETER_PDO_OVERWRITTENBYMODULE =	"OverwrittenByModule";
		public static readonly string ETC_PARAMETER_PDO_SAFETYPDOTYPEMASTER =	"SafetyPDOTypeMaster";
		public static readonly string ETC_PARAMETER_PDO_SAFETYPDOTYPESLAVE =	"SafetyPDOTypeSlave";
		
		/// <summary>
		/// Size, Offset, DataType, Default and Comment appear only among the entry fields.
		/// ETC_PARAMETER_ENTRY_SUBINDEX is "SubIndex", with a capital I.
		/// </summary>
		public static readonly string ETC_PARAMETER_ENTRY_INDEX =				"Index";
		public static readonly string ETC_PARAMETER_ENTRY_SUBINDEX =			"SubIndex";
		public static readonly string ETC_PARAMETER_ENTRY_SIZE =				"Size";
		public static readonly string ETC_PARAMETER_ENTRY_OFFSET =				"Offset";
		public static readonly string ETC_PARAMETER_ENTRY_NAME =				"Name";
		public static readonly string ETC_PARAMETER_ENTRY_DATATYPE =			"DataType";
		public static readonly string ETC_PARAMETER_ENTRY_DEFAULT =				"Default";
		public static readonly string ETC_PARAMETER_ENTRY_COMMENT =				"Comment";
		public static readonly string ETC_PARAMETER_ENTRY_DEPENDONSLOT =		"DependOnSlot";
		public static readonly string ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP =	"DependOnSlotGroup";
		public static readonly string ETC_PARAMETER_ENTRY_OVERWRITTENBYMODULE=	"OverwrittenByModule";
		public static readonly string ETC_PARAMETER_ENTRY_SAFETYPDOTYPEMASTER =	"SafetyPDOTypeMaster";
		public static readonly string ETC_PARAMETER_ENTRY_SAFETYPDOTYPESLAVE =	"SafetyPDOTypeSlave";
		
		/// <summary>
		/// These are the eight section names, one each for general settings, FMMUs, sync managers,
		/// distributed clocks, RxPDOs, TxPDOs, SDOs and IDNs.
		/// </summary>
		public static readonly string ETC_PARAMETERSECTION_GENERAL =			"General";
		public static readonly string ETC_PARAMETERSECTION_FMMU =				"FMMUs";
		public static readonly string ETC_PARAMETERSECTION_SYNC =				"SyncManager";
		public static readonly string ETC_PARAMETERSECTION_DC =					"Distributed_Clocks";
		public static readonly string ETC_PARAMETERSECTION_RX =					"RxPDO";
		public static readonly string ETC_PARAMETERSECTION_TX =					"TxPDO";
		public static readonly string ETC_PARAMETERSECTION_SDO =				"SDOs";
		public static readonly string ETC_PARAMETERSECTION_IDN =                "IDNs";
		
		/// <summary>
		/// The single quotes are part of the value, so the string is five characters long: quote,
		/// x, space, 1, quote.
		/// </summary>
		public static readonly string ETC_DEFAULTSYNC0FACTOR =					"'x 1'";

		
		public static readonly string PREFIX_COMMON = "Common";
		public static readonly string INTERFACE_XML = "XML";
		public static readonly string INTERFACE_EDS = "EDS";
		public static readonly string FILEID_NATIVEDESCRIPTION = "NativeDescription";
		public static readonly string FILEID_NATIVEDICTDESCRIPTION = "NativeDictDescription";
		public static readonly string FILEID_NATIVEDIAGDESCRIPTION = "NativeDiagDescription";
		
		/// <summary>
		/// FILEKEY_COMMON_XML reads "Common.File.XML.NativeDescription" and FILEKEY_COMMON_EDS
		/// reads "Common.File.EDS.NativeDescription". The dictionary and diagnosis keys keep XML
		/// and end in "NativeDictDescription" and "NativeDiagDescription".
		/// </summary>
		public static readonly string FILEKEY_COMMON_XML =
			PREFIX_COMMON + ".File." + INTERFACE_XML + "." + FILEID_NATIVEDESCRIPTION;
		public static readonly string FILEKEY_COMMON_EDS =
			PREFIX_COMMON + ".File." + INTERFACE_EDS + "." + FILEID_NATIVEDESCRIPTION;
		public static readonly string FILEKEY_COMMON_XML_DICT = 
			PREFIX_COMMON + ".File." + INTERFACE_XML + "." + FILEID_NATIVEDICTDESCRIPTION; 
		public static readonly string FILEKEY_COMMON_XML_DIAG = 
			PREFIX_COMMON + ".File." + INTERFACE_XML + "." + FILEID_NATIVEDIAGDESCRIPTION; 
		/// <summary>
		/// CAN_PARAMETER_SDO_INDEX is "Index", like the PDO and entry index texts. The subindex
		/// text here is "Subindex" with a lowercase i, unlike ETC_PARAMETER_ENTRY_SUBINDEX, so a
		/// case-sensitive comparison treats the two as different.
		/// </summary>
		public static readonly string CAN_STRUCT_SDO = 							"Struct_SDOParameters";
		public static readonly string CAN_PARAMETER_SDO_INDEX = 				"Index";
		public static readonly string CAN_PARAMETER_SDO_SUBINDEX = 				"Subindex";
		public static readonly string CAN_PARAMETER_SDO_VALUE = 				"Value";
		public static readonly string CAN_PARAMETER_SDO_SIZE = 					"Size";
		public static readonly string CAN_PARAMETER_SDO_ABORTIFERROR = 			"AbortIfError";
		public static readonly string CAN_PARAMETER_SDO_JUMPTOLINE = 			"JumpToLine";
		public static readonly string CAN_PARAMETER_SDO_LINE = 					"Line";
		public static readonly string CAN_PARAMETER_SDO_TRANSITION = 			"Transition";
		
		public static readonly string CAN_PARAMETER_SDO_COMPLETE = 				"CompleteAccess";
		
		/// <summary>
		/// The SoE set repeats Value, Size, AbortIfError, JumpToLine, Line and Transition from the
		/// SDO set. It replaces Index and Subindex with Idn, adds Chn, and has no counterpart to
		/// CompleteAccess.
		/// </summary>
		public static readonly string SERCOS_STRUCT_IDN = 						"Struct_SoEParameters";
		public static readonly string SERCOS_PARAMETER_SOE_IDN = 				"Idn";
		public static readonly string SERCOS_PARAMETER_SOE_VALUE = 				"Value";
		public static readonly string SERCOS_PARAMETER_SOE_SIZE = 				"Size";
		public static readonly string SERCOS_PARAMETER_SOE_ABORTIFERROR = 		"AbortIfError";
		public static readonly string SERCOS_PARAMETER_SOE_JUMPTOLINE = 		"JumpToLine";
		public static readonly string SERCOS_PARAMETER_SOE_LINE = 				"Line";
		public static readonly string SERCOS_PARAMETER_SOE_TRANSITION = 		"Transition";
		public static readonly string SERCOS_PARAMETER_SOE_CHN = 				"Chn";
		
		/// <summary>
		/// Here the underscores are part of the literal, so no separate "_" is joined in, yet the
		/// results read "Parameter_Number_Of_SDO" and "Parameter_Number_Of_IDN" like the other
		/// keys.
		/// </summary>
		public static readonly string	ETC_PARAMETER_SDO_CONFIG =				PREFIX_PARAMETER + "_Number_Of_SDO";
		public static readonly string	ETC_NAME_NUMBER_OF_SDO_CONFIGS =		"Number of SDO";
		public static readonly string	ETC_PARAMETER_IDN_CONFIG =				PREFIX_PARAMETER + "_Number_Of_IDN";
		public static readonly string	ETC_NAME_NUMBER_OF_IDN_CONFIGS =		"Number of IDN";
		
		/// <summary>
		/// PortInterface1 and PortInterface2 have no display name in this class, while the port
		/// number and port name keys each come with one.
		/// </summary>
		public static readonly string	ETC_PARAMETER_PORTINTERFACE1	=		"PortInterface1";
		public static readonly string	ETC_PARAMETER_PORTINTERFACE2	=		"PortInterface2";
		public static readonly string	ETC_PARAMETER_PORTNUMBER	=			"PortNumber";
		public static readonly string	ETC_NAME_PORTNUMBER	=					"Port number";
		public static readonly string	ETC_PARAMETER_PORTNAME	=				"PortName";
		public static readonly string	ETC_NAME_PORTNAME	=					"Port name";
		
		/// <summary>
		/// The array lists the same thirteen command names as ETC_COMMANDS, in the same order.
		/// Because the enum starts at 1, a command's name sits at its value minus one. For example,
		/// LRW is 12, and stCommands[11] is "LRW".
		/// </summary>
		public static readonly string[] stCommands = new string[] {	"APRD", "APWR", "APRW",
																	"NPRD", "NPWR", "NPRW",
																	"BRD", "BWR", "BRW",
																	"LRD", "LWR", "LRW",
																	"ARMW" };
	
		/// <summary>
		/// APRD is set to 1 and each later member counts up by one, ending with ARMW at 13. No
		/// member has the value 0, so default(ETC_COMMANDS) matches no command.
		/// </summary>
		public enum ETC_COMMANDS
		{
			APRD = 1,
			APWR,
			APRW,
			NPRD,
			NPWR,
			NPRW,
			BRD,
			BWR,
			BRW,
			LRD,
			LWR,
			LRW,
			ARMW
		}
		
		/// <summary>
		/// The values are written out, so reordering the members does not change the number of any
		/// identification mode. None is 0, which is also the default of the enum.
		/// </summary>
		public enum ETC_IDENTIFICATION
		{
			None = 0,
			StationAlias = 1,
			ExplicitDeviceIdentification = 2,
			AdoDeviceIdentification = 3
		}
		
		/// <summary>
		/// The module ids step by 0x10 from 0x41000000 to 0x41000020, in a block of their own
		/// beside the 0x40xxxxxx slave ids.
		/// </summary>
		public static readonly uint ETC_MODULE_MODULEIDENT =					0x41000000;
		public static readonly uint ETC_MODULE_MODULECLASS =					0x41000010;
		public static readonly uint ETC_MODULE_MODULEPDOGROUP =					0x41000020;
		public static readonly string ETC_NAME_MODULEIDENT =					"Module ident";
		public static readonly string ETC_NAME_MODULECLASS =					"Module class";
		public static readonly string ETC_NAME_MODULEPDOGROUP =					"Module pdo group";
		
		/// <summary>
		/// These module keys carry no prefix, unlike the "Parameter_" keys above, so they read just
		/// "ModuleIdent", "ModuleClass" and "ModulePdoGroup".
		/// </summary>
		public static readonly string ETC_PARAMETER_MODULEIDENT =				"ModuleIdent";
		public static readonly string ETC_PARAMETER_MODULECLASS =				"ModuleClass";
		public static readonly string ETC_PARAMETER_MODULEPDOGROUP =			"ModulePdoGroup";
		
		#region strings
	
		/// <summary>
		/// Strings is abstract and has only a static method, so it is used through the type and
		/// never created.
		/// </summary>
		internal abstract class Strings
		{
			/// <summary>
			/// GetString passes the nested type and the id to the engine's resource manager and
			/// returns that call's result unchanged. APEnvironment.Engine must therefore be
			/// reachable whenever a text is looked up, and what an unknown id yields is decided by
			/// the resource manager.
			/// </summary>
			public static string GetString(string id)
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(ETCConstants.Strings), id);
			}
		}
		#endregion
	}
}
