using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts;
using Lanrovel.Engineering.ConnectionManager.Contracts;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.Strings;
using Lanrovel.OSLoader.LocalDownloadStrategies;
using Microsoft.Practices.Unity;
using System;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Windows.Forms;
using Xceed.FileSystem;
using Xceed.Zip;
// Workaround for MdCore
namespace Lanrovel.OSLoader
{
    /// <summary>
    /// Describes a delegate that is invoked when the internal firmware buffer was updated
    /// </summary>
    public delegate void ContentChangedEventHandler(int index, string ip, string user, string password);



    /// <summary>
    /// Handle the downloading process
    /// </summary>
    /// <param name="way2Communicate"></param>
    /// <param name="firmware"></param>
    public delegate void DownloadCommunicationEventHandler(string way2Communicate, IFirmware firmware);
    /// <summary>
    /// Compares against internally defined values of incompatible versions between device and Api. Device below InitialVersion is not handled
    /// </summary>
    public enum CannotBeExchangedReason
    {
        /// <summary>
        /// No reason
        /// </summary>
        None = 0,
        /// <summary>
        /// Minimum initial Version higher than available Api level
        /// </summary>
        InitialVersionHigher,
        /// <summary>
        /// Major Version between device and Api level do not match
        /// </summary>
        MajorVersionDiffers,
        /// <summary>
        /// Device version not valid
        /// </summary>
        VersionInvalid,
    }
    /// <summary>
    /// Execution delegate for the download process is provided for callback
    /// </summary>
    /// <param name="ip">IP address</param>
    /// <param name="done">The download is complete</param>
    /// <param name="exitCode">Result of the download</param>
    /// <param name="log">name of log file</param>
    public delegate void DownloadCallbackEventHandler(string ip, bool done, int exitCode, string log);
}
