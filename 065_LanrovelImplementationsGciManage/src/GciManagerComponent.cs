#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;

using JetBrains.Annotations;

using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.GciManager.Results;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

using Microsoft.Practices.Unity;
#endregion

namespace Lanrovel.Implementations.GciManager
{
    /// <summary>
    ///     Implementation of <see cref="IGciManager" />.
    /// </summary>
    [UsedImplicitly]
    [Component]
    public class GciManagerComponent : IComponent, IGciManager
    {
        /// <summary>
        ///     The tracing instance which is injected by the SystemManager.
        /// </summary>
        [NotNull]
        private readonly ITracing tracing;

        /// <summary>
        ///     The project manager.
        /// </summary>
        [CanBeNull]
        private IProjectManager projectManager;

        /// <summary>
        ///     The connection manager.
        /// </summary>
        [CanBeNull]
        private IConnectionManager connectionManager;

        #region enums

        #region GSVs

        /// <summary>
        /// Open file.
        /// </summary>
        internal const byte GSV_FileOpen = 142;

        /// <summary>
        /// Close file.
        /// </summary>
        internal const byte GSV_FileClose = 143;

        /// <summary>
        /// Read File.
        /// </summary>
        internal const byte GSV_FileRead = 144;

        /// <summary>
        /// Read write.
        /// </summary>
        internal const byte GSV_FileWrite = 145;

        /// <summary>
        /// Delete File.
        /// </summary>
        internal const byte GSV_FileDelete = 146;

        /// <summary>
        /// Start writing file.
        /// </summary>
        internal const byte GSV_FileStart = 147;

        /// <summary>
        /// Get file size.
        /// </summary>
        internal const byte GSV_FileGetSize = 154;

        /// <summary>
        /// Get log text according to error code.
        /// </summary>
        internal const byte GSV_GetLogText = 159;

        /// <summary>
        /// Get log entry according to log line index.
        /// </summary>
        internal const byte GSV_GetLogLineByIndex = 160;

        /// <summary>
        /// Make directory.
        /// </summary>
        internal const byte GSV_FileMakeDir = 169;

        /// <summary>
        /// Remove directory.
        /// </summary>
        internal const byte GSV_FileRemoveDir = 170;

        /// <summary>
        /// Change the current working directory.
        /// </summary>
        internal const byte GSV_FileChangeDir = 171;

        /// <summary>
        /// Open directory.
        /// </summary>
        internal const byte GSV_FileReadDirStart = 172;

        /// <summary>
        /// Read one entry from an opened directory.
        /// </summary>
        internal const byte GSV_FileReadDirNext = 173;

        /// <summary>
        /// Close directory.
        /// </summary>
        internal const byte GSV_FileCloseDir = 174;

        /// <summary>
        /// Determine number of bytes used by directory.
        /// </summary>
        internal const byte GSV_GetSizeDir = 176;

        /// <summary>
        /// Get segment size of GCI service consumer (axis terminal or controller).
        /// </summary>
        internal const byte GSV_GetSegmentSize = 209;
        #endregion

        /// <summary>
        /// The default segmentation size for GCI packages for entities that do not specifiy their own segmentation size.
        /// </summary>
        internal const uint DEFAULT_SEGMENT_SIZE = 1024u;

        /// <summary>
        /// The size of the GCI header.
        /// </summary>
        internal const uint HEADER_SIZE = 28;

        /// <summary>
        /// The maximum block size of a ssi frame.
        /// </summary>
        internal const uint MAX_BLOCK_SIZE = 6144;

        /// <summary>
        /// The number of maximal retries for GCI_FileRead in case of failure.
        /// </summary>
        internal const int MAX_FILE_READ_RETRIES = 3;

        /// <summary>
        /// The number of maximal retries for GCI_FileWrite in case of failure.
        /// </summary>
        internal const int MAX_FILE_WRITE_RETRIES = 3;

        /// <summary>
        /// The GCI non block mode.
        /// </summary>
        internal const uint GCI_NON_BLOCK_MODE = 0x80000000;

        /// <summary>
        /// This constant has the same functionality and numeric value as <see cref="GCI_NON_BLOCK_MODE"/> but is
        /// signed for arithmetic ease in some cases.
        /// </summary>
        internal const int GCI_NON_BLOCK_MODE_INT = unchecked((int)GCI_NON_BLOCK_MODE);

        /// <summary>
        /// Error indication in device functions.
        /// </summary>
        internal const int E_ERROR = -1;

        /// <summary>
        /// Device function ok.
        /// </summary>
        internal const uint E_OK = 0;

        /// <summary>
        /// Long file names allowed.
        /// </summary>
        internal const uint LONG_FILE_NAME = 0x80;
        #endregion enums

        #region constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="GciManagerComponent" /> class.
        /// </summary>
        public GciManagerComponent()
        {
            tracing = SystemManager.GetTracing(this);
        }
        #endregion constructors

        #region private properties

        /// <summary>
        ///     Gets or sets the project manager.
        /// </summary>
        /// <value>
        ///     The project manager.
        /// </value>
        [CanBeNull]
        [Dependency]
        public IProjectManager ProjectManager
        {
            get
            {
                // Injection is attempted lazily on first access; if it still leaves the field
                // null, null is returned.
                if (projectManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return projectManager;
            }

            set
            {
                projectManager = value;
            }
        }

        /// <summary>
        ///     Gets or sets the communication manager.
        /// </summary>
        /// <value>
        ///     The communication manager.
        /// </value>
        [CanBeNull]
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                if (connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return connectionManager;
            }

            set
            {
                connectionManager = value;
            }
        }

        #endregion

        #region IComponent Members



        /// <summary>
        ///     Starts the component after it has been successfully created by the <see cref="T:Lanrovel.Engineering.SystemManager" />.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Lanrovel.Engineering.ITracing.Assert(System.Boolean,System.String,System.Object[])", Justification = "No externalization, because it is not user relevant.")]
        public void StartUp()
        {
            // Touching ConnectionManager here triggers injection if it has not happened yet.
            this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
        }

        #endregion IComponent Members

        #region IGciManager Members

        /// <summary>
        ///     Gets the GCI connection for a given <see cref="IDevice"/>. Invokes the connection manager and returns a new <see cref="IGciConnection"/>
        ///     object which can be used for all <see cref="IGciManager"></see> communication services.
        ///     <para>
        ///         Take note that you need to synchronize each call if you want to use an instance of <see cref="IGciConnection"></see>
        ///         across multiple threads!
        ///     </para>
        /// </summary>
        /// <param name="device">The device for which to create the connection.</param>
        /// <returns>A  <see cref="IGciConnection"/> object, that can be used to synchronize GCI communication.</returns>
        public IGciConnection GetGciConnection([NotNull] IDevice device)
        {
            this.tracing.EnterService(device);
            // GetInstance may return a cached per-device instance, so the underlying connection is
            // only fetched when none is attached yet.
            GciConnection connection = GciConnection.GetInstance(device);
            if (connection.Connection == null)
            {
                connection.Connection = this.ConnectionManager.GetConnection(device);
            }

            this.tracing.LeaveService(connection);
            return connection;
        }

        /// <summary>
        /// Gets the GCI connection from the specified connection which is normally used for local connections.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>A <see cref="IGciConnection"/> object, that can be used to synchronize GCI communication.</returns>
        public IGciConnection GetGciConnection([NotNull] IConnection connection)
        {
            this.tracing.EnterService(connection);
            // Always a new instance, not cached per device, so it is not cleaned up by the
            // connection-state handler.
            IGciConnection gciConnection = new GciConnection { Connection = connection };
            this.tracing.LeaveService(gciConnection);
            return gciConnection;
        }

        /// <summary>
        ///     Gets the segment size for GCI packages for a GCI base station (Axis terminal or Controller).
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <returns>Returns object <see cref="IGetSegmentSizeResult"></see> if success, otherwise <c>null</c>.</returns>
        public IGetSegmentSizeResult GetSegmentSize(IGciConnection gciConnection)
        {
            this.tracing.EnterService(gciConnection);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            GetSegmentSizeResult getSegmentSizeResult = null;

            try
            {
                GciService gciRequestService = new GciService(GSV_GetSegmentSize);

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    getSegmentSizeResult = new GetSegmentSizeResult(gciReplyService.P3);
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in GetSegmentSize.", e);
                getSegmentSizeResult = null;
            }

            this.tracing.LeaveService(getSegmentSizeResult);
            return getSegmentSizeResult;
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to close.</param>
        public void CloseConnection(IGciConnection gciConnection)
        {
            this.tracing.EnterService(gciConnection);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            ((GciConnection)gciConnection).Close();

            this.tracing.LeaveService();
        }
        /// <summary>
        /// Gets the log line. Reads it from the log file and returns the result. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="logLineIndex">Index of the log line to read.</param>
        /// <returns>
        /// Returns object <see cref="IGetLogLineByIndexResult"></see> if success, otherwise <c>null</c>.
        /// </returns>
        public IGetLogLineByIndexResult GetLogLineByIndex(IGciConnection gciConnection, ushort logLineIndex)
        {
            this.tracing.EnterService(gciConnection, logLineIndex);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            IGetLogLineByIndexResult getLogLineByIndexResult = null;

            try
            {
                GciService gciRequestService = new GciService(GSV_GetLogLineByIndex);
                // The index goes into the low bytes of parameter 3, the remaining bytes are zero.
                gciRequestService.SetParameter(3, logLineIndex, 0);

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    // Fixed reply layout: three 32-bit values at offsets 0, 4 and 8, a 16-bit
                    // value at 12 and one byte at 14, so the reply needs at least 15 bytes;
                    // shorter data throws and yields null.
                    byte[] data = gciReplyService.GetData();
                    getLogLineByIndexResult = new GetLogLineByIndexResult(
                        BitConverter.ToUInt32(data, 0),
                        BitConverter.ToUInt32(data, 4),
                        BitConverter.ToUInt32(data, 8),
                        BitConverter.ToUInt16(data, 12),
                        data[14]);
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in GetLogLineByIndex.", e);
            }

            this.tracing.LeaveService(getLogLineByIndexResult);
            return getLogLineByIndexResult;
        }

        /// <summary>
        /// Gets the log text depending on a given error code. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="errorCode">The error code for which to return the log text.</param>
        /// <param name="language">The language to get the log text back.</param>
        /// <returns>
        /// Returns object <see cref="IGetLogTextResult"></see> if success, otherwise <c>null</c>.
        /// </returns>
        public IGetLogTextResult GetLogText(IGciConnection gciConnection, uint errorCode, byte language)
        {
            this.tracing.EnterService(gciConnection, errorCode, language);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            IGetLogTextResult getLogTextResult = null;

            try
            {
                GciService gciRequestService = new GciService(GSV_GetLogText) { P3 = errorCode };
                gciRequestService.SetParameter(4, language, 0, 0, 0);

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    getLogTextResult = new GetLogTextResult(GetStringFromData(gciReplyService.GetData()));
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in GetLogText.", e);
            }

            this.tracing.LeaveService(getLogTextResult);
            return getLogTextResult;
        }

        /// <summary>
        /// Gets the size of the dir. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="path">The path to get the content size of.</param>
        /// <returns>
        /// Returns object <see cref="IGetSizeDirResult"></see> if success, otherwise <c>null</c>.
        /// </returns>
        public IGetSizeDirResult GetSizeDir(IGciConnection gciConnection, string path)
        {
            this.tracing.EnterService(gciConnection, path);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            GetSizeDirResult getSizeDirResult = null;

            try
            {
                var gciRequestService = new GciService(GSV_GetSizeDir, this.GetDataFromString(path));

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    getSizeDirResult = new GetSizeDirResult(gciReplyService.P3, gciReplyService.P4);
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in GetSizeDir.", e);
                getSizeDirResult = null;
            }

            this.tracing.LeaveService(getSizeDirResult);
            return getSizeDirResult;
        }

        /// <summary>
        /// Change the current directory. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="path">The path to change into.</param>
        /// <returns>
        /// Returns true if success, otherwise false.
        /// </returns>
        public bool ChangeDir(IGciConnection gciConnection, string path)
        {
            this.tracing.EnterService(gciConnection, path);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            bool success;

            try
            {
                var gciRequestService = new GciService(GSV_FileChangeDir, this.GetDataFromString(path));
                success = this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in ChangeDir.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// Opens an existing directory and returns the next entry. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="path">The path to change into.</param>
        /// <returns>Returns object <see cref="IReadDirStartResult"></see> if success, otherwise <c>null</c>.</returns>
        public IReadDirStartResult ReadDirStart(IGciConnection gciConnection, string path)
        {
            this.tracing.EnterService(gciConnection, path);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            IReadDirStartResult readDirStartResult = null;

            try
            {
                var gciRequestService = new GciService(GSV_FileReadDirStart, this.GetDataFromString(path));

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    readDirStartResult = new ReadDirStartResult(gciReplyService.P3, GetStringFromData(gciReplyService.GetData()));
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in ReadDirStart.", e);
            }

            this.tracing.LeaveService(readDirStartResult);
            return readDirStartResult;
        }

        /// <summary>
        /// Reads one entry from an opened directory. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="directoryHandle">The directory handle.</param>
        /// <returns>Returns object <see cref="IReadDirNextResult"></see> if success, otherwise <c>null</c>.</returns>
        public IReadDirNextResult ReadDirNext(IGciConnection gciConnection, uint directoryHandle)
        {
            this.tracing.EnterService(gciConnection, directoryHandle);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            IReadDirNextResult readDirNextResult = null;

            try
            {
                GciService gciRequestService = new GciService(GSV_FileReadDirNext) { P3 = directoryHandle };

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    readDirNextResult = new ReadDirNextResult(GetStringFromData(gciReplyService.GetData()));
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in ReadDirNext.", e);
            }

            this.tracing.LeaveService(readDirNextResult);
            return readDirNextResult;
        }

        /// <summary>
        /// Closes a directory. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="directoryHandle">The directory handle to close.</param>
        /// <returns>Returns true if success, otherwise false.</returns>
        public bool CloseDir(IGciConnection gciConnection, uint directoryHandle)
        {
            this.tracing.EnterService(gciConnection, directoryHandle);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            bool success;
            try
            {
                var gciRequestService = new GciService(GSV_FileCloseDir) { P3 = directoryHandle };
                success = this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in CloseDir.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// Reads all dir lines of the root folder of a devices filesystem.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the request through.</param>
        /// <returns>A object that contains the result of the service</returns>
        public IReadDirResult ReadDir(IGciConnection gciConnection)
        {
            this.tracing.EnterService(gciConnection);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            IReadDirResult readDirResult = null;
            try
            {
                // Always lists the fixed root "FFS1:"; the path cannot be chosen by the caller.
                IReadDirStartResult readDirStartResult = this.ReadDirStart(gciConnection, "FFS1:");
                if (readDirStartResult == null)
                {
                    throw new GciServiceFailedException("Could not open directory.");
                }

                string nextEntry = readDirStartResult.DirLine;
                // Null padding is stripped so that an entry consisting only of terminators counts
                // as empty and ends the listing.
                nextEntry = nextEntry?.Replace("\0", string.Empty);
                string temp = string.Empty;

                // An empty entry marks the end of the directory; a failed ReadDirNext also ends it
                // but still returns the lines collected so far.
                while (!string.IsNullOrEmpty(nextEntry))
                {
                    temp += nextEntry + Environment.NewLine;

                    // The directory handle is closed with CloseDir after listing.
                    IReadDirNextResult readDirNext = this.ReadDirNext(gciConnection, readDirStartResult.DirectoryHandle);

                    if (readDirNext == null)
                    {
                        break;
                    }

                    nextEntry = readDirNext.DirLine;
                    nextEntry = nextEntry?.Replace("\0", string.Empty);
                }

                this.CloseDir(gciConnection, readDirStartResult.DirectoryHandle);
                readDirResult = new ReadDirResult(temp);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in ReadDir.", e);
            }

            this.tracing.LeaveService(readDirResult);
            return readDirResult;
        }

        /// <summary>
        /// Removes a directory. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="path">The path of the directory to delete.</param>
        /// <returns>
        /// Returns true if success, otherwise false.
        /// </returns>
        public bool RemoveDir(IGciConnection gciConnection, string path)
        {
            this.tracing.EnterService(gciConnection, path);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            bool success;
            try
            {
                var gciRequestService = new GciService(GSV_FileRemoveDir, this.GetDataFromString(path));
                success = this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in RemoveDir.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// This service reads a file (for example parameter file) from the device.<para>
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file that should be finally read from the device.</param>
        /// <param name="writer">The BinaryWriter to write file content to.</param>
        /// <param name="notifyProgressDelegate">A delegate that can be used to get progress informations for this command.  This may be <c>null</c>.</param>
        /// <returns>
        /// Returns true if success, otherwise false.
        /// </returns>
        public bool ReadFile(IGciConnection gciConnection, string deviceFileName, BinaryWriter writer, NotifyProgress notifyProgressDelegate)
        {
            this.tracing.EnterService(gciConnection, deviceFileName, writer);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (deviceFileName == null)
            {
                throw new ArgumentNullException(nameof(deviceFileName));
            }

            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            var concreteGciConnection = (GciConnection)gciConnection;
            // Suspended for the whole transfer so the chunked request/reply sequence is not
            // interleaved with other traffic on this connection; the finally block always resumes
            // it.
            concreteGciConnection.SuspendUpdates();

            bool success;
            IOpenFileResult openFileResult = null;
            try
            {
                IGetFileSizeResult getFileSizeResult = this.GetFileSize(gciConnection, deviceFileName);

                if (getFileSizeResult == null)
                {
                    throw new GciServiceFailedException("Could not open get file size.");
                }

                openFileResult = this.OpenFile(gciConnection, deviceFileName, "rb");

                if (openFileResult == null)
                {
                    throw new GciServiceFailedException("Could not open file.");
                }

                uint readByes = 0;
                // The usable payload per request is the connection's package size minus the
                // 28-byte header; for a package size of 1052 that gives 1024 bytes per block. A
                // package size below 28 wraps around in unsigned arithmetic and yields a huge
                // block size.
                uint maxBlockSize = concreteGciConnection.PackageSize - HEADER_SIZE;
                uint numberOfBlocks = 0;

                // Please use maximal segmentation size for file read operation:
                uint segments = getFileSizeResult.FileSize / maxBlockSize;
                if ((getFileSizeResult.FileSize % maxBlockSize) > 0)
                {
                    ++segments;
                }

                // Progress is driven by the bytes actually returned, not by the bytes requested,
                // so a device that returns short blocks causes extra iterations that the segment
                // check below catches.
                while (readByes < getFileSizeResult.FileSize)
                {
                    uint noOfBytesToRead = Math.Min(maxBlockSize, getFileSizeResult.FileSize - readByes);

                    IReadFileResult readFileResult = null;

                    // read with some retries if fails:
                    int tries = 0;
                    var isReadSucceeded = false;

                    // The first attempt plus up to MAX_FILE_READ_RETRIES retries, so a block is
                    // requested at most 4 times before the transfer is aborted.
                    while (!isReadSucceeded)
                    {
                        if (tries > MAX_FILE_READ_RETRIES)
                        {
                            throw new GciServiceFailedException("ReadFile: Segment error!");
                        }

                        // Each retry asks for the same offset and length, so repeating a request
                        // cannot shift the position in the file.
                        readFileResult = this.ReadFile(gciConnection, openFileResult.FileHandle, readByes, noOfBytesToRead);
                        isReadSucceeded = (readFileResult != null);

                        ++tries;
                    }

                    byte[] dataReadFromDevice = readFileResult.GetData();

                    if (dataReadFromDevice == null)
                    {
                        throw new GciServiceFailedException("ReadFile: Data error!");
                    }

                    writer.Write(dataReadFromDevice);

                    readByes += Convert.ToUInt32(dataReadFromDevice.Length);
                    numberOfBlocks++;

                    // More blocks than the computed segment count means the device kept returning
                    // fewer bytes than requested; aborting here keeps a stalled transfer from
                    // looping forever.
                    if (numberOfBlocks > segments)
                    {
                        throw new GciServiceFailedException("ReadFile: Segment sequence error!");
                    }
                    if (notifyProgressDelegate != null)
                    {
                        // Convert.ToInt32 throws OverflowException for sizes above int.MaxValue;
                        // the catch below turns that into a failed read.
                        notifyProgressDelegate(Convert.ToInt32(readByes), Convert.ToInt32(getFileSizeResult.FileSize), string.Empty);
                    }
                }

                success = true;
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in ReadFile.", e);
                success = false;
            }
            finally
            {
                try
                {
                    if (openFileResult != null)
                    {
                        this.CloseFile(gciConnection, openFileResult.FileHandle);
                    }
                }
                catch (Exception ex)
                {
                    this.tracing.Exception("Error while closing file.", ex);
                }

                // Must run on every path, including exceptions, or the connection stays suspended.
                concreteGciConnection.ResumeUpdates();
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// This service reads a file (for example parameter file) from the device.<para>
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file that should be finally read from the device.</param>
        /// <param name="writer">The BinaryWriter to write file content to.</param>
        /// <returns>
        /// Returns true if success, otherwise false.
        /// </returns>
        public bool ReadFile(IGciConnection gciConnection, string deviceFileName, BinaryWriter writer)
        {
            return this.ReadFile(gciConnection, deviceFileName, writer, null);
        }

        /// <summary>
        /// This service writes a file (for example parameter file) to the device.
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file that should be finally written to the device.</param>
        /// <param name="reader">The BinaryReader to read file content from.</param>
        /// <param name="size">The size of the file content.</param>
        /// <param name="notifyProgressDelegate">A delegate that can be used to get progress informations for this command.  This may be <c>null</c>.</param>
        /// <returns>
        /// Returns true if success, otherwise false.
        /// </returns>
        public bool WriteFile(IGciConnection gciConnection, string deviceFileName, BinaryReader reader, uint size, NotifyProgress notifyProgressDelegate)
        {
            this.tracing.EnterService(gciConnection, deviceFileName, reader, size);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (deviceFileName == null)
            {
                throw new ArgumentNullException(nameof(deviceFileName));
            }

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            var concreteGciConnection = (GciConnection)gciConnection;
            // Same suspend/resume pairing as the read path; ResumeUpdates in the finally block
            // must always match this call.
            concreteGciConnection.SuspendUpdates();

            bool success;
            IOpenFileResult openFileResult = null;
            try
            {
                openFileResult = this.OpenFile(gciConnection, deviceFileName, "wb+");

                if (openFileResult == null)
                {
                    throw new GciServiceFailedException("Could not open file.");
                }

                // The device is told the total size before any chunk is sent; size must equal the
                // number of bytes the reader will supply.
                if (!this.StartWriteFile(gciConnection, openFileResult.FileHandle, size))
                {
                    throw new GciServiceFailedException("Could not start writing file.");
                }

                uint writtenBytes = 0;

                uint maxBlockSize = concreteGciConnection.PackageSize - HEADER_SIZE;
                while (writtenBytes < size)
                {
                    // If the reader reaches its end early, ReadBytes returns fewer or zero bytes;
                    // a zero-length chunk aborts the transfer.
                    byte[] data = reader.ReadBytes(Convert.ToInt32(Math.Min(maxBlockSize, size - writtenBytes)));
                    if (data.Length == 0)
                    {
                        throw new GciServiceFailedException("WriteFile: Data error!");
                    }

                    // write with some retries if fails:
                    int tries = 0;
                    var isWriteSucceeded = false;

                    // At most MAX_FILE_WRITE_RETRIES + 1 = 4 attempts per chunk, always with the
                    // same offset and data.
                    while (!isWriteSucceeded)
                    {
                        if (tries > MAX_FILE_WRITE_RETRIES)
                        {
                            throw new GciServiceFailedException("WriteFile: Segment error!");
                        }

                        isWriteSucceeded = this.WriteFile(gciConnection, openFileResult.FileHandle, writtenBytes, Convert.ToUInt32(data.Length), data);

                        ++tries;
                    }

                    writtenBytes += Convert.ToUInt32(data.Length);

                    if (notifyProgressDelegate != null)
                    {
                        notifyProgressDelegate(Convert.ToInt32(writtenBytes), Convert.ToInt32(size), string.Empty);
                    }
                }

                success = true;
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in ReadFile.", e);
                success = false;
            }
            finally
            {
                try
                {
                    if (openFileResult != null)
                    {
                        this.CloseFile(gciConnection, openFileResult.FileHandle);
                    }
                }
                catch (Exception ex)
                {
                    this.tracing.Exception("Error while closing file.", ex);
                }

                concreteGciConnection.ResumeUpdates();
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// This service writes a file (for example parameter file) to the device.
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file that should be finally written to the device.</param>
        /// <param name="reader">The BinaryReader to read file content from.</param>
        /// <param name="size">The size of the file content.</param>
        /// <returns>
        /// Returns true if success, otherwise false.
        /// </returns>
        public bool WriteFile(IGciConnection gciConnection, string deviceFileName, BinaryReader reader, uint size)
        {
            return this.WriteFile(gciConnection, deviceFileName, reader, size, null);
        }

        /// <summary>
        /// This service deletes a file (for example project file) from the device.
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file that should be deleted on the device.</param>
        /// <returns>
        /// Returns true if success, otherwise false.
        /// </returns>
        public bool DeleteFile(IGciConnection gciConnection, string deviceFileName)
        {
            this.tracing.EnterService(gciConnection, deviceFileName);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (deviceFileName == null)
            {
                throw new ArgumentNullException(nameof(deviceFileName));
            }

            bool success;
            try
            {
                var gciRequestService = new GciService(GSV_FileDelete, this.GetDataFromString(deviceFileName)) { P1 = LONG_FILE_NAME };

                success = this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in DeleteFile.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// This services can be used to test if a file exists (size is unequal null).
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file.</param>
        /// <returns><c>true</c>, if the file exists, otherwise <c>false</c>.</returns>
        public bool FileExists(IGciConnection gciConnection, string deviceFileName)
        {
            this.tracing.EnterService(gciConnection, deviceFileName);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (deviceFileName == null)
            {
                throw new ArgumentNullException(nameof(deviceFileName));
            }

            var success = false;
            try
            {
                IGetFileSizeResult getFileSizeResult = this.GetFileSize(gciConnection, deviceFileName);

                // A zero-length file is reported as not existing, the same as a failed size
                // request.
                if ((getFileSizeResult != null) && (getFileSizeResult.FileSize > 0))
                {
                    success = true;
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in DeleteFile.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// This service can be used to fetch the current size of a given file.
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file.</param>
        /// <returns>A Object with the service result, <c>null</c> is service failed.</returns>
        [CanBeNull]
        public IGetFileSizeResult GetFileSize(IGciConnection gciConnection, string deviceFileName)
        {
            this.tracing.EnterService(gciConnection, deviceFileName);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (deviceFileName == null)
            {
                throw new ArgumentNullException(nameof(deviceFileName));
            }

            IGetFileSizeResult getFileSizeResult = null;
            try
            {
                // LONG_FILE_NAME in P1 is sent with every name-based file service here (size,
                // open, delete).
                var gciRequestService = new GciService(GSV_FileGetSize, this.GetDataFromString(deviceFileName)) { P1 = LONG_FILE_NAME };

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    getFileSizeResult = new GetFileSizeResult(gciReplyService.P2);
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in GetFileSize.", e);
            }

            this.tracing.LeaveService(getFileSizeResult);
            return getFileSizeResult;
        }

        /// <summary>
        /// Open a file (for example parameter file) on the device in a given mode. <para> Detailled information about the used GCI
        /// protocol can be found in the Lanrovel GCI Software Developer Kit.</para>
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="deviceFileName">The full name (including path) of the file that should be finally read from the device.</param>
        /// <param name="mode">The mode to open the file with
        /// e.g. "w" => open to write to; "b" => open in binary mode ...
        /// </param>
        /// <returns>
        /// Returns object <see cref="IOpenFileResult"></see> if success, otherwise <c>null</c>.
        /// </returns>
        public IOpenFileResult OpenFile(IGciConnection gciConnection, string deviceFileName, string mode)
        {
            this.tracing.EnterService(gciConnection, deviceFileName, mode);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (deviceFileName == null)
            {
                throw new ArgumentNullException(nameof(deviceFileName));
            }

            if (mode == null)
            {
                throw new ArgumentNullException(nameof(mode));
            }

            IOpenFileResult openFileResult = null;

            try
            {
                var gciRequestService = new GciService(GSV_FileOpen, this.GetDataFromString(deviceFileName)) { P1 = LONG_FILE_NAME };

                byte[] modeBytes = this.GetDataFromString(mode);
                // The mode string is truncated to its first 4 bytes and the rest are zero-padded;
                // "wb+" fills three bytes plus its terminator.
                var parameters = new byte[4]; // modes won't exceed that much bytes ;)
                for (var i = 0; i < Math.Min(modeBytes.Length, 4); ++i)
                {
                    parameters[i] = modeBytes[i];
                }

                gciRequestService.SetParameter(2, parameters[0], parameters[1], parameters[2], parameters[3]);

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    openFileResult = new OpenFileResult(gciReplyService.P3);
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in OpenFile.", e);
            }

            this.tracing.LeaveService(openFileResult);
            return openFileResult;
        }

        /// <summary>
        /// This service reads a defined number of bytes from a file on the device.
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="fileHandle">The handle of the file to read from.</param>
        /// <param name="offset">The offset in the file to start reading from.</param>
        /// <param name="length">The length that should be read (should always be lesser than the packetSize of the operating GCI connection)</param>
        /// <returns>
        /// Returns object <see cref="IReadFileResult"></see> if success, otherwise <c>null</c>.
        /// </returns>
        public IReadFileResult ReadFile(IGciConnection gciConnection, uint fileHandle, uint offset, uint length)
        {
            this.tracing.EnterService(gciConnection, fileHandle, offset, length);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            IReadFileResult readFileResult = null;
            try
            {
                var gciRequestService = new GciService(GSV_FileRead)
                {
                    P1 = fileHandle,
                    P2 = offset,
                    P3 = length
                };

                if (this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService))
                {
                    readFileResult = new ReadFileResult(gciReplyService.GetData());
                }
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in ReadFile.", e);
            }

            this.tracing.LeaveService(readFileResult);
            return readFileResult;
        }

        /// <summary>
        /// This service can be used to prepare the controller or axis terminal for the subsequent WriteFile service in order to write a deviceFileName data stream (e.g. Dias-file).
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="fileHandle">The handle of the opened file.</param>
        /// <param name="size">The size of the file.</param>
        /// <returns>Returns true if success, otherwise false.</returns>
        public bool StartWriteFile(IGciConnection gciConnection, uint fileHandle, uint size)
        {
            this.tracing.EnterService(gciConnection, fileHandle, size);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            bool success;
            try
            {
                // P2 is left unset; the total size travels in P3.
                var gciRequestService = new GciService(GSV_FileStart)
                {
                    P1 = fileHandle,
                    P3 = size
                };

                success = this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in StartWriteFile.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// This service writes a data stream (e.g. CAM configuration) to the controller or axis terminal using “plain” TCP/IP (i.e. without further block assembling or encapsulation) while respecting the GCI Command Telegram Format.
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="fileHandle">The handle of the file.</param>
        /// <param name="offset">The offset to start writing from.</param>
        /// <param name="length">The length to write.</param>
        /// <param name="data">The data to write to the specified file.</param>
        /// <returns>Returns true if success, otherwise false.</returns>
        public bool WriteFile(IGciConnection gciConnection, uint fileHandle, uint offset, uint length, byte[] data)
        {
            this.tracing.EnterService(gciConnection, fileHandle, offset, length, data);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            bool success;
            try
            {
                var gciRequestService = new GciService(GSV_FileWrite, data)
                {
                    P1 = fileHandle,
                    P2 = offset,
                    P3 = length
                };

                success = this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in WriteFile.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        /// <summary>
        /// This service closes a file (e.g. DIAS-file) which has been previously opened.
        /// Detailled information about the used GCI protocol can be found in the Lanrovel GCI Software Developer Kit.
        /// </summary>
        /// <param name="gciConnection">The GCI connection to send the service over.</param>
        /// <param name="fileHandle">The handle of the file to close.</param>
        /// <returns>Returns true if success, otherwise false.</returns>
        public bool CloseFile(IGciConnection gciConnection, uint fileHandle)
        {
            this.tracing.EnterService(gciConnection, fileHandle);

            if (gciConnection == null)
            {
                throw new ArgumentNullException(nameof(gciConnection));
            }

            bool success;
            try
            {
                var gciRequestService = new GciService(GSV_FileClose)
                {
                    P1 = fileHandle
                };

                success = this.SendGciMessage((GciConnection)gciConnection, gciRequestService, out GciService gciReplyService);
            }
            catch (Exception e)
            {
                this.tracing.Exception("Error in CloseFile.", e);
                success = false;
            }

            this.tracing.LeaveService(success);
            return success;
        }

        #endregion

        #region event handling

        /// <summary>
        /// Handles the ConnectionStateChanged event of the ConnectionManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="Lanrovel.Model.Device.DeviceEventArgs"/> instance containing the event
        /// data.
        /// </param>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // Only a transition to Idle triggers cleanup; all other state changes leave the cached
            // connection in place.
            if (this.ConnectionManager.GetConnectionState(e.Device) != ConnectionState.Idle)
            {
                return; // only collect when disconnected
            }

            // If there is still an existing GciConnection then close it.
            var connection = this.ProjectManager.RemoveDataElement(e.Device, "GciConnection") as GciConnection;

            connection?.Close();
        }
        #endregion

        #region methods

        /// <summary>
        ///     Sends the GCI message.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="request">The request.</param>
        /// <param name="reply">The reply.</param>
        /// <returns><c>true</c>, if GCI message was sent, else <c>false</c></returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(System.String)", Justification = "No externalization, because it is not user relevant.")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Lanrovel.Engineering.ITracing.Error(System.String,System.Object[])", Justification = "No externalization, because it is not user relevant.")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Lanrovel.Engineering.GciManager.GciServiceFailedException.#ctor(System.String)", Justification = "No externalization, because it is not user relevant.")]
        private bool SendGciMessage(GciConnection connection, GciService request, out GciService reply)
        {
            this.tracing.EnterMethod(connection, request);

            bool success;
            object errorText = null;

            // reply is null whenever sending or reading fails, so callers may only use it when the
            // return value is true.
            reply = null;

            try
            {
                byte[] msg = request.GetMessageBytes();

                success = connection.SendRequest(msg);
                errorText = null;

                if (!success)
                {
                    // could not send over network
                    errorText = "WriteGCIItem failed!";
                    throw new GciServiceFailedException("SendGCIMessage write error!");
                }

                msg = connection.ReadResponse();
                success = msg != null;

                errorText = null;

                if (!success)
                {
                    // could not read from network
                    errorText = "ReadGCIItem failed!";
                    throw new GciServiceFailedException("SendGCIMessage read error!");
                }

                reply = new GciService(msg);

                // A reply that arrives but does not match the request, or reports a device error,
                // also yields false.
                success = DecodeReply(request, reply);
            }
            catch (Exception e)
            {
                this.tracing.Exception(e);
                success = false;

                if (errorText == null)
                {
                    errorText = e.Message;
                }
            }

            this.tracing.LeaveMethod(success, reply);
            return success;
        }

        /// <summary>
        /// A reply is accepted only if its message type is 1, its service and transaction id echo
        /// the request, its state is 0 and bit 0x80 of Gmq is set; any mismatch makes the whole
        /// service fail.
        /// </summary>
        private static bool DecodeReply(GciService request, GciService reply)
        {
            if (reply.Gmt != 1)
            {
                return false;
            }

            if (reply.Gsv != request.Gsv)
            {
                return false;
            }

            if (reply.Gti != request.Gti)
            {
                return false;
            }

            if (reply.State != 0)
            {
                return false;
            }

            if ((reply.Gmq & 0x80) == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get string from byte array.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>A <see cref="String"/> containing the characters from byte array <paramref name="data"/>.</returns>
        private static string GetStringFromData(byte[] data)
        {
            // Replies are decoded as UTF-7 while requests are encoded as ASCII, so the two
            // directions do not round-trip for non-ASCII text.
            var encoding = Encoding.UTF7;
            return encoding.GetString(data);
        }

        /// <summary>
        /// Returns the bytes of a string directly in big endian.
        /// </summary>
        /// <param name="s">The string to convert.</param>
        /// <returns>The bytes of the string directly in big endian.</returns>
        private byte[] GetDataFromString(string s)
        {
            // Characters outside ASCII become '?' in the request.
            byte[] data = Encoding.ASCII.GetBytes(s);
            // One extra byte stays zero and terminates the string; "FFS1:" is sent as 6 bytes.
            var bytesToWrite = new byte[data.Length + 1];
            data.CopyTo(bytesToWrite, 0);

            return bytesToWrite;
        }
        #endregion methods
    }
}
