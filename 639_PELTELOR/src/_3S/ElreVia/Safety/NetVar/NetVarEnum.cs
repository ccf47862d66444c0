using System;
using System.Collections.Generic;

namespace _3S.ElreVia.Safety.NetVar
{
    /// <summary>
    /// Columns of the receiver table
    /// </summary>
    public enum ReceiverColumn
    {
        /// <summary>
        /// Line number
        /// </summary>
        Line,
        /// <summary>
        /// Scope
        /// </summary>
        Scope,
        /// <summary>
        /// Name
        /// </summary>
        Name,
        /// <summary>
        /// Remote name
        /// </summary>
        RemoteName,
        /// <summary>
        /// Type
        /// </summary>
        Type,
        /// <summary>
        /// Comment
        /// </summary>
        Comment,
        /// <summary>
        /// Online value
        /// </summary>
        OnlineValue,
        /// <summary>
        /// Prepared value
        /// </summary>
        PreparedValue,
        /// <summary>
        /// First column
        /// </summary>
        First = Line,
        /// <summary>
        /// Last column
        /// </summary>
        Last = PreparedValue
    };

    /// <summary>
    /// Search text boxes of the receiver page
    /// </summary>
    internal enum NVLReceiverSearchTextbox
    {
        /// <summary>
        /// Safety address
        /// </summary>
        SafetyAddress,
        /// <summary>
        /// Connection id
        /// </summary>
        ConnectionID,
        /// <summary>
        /// Watchdog time
        /// </summary>
        WatchDogTime,
        /// <summary>
        /// Object version of the sender
        /// </summary>
        SenderObjVersion,
        // The receiver object's names of the same boxes.
        OwnSafetyAddress = SafetyAddress,
        WatchdogTime = WatchDogTime,
        SenderObjectVersion = SenderObjVersion
    };

    /// <summary>
    /// Search text boxes of the sender page
    /// </summary>
    internal enum NVLSenderSearchTextbox
    {
        /// <summary>
        /// Safety address
        /// </summary>
        SafetyAddress,
        /// <summary>
        /// Maximum number of receivers
        /// </summary>
        MaxNumReceivers,
        /// <summary>
        /// List range group
        /// </summary>
        GroupListRange,
        /// <summary>
        /// Start of the list range
        /// </summary>
        ListRangeFrom,
        /// <summary>
        /// End of the list range
        /// </summary>
        ListRangeTo
    };

    /// <summary>
    /// Columns of the network table
    /// </summary>
    internal enum NVLShowNetworkTableCol
    {
        /// <summary>
        /// Start of the list identifiers
        /// </summary>
        NVLNetworkListIdentFrom,
        /// <summary>
        /// End of the list identifiers
        /// </summary>
        NVLNetworkListIdentTo,
        /// <summary>
        /// IP address
        /// </summary>
        NVLNetworkTableIP,
        /// <summary>
        /// Port
        /// </summary>
        NVLNetworkTablePort
    };

    /// <summary>
    /// Columns of the receiver overview table
    /// </summary>
    internal enum NVLShowRecTableCol
    {
        /// <summary>
        /// Path of the receiver
        /// </summary>
        ReceicerPath,
        /// <summary>
        /// Object name of the receiver
        /// </summary>
        ReceicerObjName,
        /// <summary>
        /// Path and name of the receiver
        /// </summary>
        ReceicerPathAndName
    };
}
