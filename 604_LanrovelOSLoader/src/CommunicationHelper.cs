/*
 * Opens and tracks device communication connections, reads and writes single parameters or whole
 * code sequences over them, moves firmware data to and from FTP servers, and judges whether a
 * firmware file fits the connected device. OpenConnection stores each opened channel and
 * connection in two static tables under a "{channel}_{connectionId}" key. ReadSingleParameter,
 * WriteSingleParameter and EvalCodeSequence reuse those entries, and CloseConnection releases
 * them, so OpenConnection has to run first and CloseConnection last. Certificate prompts raised
 * while a connection opens are shown as modal dialogs owned by ParentControl, which must be set
 * beforehand. MinimalConsistentCheck and CheckMemoryAvailabale evaluate read results keyed by
 * CodeDescriptionTag, the same tags EvalCodeSequence attaches to its reads.
 */
namespace Lanrovel.OSLoader
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Certificates.Contracts;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.Configuration.Contracts.Services;
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Services;
    using Lanrovel.Engineering.Firmware.Contracts.Strategies;
    using Lanrovel.Engineering.WpfInfrastructure;
    using Lanrovel.Engineering.Certificates.Gui.ViewModels;
    using Lanrovel.Engineering.Certificates.Gui.Views;
    using Lanrovel.OpcUaClient.Errors;
    using Lanrovel.OSLoader.LocalDownloadStrategies;
    using Lanrovel.OSLoader.Properties;

    /// <summary>
    /// Holds only static members, so the two connection tables, FtpProgress and ParentControl are
    /// process-wide and shared by every caller of these helpers.
    /// </summary>
    internal static class CommunicationHelper
    {
        #region Delegates

        /// <summary>
        /// Receives progress values from WriteDatatoFtpServer. For content over 100 bytes, each
        /// call carries the number of chunks sent so far, each chunk being one hundredth of the
        /// data by integer division, and a final partial chunk reports 100. Content of 100 bytes or
        /// less is sent in one chunk and reports 1.
        /// </summary>
        public delegate void FtpTransferProgress(UInt32 progress);

        #endregion

        #region Static fields

        /// <summary>
        /// Lookup list about channels
        /// </summary>
        private static readonly Dictionary<string, IChannel>
            channelManagement = new Dictionary<string, IChannel>();

        /// <summary>
        /// Lookup list about active connections
        /// </summary>
        private static readonly Dictionary<string, IConnection>
            connectionManagement = new Dictionary<string, IConnection>();


        #endregion

        #region Public properties

        /// <summary>
        /// A single public delegate field shared by all uploads. WriteDatatoFtpServer reads it on
        /// every chunk, so a handler assigned here receives progress from any later upload, and
        /// leaving it null simply disables progress reporting.
        /// </summary>
        public static FtpTransferProgress FtpProgress;

        /// <summary>
        /// The parent control for modal dialogs raised from this class
        /// </summary>
        public static UserControl ParentControl { get; set; }

        #endregion

        #region Static methods

        /// <summary>
        /// Get a channel from the communication adapter pool by it's name
        /// </summary>
        /// <param name="communicationAdapterPool">This reference</param>
        /// <param name="channelName">Channel name for lookup</param>
        /// <returns>Channel by name</returns>
        public static IChannel GetChannel(ICommunicationAdapterPool communicationAdapterPool, string channelName)
        {
            // Scans every channel the pool reports and compares names after upper-casing both with
            // the invariant culture, so "com1" finds "COM1". The first match in pool order wins.
            // No match yields null, which OpenConnection and EvalCodeSequence treat as failure
            // before anything is opened.
            foreach (var communicationchannel in communicationAdapterPool.GetAvailableChannels())
            {
                
                if (String.CompareOrdinal(communicationchannel.Name.ToUpper(CultureInfo.InvariantCulture), channelName.ToUpper(CultureInfo.InvariantCulture)) == 0)
                {
                    return communicationchannel;
                }
            }

            return null;
        }

        /// <summary>
        /// Read function
        /// </summary>
        /// <param name="channel">Channel instance</param>
        /// <param name="connection">Connection instance</param>
        /// <param name="communication">Communication interface to read</param>
        /// <param name="code">Code to read</param>
        /// <param name="subCode">Subcode to read</param>
        /// <param name="dt">Datatype of the code</param>
        /// <returns>Read result</returns>
        private static IResult<IItemDefinition, object> ReadCode(
            IChannel channel,
            IConnection connection,
            ICommunication communication,
            int code,
            int subCode,
            ItemDataType dt)
        {
            // Builds an item definition addressed by code and subcode on the given connection and
            // reads it over the channel. Unlike ReadIndex there is no try/catch here, so an
            // exception thrown by Read reaches the caller directly instead of being folded into a
            // result.
            var itemDefinition = communication.CreateItemDefinitionByCode(connection, code, subCode, dt);
            return communication.Read(channel, itemDefinition.ResultObject);
        }

        /// <summary>
        /// Read function
        /// </summary>
        /// <param name="channel">Channel instance</param>
        /// <param name="connection">Connection instance</param>
        /// <param name="communication">Communication interface to read</param>
        /// <param name="index">Index to read</param>
        /// <param name="subIndex">Subindex to read</param>
        /// <param name="dt">Datatype of the index</param>
        /// <returns>Read result</returns>
        private static IResult<IItemDefinition, object> ReadIndex(
            IChannel channel,
            IConnection connection,
            ICommunication communication,
            int index,
            int subIndex,
            ItemDataType dt)
        {
            // Catch exceptions from read commands
            var itemDefinition = communication.CreateItemDefinitionByIndex(connection, index, subIndex, dt);
            // Wrapping the read means the caller receives a Result that carries the item
            // definition and the exception instead of the exception itself. A failing index read
            // inside EvalCodeSequence's loop therefore does not abort the codes that follow it.
            try
            {
                return communication.Read(channel, itemDefinition.ResultObject);
            }
            catch (Exception ex)
            {
#pragma warning disable CS0618
                // The item definition is passed as the context, so the result still identifies
                // which index failed even though its value slot is null.
                return new Result<IItemDefinition, object>(itemDefinition.ResultObject, null, ex);
#pragma warning restore CS0618
            }
        }

        /// <summary>
        /// Write function
        /// </summary>
        /// <param name="channel">Channel instance</param>
        /// <param name="connection">Connection instance</param>
        /// <param name="communication">Communication interface to write</param>
        /// <param name="code">Code to write</param>
        /// <param name="subCode">Subcode to write</param>
        /// <param name="dt">Datatype of the code</param>
        /// <param name="data">Data to write</param>
        /// <returns>Write result</returns>
        private static IResult<IItemDefinition, bool> WriteCode(
            IChannel channel,
            IConnection connection,
            ICommunication communication,
            int code,
            int subCode,
            ItemDataType dt,
            object data)
        {
            // Addresses the parameter by code and subcode and returns the bool write result
            // unchanged. Exceptions from CreateItemDefinitionByCode or Write are not caught here.
            var itemDefinition = communication.CreateItemDefinitionByCode(connection, code, subCode, dt);
            return communication.Write(channel, itemDefinition.ResultObject, data);
        }

        /// <summary>
        /// Write function
        /// </summary>
        /// <param name="channel">Channel instance</param>
        /// <param name="connection">Connection instance</param>
        /// <param name="communication">Communication interface to write</param>
        /// <param name="code">Code to write</param>
        /// <param name="subCode">Subcode to write</param>
        /// <param name="dt">Datatype of the code</param>
        /// <param name="data">Data to write</param>
        /// <returns>Write result</returns>
        private static IResult<IItemDefinition, bool> WriteIndex(
            IChannel channel,
            IConnection connection,
            ICommunication communication,
            int code,
            int subCode,
            ItemDataType dt,
            object data)
        {
            // Despite the parameter names, the values are passed to CreateItemDefinitionByIndex as
            // index and subindex. EvalCodeSequence uses this for every channel where it sets
            // indexAsId, while WriteSingleParameter uses it only for the OPC UA channel name.
            var itemDefinition = communication.CreateItemDefinitionByIndex(connection, code, subCode, dt);
            return communication.Write(channel, itemDefinition.ResultObject, data);
        }

        /// <summary>
        /// Access to the SOLTANO connection
        /// </summary>
        /// <param name="channelName">Name of the channel string</param>
        /// <param name="connectionId">Id of the connection string</param>
        /// <returns>Connection instance</returns>
        public static IConnection GetActiveConnection(string channelName, string connectionId)
        {
            IConnection connection = null;

            // The "{0}_{1}" key must match the format OpenConnection uses when storing; for
            // example, channel "COM1" and id "7" give "COM1_7". Only the connection table is
            // consulted, so a connection left registered by CloseConnection with deep set to false
            // is still returned.
            var connectionManagementKey = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", channelName, connectionId);

            if (connectionManagement.TryGetValue(connectionManagementKey, out var extractedConnection))
            {
                connection = extractedConnection;
            }

            // Null when nothing is registered under the key. EvalCodeSequence uses that null to
            // decide that it must open, and later close, a channel and connection of its own.
            return connection;
        }

        /// <summary>
        /// Open a communication connection
        /// </summary>
        /// <param name="channelName">Name of the channel string</param>
        /// <param name="connectionId">Id of the connection string</param>
        /// <param name="extendedError">Extended error info</param>
        /// <param name="credentials">Credentials to open a communication connection to a server</param>
        /// <returns>Opening of the connection was successful</returns>
        public static bool OpenConnection(string channelName, string connectionId, out OpcUaError extendedError, Credentials credentials = null)
        {
            // Cleared first, so every false return except a failed connection open with an
            // OpcUaError leaves the out parameter null.
            extendedError = null;
            var communication = SystemManager.GetService<ICommunication>();
            // The channel is looked up by name on each call. An unknown name ends the method
            // before anything is opened, so nothing needs closing.
            var channel = GetChannel(SystemManager.GetService<ICommunicationAdapterPool>(), channelName);
            if (channel == null)
            {
                return false;
            }

            // The channel is opened before CreateConnection. Every later failure closes the
            // channel again, so a failed attempt does not leave it open.
            var openChannel = communication.Open(channel);
            if (openChannel.HasError)
            {
                return false;
            }

            var result = communication.CreateConnection(channel, connectionId);
            if (result.HasError)
            {
                communication.Close(channel);
                return false;
            }

            var connection = result.ResultObject;
            if (connection == null)
            {
                communication.Close(channel);
                return false;
            }

            // An already open connection skips the credentials and certificate handling and goes
            // straight to registration in the tables.
            if (!connection.IsOpen)
            {
                try
                {
                    // Credentials default to null and are assigned to the connection before its
                    // Open call.
                    connection.Credentials = credentials;
                    // The validation handler is attached only around this Open call and detached
                    // in the finally block. Certificate prompts therefore appear only while this
                    // method opens the connection, and repeated calls never attach the handler
                    // twice.
                    connection.Channel.CertificateValidating += ChannelOnCertificateValidating;

                    var openEasyOpcUaResult = communication.Open(connection);
                    // Open can fail either by reporting HasError or by returning false in
                    // ResultObject; both cases are handled alike. Only an OpcUaError error object
                    // is passed out; any other error type leaves extendedError null.
                    if (openEasyOpcUaResult.HasError || !openEasyOpcUaResult.ResultObject)
                    {
                        if (openEasyOpcUaResult.ErrorObject is OpcUaError errorObject)
                        {
                            extendedError = errorObject;
                        }

                        communication.Close(channel);
                        return false;
                    }
                }
                finally
                {
                    connection.Channel.CertificateValidating -= ChannelOnCertificateValidating;
                }
            }

            // Registration happens only after a successful open. Existing entries are kept rather
            // than replaced, so opening the same channel and id pair twice leaves the first
            // channel and connection objects in the tables.
            var connectionManagementKey = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", channelName,
                                                        connectionId);
            if (!channelManagement.ContainsKey(connectionManagementKey))
            {
                channelManagement.Add(connectionManagementKey, channel);
            }

            if (!connectionManagement.ContainsKey(connectionManagementKey))
            {
                connectionManagement.Add(connectionManagementKey, connection);
            }

            return true;
        }

        /// <summary>
        /// Certificate validation callback, attached only while OpenConnection or EvalCodeSequence
        /// opens a connection. When raised off the UI thread, it re-enters itself on
        /// ParentControl's thread through a synchronous Invoke, so the open call waits until the
        /// user closes the dialog.
        /// </summary>
        private static void ChannelOnCertificateValidating(object sender, CertificateArgs e)
        {
            // Without a parent control there is no UI thread to marshal to and no owner for the
            // dialog, so the callback throws. ParentControl must be set before any connection that
            // can present a certificate is opened.
            var synchronizer = ParentControl ?? throw new ApplicationException("Parent control is not set for showing trust dialog");

            if (synchronizer.InvokeRequired)
            {
                // Invoke blocks until the recursive call has run on the UI thread, so e.IsTrusted
                // is already decided when this handler returns to the channel.
                synchronizer.Invoke(new MethodInvoker(() => ChannelOnCertificateValidating(sender, e)));
                return;
            }

            var viewModel = new CertificateTrustWindowViewModel(new CertificateInfo(e.Certificate));
            var certificateTrustWindow = new CertificateTrustWindow { DataContext = viewModel };
            // The trust window is owned by the parent form of ParentControl, which keeps the modal
            // dialog tied to the application window.
            WindowInteropProvider.SetOwner(certificateTrustWindow, synchronizer.ParentForm);

            var dialogResult = certificateTrustWindow.ShowDialog();
            // Only a confirmed dialog changes IsTrusted, and only the permanent trust selection
            // sets it to true; any other confirmed selection writes false. Cancelling or closing
            // the window leaves the value the event arrived with.
            if (dialogResult != null && dialogResult.Value)
            {
                e.IsTrusted = viewModel.TrustSelection == TrustSelection.TrustPermanently;
            }
        }

        /// <summary>
        /// Liberate a entry of the connection manangement lookup table
        /// </summary>
        /// <param name="channelName">Name of the channel string</param>
        /// <param name="connectionId">Id of the connection string</param>
        /// <param name="deep">If true close base channel otherwise close only connection (for measuring device couplings)</param>
        public static void CloseConnection(string channelName, string connectionId, bool deep = true)
        {
            // Keys that were never registered are ignored, so calling this twice or for an unknown
            // pair does nothing beyond fetching the service.
            var communication = SystemManager.GetService<ICommunication>();
            var connectionManagementKey = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", channelName,
                                                        connectionId);

            // A registered connection is always closed, but its table entry is removed only when
            // deep is true. A shallow close therefore leaves the closed connection findable by
            // GetActiveConnection and the single-parameter methods, and EvalCodeSequence will try
            // to reopen it.
            if (connectionManagement.ContainsKey(connectionManagementKey))
            {
                communication.Close(connectionManagement[connectionManagementKey]);
                if (deep)
                    connectionManagement.Remove(connectionManagementKey);
            }

            // The channel is closed and removed only on a deep close, after its connection: the
            // reverse of the opening order in OpenConnection.
            if (channelManagement.ContainsKey(connectionManagementKey) && deep)
            {
                communication.Close(channelManagement[connectionManagementKey]);
                channelManagement.Remove(connectionManagementKey);
            }
        }

        /// <summary>
        /// Access to the SOLTANO connection
        /// </summary>
        /// <param name="channelName">Name of the channel string</param>
        /// <param name="connectionId">Id of the connection string</param>
        /// <param name="code">The code description</param>
        /// <param name="oldStyleLogFile">OldStyleLogFile Instance</param>
        /// <returns>Item definition result of an connection</returns>
        public static IResult<IItemDefinition, object> ReadSingleParameter(string channelName, string connectionId,
                                                                           IRawCodeDescription code, OldStyleLogFile oldStyleLogFile)
        {
            var communication = SystemManager.GetService<ICommunication>();
            IConnection connection;
            IChannel channel;
            var connectionManagementKey = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", channelName,
                                                        connectionId);

            // Both tables must hold the key. If either is missing, the method returns null without
            // reading, so callers must test for null before looking at HasError.
            if (connectionManagement.ContainsKey(connectionManagementKey) && channelManagement.TryGetValue(connectionManagementKey, out var extractedChannel))
            {
                connection = connectionManagement[connectionManagementKey];
                channel = extractedChannel;
            }
            else
            {
                return null;
            }

            IResult<IItemDefinition, object> readResult;
            // Only the OPC UA channel name selects index addressing here. Every other channel,
            // including the TCP/IP and USB names that EvalCodeSequence addresses by index, is read
            // by code and subcode.
            if (string.CompareOrdinal(channel.Name, "EASY OPC UA") == 0)
            {
                readResult = ReadIndex(channel, connection, communication, code.Code, code.SubCode, code.DataType);
            }
            else
            {
                readResult = ReadCode(channel, connection, communication, code.Code, code.SubCode, code.DataType);
            }

            // Logging happens only when a log file is given and its debug messages are enabled.
            // The line shows the value on success or the error object on failure, for example
            // "Read result (123/1) = 42".
            if (oldStyleLogFile != null && oldStyleLogFile.DebugMessages)
            {
                var logMessage = !readResult.HasError
                    ? string.Format(CultureInfo.InvariantCulture, "Read result ({0}/{1}) = {2}", code.Code, code.SubCode, readResult.ResultObject)
                    : string.Format(CultureInfo.InvariantCulture, "Error - Read result ({0}/{1}) = {2}", code.Code, code.SubCode, readResult.ErrorObject);

                oldStyleLogFile.WriteLogLine(99, 8, DateTime.Now, logMessage, 0, string.Empty);
            }

            // The result is returned whether or not it carries an error. The null return above is
            // the only case in which no read was attempted.
            return readResult;
        }

        /// <summary>
        /// Access to the SOLTANO connection
        /// </summary>
        /// <param name="channelName">Name of the channel string</param>
        /// <param name="connectionId">Id of the connection string</param>
        /// <param name="code">The code description</param>
        /// <returns>Write success</returns>
        public static bool WriteSingleParameter(string channelName, string connectionId, IRawCodeDescription code)
        {
            var communication = SystemManager.GetService<ICommunication>();
            IConnection connection;
            IChannel channel;
            var connectionManagementKey = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", channelName,
                                                        connectionId);

            // An unregistered channel and id pair returns false without writing, the same value a
            // failed write gives.
            if (connectionManagement.ContainsKey(connectionManagementKey) && channelManagement.TryGetValue(connectionManagementKey, out var extractedChannel))
            {
                connection = connectionManagement[connectionManagementKey];
                channel = extractedChannel;
            }
            else
            {
                return false;
            }

            IResult<IItemDefinition, bool> writeResult;
            // Index addressing is chosen only for the OPC UA channel name, mirroring
            // ReadSingleParameter.
            if (string.CompareOrdinal(channel.Name, "EASY OPC UA") == 0)
            {
                writeResult = WriteIndex(channel, connection, communication, code.Code, code.SubCode, code.DataType,
                                         code.Value);
            }
            else
            {
                writeResult = WriteCode(channel, connection, communication, code.Code, code.SubCode, code.DataType,
                                        code.Value);
            }

            // A write that reports an error yields false whatever ResultObject holds. Otherwise
            // the channel's own bool decides, so a write without an error can still return false.
            if (writeResult.HasError)
            {
                return false;
            }

            return writeResult.ResultObject;
        }

        /// <summary>
        /// Seting parameters via telegram communication
        /// </summary>
        /// <param name="channelNames">Name of the channel</param>
        /// <param name="connectionId">ID of the connection</param>
        /// <param name="codeSelection">The collection of codes to write/read</param>
        /// <param name="oldStyleLogFile">Old Style Log File</param>
        /// <param name="credentials">Credentials to open a communication connection to a server</param>
        /// <returns>Result</returns>
        public static EvalCodeSequencesResult EvalCodeSequence(ReadOnlyCollection<string> channelNames,
                                                               string connectionId, ReadOnlyCollection<IRawCodeDescription> codeSelection, OldStyleLogFile oldStyleLogFile, Credentials credentials = null)
        {
            // Starts from the failure shape: not connected, no extended error and MasterResult
            // false. Early returns hand this back with ReadResults and WriteResults never
            // assigned, so callers should check Connected before reading them.
            var result = new EvalCodeSequencesResult() { Connected = false, ExtendedConnectionError = null, MasterResult = false };
            var readResults = new List<IResult<IItemDefinition, object>>();
            var writeResults = new List<IResult<IItemDefinition, bool>>();
            // Maps each read's item definition to the CodeDescriptionTag of the code that produced
            // it, so callers can tell which tag a read result belongs to.
            result.ItemCodeDescriptionManagement = new Dictionary<IItemDefinition, CodeDescriptionTag>();

            // Only the first channel name is ever used below; further names in the collection are
            // ignored.
            if (channelNames == null || channelNames.Count <= 0)
            {
                return result;
            }

            var communication = SystemManager.GetService<ICommunication>();
            IChannel channel;
            // First look for an active connection caused by another software 
            var connection = GetActiveConnection(channelNames[0], connectionId);
            // A connection found in the table belongs to whoever called OpenConnection. This flag
            // later stops the method from closing it, so only a channel and connection opened here
            // are closed at the end.
            var hasActiveConnection = (connection != null);

            if (!hasActiveConnection)
            {
                channel = GetChannel(SystemManager.GetService<ICommunicationAdapterPool>(), channelNames[0]);  // Take the first channel to open
                if (channel == null)
                {
                    return result;
                }

                // Follows the same order as OpenConnection: open the channel, then
                // CreateConnection, closing the channel again on any later failure. Nothing is
                // added to the connection tables, so this connection lives only for the duration
                // of one sequence.
                var openChannel = communication.Open(channel);
                if (openChannel.HasError)
                {
                    return result;
                }

                var openConnectionResult = communication.CreateConnection(channel, connectionId);
                if (openConnectionResult.HasError)
                {
                    communication.Close(channel);
                    return result;
                }

                connection = openConnectionResult.ResultObject;
                if (connection == null)
                {
                    communication.Close(channel);
                    return result;
                }
            }
            else
            {
                // The other software caused an active connection (has opened the channel and the connection), so just extract the open channel
                // from the connection.
                channel = connection.Channel;
            }

            // Use 8bit index based code for PIS  Protocol 2.0 based devices (i700, i550, i510, CXxx devices)
            var indexAsId = string.CompareOrdinal(channel.Name, "EASY OPC UA") == 0
                || string.CompareOrdinal(channel.Name, "EASY TCP/IP") == 0
                || string.CompareOrdinal(channel.Name, "EASY USB") == 0;
            // These three channel names select index and subindex addressing for every code in the
            // loop; any other channel name uses code and subcode. The flag is also returned in the
            // result for the caller.
            result.IndexAsId = indexAsId;

            // Applies both to a freshly created connection and to a registered one that is no
            // longer open, for example after a shallow CloseConnection.
            if (!connection.IsOpen)
            {
                try
                {
                    connection.Credentials = credentials;
                    connection.Channel.CertificateValidating += ChannelOnCertificateValidating;

                    var openEasyOpcUaResult = communication.Open(connection);
                    // Unlike OpenConnection, the extended error is kept only when the connection's
                    // channel has the OPC UA name. On any open failure the channel is closed and
                    // Connected stays false.
                    if (openEasyOpcUaResult.HasError || !openEasyOpcUaResult.ResultObject)
                    {
                        if (string.CompareOrdinal(connection.Channel.Name, "EASY OPC UA") == 0)
                        {
                            if (openEasyOpcUaResult.ErrorObject is OpcUaError errorObject)
                            {
                                result.ExtendedConnectionError = errorObject;
                            }
                        }

                        communication.Close(channel);
                        return result;
                    }
                }
                finally
                {
                    connection.Channel.CertificateValidating -= ChannelOnCertificateValidating;
                }
            }

            // From here on MasterResult can only move from true to false. A failed or mismatching
            // read clears it, and so does a failed write when WaitForResult is set; nothing sets
            // it back.
            result.MasterResult = true;
            result.Connected = true;

            // Codes run strictly in collection order, so a read that follows a write sees the
            // device after that write. oldStyleLogFile is used below without a null check, so a
            // log file must be supplied whenever the selection has entries.
            foreach (var code in codeSelection)
            {
                // Direction true selects a read that is checked against code.Value. False selects
                // the write branch, which sends code.Value.
                if (code.Direction) // istValues requested
                {
                    // Counts read attempts. With WaitForResult, the read repeats until
                    // CheckReadResult accepts the value or 15 attempts have been made, with 500 ms
                    // pauses between them, so one code can wait about 7 seconds plus its read
                    // time.
                    var numberTries = 0;

                    IResult<IItemDefinition, object> readResult;
                    do
                    {
                        // There is no pause before the first attempt; pauses fall only between
                        // repeats.
                        if (numberTries > 0)
                        {
                            System.Threading.Thread.Sleep(500); // wait a short time before repeat reading
                        }

                        if (indexAsId)
                        {
                            readResult = ReadIndex(channel, connection, communication, code.Code, code.SubCode, // DataType of index
                                                   code.DataType);
                        }
                        else
                        {
                            readResult = ReadCode(channel, connection, communication, code.Code, code.SubCode, // DataType of index
                                                  code.DataType);
                        }

                        // The loop condition evaluates the check on ResultObject without looking
                        // at HasError, so an erroring read is judged like any other value. Without
                        // WaitForResult exactly one attempt is made.
                        numberTries++;
                    } while (code.WaitForResult && !CheckReadResult(code.CheckTypeReadResult, code.Value, readResult.ResultObject) && numberTries < 15);

                    // The last attempt decides. A successful read is checked once more against
                    // code.Value and logged as success or failure; an erroring read is logged with
                    // its error object. Both failure paths clear MasterResult.
                    if (!readResult.HasError)
                    {
                        if (!CheckReadResult(code.CheckTypeReadResult, code.Value, readResult.ResultObject))
                        {
                            oldStyleLogFile.WriteLogLineInternalInfo(0, GetLogString(true, code.ProductFamily, code.Code, code.SubCode, code.Hide, false, readResult.ResultObject, code.IsIndex, code.DataType));
                            result.MasterResult = false;
                        }
                        else
                        {
                            oldStyleLogFile.WriteLogLineInternalInfo(0, GetLogString(true, code.ProductFamily, code.Code, code.SubCode, code.Hide, true, readResult.ResultObject, code.IsIndex, code.DataType));
                        }
                    }
                    else
                    {
                        oldStyleLogFile.WriteLogLineInternalInfo(0, GetLogString(true, code.ProductFamily, code.Code, code.SubCode, code.Hide, false, readResult.ErrorObject, code.IsIndex, code.DataType));
                        result.MasterResult = false;
                    }

                    // The first tag recorded for an item definition is kept. If two codes yield
                    // the same ContextObject, the later tag is dropped, while both results still
                    // go into readResults.
                    if (!result.ItemCodeDescriptionManagement.ContainsKey(readResult.ContextObject))
                    {
                        result.ItemCodeDescriptionManagement.Add(readResult.ContextObject, code.CodeDescriptionTag);
                    }

                    readResults.Add(readResult);
                }
                else // sollValues send
                {
                    // Writes are attempted once, with no retries and no read-back check of the
                    // value.
                    IResult<IItemDefinition, bool> writeResult;
                    if (indexAsId)
                    {
                        writeResult = WriteIndex(channel, connection, communication, code.Code, code.SubCode,
                                                 code.DataType, code.Value);
                    }
                    else
                    {
                        writeResult = WriteCode(channel, connection, communication, code.Code, code.SubCode,
                                                code.DataType, code.Value);
                    }

                    if (writeResult.HasError)
                    {
                        // A failed write fails the whole sequence only when the code asks to wait
                        // for its result. Otherwise it is logged as failed and the sequence
                        // continues with MasterResult unchanged.
                        if (code.WaitForResult)
                        {
                            result.MasterResult = false;
                        }

                        oldStyleLogFile.WriteLogLineInternalInfo(0, GetLogString(false, code.ProductFamily, code.Code, code.SubCode, code.Hide, false, writeResult.ErrorObject, code.IsIndex, code.DataType));
                    }
                    else
                    {
                        // On success the log shows the value that was sent, not a value read back
                        // from the device.
                        oldStyleLogFile.WriteLogLineInternalInfo(0, GetLogString(false, code.ProductFamily, code.Code, code.SubCode, code.Hide, true, code.Value, code.IsIndex, code.DataType));
                    }

                    writeResults.Add(writeResult);
                }
            }

            // Only a connection opened by this call is closed, the connection before its channel.
            // A registered connection stays open for its owner.
            if (!hasActiveConnection)
            {
                communication.Close(connection);
                communication.Close(channel);
            }

            // Reads and writes are exposed as separate lists, each in the order its codes appeared
            // in codeSelection.
            result.ReadResults = new ReadOnlyCollection<IResult<IItemDefinition, object>>(readResults);
            result.WriteResults = new ReadOnlyCollection<IResult<IItemDefinition, bool>>(writeResults);
            return result;
        }

        /// <summary>
        /// Helper function to convert an id (used in i300_5xx devices) to code and index value
        /// </summary>
        /// <param name="id">ID-String [e] : id="par_0x200_0"</param>
        /// <param name="indexAsId">Use 4/8bit index as identifier (used in i700, i550, i510, CXxx)</param>
        /// <returns>Code</returns>
        public static int Id2Code(string id, bool indexAsId)
        {
            // Returns 0 when neither id format is found or parsing fails, so 0 also stands for "no
            // code".
            var code = 0;

            // format of the io extension id-string : id="par_0x200_0"
            var pos = id.IndexOf("par_", StringComparison.OrdinalIgnoreCase);

            // Only a match after the first character counts. IndexOf gives -1 when the prefix is
            // absent and 0 when the id starts with it, and both skip this format.
            if (0 < pos)
            {
                try
                {
                    // Exactly four parts are required. For example, "id=par_0x200_3_io" splits
                    // from the prefix into "par", "0x200", "3" and "io"; any other part count
                    // leaves the code at 0.
                    var splitdId = id.Substring(pos).Split('_');

                    if (splitdId.Length == 4)
                    {
                        // A part with a "0x" prefix such as "0x200" is parsed as hex; any other
                        // part is parsed as decimal.
                        var indexPart = splitdId[1];
                        var index = indexPart.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                            ? Convert.ToInt32(indexPart, 16)
                            : Convert.ToInt32(indexPart, CultureInfo.InvariantCulture);
                        // With indexAsId, the parsed number is the code itself. Otherwise it is
                        // subtracted from 24575; for example, 0x200 = 512 gives 24575 − 512 =
                        // 24063.
                        if (indexAsId)
                        {
                            code = index;
                        }
                        else
                        {
                            code = 24575 - index;
                        }
                    }
                }
                catch (Exception)
                {
                    // code is assigned only after a successful parse, so a failure here returns 0,
                    // and the second format is then not tried.
                    return code;
                }
            }

            // format of the mci fieldbus card id-string : id="pari1150s1d2"
            pos = id.IndexOf("pari", StringComparison.OrdinalIgnoreCase);

            // This second format is checked even after the first one succeeded, so an id
            // containing both prefixes takes its code from the "pari" part.
            if (0 < pos)
            {
                try
                {
                    // The text after the four prefix letters is parsed. With an "s", the number
                    // before it is used; for example, "pari1150s1d2" gives 1150, or 24575 − 1150 =
                    // 23425 without indexAsId.
                    var splitdId = id.Substring(pos + 4);
                    if (splitdId.Contains("s"))
                    {
                        var splitSubIndex = splitdId.Split('s');
                        if (indexAsId)
                        {
                            code = Convert.ToInt32(splitSubIndex[0], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            code = 24575 - Convert.ToInt32(splitSubIndex[0], CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        // Without an "s", splitting on "d" takes the leading number, so
                        // "pari1150d2" gives 1150. If there is no "d" either, the whole remainder
                        // must be numeric or the conversion throws and the current code is
                        // returned.
                        var splitPari = splitdId.Split('d');
                        if (indexAsId)
                        {
                            code = Convert.ToInt32(splitPari[0], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            code = 24575 - Convert.ToInt32(splitPari[0], CultureInfo.InvariantCulture);
                        }
                    }
                }
                catch (Exception)
                {
                    return code;
                }
            }

            return code;
        }

        /// <summary>
        /// Helper function to convert an id (used in i300_5xx devices) to code and index value
        /// </summary>
        /// <param name="id">ID-String [e] : id="par_0x200_0"</param>
        /// <returns>Index</returns>
        public static int Id2SubCode(string id)
        {
            // Handles the same two id formats as Id2Code but returns the subindex, or 0 when it is
            // absent or cannot be parsed.
            var code = 0;

            // format of the io extension id-string : id="par_0x200_0"
            var pos = id.IndexOf("par_", StringComparison.OrdinalIgnoreCase);

            if (0 < pos)
            {
                try
                {
                    var splitdId = id.Substring(pos).Split('_');

                    if (splitdId.Length == 4)
                    {
                        // The third part is the subindex and is read as decimal only, so
                        // "par_0x200_3_io" gives 3. Unlike the index, it gets no hex handling.
                        code = Convert.ToInt32(splitdId[2], CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception)
                {
                    return code;
                }
            }

            // format of the mci fieldbus card id-string : id="pari1150s1d2"
            pos = id.IndexOf("pari", StringComparison.OrdinalIgnoreCase);

            if (0 < pos)
            {
                try
                {
                    // Only the "s…d" shape yields a subindex: in "pari1150s1d2" the part after "s"
                    // is "1d2", and the digits before "d" give 1. A remainder without "s" leaves
                    // the result at 0 or at the value taken from the first format.
                    var splitdId = id.Substring(pos + 4);
                    if (splitdId.Contains("s"))
                    {
                        var splitSUbIndex = splitdId.Split('s');
                        if ((splitdId.Length > 1) && splitSUbIndex[1].Contains("d"))
                        {
                            code = Convert.ToInt32(splitSUbIndex[1].Split('d')[0], CultureInfo.InvariantCulture);
                        }
                    }
                }
                catch (Exception)
                {
                    return code;
                }
            }

            return code;
        }

        /// <summary>
        /// /Checking the read results
        /// </summary>
        /// <param name="checkType">Type of the Check</param>
        /// <param name="value">Value to check</param>
        /// <param name="result">Result to check</param>
        /// <returns>Is check valid</returns>
        private static bool CheckReadResult(CheckType checkType, object value, object result)
        {
            // Compares the expected value from the code description with the value read. Check
            // types without a case here reach the final return true and accept any read value.
            switch (checkType)
            {
                case CheckType.IntEquals:
                    {
                        int valueRead;
                        int resultRead;
                        try
                        {
                            // The expected value is converted before the null test, and a null
                            // read result fails the check. Both sides must be equal as Int32, so
                            // expected "5" and a read 5L pass.
                            valueRead = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                            if (result == null)
                            {
                                return false;
                            }

                            resultRead = Convert.ToInt32(result, CultureInfo.InvariantCulture);
                        }
                        catch (InvalidCastException)
                        {
                            return false;
                        }

                        if (valueRead != resultRead)
                        {
                            return false;
                        }
                    }

                    break;

                case CheckType.StringEquals:
                    {
                        string valueRead;
                        string resultRead;
                        try
                        {
                            // Both sides are compared as invariant-culture text, so expected 5 and
                            // a read "5" pass. A null on either side converts to an empty string
                            // rather than failing.
                            valueRead = Convert.ToString(value, CultureInfo.InvariantCulture);
                            resultRead = Convert.ToString(result, CultureInfo.InvariantCulture);
                        }
                        catch (InvalidCastException)
                        {
                            return false;
                        }

                        if (valueRead != resultRead)
                        {
                            return false;
                        }
                    }

                    break;

                case CheckType.BitSet:
                    {
                        // Is any selected Bit set in the Result
                        try
                        {
                            // Passes when any expected bit is also set in the read value: mask
                            // 0x06 and read 0x04 give 0x04, which is non-zero. Text that is not a
                            // number ends in the FormatException branch and fails.
                            var valueRead = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                            if ((valueRead & Convert.ToUInt32(result, CultureInfo.InvariantCulture)) == 0)
                            {
                                return false;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            return false;
                        }
                        catch (FormatException)
                        {
                            return false;
                        }
                    }

                    break;

                case CheckType.BitCleared:
                    {
                        // Are all selected Bits cleared in the Result
                        try
                        {
                            // Passes only when none of the mask bits is set: mask 0x06 and read
                            // 0x09 give 0 and pass, while read 0x0C gives 0x04 and fails.
                            var valueRead = Convert.ToUInt32(value, CultureInfo.InvariantCulture);
                            if ((valueRead & Convert.ToUInt32(result, CultureInfo.InvariantCulture)) != 0)
                            {
                                return false;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            return false;
                        }
                        catch (FormatException)
                        {
                            return false;
                        }
                    }

                    break;

                case CheckType.StringContains:
                    {
                        // Is the Result contained in the value
                        try
                        {
                            // The expected text must contain the read text: expected "ABC" passes
                            // with a read "B" and fails with a read "D". A read value that
                            // converts to empty text is contained in any expected text.
                            var valueRead = Convert.ToString(value, CultureInfo.InvariantCulture);
                            if (valueRead != null && !valueRead.Contains(Convert.ToString(result, CultureInfo.InvariantCulture)))
                            {
                                return false;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            return false;
                        }
                        catch (FormatException)
                        {
                            return false;
                        }
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Retrieve the text for a given code (which must ne stored in the resource file)
        /// </summary>
        /// <param name="productFamily">Name of the producti family</param>
        /// <param name="code">Code to descript</param>
        /// <param name="subCode">Subcode to descript</param>
        /// <param name="isIndex">Is given code an index</param>
        /// <returns>Description text</returns>
        public static string GetTextForCode(string productFamily, int code, int subCode, bool isIndex)
        {
            // Tries up to three resource keys, from most to least specific, and returns the first
            // non-empty text. When none matches, it returns whatever the last lookup gave, null or
            // empty.
            string keyTextFor;
            if (isIndex)
            {
                // Index keys use the simplified family name and hex, so family "i 550", index
                // 0x2000 and subindex 1 give "TextFor_i500_I2000_001". Code keys keep the family
                // minus spaces and use five decimal digits, as in "TextFor_X_C00123_004".
                keyTextFor = string.Format(CultureInfo.InvariantCulture, "TextFor_{0}_I{1:X4}_{2:D3}",
                    ProductFamilySimplify(productFamily.Replace(" ", "")), code, subCode);
            }
            else
            {
                keyTextFor = string.Format(CultureInfo.InvariantCulture, "TextFor_{0}_C{1:D5}_{2:D3}",
                    productFamily.Replace(" ", ""), code, subCode);
            }

            var textFromCommon = Resources.ResourceManager.GetString(keyTextFor);
            if (string.IsNullOrEmpty(textFromCommon))
            {
                // Try Id without product family
                if (isIndex)
                {
                    // The second try drops the family, giving keys such as "TextFor_I2000_001" or
                    // "TextFor_C00123_004".
                    keyTextFor = string.Format(CultureInfo.InvariantCulture, "TextFor_I{0:X4}_{1:D3}",
                       code, subCode);
                }
                else
                {
                    keyTextFor = string.Format(CultureInfo.InvariantCulture, "TextFor_C{0:D5}_{1:D3}",
                          code, subCode);
                }

                textFromCommon = Resources.ResourceManager.GetString(keyTextFor);
            }

            if (string.IsNullOrEmpty(textFromCommon))
            {
                if (isIndex)
                {
                    // The last try drops the subindex too, as in "TextFor_I2000", so one text can
                    // describe every subindex of a code.
                    keyTextFor = string.Format(CultureInfo.InvariantCulture, "TextFor_I{0:X4}",
                        code);
                }
                else
                {
                    keyTextFor = string.Format(CultureInfo.InvariantCulture, "TextFor_C{0:D5}",
                          code);
                }

                textFromCommon = Resources.ResourceManager.GetString(keyTextFor);
            }

            return textFromCommon;
        }

        /// <summary>
        /// Product family class specific translations may be combined
        /// </summary>
        /// <param name="productFamily">Product family we want to simplify</param>
        /// <returns>Special product family  to express specific translations</returns>
        private static string ProductFamilySimplify(string productFamily)
        {
            // Collapses four-character family names that start with "i5" into "i500" when the last
            // two characters are a non-zero number or "xx", so "i550" and "i5XX" become "i500".
            // "i500" comes back unchanged through the zero case; everything else passes through as
            // given.
            if (productFamily.Length == 4)
            {
                if (productFamily.StartsWith("i5", StringComparison.OrdinalIgnoreCase))
                {
                    if (uint.TryParse(productFamily.Substring(2, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out var code))
                    {
                        if (code != 0)
                        {
                            return "i500";
                        }
                    }
                    else
                    {
                        if (string.Compare(productFamily.Substring(2, 2), "xx", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return "i500";
                        }
                    }
                }
            }

            return productFamily;
        }

        /// <summary>
        /// Build a log string
        /// </summary>
        /// <param name="read">Read or write</param>
        /// <param name="productFamily">The product family</param>
        /// <param name="code">Code</param>
        /// <param name="subcode">Subcode</param>
        /// <param name="hide">Hide operation</param>
        /// <param name="success">Result</param>
        /// <param name="objectData">Data</param>
        /// <param name="isIndex">Use index instead of code</param>
        /// <param name="dt">Datatype of code/index</param>
        /// <returns>Log text</returns>
        private static string GetLogString(bool read, string productFamily, int code, int subcode, bool hide, bool success, object objectData, bool isIndex, ItemDataType dt)
        {
            // Assembles one log line in this order: the read or write word, the quoted
            // description, identifier and value unless hidden, then the success or failure word,
            // as in "<read> 'Speed' (C00123/001) :42 - <success>". Parts after the first are added
            // only when non-empty.
            var result = Resources.Log_Read;
            if (!read)
            {
                result = Resources.Log_Write;
            }

            var stringChain = result;

            // Descriptions come from GetTextForCode, so a code without resource text is logged
            // without the quoted part.
            var description = GetTextForCode(productFamily, code, subcode, isIndex);
            if (!string.IsNullOrEmpty(description))
            {
                stringChain += " '";
                stringChain += description;
                stringChain += "'";
            }

            // Hidden codes still log their description and outcome, but not their identifier or
            // value.
            if (!hide)
            {
                // The identifier is formatted with the regional culture rather than the invariant
                // one, in the same shape as the resource keys: hex "I2000/001" for indexes and
                // decimal "C00123/004" for codes.
                var codeString = string.Format(CultureSettings.RegionalSettings, isIndex ? "I{0:X4}/{1:D3}" : "C{0:D5}/{1:D3}", code, subcode);
                if (!string.IsNullOrEmpty(codeString))
                {
                    stringChain += " (";
                    stringChain += codeString;
                    stringChain += ")";
                }

                var objectDataText = Convert.ToString(objectData, CultureInfo.InvariantCulture);
                // Octet strings that arrive as byte arrays are listed byte by byte in decimal, so
                // {1, 255} becomes "'1' '255' ". Any other data uses its invariant text, and null
                // gives no value part.
                if (dt == ItemDataType.OctetString)
                {
                    if (objectData is byte[] bytes)
                    {
                        objectDataText = string.Empty;
                        foreach (var singleval in bytes)
                        {
                            objectDataText += '\'' + Convert.ToString(singleval) + "' ";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(objectDataText))
                {
                    stringChain += " :";
                    stringChain += objectDataText;
                }
            }

            var logEnd = Resources.Log_Success;
            if (!success)
            {
                logEnd = Resources.Log_Failed;
            }

            if (!string.IsNullOrEmpty(logEnd))
            {
                stringChain += " - ";
                stringChain += logEnd;
            }

            return stringChain;
        }

        #endregion

        /// <summary>
        /// Retrieves one specific file on a FTP server
        /// </summary>
        /// <param name="serverUri">URI (ftp://IP:PORT)</param>
        /// <param name="user">User</param>
        /// <param name="password">Password</param>
        /// <returns>The content of the file as byte array</returns>
        public static FtpResult ReadBinaryFileOnFtpServer(Uri serverUri, string user, string password)
        {
            // There are three outcomes. A non-FTP URI, a null response stream or a failure while
            // reading gives null. A failed request gives an FtpResult with Success false and an
            // ErrorNumber. Otherwise the result has Success true and the whole file in DataBuffer.
            var result = new FtpResult();

            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return null;
            }

            // bypasses the proxy in order to avoid the "entire body not sent" error
            var proxy = new WebProxy
            {
                UseDefaultCredentials = true
            };

            // Passive mode lets the client open the data connection, and KeepAlive false closes
            // the control connection after this request, so no connection is reused between calls.
            var request = (FtpWebRequest)WebRequest.Create(serverUri);
            request.UsePassive = true;
            request.KeepAlive = false;
            request.Method = WebRequestMethods.Ftp.DownloadFile;
            request.Proxy = proxy;

            request.Credentials = new NetworkCredential(user, password);

            FtpWebResponse response;
            try
            {
                response = (FtpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                result.DataBuffer = null;
                result.Success = false;
                request.Abort();

                // The WebException status selects the error number: 41 for a connect failure, 42
                // for a receive failure, and for protocol errors 45 for an unavailable file, 43
                // for a failed login and 44 otherwise. Every other status also gives 44, and each
                // case copies the exception message.
                switch (ex.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                        result.EthernetExceptionText = ex.Message;
                        result.ErrorNumber = 41;
                        break;
                    case WebExceptionStatus.ReceiveFailure:
                        result.EthernetExceptionText = ex.Message;
                        result.ErrorNumber = 42;
                        break;
                    case WebExceptionStatus.ProtocolError:
                        // For protocol errors the response is cast to FtpWebResponse so that its
                        // FTP status code can be compared.
                        if (((FtpWebResponse)ex.Response).StatusCode ==
                            FtpStatusCode.ActionNotTakenFileUnavailable)
                        {
                            result.EthernetExceptionText = ex.Message;
                            result.ErrorNumber = 45;
                        }
                        else if (((FtpWebResponse)ex.Response).StatusCode == FtpStatusCode.NotLoggedIn)
                        {
                            result.EthernetExceptionText = ex.Message;
                            result.ErrorNumber = 43;
                        }
                        else
                        {
                            result.EthernetExceptionText = ex.Message;
                            result.ErrorNumber = 44;
                        }

                        break;
                    default:
                        result.EthernetExceptionText = ex.Message;
                        result.ErrorNumber = 44;
                        break;
                }

                return result;
            }

            var responseStream = response.GetResponseStream();

            if (responseStream == null)
            {
                response.Close();
                request.Abort();
                return null;
            }

            // empty binary buffer
            var binaryBuffer = new byte[0];
            try
            {
                // Reads in 256-byte blocks and appends each to a growing array; a block shorter
                // than 256 ends the loop. A 600-byte file is read as 256, 256 and 88 bytes, and a
                // 512-byte file needs a final empty read before stopping.
                var reader = new BinaryReader(responseStream);

                byte[] tempBuffer;
                do
                {
                    tempBuffer = reader.ReadBytes(256);

                    if (tempBuffer.Length != 0)
                    {
                        var secondDim = binaryBuffer.Length;
                        // The old length is saved before resizing, so the new block is copied
                        // directly behind the bytes already collected.
                        Array.Resize(ref binaryBuffer, binaryBuffer.Length + tempBuffer.Length);
                        Buffer.BlockCopy(tempBuffer, 0, binaryBuffer, secondDim, tempBuffer.Length);
                    }
                } while (tempBuffer.Length == 256);

                reader.Close();
            }
            catch (Exception)
            {
                // Any read error drops the partial data and returns null rather than an FtpResult,
                // so this case carries no error number.
                responseStream.Close();
                response.Close();
                request.Abort();
                return null;
            }

            responseStream.Close();

            response.Close();

            // The request is aborted after the response is closed, on this success path as on the
            // failure paths above.
            request.Abort();

            result.DataBuffer = binaryBuffer;
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Write data to a local file on a ftp server
        /// </summary>
        /// <param name="serverUri">URI for FTP server</param>
        /// <param name="filePath">Path to the file we want to write</param>
        /// <param name="user">User for the FTP server access</param>
        /// <param name="password">The partner of the user string</param>
        /// <param name="timeout">Timeout for FTP connection establishmen</param>
        /// <param name="oldStyleLogFile">OldStyleLogFile Instance</param>
        /// <returns>Success of the operation bool</returns>
        public static bool WriteFiletoFtpServer(Uri serverUri, string filePath, string user, string password, int timeout, OldStyleLogFile oldStyleLogFile)
        {
            // A missing file returns false before any network activity.
            var fileInfo = new FileInfo(filePath);

            if (!fileInfo.Exists)
            {
                return false;
            }

            var data = File.ReadAllBytes(filePath);
            // The number of bytes read is compared with the size FileInfo reported; a file whose
            // size changed in between is rejected rather than uploaded.
            if (fileInfo.Length != data.Length)
            {
                return false;
            }

            return WriteDatatoFtpServer(serverUri, data, user, password, timeout, oldStyleLogFile);
        }

        /// <summary>
        /// Assumption is that the passed file does ol a binary file.
        /// </summary>
        /// <param name="serverUri">URI for FTP server</param>
        /// <param name="content">The data stream we want to send</param>
        /// <param name="user">User for the FTP server access</param>
        /// <param name="password">The partner of the user string</param>
        /// <param name="timeout">Timeout for FTP connection establishmen</param>
        /// <param name="oldStyleLogFile">OldStyleLogFile Instance</param>
        /// <returns>Success of the operation</returns>
        public static bool WriteDatatoFtpServer(Uri serverUri, byte[] content, string user, string password, int timeout, OldStyleLogFile oldStyleLogFile)
        {
            // Only ftp URIs are accepted; anything else returns false without logging.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return false;
            }

            try
            {
                // bypasses the proxy in order to avoid the "entire body not sent" error
                var proxy = new WebProxy
                {
                    UseDefaultCredentials = true
                };

                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.KeepAlive = false;

                // A zero or negative timeout keeps FtpWebRequest's default timeout.
                if (timeout > 0)
                {
                    request.Timeout = timeout;
                }

                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Proxy = proxy;

                request.Credentials = new NetworkCredential(user, password);

                // ContentLength announces the full size before the stream is opened, and exactly
                // that many bytes are written below.
                request.ContentLength = content.Length;

                Stream requestStream;
                try
                {
                    requestStream = request.GetRequestStream();
                }
                catch (WebException ex)
                {
                    // A failure to open the upload stream is logged, with its message and status,
                    // only when a log file was supplied. The request is aborted before false is
                    // returned.
                    if (oldStyleLogFile != null)
                    {
                        oldStyleLogFile.WriteLogLineInternalError(0, string.Format("Transfer data with FTP: 'GetRequestStream' {0} - {1}", ex.Message, ex.Status));
                    }
                    request.Abort();
                    return false;
                }

                // contiguous transfer createing progress info
                var transferChunkSize = content.Length;

                // only if the blob is greater than 100bytes
                if (content.Length > 100)
                {
                    // Blobs over 100 bytes are sent in chunks of one hundredth of their length so
                    // that FtpProgress can be raised per chunk; 1000 bytes go as 100 chunks of 10.
                    // Smaller blobs go in a single write.
                    transferChunkSize = content.Length / 100; // 1%-steps
                }

                var currentTransferPos = 0;
                do
                {
                    // Full chunks are written while they fit. The remainder left by integer
                    // division goes in one final write that reports 100; 1005 bytes, for example,
                    // go as 100 chunks of 10 and then 5 bytes.
                    if ((currentTransferPos + transferChunkSize) <= content.Length)
                    {
                        requestStream.Write(content, currentTransferPos, transferChunkSize);
                        currentTransferPos += transferChunkSize;

                        // callback will be used from user interface to show progress and responsiveness
                        FtpProgress?.Invoke((uint)currentTransferPos / (uint)transferChunkSize);
                    }
                    else
                    {
                        requestStream.Write(content, currentTransferPos, content.Length - currentTransferPos);
                        currentTransferPos = content.Length;

                        // finalize progress bar on visuals
                        FtpProgress?.Invoke(100);
                    }
                }
                while (currentTransferPos < content.Length);

                // Closing the request stream completes the upload. GetResponse then waits for the
                // server's reply, and a WebException there is logged and turned into false.
                requestStream.Close();

                FtpWebResponse response;
                try
                {
                    response = (FtpWebResponse)request.GetResponse();
                }
                catch (WebException ex)
                {
                    oldStyleLogFile?.WriteLogLineInternalError(0, "Transfer data with FTP: 'GetResponse' " + ex.Message);
                    request.Abort();
                    return false;
                }

                response.Close();
                request.Abort();
            }
            catch (WebException ex)
            {
                // The outer catch covers WebExceptions from creating the request or writing
                // chunks. Other exception types are not caught here and reach the caller.
                oldStyleLogFile?.WriteLogLineInternalError(0, "Transfer data with FTP: 'WriteDataToFtpServer' " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lists all files that are accessible on the ftp server
        /// </summary>
        /// <param name="serverUri">URI for FTP server</param>
        /// <param name="user">User for the FTP server access</param>
        /// <param name="password">The partner of the user string</param>
        /// <returns>Stream of read result text</returns>
        public static ReadOnlyCollection<string> DumpFileList(Uri serverUri, string user, string password)
        {
            // Returns null for a non-FTP URI or any WebException. Otherwise it returns one entry
            // per line of the server's directory listing, in the order received; an empty
            // directory gives an empty collection.
            if (serverUri.Scheme != Uri.UriSchemeFtp)
            {
                return null;
            }

            var resultList = new List<string>();
            try
            {
                // bypasses the proxy in order to avoid the "entire body not sent" error
                var proxy = new WebProxy
                {
                    UseDefaultCredentials = true
                };

                var request = (FtpWebRequest)WebRequest.Create(serverUri);
                request.UsePassive = true;
                request.KeepAlive = false;
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Proxy = proxy;

                request.Credentials = new NetworkCredential(user, password);

                FtpWebResponse response;
                try
                {
                    response = (FtpWebResponse)request.GetResponse();
                }
                catch (WebException)
                {
                    return null;
                }

                var responseStream = response.GetResponseStream();
                if (responseStream == null)
                {
                    return null;
                }

                var sr = new StreamReader(responseStream);

                // ReadLine returns null at the end of the stream, which ends the loop.
                var line = sr.ReadLine();
                while (line != null)
                {
                    resultList.Add(line);
                    line = sr.ReadLine();
                }

                sr.Close();

                response.Close();

                request.Abort();
            }
            catch (WebException)
            {
                return null;
            }

            return new ReadOnlyCollection<string>(resultList);
        }

        /// <summary>
        /// Try to establish an FTP connection
        /// </summary>
        /// <param name="serverUri">URI for FTP server</param>
        /// <param name="user">User for the FTP server access</param>
        /// <param name="password">The partner of the user string</param>
        /// <param name="timeout">Timeout for FTP connection establishmen</param>
        /// <param name="oldStyleLogFile">OldStyleLogFile Instance</param>
        /// <returns>The valid of the test connect</returns>
        public static bool CheckFtpConnection(Uri serverUri, string user, string password, int timeout, OldStyleLogFile oldStyleLogFile)
        {
            // Tests reachability and login by requesting a directory listing without reading it.
            // There is no scheme check, so a non-ftp URI makes WebRequest.Create or the
            // FtpWebRequest cast throw; the outer catch logs that and returns false.
            try
            {
                // bypasses the proxy in order to avoid the "entire body not sent" error
                var proxy = new WebProxy
                {
                    UseDefaultCredentials = true
                };

                var request = (FtpWebRequest)WebRequest.Create(serverUri);

                // As in WriteDatatoFtpServer, a zero or negative timeout keeps the default.
                if (timeout > 0)
                {
                    request.Timeout = timeout;
                }

                request.UsePassive = true;
                request.KeepAlive = false;
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Proxy = proxy;

                request.Credentials = new NetworkCredential(user, password);

                FtpWebResponse response;
                try
                {
                    // Only whether a response arrives matters; the listing is closed without being
                    // read.
                    response = (FtpWebResponse)request.GetResponse();
                }
                catch (WebException ex)
                {
                    oldStyleLogFile?.WriteLogLineInternalError(0, "Check FTP 'GetResponse': " + ex.Message);
                    request.Abort();
                    return false;
                }

                response.Close();

                request.Abort();
            }
            catch (Exception ex)
            {
                oldStyleLogFile?.WriteLogLineInternalError(0, "Check FTP 'WebRequest.Create': " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Configure timeout options 
        /// </summary>
        /// <param name="firmware">Firmware</param>
        /// <param name="prgConfig">Configuration</param>
        /// <returns>Dictionary with timeouts</returns>
        public static Dictionary<string, int> GetTimeouts(IFirmware firmware, IConfiguration prgConfig)
        {
            // Returns null for firmware that matches neither interface, so callers need a null
            // check or must pass the result to AddTimeout, which accepts null.
            Dictionary<string, int> timeouts = null;
            if (firmware is IFirmware8400)
            {
                // Each value is read from configuration under its own key, with the literal as the
                // second GetValue argument. Only this set carries ResetFpgaTimeout.
                timeouts = new Dictionary<string, int>
                {
                    { "SafetyTimeout", prgConfig.GetValue("OSLoader.DiagnosticCom.SafetyTimeout", 3000) },
                    { "ReadTimeout", prgConfig.GetValue("OSLoader.DiagnosticCom.ReadTimeout", 2500) },
                    { "WriteTimeout", prgConfig.GetValue("OSLoader.DiagnosticCom.WriteTimeout", 2500) },
                    { "ResetFpgaTimeout", prgConfig.GetValue("OSLoader.DiagnosticCom.ResetFpgaTimeout", 1500) }
                };
            }

            // This check runs after the first one, so a firmware object implementing both
            // interfaces ends up with this three-entry dictionary, which uses the keys with the
            // 5xx suffixes and has no ResetFpgaTimeout.
            if (firmware is IFirmwarei300)
            {
                timeouts = new Dictionary<string, int>
                {
                    { "SafetyTimeout", prgConfig.GetValue("OSLoader.DiagnosticCom.SafetyTimeouti5xx", 3000) },
                    { "ReadTimeout", prgConfig.GetValue("OSLoader.DiagnosticCom.ReadTimeout5xx", 2500) },
                    { "WriteTimeout", prgConfig.GetValue("OSLoader.DiagnosticCom.WriteTimeout5xx", 2500) }
                };
            }

            return timeouts;
        }

        /// <summary>
        /// Inserts or overwrites one timeout and returns the dictionary to use. A null input yields
        /// a new single-entry dictionary, so callers must keep the return value; otherwise the
        /// dictionary passed in is changed and returned.
        /// </summary>
        public static Dictionary<string, int> AddTimeout(Dictionary<string, int> timeouts, string name, int value)
        {
            if (timeouts == null)
            {
                return new Dictionary<string, int> { { name, value } };
            }
            else
            {
                if (!timeouts.ContainsKey(name))
                {
                    timeouts.Add(name, value);
                }
                else
                {
                    timeouts[name] = value;
                }

                return timeouts;
            }
        }

        /// <summary>
        /// Connection text for all supported download methods
        /// </summary>
        /// <param name="downloadConnection">Connection string as constant</param>
        /// <param name="fw">Firmware object</param>
        /// <returns>Text representation of connection</returns>
        public static string ConnectionText(string downloadConnection, IFirmware fw)
        {
            // Builds the connection description shown to the user from the prefix of
            // downloadConnection. A customization text wins where the customization marks the
            // connection visible and supplies text, resource strings are the fallback, and unknown
            // prefixes give an empty string.
            var customization = SystemManager.GetService<ICustomization>();

            string connectionText;

            switch (ElementalCommunicationDefine(downloadConnection))
            {
                case "DiagnosisAdapter":
                    connectionText = Resources.PreparationControl_USB_Steps_Default;
                    connectionText += " / ";
                    connectionText += Resources.PreparationControl_USB_Steps_Module;
                    connectionText = string.Empty;
                    // Joins the visible diagnosis-adapter and USB-to-USB texts: both visible give
                    // "<diag> / <usb>", only one gives that text alone, and neither gives an empty
                    // string.
                    var tempCommConnection = customization.EasyStarter.Communication;

                    if (tempCommConnection.IsConnectionVisible("CT_Usb_Diag"))
                    {
                        var connectionDiag = tempCommConnection.GetConnectionText("CT_Usb_Diag", CultureSettings.Language);
                        if (string.IsNullOrEmpty(connectionDiag))
                        {
                            connectionDiag = Resources.PreparationControl_USB_Steps_Default;
                        }

                        connectionText = connectionDiag;
                    }

                    if (tempCommConnection.IsConnectionVisible("CT_Usb_Usb"))
                    {
                        var connectionUsbUsb = tempCommConnection.GetConnectionText("CT_Usb_Usb", CultureSettings.Language);
                        if (string.IsNullOrEmpty(connectionUsbUsb))
                        {
                            connectionUsbUsb = Resources.PreparationControl_USB_Steps_Module;
                        }

                        if (string.IsNullOrEmpty(connectionText))
                        {
                            connectionText = connectionUsbUsb;
                        }
                        else
                        {
                            connectionText += " / ";
                            connectionText += connectionUsbUsb;
                        }
                    }

                    return connectionText;

                case "Controller":
                    connectionText = Resources.PreparationControl_Ethernet_To_LanrovelController_c3xx_c32xx;
                    return connectionText;

                case "ControllerNew":
                    connectionText = Resources.PreparationControl_Ethernet_To_LanrovelController_c5xx_c7xx;
                    return connectionText;

                case "FTP":
                    connectionText = Resources.PreparationControl_Ethernet_Connection;
                    connectionText = string.Empty;

                    // A visible Ethernet connection ends the FTP case with its text alone. The
                    // fieldbus texts below are consulted only when it is hidden.
                    if (customization.EasyStarter.Communication.IsConnectionVisible("CT_Ethernet"))
                    {
                        var connectionEthernet =
                            customization.EasyStarter.Communication.GetConnectionText("CT_Ethernet",
                                                                                      CultureSettings.Language);
                        if (string.IsNullOrEmpty(connectionEthernet))
                        {
                            connectionEthernet = Resources.PreparationControl_Ethernet_Connection;
                        }

                        connectionText = connectionEthernet;
                        break;
                    }

                    // Each visible fieldbus connection adds its customized text or its resource
                    // fallback, in the fixed order PROFINET, EtherNet/IP, Modbus TCP.
                    var connectionList = new List<string>();
                    connectionText = string.Empty;
                    //// Check for Profinet ////
                    if (customization.EasyStarter.Communication.IsConnectionVisible("CT_Profinet"))
                    {
                        var connectionProfinet =
                            customization.EasyStarter.Communication.GetConnectionText("CT_Profinet",
                                                                                      CultureSettings.Language);
                        if (!string.IsNullOrEmpty(connectionProfinet))
                        {
                            connectionList.Add(connectionProfinet);
                        }
                        else
                        {
                            connectionList.Add(Resources.CommunicationHelper_ConnectionText_PROFINET);
                        }
                    }

                    //// Check for EtherIP ////
                    if (customization.EasyStarter.Communication.IsConnectionVisible("CT_EthernetIp"))
                    {
                        var connectionEtherip =
                            customization.EasyStarter.Communication.GetConnectionText(
                                "CT_EthernetIp", CultureSettings.Language);
                        if (!string.IsNullOrEmpty(connectionEtherip))
                        {
                            connectionList.Add(connectionEtherip);
                        }
                        else
                        {
                            connectionList.Add(Resources.CommunicationHelper_ConnectionText_Ethernet_IP);
                        }
                    }

                    //// Check for modbus TCP ////
                    if (customization.EasyStarter.Communication.IsConnectionVisible("CT_ModbusTcp"))
                    {
                        var connectionModbusTcp =
                            customization.EasyStarter.Communication.GetConnectionText(
                                "CT_ModbusTcp", CultureSettings.Language);
                        if (!string.IsNullOrEmpty(connectionModbusTcp))
                        {
                            connectionList.Add(connectionModbusTcp);
                        }
                        else
                        {
                            connectionList.Add(Resources.CommunicationHelper_ConnectionText_Modbus_TCP);
                        }
                    }

                    // With no visible entry the text stays empty. Otherwise the entries are joined
                    // with " / " and no trailing separator, as in "A / B / C".
                    if (!connectionList.Any())
                    {
                        break;
                    }

                    // Concat categories
                    for (var i = 0; i < connectionList.Count; i++)
                    {
                        connectionText += connectionList[i];
                        if (i != connectionList.Count - 1)
                        {
                            connectionText += " / ";
                        }
                    }

                    break;

                case "SFTP":
                    // The resource is a format string that takes the Ethernet connection text as
                    // its argument.
                    connectionText = String.Format(Resources.Ethernet_or_to_device, Resources.PreparationControl_Ethernet_Connection);
                    return connectionText;

                case "OPCUA":
                    // The inverter text is chosen only for firmware of this interface type with
                    // the Inverters subtype. Any other firmware, including null, gets the
                    // controller text.
                    if (fw is IFirmwareiX00 iFirmwareiX00 && iFirmwareiX00.SubType == IxSubType.Inverters)
                    {
                        connectionText = Resources.Communication_OPCUA_Inverter;
                    }
                    else
                    {
                        connectionText = Resources.PreparationControl_Ethernet_To_LanrovelController_c5xx_c7xx;
                    }

                    return connectionText;
                case "RemovableDataMedia":
                    connectionText = Resources.PreparationControl_DownloadRemovableDataMedia;
                    return connectionText;
                case "OnboardUsb":
                    return Resources.CommunicationHelper_ConnectionText_Onboard_USB;
                case "SoltanoEthernet":
                    return Resources.PreparationControl_Ethernet_Connection;
                default:
                    return string.Empty;
            }

            return connectionText;
        }

        /// <summary>
        /// Get the strategy for the firmware download
        /// If a custom protocol for firmwaretransfear is required this function allows
        /// to overwrite the firmware providers decision on the download strategy.
        /// </summary>
        /// <param name="firmware">Firmware object</param>
        /// <param name="downloadCommunication">The selected download communication</param>
        /// <param name="fwProvider">The firmware provider</param>
        /// <returns>firmware download strategy</returns>
        public static IFirmwareDownload GetFirmwareDownloadStrategy(IFirmware firmware, string downloadCommunication, IFirmwareProvider fwProvider)
        {
            // Returns a locally implemented strategy for certain prefixes and otherwise defers to
            // the firmware provider, so a case added here overrides the provider for that
            // connection type.
            switch (ElementalCommunicationDefine(downloadCommunication))
            {
                // FTP transfer via TCP
                case "FTP":
                    {
                        // FTP is handled locally only when the provider lists the "Ethernet NRT"
                        // channel for this firmware. A null list or any other channel falls
                        // through to the provider.
                        var channelNames = fwProvider.GetCommunicationChannelName(firmware, downloadCommunication);
                        if (channelNames != null && channelNames.Contains("Ethernet NRT"))
                        {
                            return new FirmwareDownloadFtpTcp();
                        }
                    }

                    break;

                // Secure FTP transfer of firmware file, expected by device server adapter.
                case "SFTP":
                    // Both device-server cases fix a channel name and a transfer type string in
                    // the strategy's constructor.
                    return new FirmwareDownloadDeviceServer("Ethernet NRT", "SFTP");

                // Firmware preparation is done by device server adapter file transfer to device
                case "OPCUA":
                    {
                        return new FirmwareDownloadDeviceServer("EASY OPC UA", "OPCUA");
                    }

                // Firmware preparation is done by controller download server    
                case "Controller":
                case "ControllerNew":
                    return new FirmwareDownloadToController();

                // Firmware preparation is done by copying firmware to USB flash drive
                case "RemovableDataMedia":
                    return new FirmwareDownloadRemovableDataMedia();

                // Upload i300/i400 Firmware to (M300) iSM/iSA device
                case "OnboardUsb":
                    // Onboard USB is handled locally only for this firmware interface; any other
                    // firmware falls through to the provider.
                    if (firmware is IFirmwareIsM)
                    {
                        return new FirmwareDownloadFileTransferSoltano();
                    }

                    break;
                case "SoltanoEthernet":
                    return new FirmwareDownloadFileTransferSoltano();
            }

            return fwProvider.GetDownloadStrategy(firmware, downloadCommunication);
        }

        /// <summary>
        /// Gets the elemental communication type for a given download communication string.
        /// </summary>
        /// <param name="communicationDefine">Communication interface language in the form: “COM_ChannelDependance".</param>
        /// <returns>Elemental communication type string</returns>
        public static string ElementalCommunicationDefine(string communicationDefine)
        {
            // Null and empty input are returned unchanged. Otherwise the text before the first
            // underscore is the elemental type, so "FTP_Ethernet" gives "FTP"; a string without an
            // underscore is returned whole.
            if (string.IsNullOrEmpty(communicationDefine))
            {
                return communicationDefine;
            }
            return communicationDefine.Split('_')[0];
        }

        /// <summary>
        /// Checks whether the passed ip address is valid or not
        /// </summary>
        /// <param name="ipAddressToCheck">IP address to check</param>
        /// <returns>Valid or not</returns>
        public static bool IsValidIp(string ipAddressToCheck)
        {
            var regex = new Regex(@"^([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])(\.([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])){3}$");
            // The empty check runs first, so null never reaches Regex.IsMatch.
            return !string.IsNullOrEmpty(ipAddressToCheck) && regex.IsMatch(ipAddressToCheck);
        }

        public static bool CheckFwVersionVsVersionAfterDownload(string fwFileVersion, string afterDownloadVersion)
        {
            Version fileVersion;
            try
            {
                fileVersion = Version.Parse(CleanedVersion(fwFileVersion));
            }
            catch (Exception)
            {
                return false;
            }

            Version afterVersion;
            try
            {
                afterVersion = Version.Parse(CleanedVersion(afterDownloadVersion));
            }
            catch (Exception)
            {
                return false;
            }

            // Version equality also compares the number of components, so "1.2" and "1.2.0" are
            // not equal.
            return fileVersion == afterVersion;
        }

        /// <summary>
        /// Replaces every character except digits and dots with a space, then keeps only the first
        /// remaining token, so "V1.2.3 Build 7" becomes "1.2.3". Text without digits becomes empty,
        /// which Version.Parse rejects.
        /// </summary>
        private static string CleanedVersion(string versionString)
        {
            string substring = Regex.Replace(versionString, @"[^0-9.]", " ");
            var splittedVersions = substring.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (splittedVersions.Length > 1)
            {
                substring = splittedVersions[0];
            }

            return substring.Trim();
        }

        /// <summary>
        /// Packs code and subcode into one integer as code × 256 + subcode, so code 5 and subcode 3
        /// give 1283. The mapping stays one-to-one only while subcode is within 0–255.
        /// </summary>
        public static int GetDictonaryKey(int code, int subcode)
        {
            return (code * 256) + subcode;
        }

        /// <summary>
        /// Minimal check to detect if the firmware is not matching the given target device
        /// </summary>
        /// <param name="fw">File of the candidate firmware object</param>
        /// <param name="readResults">Dictionary with relevant codes to check</param>
        /// <param name="downloadConnection">downloadConnection</param>
        /// <param name="commSettings">commSettings</param>
        /// <returns>Consistent check result</returns>
        public static ConsistentCheckResult MinimalConsistentCheck(IFirmware fw, 
                                                                   Dictionary<CodeDescriptionTag, IResult<IItemDefinition, object>> readResults,
                                                                    string downloadConnection,
                                                                    ReadOnlyCollection<object> commSettings)
        {
            // Checks run in a fixed order. This firmware interface passes at once and a null
            // firmware fails. The variant name then selects one of three branches: two mask checks
            // on the device type for special variants, or a type-key comparison for all others
            // followed by a family-based version check.
            if (fw is IFirmwareIsM)
            {
                // iSM/iSA have no code based firmware type check available, so write them down as consistent.
                return new ConsistentCheckResult(true);
            }

            if (fw == null)
            {
                // we expect at least a file with an invalid extension and no valid content
                return new ConsistentCheckResult(CodeCheckErrors.InvalidFirmware);
            }

            IResult<IItemDefinition, object> readResult;
            var variantName = fw.VariantName;
            // The "I9" test comes before "I75", so a variant name containing both is handled here.
            // Upper-casing makes both tests case-insensitive.
            if (variantName.ToUpper(CultureInfo.InvariantCulture).Contains("I9")) // variantName contains e.g. "i991x" (i900) a special microscan file
            {
                // The disable switch accepts the file before any read value is examined, both in
                // this branch and in the next.
                if (EnvironmentInitialisation.DisableCodeBasedChecks)
                {
                    return new ConsistentCheckResult(true);
                }

                // The device type must be present, free of errors and non-null; otherwise
                // TypeKeyMissing is reported.
                if (readResults.TryGetValue(CodeDescriptionTag.DeviceType, out readResult) && readResult != null && !readResult.HasError && readResult.ResultObject != null)
                {
                    try
                    {
                        var onlineVal = Convert.ToUInt32(readResult.ResultObject);

                        const uint IsM = 0x19000000; // Check for i9xx CodeSafety97: 419.430.400
                        // Every mask bit must be set in the online value, and other bits are
                        // ignored. 0x19ABCDEF & 0x19000000 = 0x19000000 passes, while 0x18000000
                        // keeps only 0x18000000 and fails, reporting the decimal online value and
                        // the expected prefix.
                        if (IsM == (onlineVal & IsM)) //// is i9xx device
                        {
                            return new ConsistentCheckResult(true);
                        }

                        return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, onlineVal.ToString(),
                                                         "0x19");
                    }
                    catch (Exception)
                    {
                        // A value that cannot be converted to UInt32, such as non-numeric text,
                        // reports TypeKeyCheck without details.
                        return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck);
                    }
                }
                else
                {
                    return new ConsistentCheckResult(CodeCheckErrors.TypeKeyMissing);
                }
            }
            else if (variantName.ToUpper(CultureInfo.InvariantCulture).Contains("I75")) // variantName contains e.g. "i75" (i975) a special microscan file
            {
                if (EnvironmentInitialisation.DisableCodeBasedChecks)
                {
                    return new ConsistentCheckResult(true);
                }

                if (readResults.TryGetValue(CodeDescriptionTag.DeviceType, out readResult) && readResult != null && !readResult.HasError && readResult.ResultObject != null)
                {
                    try
                    {
                        uint onlineVal = Convert.ToUInt32(readResult.ResultObject);

                        // Same rule with this mask: every bit of the constant must be set, so
                        // 0x69075123 passes and 0x69070000 fails.
                        const uint IsM = 0x69075000; // Check for i975 CodeSafety97: 1762086912
                        if (IsM == (onlineVal & IsM)) // is i975 device
                        {
                            return new ConsistentCheckResult(true);
                        }

                        return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, onlineVal.ToString(),
                                                         "0x69075");
                    }
                    catch (Exception)
                    {
                        return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck);
                    }
                }
                else
                {
                    return new ConsistentCheckResult(CodeCheckErrors.TypeKeyMissing);
                }
            }
            else
            {
                // The device type is preferred as the candidate. Only when it is missing or has an
                // error is the inverter type key used, and readResult then refers to that second
                // entry.
                var hasCandidate = false;
                string candidateType = string.Empty;
                if (readResults.TryGetValue(CodeDescriptionTag.DeviceType, out readResult) && readResult != null && !readResult.HasError)
                {
                    hasCandidate = true;
                }
                else
                {
                    if (readResults.TryGetValue(CodeDescriptionTag.TypeKeyInverter, out readResult))
                    {
                        if (readResult != null && !readResult.HasError)
                        {
                            hasCandidate = true;
                        }
                    }
                }

                // Without a usable candidate, the type-key comparison is skipped entirely and only
                // the version check below applies.
                if (hasCandidate && readResult.ResultObject != null && !string.IsNullOrEmpty(readResult.ResultObject.ToString()))
                {
                    candidateType = readResult.ResultObject.ToString();
                    try
                    {
                        // Comparisons use the first three characters. Any candidate or variant
                        // text shorter than a position used below throws
                        // ArgumentOutOfRangeException, which the catch turns into
                        // CodeCheckErrors.ArgumentException.
                        var candidateDeviceName = candidateType.Substring(0, 3);
                        var fileDeviceName = variantName.Substring(0, 3);
                        
                        // First case: device and file share the three-character name, ignoring
                        // case. The switch below matches the candidate's characters exactly, so
                        // names in other letter cases skip the extra rules and pass.
                        if (string.Compare(candidateDeviceName, fileDeviceName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            if (!EnvironmentInitialisation.DisableCodeBasedChecks)
                            {
                                switch (candidateDeviceName)
                                {
                                    case "E94":
                                        // The sixth characters are compared only when either side
                                        // has "S" there, and then both must agree; candidate "S"
                                        // against file "x" fails with both letters reported.
                                        var e94CandidateAddInfo = candidateType.Substring(5, 1);
                                        var e94FileAddInfo = variantName.Substring(5, 1);
                                        if (string.Compare(e94CandidateAddInfo, "S", StringComparison.OrdinalIgnoreCase) == 0
                                            || string.Compare(e94FileAddInfo, "S", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            if (string.Compare(e94CandidateAddInfo, e94FileAddInfo, StringComparison.OrdinalIgnoreCase) != 0)
                                            {
                                                return new ConsistentCheckResult(
                                                    CodeCheckErrors.TypeKeyCheck, e94CandidateAddInfo,
                                                    e94FileAddInfo);
                                            }
                                        }
                                        // Without a hardware version entry the file is accepted at
                                        // once. With one, its value must be usable, or
                                        // HwRevisionMissing is returned.
                                        if (readResults.TryGetValue(CodeDescriptionTag.HardwareVersion, out readResult))
                                        {
                                            if (readResult != null && !readResult.HasError && readResult.ResultObject != null && !string.IsNullOrEmpty(readResult.ResultObject.ToString()))
                                            {
                                                var file94Device = fw as IFirmware9400;
                                                if (file94Device == null)
                                                {
                                                    return new ConsistentCheckResult(CodeCheckErrors.InvalidFirmware);
                                                }
                                                // Use hardware readout from file as preselection, is overwritten from connected device:
                                                file94Device.PreSelectedHwType = file94Device.HwVersion;
                                                // The device value is converted through the file's
                                                // own firmware object. A match means exact equality,
                                                // or a file built for Rev4 on a Rev3 device.
                                                var candidateHwVersion = file94Device.HwVersionFromDeviceValue(readResult.ResultObject.ToString());
                                                if (file94Device.HwVersion == candidateHwVersion || file94Device.HwVersion == HwVersion9400.Rev4 && candidateHwVersion == HwVersion9400.Rev3)
                                                {
                                                    // Everything is o.k. no device mismatch
                                                    break;
                                                }

                                                // Candidate HW is different than the device file HW variant or the FW does not support the connected device
                                                string revisionStringFile = GetRevisionString(file94Device.HwVersion);
                                                // GetRevisionString gives Rev3 and Rev4 the same
                                                // label, so a message may show identical text for
                                                // both revisions.
                                                string revisionStringDevice = GetRevisionString(candidateHwVersion);

                                                // Check if PreSelected Device fits
                                                if (commSettings != null && commSettings.Any() && commSettings[0] != null)
                                                {
                                                    // Only extract HwVersion
                                                    var dictHwVersion = commSettings[0] as IDictionary<uint, IFirmware9400>;
                                                    // The first communication setting may carry a
                                                    // dictionary of hardware-specific firmware objects.
                                                    // An entry whose hardware matches the device
                                                    // replaces PreSelectedHwType and accepts the file;
                                                    // otherwise HwRevisionCheck is returned with the
                                                    // device and file labels.
                                                    if (dictHwVersion != null)
                                                    {
                                                        bool found = false;
                                                        foreach (var preSelectedDictionaryEntry in dictHwVersion) // [i9400_Rev_1_1_18_2 pair.Value=9400_Rev_1],[i9400_Rev_2_1_18_2 pair.Value=9400_Rev_2]
                                                        {
                                                            var preSelectValue = preSelectedDictionaryEntry.Value;
                                                            if (preSelectValue != null && preSelectValue.HwVersion == candidateHwVersion)
                                                            {
                                                                file94Device.PreSelectedHwType = preSelectValue.HwVersion;
                                                                found = true;
                                                                // This break leaves only the foreach. The break that
                                                                // follows leaves the switch and reaches the final
                                                                // acceptance.
                                                                break;
                                                            }
                                                        }

                                                        if (found)
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            return new ConsistentCheckResult(CodeCheckErrors.HwRevisionCheck, revisionStringDevice, revisionStringFile);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        return new ConsistentCheckResult(CodeCheckErrors.HwRevisionCheck, revisionStringDevice, revisionStringFile);
                                                    }
                                                }
                                                else
                                                {
                                                    return new ConsistentCheckResult(CodeCheckErrors.HwRevisionCheck, revisionStringDevice, revisionStringFile);
                                                }
                                            }
                                            else
                                            {
                                                // we really need that code so send error to caller
                                                return new ConsistentCheckResult(CodeCheckErrors.HwRevisionMissing);
                                            }
                                        }
                                        else
                                        {
                                            return new ConsistentCheckResult(true);
                                        }

                                    case "E84":
                                        // The fourth characters of device and file must match,
                                        // ignoring case.
                                        var e84CandidateAddInfo = candidateType.Substring(3, 1);
                                        var e84FileAddInfo = variantName.Substring(3, 1);
                                        if (string.Compare(e84CandidateAddInfo, e84FileAddInfo, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, e84CandidateAddInfo, e84FileAddInfo);
                                        }

                                        // The mere presence of this entry selects this path,
                                        // whatever its value. Only when downloadConnection is
                                        // exactly "FTP" and the firmware is flagged both IsMotec
                                        // and IsMci must an Ethernet module version pass
                                        // CheckMotecEthernetModuleVersion; everything else is
                                        // accepted.
                                        if (readResults.TryGetValue(CodeDescriptionTag.TypeKeyMotec, out _))
                                        {
                                            if (downloadConnection == "FTP")
                                            {
                                                var file84Device = fw as IFirmware8400;
                                                if (file84Device == null)
                                                {
                                                    return new ConsistentCheckResult(true);
                                                }

                                                if (file84Device.IsMotec && file84Device.IsMci)
                                                {
                                                    if (readResults.TryGetValue(CodeDescriptionTag.MciEthernetModuleVersion, out var mciModuleVersion))
                                                    {
                                                        if (CheckMotecEthernetModuleVersion(mciModuleVersion))
                                                        {
                                                            return new ConsistentCheckResult(true);
                                                        }

                                                        return new ConsistentCheckResult(CodeCheckErrors.EthernetModuleVersionCheck);
                                                    }

                                                    return new ConsistentCheckResult(CodeCheckErrors.EthernetModuleVersionMissing);
                                                }
                                            }

                                            return new ConsistentCheckResult(true);
                                        }

                                        // The seventh characters must match. For anything other
                                        // than "T" the firmware version is checked below; for "T"
                                        // the eighth characters must match instead.
                                        var candidateType3 = candidateType.Substring(6, 1);
                                        var fileType3 = variantName.Substring(6, 1);
                                        if (string.Compare(candidateType3, fileType3, StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, candidateType3, fileType3);
                                        }

                                        if (string.Compare(candidateType3, "T", StringComparison.OrdinalIgnoreCase) != 0)
                                        {
                                            // A missing version entry skips these checks, while an
                                            // entry without a usable value returns
                                            // FirmwareVersionMissing. The first two version
                                            // characters are compared: "V" needs at least 8 and
                                            // "E" at least 3, so "07.40" with "V" fails, reporting
                                            // "07" and "8". A non-numeric start passes.
                                            if (readResults.TryGetValue(CodeDescriptionTag.FirmwareVersion, out readResult))
                                            {
                                                if (readResult != null && !readResult.HasError && readResult.ResultObject != null && !string.IsNullOrEmpty(readResult.ResultObject.ToString()))
                                                {
                                                    var fwVersionStart = readResult.ResultObject.ToString().Substring(0, 2);
                                                    if (!int.TryParse(fwVersionStart, out var fwVersionStartValue))
                                                    {
                                                        return new ConsistentCheckResult(true);
                                                    }

                                                    if (string.Compare(candidateType3, "V", StringComparison.OrdinalIgnoreCase) == 0)
                                                    {
                                                        if (fwVersionStartValue < 8)
                                                        {
                                                            return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionCheck, fwVersionStart, "8");
                                                        }
                                                    }
                                                    else if (string.Compare(candidateType3, "E", StringComparison.OrdinalIgnoreCase) == 0)
                                                    {
                                                        if (fwVersionStartValue < 3)
                                                        {
                                                            return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionCheck, fwVersionStart, "3");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Other letters require device and file to lie on
                                                        // the same side of 10, with the file's number taken
                                                        // from variant characters ten and eleven; device
                                                        // "12" with file "09" fails.
                                                        if (!int.TryParse(variantName.Substring(9, 2), out var fileVersionStartValue))
                                                        {
                                                            return new ConsistentCheckResult(true);
                                                        }

                                                        if (fwVersionStartValue >= 10 && fileVersionStartValue < 10 || fwVersionStartValue < 10 && fileVersionStartValue >= 10)
                                                        {
                                                            return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionCheck, fwVersionStart, "10");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // we really need that version code so send error to caller
                                                    return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionMissing);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            var candidateType4 = candidateType.Substring(7, 1);
                                            var fileType4 = variantName.Substring(7, 1);
                                            if (string.Compare(candidateType4, fileType4, StringComparison.OrdinalIgnoreCase) != 0)
                                            {
                                                return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, candidateType, variantName);
                                            }
                                        }

                                        // FTP downloads of the "V" type also need a major version
                                        // of at least 9 before the first dot, then a passing
                                        // Ethernet module version. A missing entry fails with the
                                        // matching Missing error, while a version entry without a
                                        // usable value skips the major check.
                                        if (downloadConnection == "FTP" && string.Compare(candidateType3, "V", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            if (readResults.TryGetValue(CodeDescriptionTag.FirmwareVersion, out readResult))
                                            {
                                                if (readResult != null && !readResult.HasError && readResult.ResultObject != null && !string.IsNullOrEmpty(readResult.ResultObject.ToString()))
                                                {
                                                    var version = readResult.ResultObject.ToString().Split('.');
                                                    if (!version.Any())
                                                    {
                                                        return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionFormat);
                                                    }

                                                    if (!int.TryParse(version[0], out var majorVersion))
                                                    {
                                                        return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionFormat);
                                                    }

                                                    if (majorVersion < 9)
                                                    {
                                                        return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionCheck, version[0], "9");
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionMissing);
                                            }

                                            if (readResults.TryGetValue(CodeDescriptionTag.EthernetModuleVersion, out var ethernetModuleVersion))
                                            {
                                                if (!CheckMotecEthernetModuleVersion(ethernetModuleVersion))
                                                {
                                                    return new ConsistentCheckResult(CodeCheckErrors.EthernetModuleVersionCheck);
                                                }
                                            }
                                            else
                                            {
                                                return new ConsistentCheckResult(CodeCheckErrors.EthernetModuleVersionMissing);
                                            }
                                        }

                                        // Leaving the switch falls through to the acceptance below
                                        // for every case, including names that have no extra
                                        // rules.
                                        break;
                                }
                            }

                            return new ConsistentCheckResult(true);
                        }
                        else if (string.Compare(candidateDeviceName.Substring(1, 2), 
                                                                fileDeviceName.Substring(0, 2),
                                                                StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            // Second case: the file name equals the device name without its first
                            // letter, such as a device "E94…" and a file "94…". These rules run
                            // even when code-based checks are disabled.
                            switch (candidateDeviceName)
                            {
                                case "E94":
                                    var e94CandidateAddInfo = candidateType.Substring(5, 1);
                                    // A device whose sixth character is "S" is never accepted in
                                    // this case.
                                    if (string.Compare(e94CandidateAddInfo, "S", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, e94CandidateAddInfo, "S");
                                    }

                                    break;
                                case "E84":
                                    // The device's fourth character must be "A" and its seventh
                                    // "S", and the firmware version, when readable, must start
                                    // below 10. A missing version entry or a non-numeric start is
                                    // accepted.
                                    var candidateBrand = candidateType.Substring(3, 1);
                                    if (string.Compare(candidateBrand, "A", StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, candidateBrand,
                                                                         "A");
                                    }

                                    var candidateType3 = candidateType.Substring(6, 1);
                                    if (string.Compare(candidateType3, "S", StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, candidateType3, "S");
                                    }

                                    if (readResults.TryGetValue(CodeDescriptionTag.FirmwareVersion, out readResult))
                                    {
                                        if (readResult != null && !readResult.HasError && readResult.ResultObject != null && !string.IsNullOrEmpty(readResult.ResultObject.ToString()))
                                        {
                                            var fwVersionStart = readResult.ResultObject.ToString().Substring(0, 2);
                                            if (!int.TryParse(fwVersionStart, out var fwVersionStartValue))
                                            {
                                                return new ConsistentCheckResult(true);
                                            }

                                            if (fwVersionStartValue >= 10)
                                            {
                                                return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionCheck,
                                                                                 fwVersionStart.ToString(), "10");
                                            }
                                        }
                                    }

                                    break;
                            }

                            return new ConsistentCheckResult(true);
                        }
                        else
                        {
                            // Type based identification requires that the device name of the file
                            // has equal first 2 letters
                            var fileTypeBasedId = variantName.Substring(0, 2);
                            // Remaining case: when the first two letters differ, an error is
                            // raised only if checks are enabled, the device prefix is not "XX" and
                            // the file prefix is "I5". Every other mismatch continues to the
                            // version check.
                            var candidateTypeBasedId = candidateDeviceName.Substring(0, 2);
                            if (string.Compare(fileTypeBasedId, candidateTypeBasedId, StringComparison.OrdinalIgnoreCase) != 0)
                            {
                                if (!EnvironmentInitialisation.DisableCodeBasedChecks 
                                    && !candidateTypeBasedId.ToUpper().Equals("XX")
                                    && fileTypeBasedId.ToUpper() == "I5")
                                {
                                    return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, fileTypeBasedId, candidateDeviceName);
                                }
                            }
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        return new ConsistentCheckResult(CodeCheckErrors.ArgumentException);
                    }
                }

                // Version check
                if (variantName.ToUpper(CultureInfo.InvariantCulture).Contains("I300") || 
                    variantName.ToUpper(CultureInfo.InvariantCulture).Contains("I400") || 
                    variantName.ToUpper(CultureInfo.InvariantCulture).Contains("I5") ||
                    variantName.ToUpper(CultureInfo.InvariantCulture).Contains("CX00"))
                {
                    // Within the listed families only "I5" variants compare versions; the other
                    // families are accepted here.
                    if (variantName.ToUpper(CultureInfo.InvariantCulture).Contains("I5"))
                    {
                        if (readResults.TryGetValue(CodeDescriptionTag.FirmwareVersion, out readResult))
                        {
                            if (readResult != null && !readResult.HasError && readResult.ResultObject != null && !string.IsNullOrEmpty(readResult.ResultObject.ToString()))
                            {
                                try
                                {
                                    // Both versions are stripped to digits and dots and must lie
                                    // on the same side of major 7; device "V06.01" (6.1) with file
                                    // "7.0.2" fails. Parse errors and a missing version entry
                                    // accept the file.
                                    Version deviceVersion = Version.Parse(Regex.Replace(readResult.ResultObject.ToString(), @"[^0-9.]", ""));
                                    if (deviceVersion != default(Version))
                                    {
                                        Version fileVersion = Version.Parse(Regex.Replace(fw.FullVersion, @"[^0-9.]", ""));
                                        if ((fileVersion.Major >= 7 && deviceVersion.Major >= 7) || (fileVersion.Major < 7 && deviceVersion.Major < 7))
                                        {
                                            return new ConsistentCheckResult(true);
                                        }
                                        else
                                        {
                                            return new ConsistentCheckResult(CodeCheckErrors.FirmwareVersionCheck, deviceVersion.ToString(), fileVersion.ToString());
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    return new ConsistentCheckResult(true);
                                }
                            }
                        }

                        return new ConsistentCheckResult(true);
                    }
                    else
                    {
                        return new ConsistentCheckResult(true);
                    }
                }
                else
                {
                    // Variant names outside the listed families fail, reporting the candidate
                    // text, which is empty when none was read, together with the variant name.
                    return new ConsistentCheckResult(CodeCheckErrors.TypeKeyCheck, candidateType, variantName);
                }
            }
        }

        /// <summary>
        /// Get the string for the revision check
        /// </summary>
        /// <param name="fw94HwVersion">HW version from firmware</param>
        /// <returns>Revision string</returns>
        private static string GetRevisionString(HwVersion9400 fw94HwVersion)
        {
            // Maps hardware revisions to display labels. Rev3 and Rev4 share "Rev 3", and any
            // other value gives an empty label.
            switch (fw94HwVersion)
            {
                case HwVersion9400.Rev1:
                    return "Rev 1";

                case HwVersion9400.Rev2:
                    return "Rev 2";

                case HwVersion9400.Rev3:
                case HwVersion9400.Rev4:
                    return "Rev 3";
                case HwVersion9400.Rev5:
                    return "Rev 5";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Check the ethernet module version of the device
        /// </summary>
        /// <param name="readEthernetModuleVersion">read result from device</param>
        /// <returns>Version found</returns>
        private static bool CheckMotecEthernetModuleVersion(IResult<IItemDefinition, object> readEthernetModuleVersion)
        {
            // Requires a non-empty dotted version with at least two parts and a major of at least
            // 2; major 2 also needs a minor of at least 9. "2.9" and "3.0" pass, while "2.8",
            // "1.9" and "10" fail.
            if (readEthernetModuleVersion != null && !readEthernetModuleVersion.HasError && readEthernetModuleVersion.ResultObject != null && !string.IsNullOrEmpty(readEthernetModuleVersion.ResultObject.ToString()))
            {
                var version = readEthernetModuleVersion.ResultObject.ToString().Split('.');
                if (!version.Any() || version.Length < 2)
                {
                    return false;
                }

                if (!int.TryParse(version[0], out var m1020Version))
                {
                    return false;
                }

                if (m1020Version < 2)
                {
                    return false;
                }

                if (m1020Version == 2)
                {
                    if (!int.TryParse(version[1], out var m1020SubVersion))
                    {
                        return false;
                    }

                    if (m1020SubVersion < 9)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Check memory available
        /// </summary>
        /// <param name="readResults">readResults</param>
        /// <returns>Is memory available</returns>
        public static bool CheckMemoryAvailabale(Dictionary<CodeDescriptionTag, IResult<IItemDefinition, object>> readResults)
        {
            // Missing data counts as available: no dictionary, no entry or an erroring read all
            // return true. A readable value must be exactly 1; any other value, or a conversion
            // failure, returns false.
            if (readResults == null || !readResults.Any() || !readResults.ContainsKey(CodeDescriptionTag.DeviceStructureIdentifikation))
            {
                return true;
            }

            var readResult = readResults[CodeDescriptionTag.DeviceStructureIdentifikation];

            if (readResult == null || readResult.HasError)
            {
                return true;
            }

            try
            {
                // Convert.ToByte throws for values outside 0–255 and for non-numeric text, and the
                // catch turns that into false.
                byte extractedVal = Convert.ToByte(readResult.ResultObject);
                if (1 == extractedVal)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool UseOldPort(IDictionary<CodeDescriptionTag, object> onlineValueCache)
        {
            if (onlineValueCache == null || !onlineValueCache.Any() || !onlineValueCache.ContainsKey(CodeDescriptionTag.FirmwareVersion))
            {
                return false;
            }

            var readResult = onlineValueCache[CodeDescriptionTag.FirmwareVersion];

            if (readResult == null || string.IsNullOrEmpty(readResult.ToString()))
            {
                return false;
            }

            var version = readResult.ToString().Split('.');
            if (version.Length != 4)
            {
                return false;
            }

            // Parts are examined left to right, and each case can end the method early. Reaching
            // the end means major 1, minor 0 and a third part of 4 or more.
            for (int i = 0; i < 3; i++)
            {
                if (!int.TryParse(version[i], out var extractedNum))
                {
                    return false;
                }

                switch (i)
                {
                    case 0:
                        switch (extractedNum)
                        {
                            case 1:
                                break;
                            case 0:
                                return true;
                            default:
                                return false;
                        }
                        break;
                    case 1:
                        if (extractedNum != 0)
                        {
                            return false;
                        }
                        break;
                    case 2:
                        if (extractedNum < 4)
                        {
                            return true;
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes straight through to the firmware provider, which builds the code sequence for the
        /// given firmware and activation flag; nothing is added or checked here.
        /// </summary>
        public static ReadOnlyCollection<IRawCodeDescription> GetOpticalTrackingCodeSequence(IFirmware firmware, IFirmwareProvider fwProvider, bool activate)
        {
            return fwProvider.GetOpticalTrackingCodeSequence(firmware, activate);
        }
    }
}
