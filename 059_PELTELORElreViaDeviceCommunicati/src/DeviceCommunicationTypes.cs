using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    #region HelperclassSmartLogging
    //SMARTLOGGING
    public enum FileInfoColumn
    {
        /// <summary>
        /// The values are used as column indexes, so they must follow the column order.
        /// </summary>
        COLIDX_NAME = 0,
        COLIDX_SIZE = 1,
        COLIDX_CHANGEDATE = 2
    }

    #endregion

    #region UserEvents
    public delegate void ActivePathChangedHandler(object sender, EventArgs e);
    public delegate void BeforeActivePathChangedHandler(object sender, CancelEventArgsEx e);
    #endregion

    internal enum GatewayInteraction : byte
    {
        None = 0,
        ScanNetwork = 1,
        ResolveBlkDrvAddress = 2,
        ResolveAddress = 3,
    }

    [Flags]
    public enum BlockDriverFlags : byte
    {
        /// <summary>
        /// Because this member is zero, HasFlag on it is always true; test it by comparing the
        /// whole value with 0 instead.
        /// </summary>
        ResolveBlkDrvAddressForPlc = 0x00,
        ResolveBlkDrvAddressForGateway = 0x01,
        /// <summary>
        /// Members can be combined; for example, 0x01 | 0x02 gives 0x03, meaning both the gateway
        /// and direct options.
        /// </summary>
        ResolveBlkDrvAddressDirectly = 0x02,
    }

    public delegate void DeviceCallbackHandler(
    PELTELOR.ElreVia.Core.Online.ITargetDescription deviceDescription,
    GatewayNetworkNode gatewayNode);

}

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    #region Helpertypes
    public enum GatewayConfigInterfaceType : uint
    {
        /// <summary>
        /// The numeric values are fixed codes for each interface type, so existing members must
        /// keep their values.
        /// </summary>
        NONE = 0x00,
        SERIAL_PORT = 0x01,
        UDP = 0x02,
        SHARED_MEMORY = 0x03,
        CAN_CLIENT = 0x04,
        CAN_SERVER = 0x05,
        DIRECT_CALL = 0x06,
        TCP = 0x07,
        USB = 0x08,
        ROUTER = 0x09,
        ROUTER_INSTANCE = 0x0A,
    }

    public enum GatewayConfigNodeEditorType : uint
    {
        EditorNone,
        EditorPlainText,
        EditorIpAddress,
        EditorDropDown,
        EditorEnum,
        EditorNumericalUpDown,
        EditorCheckbox,
    }

    public enum ComParity : uint
    {
        /// <summary>
        /// Zero is Undefined, so a default-initialised value never silently means NoParity.
        /// </summary>
        Undefined = 0,
        NoParity,
        OddParity,
        EvenParity,
    }

    public enum ConfigNodeType : byte
    {
        MainNet,
        MainNetDummy,
        Setting,
        SettingDummy,
    }

    public enum DriverEventType
    {
        Create = 0x00,
        Delete = 0x01,
        Update = 0x02
    }
    #endregion

    #region IdetailsProvider
    /// <summary>
    /// Provides a details-context for a NetworkNode.
    /// </summary>
    internal interface IDetailsProvider
    {
        /// <summary>
        /// Tell the provider to show all the details he knows about in the given NodeDetailsPage.
        /// </summary>
        /// <param name="view"></param>
        void ShowDetails(NodeDetailsPage view);
    }
    #endregion

    #region IconfigValidator
    /// <summary>
    /// Classes which implement this interface are able to check user inputs.
    /// </summary>
    public interface IConfigValidator
    {
        /// <summary>
        /// Check if the given driver name is valid for this validator.
        /// </summary>
        /// <param name="driver"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool CheckDriverName(ICmpBlkDrv driver, out string message);
    }
    #endregion
}

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public delegate void RemoveCategoryItems(object sender, EventArgs arg);
    public delegate void CategoryAdded(object sender, CategoryAddedEventArgs arg);

    #region internal
    enum LoggerError : int
    {
        OVERFLOW,
        LOGGING_NOT_SUPPORTED,
        CONNECTION_FAILED,
        GETTING_LOGGERNAMES_FAILED,
        DEVICE_DISCONNECTED,
        CUSTOM,
        GETTING_LOG_ENTRIES_FAILED,
        NO_ERROR,
    }

    public enum ModelState
    {
        Idle,
        Connecting,
        GetLoggers,
        GetComponents,
        GetMessages,
        Clear,
    }
    #endregion

    #region internal

    [Flags]
    public enum LogServiceEntryUpdates
    {
        /// <summary>
        /// Values are distinct powers of two so updates can be OR-combined; for example, 0x1 | 0x8
        /// = 0x9 signals new components together with newer entries.
        /// </summary>
        None = 0x0,
        NewComponents = 0x1,
        EntriesAvailable = 0x2,
        BrandNewEntries = 0x4,
        NewerEntriesAvailable = 0x8,
        OlderEntriesAvailable = 0x10
    }
    #endregion

    #region internal
    internal delegate void EntriesEventHandler(object sender, EntriesAddedEventArgs args);
    internal delegate void EntriesClearedEventHandler(object sender, EventArgs args);

    internal delegate void LoggerNamesUpdatedHandler(object sender, LoggerUpdatedEventArgs arg);

    internal delegate void ComponentHandler(object sender, ComponentEventArgs args);
    internal delegate void ErrorEventHandler(object sender, ErrorEventArgs args);
    #endregion

    #region internal
    public interface ILoggerEntryInternal : PELTELOR.ElreVia.Core.Online.ILoggerEntries2, PELTELOR.ElreVia.Core.Online.ILoggerEntries
    {
        long ID
        {
            get;
            set;
        }
    }

    internal interface ILoggerPageDataNode
    {
        string Description { get; }
    }

    enum LogEntryAttribute
    {
        severity,
        component,
        timestamp,
        user
    }
    #endregion

    internal enum State : int
    {
        /// <summary>
        /// The numeric values are explicit, so stored or compared values stay stable if members are
        /// reordered.
        /// </summary>
        Unknown = 0, // has not been evaluated
        Granted = 1, // explicitly granted
        Denied = 2, // explicitly denied
        Cleared = 3, // cleared = initial value
        Indeterminate = 4, // both granted and denied entries were found
        GrantedImplicitly = 5, // granted as a result of sth. else (granted + action in course, e.g. pw change)
        DeniedImplicitly = 6, // denied as a result of sth. else (denied + action in course, e.g. pw change)
    }

    #region RetainState for check of ret files
    //State of Retain backup process
    internal enum RetainState : uint
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no step of the backup process.
        /// </summary>
        BeforeGetDirInfo = 1,
        BeforeFileTransfer = 2,
        AfterFileTransfer = 3
    }
    #endregion

    public enum OnlineState
    {
        DontKnow,
        Offline,
        Online,
    }
}
