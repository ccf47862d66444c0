/*
 * Declares the shared vocabulary of the safety online protocol layer: a password dialog selector,
 * ushort-backed enums of service codes, blob tags and failure reply codes, a file sub-command
 * enum, monitoring data types, a device information interface and four event handler delegates.
 * The numeric families are kept apart by their high nibble: 0x8xxx general failures, 0x9xxx device
 * tags and failures, 0xAxxx application tags and failures, and 0xBxxx monitoring tags. No
 * executable logic is present here; every member is a declaration.
 */
using System.Windows.Forms;
using System.Xml.Schema;
using System.CodeDom;
using System.CodeDom.Compiler;

using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyCodeGeneration;

using PELTELOR.ElreVia.Compression.Zip;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.IecVisitors;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Compiler;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.SourceDocument;
using PELTELOR.ElreVia.ObjectsWin.FindAndReplace;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.SafetyOnline
{
  /// <summary>
  /// Both members carry explicit numbers, so reordering them does not change their stored values.
  /// </summary>
  public enum DialogSetPasswordType
  {
    SETPW_ADMINPASSWORD = 0,
    SETPW_TELEACCESS = 1,
  }
}

namespace PELTELOR.ElreVia.SafetyOnline.SK1 
{
  /// <summary>
  /// ApplicationBLobTags.STATUS and ApplicationFailureReplyCodes.REPLY_ERR_SESSION_STATE are both
  /// 0xA000; as separate enum types, a raw ushort can only be read correctly with the enum that
  /// fits its context, tag or reply code.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal enum ApplicationBLobTags : ushort
  {
    STATUS = 0xA000,
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum ApplicationFailureReplyCodes : ushort
  {
    REPLY_ERR_SESSION_STATE = 0xA000,
    REPLY_ERR_WHILE_DOWNLOADING = 0xA001,
    REPLY_ERR_WHILE_LOADING_APP = 0xA002
  }

  /// <summary>
  /// Every application service code ends in the low byte 0x02, while every DeviceServiceCodes value
  /// ends in 0x01; the high byte then tells operations apart, e.g. LOGIN 0x0102 versus LOGOUT
  /// 0x0202.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal enum ApplicationServiceCodes : ushort
  {
    LOGIN = 0x0102,
    LOGOUT = 0x0202,
    STATUS = 0x0502,
    START = 0x1002,
    DEBUG_STOP = 0x1102,
    DEBUG_RESET_COLD = 0x1202,
    ENTER_DEBUG = 0x2002,
    DOWNLOAD_DEBUG = 0x3002
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum DeviceBlobTags : ushort
  {
    IDENTIFICATION = 0x9001,
    NODENAME = 0x9002,
    INSTANCE_ID = 0x9003,
    FIRMWARE = 0x9004,
    SESSSTATE = 0x9020,
    FILE_NAME = 0x9030,
    BOOTAPP_DESC = 0x9040,
    ACCOUNT_MANAGEMENT_USERNAME = 0x9050,
    ACCOUNT_MANAGEMENT_PASSWORD = 0x9051,
    ACCOUNT_MANAGEMENT_TASTATE = 0x9055,
    APPLICATION_PIN = 0x9060
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum DeviceFailureReplyCodes : ushort
  {
    REPLY_ERR_CONNECT = 0x9000,
    REPLY_ERR_NEWCONNECT = 0x9001,
    REPLY_ERR_APP_STATE = 0x9002,
    REPLY_ERR_DEVICE_STATE = 0x9003,
    REPLY_ERR_SET_DEVICE_STATE = 0x9004,
    REPLY_ERR_ACTIVATE_BOOTAPP = 0x9005,
    REPLY_ERR_DELETE_BOOTAPP = 0x9006,
    REPLY_ERR_DLCRC32_BOOTAPP = 0x9007,
    REPLY_ERR_FILESRV = 0x9009,
    REPLY_ERR_ACCMGMT = 0x900A,
    REPLY_ERR_DELETE_ACCMGMT = 0x900B,
    REPLY_ERR_DELETE_NODENAME = 0x900C,
    REPLY_ERR_DELETE_CONNID = 0x900D
  }

  /// <summary>
  /// Only READ has an explicit value; the others count up implicitly, so WRITE_CREATE is 2 and
  /// READ_EOF is 6, and inserting or reordering a member shifts every later value.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal enum DeviceFileCommands
  {
    READ = 1,
    WRITE_CREATE,
    WRITE_APPEND,
    GET_FILESIZE,
    DELETE,
    // The return code of a read whose chunk is the file's last one.
    READ_EOF
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum DeviceServiceCodes : ushort
  {
    CONNECT = 0x0101,
    CONNECT_NEW = 0x0201,
    DISCONNECT = 0x0301,
    GET_DEVICE_INFO = 0x0401,
    CONNECT_NEW_UNCONFIRMED = 0x0501,
    EXIT_APP = 0x1001,
    CLEAR_TO_FIRMWARE = 0x1101,
    GET_LOG_ENTRIES = 0x2001,
    FILE_SERVICE = 0x3001,
    BOOTAPP_ACTIVATE = 0x4001,
    BOOTAPP_RESTART = 0x4101,
    BOOTAPP_DELETE = 0x4201,
    ACCOUNT_MANAGEMENT_ACTIVATE = 0x5001,
  }

  /// <summary>
  /// Codes start at 0x8000 with gaps, e.g. 0x800e to 0x800f and 0x8014 to 0x801f are unassigned,
  /// and end with INVALID at 0x8FFF, the top of the family.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal enum GeneralFailureReplyCodes : ushort
  {
    CRC_ERROR = 0x8000,
    INVALID_PROTOCOL_ID = 0x8001,
    INVALID_REPLY_SIZE = 0x8002,
    INVALID_VERSION = 0x8003,
    INVALID_DESTINATION_ADDR = 0x8004,
    INVALID_SOURCE_ADDR = 0x8005,
    INVALID_SERVICE_GROUP = 0x8006,
    INVALID_SERVICE = 0x8007,
    INVALID_REQUEST_FORMAT = 0x8008,
    INVALID_CONNECTID = 0x8009,
    NO_OR_INVALID_CONNECTION = 0x800a,
    INVALID_AUTHENTICATION = 0x800b,
    SERVICE_NOT_ALLOWED = 0x800c,
    UNCONFIRMEDCONNECT = 0x800d,
    INTERNAL_ERROR_WRONG_ROUTING_MESSAGE = 0x8010,
    INTERNAL_ERROR_ROUTING_DISABLED = 0x8011,
    INTERNAL_ERROR_SYNC_TIMEOUT = 0x8012,
    ILLEGAL_APP_STATE_CHANGE_WHILE_SYNC = 0x8013,
    INTERNAL_ERROR_NO_NETWORK_VAR_ACCESS = 0x8020,
    INTERNAL_ERROR_CUSTOM_SERVICE_NOT_RESOLVED = 0x8021,
    INVALID_TAN_SEQUENCE = 0x8030,
    INVALID_CHANNEL_SIZE = 0x8031,
    DENYTELE = 0x8050,
    INVALID = 0x8FFF
  }

  /// <summary>
  /// The whole result comes back through six out parameters plus a success flag; since C# requires
  /// every out parameter to be assigned before returning, an implementation must fill all of them
  /// even when it reports failure.
  /// </summary>
  public interface ISafetyOnlineDeviceSK1
  {
    /// <summary>
    /// Returns all information about the device state.
    /// </summary>
    /// <param name="owner">The owner of the requested connection. This can
    /// be considered sharing the connection.</param>
    /// <param name="soidsOut">This state information is true within the
    /// timeframe of the xml response message.</param>
    /// <param name="ssrOut"></param>
    /// <param name="abyBaInfoOut">Binary information from LocalApp</param>
    /// <param name="stMessages"></param>
    /// <param name="bShowMessagesInDialog">Skip the error viewer window option and display content of message 
    /// inside message box instead</param>
    /// <returns>Overall success on successful operation.</returns>
    bool GetOnlineInformation(object owner, out SafetyOnlineInformationDeviceState soidsOut, out SosSrtsReply ssrOut, out byte[] abyBaInfoOut, out string stMessages, out bool bShowMessagesInDialog);
  }

  [ConditionalActivateMessages("AP.Safety")]
  internal enum MonitoringBlobTags : ushort
  {
    VARIABLE_PATH = 0xB000,
    REPLY_STRUCTURE_READ = 0xB001,
    REPLY_STRUCTURE_WRITE_FORCE = 0xB002,
    REPLY_FLOWRESULT = 0xB100,
    REPLY_STRUCTURE_FLOWNETWORK = 0xB101,
    REPLY_STRUCTURE_FLOWVAR = 0xB102
  }

  /// <summary>
  /// Unlike the ushort enums around it, this enum is int-backed and numbers its seven types
  /// consecutively from 0 to 6.
  /// </summary>
  [ConditionalActivateMessages("AP.Safety")]
  internal enum MonitoringDataType
  {
    BOOL = 0,
    INT = 1,
    DINT = 2,
    WORD = 3,
    BYTE = 4,
    DWORD = 5,
    TIME = 6,
  }

  /// <summary>
  /// Each delegate follows the standard .NET event shape of a sender plus an event-args object,
  /// with its own args type.
  /// </summary>
  public delegate void BeforeSrtsFileDownloadEventHandler(object sender, BeforeSrtsFileDownloadEventArgs e);
  public delegate void IncomingDataEventHandler(object sender, IncomingDataEventArgs e);
  public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);
  public delegate void IncomingTelegramEventHandler(object sender, IncomingTelegramEventArgs e);
}
