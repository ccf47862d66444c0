namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
	#region using
	using PELTELOR.ElreVia.AssemblyVersions;
	#endregion

	[ConditionalActivateMessages("AP.Safety")]
	internal static class SrtsTelegramIds
	{
		/// <summary>
		/// Zero is the default of uint, so a connection id that was never assigned compares equal
		/// to INVALID_CONNID.
		/// </summary>
		internal const uint INVALID_CONNID = 0;
		/// <summary>
		/// 0xFFFF is outside every ReplyCodes value. Masked with 0xF000 it gives 0xF000, so it does
		/// not fall into any defined failure group.
		/// </summary>
		internal const ushort INVALID_REPLYCODE = 0xFFFF;
		internal const ushort INVALID_SERVICECODE = 0;
		internal const ushort SAFETY_PROTOCOL_ID = 0x5B14;
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal static class SrtsTelegramSize
	{
		internal const int MINIMUM_TELEGRAM_SIZE = 256;
		/// <summary>
		/// 24 - 4 = 20: the 24-byte request frame minus the 4-byte footer. Keep it in step with
		/// BYTES_REQFRAME and BYTES_FOOTER.
		/// </summary>
		internal const int BYTES_REQHEADER = 24 - 4;
		internal const int BYTES_FOOTER = 4;
		internal const int BYTES_REQFRAME = 24;
		/// <summary>
		/// Also 24 - 4 = 20. Changing the frame or footer size means updating this too.
		/// </summary>
		internal const int BYTES_REPLYHEADER = 24 - 4;
	}

    [ConditionalActivateMessages("AP.Safety")]
    internal enum ReplyCodes : ushort
    {
        OK_NO_DATA = 0x0000,
        OK_WITH_DATA = 0x0001,
        GENERAL_FAILURE = 0x8000,
        DEVICE_FAILURE = 0x9000,
        APPLICATION_FAILURE = 0xA000,
        MONITORING_FAILURE = 0xB000,
		/// <summary>
		/// Covers the high nibble of a reply code. For example, 0xB002 &amp; 0xF000 = 0xB000, which
		/// is MONITORING_FAILURE. A code whose high nibble is zero is one of the OK values.
		/// </summary>
		MASK_FAILURE = 0xF000,
    };

	[ConditionalActivateMessages("AP.Safety")]
	internal enum MonitoringFailureReplyCodes : ushort
	{
		/// <summary>
		/// This has the same value as ReplyCodes.MONITORING_FAILURE. All codes here must stay in
		/// the 0xB000 to 0xBFFF range so that masking still maps them to that group.
		/// </summary>
		REPLY_ERR_SESSION_STATE = 0xB000,
		REPLY_ERR_UNFORCE_ALL = 0xB001,
		REPLY_ERR_MAXIMUM_NUMBER_FOR_FORCE_EXCEEDED = 0xB002,
		REPLY_ERR_MAXIMUM_NUMBER_FOR_ACCESS_EXCEEDED = 0xB003,
		REPLY_ERR_FLOW = 0xB004,
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SosConnectionType
	{
		CONFIRM_BY_ID = 1,
		CONFIRM_BY_ACTION = 2
	};

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SosDialogConnectDisplayType
	{
		RENAME_NO_TELEACCESS = 1,
		NEWCONNECT_TELEACCESS_ENABLED = 2,
		NEWCONNECT_TELEACCESS_DISABLED = 3
	};

	[ConditionalActivateMessages("AP.Safety")]
	internal static class SrtsStringConstants
	{
		internal const int MAX_NODE_NAME_LENGTH = 80;
		internal const int DISPLAYABLE_STRING_LENGTH = 42;
		internal const int TRUNCATED_STRING_LENGTH = 40;
		internal const int PADDING_TEN_PIXEL = 10;
		internal const string DUMMY_NAME = "<DUMMY>";
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SosDialogConnectResult
	{
		CANCELLED_CONFIRMED = 1,
		CANCELLED_TELEACCESS = 2,
		ACCESS_CONFIRMED = 3,
		ACCESS_TELEACCESS = 4
	};

	/// <summary>Exakt übernommen aus TF970 Project.cpp</summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class SrtsBootAppFileNames
	{
		/// <summary>Liste aller Bausteine in der Bootanwendung.</summary>
		internal const string OBJECTLIST = "BAMeta0";

		/// <summary>Informationen zur Bootanwedung (ohne Pinwerte).</summary>
		internal const string BOOTAPPINFO = "BAMeta1";

		/// <summary>Beinhaltet PIN um Bootanwendung zu Öffnen, zu Verschweißen und zu löschen.</summary>
		internal const string PININFO = "BAMeta2";

		/// <summary>Source der Bootanwsendung.</summary>
		internal const string SOURCE = "BASrc";

		/// <summary>Liste mit versionspezifischen Daten die u.U. auf bestimmten Safetysteuerungen redundant gepflegt werden (Libraryblöcken, FB's z.B. CRCGEN)</summary>
		internal const string LIBLIST = "BAAux0";

		/// <summary>Liste mit Deviceinformationen verschiedener logischer Moduelen die in der Bootanwendung verwendet warden (DeviceId,Version,LogName,LogParameter,PhyName)</summary>
		internal const string LOGDEVLIST = "BAAux1";

		/// <summary>Liste mit Deviceparametern.</summary>
		internal const string DEVPARAMS = "BAAux2";
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SrtsFrameError
	{
		/// <summary>
		/// Values are implicit, starting with NO_ERROR = 0, so default(SrtsFrameError) means no
		/// error. Append new members at the end to keep the existing values.
		/// </summary>
		NO_ERROR,
		PROTOCOL_ID_INVALID,
		LENGTH_INCORRECT,
		CRC_INCORRECT,
		VERSION_INVALID,
		RESERVED_INVALID,
		TAN_INCORRECT,
		CONNECTION_ID_INVALID,
		DESTINATION_ADDRESS_INVALID,
		SOURCE_ADDRESS_INVALID
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SrtsOnlineApplicationState : ushort
	{
		/// <summary>
		/// INVALID is written first but is not zero. default(SrtsOnlineApplicationState) and an
		/// uninitialised field therefore read as NOTLOADED, not INVALID.
		/// </summary>
		INVALID = 0xff,

		/// <summary>Project nicht auf die Steuerung geladen, Steuerung ohne Anwendung.</summary>
		NOTLOADED       = 0x00,

		/// <summary>Projekt wird gerade geladen.</summary>
		LOADING         = 0x01,

		/// <summary>Projekt ist auf die Steuerung geladen.</summary>
		LOADED          = 0x0f,

		/// <summary>Die Anwendung ist in Stopp.</summary>
		STOP            = 0x10,

		/// <summary>Die Anwendung laeuft.</summary>
		RUN             = 0x20,

		/// <summary>Die Anwendung muss que DEBUG-Footprints durch aktiven F7 brezugt werden, vorher ist keine Zyklusausfuehrung moeglich(RUN im DEV-Status).</summary>
		WAITING_FOR_CONFIRMATION = 0x30,

		/// <summary>Anwendung durch einen ANWFEHLER, der FB abort() wurde aufgerufen, angehalten.</summary>
		ABORTED         = 0xF1
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SrtsOnlineDeviceState : ushort
	{
		/// <summary>Gerät ist in einem nicht definierten Zustand.</summary> 
		UNDEFINED       = 0x0000,

		/// <summary>Gerät im IDLE. Dieser Zustand wird in der Anzeige als Nichtspezifischer Zustand gemapt.</summary>
		IDLE            = 0x0002,

		/// <summary>Geraet ist im Ladevorgang innerhalb des Upload/Download-Bereiches(Dowload, Reset, Reset lokal, Firmwareupdate).</summary>
		LOADING         = 0x0004,

		/// <summary>Geraet ist im Operating-State-Bootapplikation.</summary>
		OPERATION_BA    = 0x0010,

		/// <summary>Geraet ist im Operating-State-Deviceloader.</summary>
		OPERATION_DL    = 0x0020,

		/// <summary>Geraet ist aufgrund eines Fehlerzustandes in einem definierten Systemzustand in den der Benutzer eingreifen muss.</summary>
		SYSTEMERROR     = 0x0040
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SrtsServiceGroups : byte
	{
		/// <summary>
		/// INVALID is 0, so an unset or default service group reads as INVALID.
		/// </summary>
		INVALID = 0x00,
		DEVICE = 0x01,
		APPLICATION = 0x02,
		MONITORING = 0x03,
		/// <summary>Bit-Flag, welches je nach ServiceGruppe für spezifische Werte verwendet wird, z.B. DeviceIdent - 0=Modularer, 1=Genormter Identblock.
		/// Und dient in einem neuem Servicecode dazu festzustellen ob der jeweilige Service ein Custom/Application-spezifischer-Service ist.</summary>
		CUSTOM_SERVICE_FLAG = 0x80
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum UserResultCode
	{
		/// <summary>
		/// USER_CANCEL is 0, so a default or unset result counts as a cancel.
		/// </summary>
		USER_CANCEL = 0,
		USER_OK = 1
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SosServiceCode : uint
	{
		/// <summary>
		///  1/3 Geräte-Login (Active Heartbeat)
		/// </summary>
		DEVSRV_CONNECT = 0,
		DEVSRV_CONNECTNEW,							// Verbindung löschen und vom Bediener ein neues Passwort eingeben lassen, dann verbinden
        /// <summary>
        ///  1/2/3 BootApp-Verwaltung
        /// </summary>
		DEVSRV_CREATE_BOOTAPP,
		/// <summary>
		/// The values here are implicit and follow declaration order, from DEVSRV_CONNECT = 0 to
		/// UNCHECKED = 8. Inserting or reordering members shifts every later value.
		/// </summary>
		DEVSRV_DELETE_BOOTAPP,
		DEVSRV_RESTART_BOOTAPP,
		DEVSRV_CLEAR_TO_FW,							// Nur Firmware am Gerät löschen, aber stehenlassen (sollte vor CREATE_BOOTAPP auftreten)

		/// <summary>
		///  2 Anwendungs-Login (Passive Heartbeat)
		/// </summary>
		APPSRV_LOGIN,
		APPSRV_ENTER_OP_DEBUG,

		///<summary>
		/// Service Code for unchecked Services
		///</summary>
		UNCHECKED,
	};

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SrtsOnlineAddresses : byte
	{
		ONLINE_ADDRESS					= 0xFF,
		ONLINE_ADDRESS_CHANNEL_INDEPENDENT	= 0xAA,
		ONLINE_ADDRESS_CHANNEL1			= 0xA0,
		/// <summary>
		/// The two channel addresses use separate nibbles. 0xA0 | 0x0A = 0xAA, which is
		/// ONLINE_ADDRESS_CHANNEL_INDEPENDENT.
		/// </summary>
		ONLINE_ADDRESS_CHANNEL2			= 0x0A
	};

	/// <summary>
	/// Enumeration der möglichen Betriebsmodi der CPU/des F-Code auf einer Sicherheitssteuerung
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal enum SrtsUserOperationMode : ushort
	{
		//Werte wie in TF970 verwendet.
		UNDEFINED           = 0x00,
		SAFE                = 0x01,
		SAFE_UNCONFIRMED    = 0x02,
		DEBUG               = 0x10,
		/// <summary>
		/// 0x11 equals DEBUG | SAFE (0x10 | 0x01). Checking the mode with bit tests instead of
		/// equality would therefore match both.
		/// </summary>
		DEBUG_BOOT_APP      = 0x11
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SafetyResult : byte
	{
		OK = 0,
		/// <summary>
		/// PENDING is implicitly 1. Members are not declared in value order, since END_OF_OBJECT
		/// (21) comes after NO_OBJECT (24). Assign explicit values when adding members.
		/// </summary>
		PENDING,
		NO_HANDLE =         4,	
		FAILED =            16,
		NO_OBJECT =         24,
		END_OF_OBJECT =     21,
		OK_WITH_LOG_REQ =   26,

		/// <summary>
		/// [ObjLst für Applikation]: Timeout wurde aufgrund der Länge der Applikation überschritten.
		/// Work around für offline-Verhalten der umgestellten Calls: warten auf Ergebnis
		/// </summary>
		ERR_SYSTEM_RESOURCE = 32,	

		FORMAT_ERROR = 241,								// [ObjLst Fehler 30]
		NOT_IN_NAMESPACE = 242,
		NOT_AGGREGATE = 243,
		NOT_BASIC = 244,
		TYPE_MISMATCH = 245,
		NOT_ABSOLUTE_ADDRESS_OR_COMMENT = 246
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SafetyBool                            // [ObjLst Fehler 31]
	{
		FALSE = 0,
		TRUE = 1
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum VarAccessType
	{
		UNDEFINED = 0,
		WRITE = 1,
		FORCE_VALUE = 2,
		REFORCE_VALUE = 3,
		UNFORCE = 4,
		UNFORCE_RESTORE = 5
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum SoiTeleAccessState
	{
		TAS_LEGACY = 0,
		TAS_DEACTIVATED = 1,
		TAS_ACTIVATED = 2
	};

	[ConditionalActivateMessages("AP.Safety")]
	internal enum MonitoringServiceCodes : ushort
	{
		/// <summary>
		/// The low byte 0x03 of every code here equals SrtsServiceGroups.MONITORING. The high byte
		/// tells the services apart, for example 0x01 for READ_LIST and 0x10 for GET_FLOWCONTROL.
		/// </summary>
		READ_LIST = 0x103,

		DEBUG_WRITE_FORCE_LIST = 0x203,
		DEBUG_UNFORCEALL = 0x303,
		GET_FLOWCONTROL = 0x1003
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal enum OnlineDeviceConnectionStatus
	{
		/// <summary>
		/// UNDEF is implicitly 0 and is the default value. The other states follow in declaration
		/// order.
		/// </summary>
		UNDEF,
		NOCONNECT,
		CONFIRMEDCONNECT,
		UNCONFIRMEDCONNECT
	};
}
