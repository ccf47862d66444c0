/*
 * Uploads a stream to an online device as a named file through a chain of asynchronous requests to
 * service group 0x8. BeginDownload sends an info request with the target name and the whole
 * stream's CRC and length. CBExecuteDownloadData compares the reply with the local stream and then
 * finishes at once, resumes after a matching prefix, or starts from zero. CBExecuteStartDownload
 * stores the returned session ID in _dfi, after which SendNextBytes and CBExecuteDownload
 * alternate chunk by chunk and then send an end request that CBEnd checks. Every step shares one
 * DownloadAsyncHandler holding the position, flags and first error, and EndDownload waits on its
 * event and rethrows that error.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// One instance targets one stream and one file name; _dfi and _bdAsyncHandler are overwritten
    /// by each new download, so concurrent downloads on one instance would share them.
    /// </summary>
    public class FileDownload : IFileDownload3, IFileDownload2, IFileDownload, ICheckedFileTransfer
    {
        /// <summary>
        /// Returned by BeginDownload and passed as the state object to every device request, so
        /// each callback recovers it from AsyncState; completion means its ManualResetEvent is set,
        /// and the user callback runs from Complete.
        /// </summary>
        private class DownloadAsyncHandler : IAsyncResult, IDisposable
        {
            #region "members"
            private AsyncCallback _callback;
            private object _state;
            private bool _bCompletedSynchronously = false;
            private Exception _ex;
            private bool _bIdentical = false;
            private bool _bContinue = false;
            private bool _bCancel = false;
            /// <summary>
            /// Stream offset of the next chunk; starts at 0, or at the device's file size when a
            /// transfer resumes, and grows by Bytes after each acknowledged chunk.
            /// </summary>
            private UInt64 _ulPosition = 0;
            /// <summary>
            /// Length of the chunk currently in flight, set by SendNextBytes before the request is
            /// sent.
            /// </summary>
            private UInt32 _uiBytes = 0;
            /// <summary>
            /// Total stream length, set only after the start request succeeds; until then it is 0.
            /// </summary>
            private UInt64 _ulSize = 0;
            /// <summary>
            /// Device result of the chunk request in flight; GetProgress passes it to
            /// GetServiceStatus to estimate partial progress.
            /// </summary>
            private IAsyncResult _asResultDownload;
            private ManualResetEvent _waitHandle;
            private DownloadProgress _progress;
            #endregion
            #region "properties"
            public DownloadProgress Progress
            {
                get { return _progress; }
                set { _progress = value; }
            }
            #endregion
            #region "constructors"
            public DownloadAsyncHandler(AsyncCallback callback, object state)
            {
                _callback = callback;
                _state = state;
                _waitHandle = new ManualResetEvent(false);
            }
            #endregion

            #region IAsyncResult Member

            public IAsyncResult DownloadAsyncResult
            {
                get { return _asResultDownload; }
                set { _asResultDownload = value; }
            }

            public bool Cancel
            {
                get { return _bCancel; }
                set { _bCancel = value; }
            }

            public UInt64 Size
            {
                get { return _ulSize; }
                set { _ulSize = value; }
            }

            public UInt32 Bytes
            {
                get { return _uiBytes; }
                set { _uiBytes = value; }
            }

            /// <summary>
            /// Unsigned difference, e.g. Size 10000 and Position 9000 give 1000; it relies on Size
            /// being set before the first chunk so that Position never exceeds it.
            /// </summary>
            public UInt64 RemainingBytes
            {
                get { return _ulSize - _ulPosition; }
            }

            public bool Identical
            {
                get { return _bIdentical; }
                set { _bIdentical = value; }
            }

            public UInt64 Position
            {
                get { return _ulPosition; }
                set { _ulPosition = value; }
            }


            public bool Continue
            {
                get { return _bContinue; }
                set { _bContinue = value; }
            }

            /// <summary>
            /// Only the first assigned error is kept, so a later cancellation or WrongAnswer does
            /// not hide the failure that came first.
            /// </summary>
            public Exception Exception
            {
                get { return _ex; }
                set
                {
                    if (_ex == null)
                        _ex = value;
                }
            }

            /// <summary>
            /// Write-only; setting it also signals the wait handle, which makes IsCompleted true
            /// even before Complete runs.
            /// </summary>
            public bool SetCompletedSynchronously
            {
                set
                {
                    _waitHandle.Set();
                    _bCompletedSynchronously = value;
                }
            }

            /// <summary>
            /// Signals waiters before calling the user callback, so a callback that calls
            /// EndDownload does not block; errors thrown by the callback are swallowed so they do
            /// not enter the device callback chain. Nothing prevents repeated calls, and each one
            /// invokes the callback again.
            /// </summary>
            public void Complete()
            {
                try
                {
                    _waitHandle.Set();
                    if (_callback != null)
                        _callback(this);
                }
                catch { }
            }
            #endregion

            #region IDisposable Member

            private bool _disposedValue = false;	// Zur Erkennung redundanter Aufrufe

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Closes the event and drops state and callback; afterwards AsyncWaitHandle is null,
            /// IsCompleted reports true and Validate throws. The stored Exception is not cleared.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!this._disposedValue && disposing)
                {
                    if (_waitHandle != null)
                    {
                        _waitHandle.Close();
                        _waitHandle = null;
                        _state = null;
                        _callback = null;
                    }
                }
                this._disposedValue = true;
            }

            #endregion

            #region Asynchronous Operations

            /// <summary>
            /// Throws once the handler has been disposed, which is the case when EndDownload is
            /// called a second time without a stored error.
            /// </summary>
            public void Validate()
            {
                if (_waitHandle == null)
                    throw new InvalidOperationException();
            }

            public object AsyncState
            {
                get { return _state; }
            }

            public bool CompletedSynchronously
            {
                get { return _bCompletedSynchronously; }
            }

            public ManualResetEvent AsyncWaitHandle
            {
                get { return _waitHandle; }
            }

            WaitHandle IAsyncResult.AsyncWaitHandle
            {
                get { return AsyncWaitHandle; }
            }

            #endregion

            /// <summary>
            /// WaitOne with a zero timeout polls the event without blocking; a disposed handler
            /// counts as completed.
            /// </summary>
            public bool IsCompleted
            {
                get { return _waitHandle == null || _waitHandle.WaitOne(0, false); }
            }
        }
        #region Members
        private readonly IOnlineDevice2 _onlineDevice;
        /// <summary>
        /// Source stream, read both by BuildCRCSum and by SendNextBytes; BuildCRCSum moves its
        /// position, so the position is set again before the first chunk.
        /// </summary>
        private readonly Stream _file;
        private readonly string _stTargetFileName;
        /// <summary>
        /// Filled from the start reply; its SessionID is written into every chunk, end and cancel
        /// request.
        /// </summary>
        private readonly FileInfo _dfi;
        /// <summary>
        /// Handler of the most recent BeginDownload; GetProgress and AlreadyUpToDate read this
        /// field, not the result passed to them.
        /// </summary>
        private DownloadAsyncHandler _bdAsyncHandler;
        private bool _bCheckedFileTransfer = true;
        #endregion

        #region Constructors

        /// <summary>
        /// Only stores its arguments; nothing is sent to the device until BeginDownload.
        /// </summary>
        public FileDownload(Stream file, string stTargetFileName, IOnlineDevice2 onlineDevice)
        {
            _onlineDevice = onlineDevice;
            _file = file;
            _stTargetFileName = stTargetFileName;
            _dfi = new FileInfo();
        }

        #endregion

        #region IFileDownload2 Members

        /// <summary>
        /// asRes is not used; the values come from _bdAsyncHandler, so BeginDownload must have been
        /// called first. lBytesTotal stays 0 until the start reply sets Size.
        /// </summary>
        public void GetProgress(IAsyncResult asRes, out DownloadProgress state, out long lBytesSent, out long lBytesTotal)
        {
            state = DownloadProgress.None;
            lBytesSent = 0L;
            lBytesTotal = (long)(_bdAsyncHandler.Size);
            switch (_bdAsyncHandler.Progress)
            {
                case DownloadProgress.None:
                case DownloadProgress.Started:
                    state = DownloadProgress.Started;
                    lBytesSent = 0L;
                    break;
                case DownloadProgress.Download:
                    int uDownloadSlot = 0;
                    int uFilePosition = 0;
                    int slotsize = 0;
                    int service_state = 0;

                    state = DownloadProgress.Download;

                    // Without a chunk request in flight, service_state stays 0 and the case 0
                    // branch reports Position plus Bytes.
                    if (_bdAsyncHandler.DownloadAsyncResult != null)
                    {
                        byte byLastReceived;
                        _onlineDevice.GetServiceStatus(_bdAsyncHandler.DownloadAsyncResult, out service_state, out byLastReceived, out uDownloadSlot, out slotsize);
                    }
                    switch (service_state)
                    {
                        // The chunk in flight is not counted in this state, only the acknowledged
                        // Position.
                        case 0x20:
                            lBytesSent = (long)(_bdAsyncHandler.Position);
                            break;
                        // Interpolates within the chunk: Position 4096, Bytes 1000, slot 3 of
                        // slotsize 4 give 4096 + 3000/4 = 4846.
                        case 0x10:
                            lBytesSent = (long)(_bdAsyncHandler.Position) +
                                         (long)(_bdAsyncHandler.Bytes) * ((long)(uDownloadSlot)) / ((long)(slotsize));
                            break;
                        case 0x000:
                        case 0x011:
                        case 0x021:
                        case 0x022:
                        case 0x1000:
                            lBytesSent = (long)(_bdAsyncHandler.Position + _bdAsyncHandler.Bytes);
                            break;

                    }
                    break;
                case DownloadProgress.End:
                    state = DownloadProgress.End;
                    lBytesSent = (long)(_bdAsyncHandler.Size);
                    break;

                default:
                    lBytesSent = 0L;
                    break;

            }
        }

        /// <summary>
        /// Unless DisableCheckedFileTransfer was called, unsupported devices are rejected before
        /// any request is built. Each call replaces _bdAsyncHandler, then sends the info request
        /// carrying tag 1 with the encoded, aligned name, tag 2 with CRC and length, and tag 16
        /// with the value 1.
        /// </summary>
        public IAsyncResult BeginDownload(bool bForceOverwrite, AsyncCallback callback, object state)
        {
            if (_bCheckedFileTransfer && !FileTransferHelper.CheckFileTransferSupport(_onlineDevice))
            {
                throw new InvalidOperationException(Strings.FileTransferError_NotSupported);
            }
            _bdAsyncHandler = new DownloadAsyncHandler(callback, state);
            IAsyncResult result=null;
            try
            {
                ITaggedServiceWriter tswGetInfo = _onlineDevice.CreateService(0x00000008L, 1);
                IDataNodeWriter dataNodeWriter = ((IComplexNodeWriter)tswGetInfo).AddDataTag(0x00000001, ContentAlignment.Align40);
                dataNodeWriter.Write(_stTargetFileName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                dataNodeWriter.AlignWithFillByte(0);
                dataNodeWriter = ((IComplexNodeWriter)tswGetInfo).AddDataTag(0x00000002, ContentAlignment.Align40);
                // An empty stream sends two zero words and skips BuildCRCSum; a non-empty length
                // is cast to UInt32, so only its low 32 bits are sent.
                if (_file.Length > 0)
                {
                    dataNodeWriter.Write(BuildCRCSum((ulong)(_file.Length)));
                    dataNodeWriter.Write((UInt32)(_file.Length));
                }
                else
                {
                    dataNodeWriter.Write((UInt32)0);
                    dataNodeWriter.Write((UInt32)0);
                }
                dataNodeWriter = ((IComplexNodeWriter)tswGetInfo).AddDataTag(16, ContentAlignment.Align40);
                dataNodeWriter.Write(1);
                result = _onlineDevice.BeginExecuteService(tswGetInfo, new AsyncCallback(CBExecuteDownloadData), _bdAsyncHandler);

                // A request that completed synchronously is handed to the callback directly, so
                // the whole chain may already have run on this thread when BeginDownload returns.
                if (result.CompletedSynchronously)
                    CBExecuteDownloadData(result);

                _bdAsyncHandler.Progress = DownloadProgress.None;
            }
            catch (Exception ex)
            {
                // IsCompleted is read before SetCompletedSynchronously signals the event;
                // otherwise it would always read true and Complete, with the user callback, would
                // never run on this path.
                bool bAlreadyCompleted = _bdAsyncHandler.IsCompleted;
                _bdAsyncHandler.Exception = new Exception(Strings.GetFileInfoFailed + ex.Message);
                _bdAsyncHandler.SetCompletedSynchronously = true;
                if (!bAlreadyCompleted)
                    _bdAsyncHandler.Complete();
            }
            // The handler is returned even after a failure; the error reaches the caller through
            // EndDownload.
            return _bdAsyncHandler;
        }

        /// <summary>
        /// Handles the info reply: only tag 0x81 is accepted at top level, and its children give
        /// the device file's name, CRC and size and an io result code; unknown children are read
        /// and discarded so the reader moves on.
        /// </summary>
        private void CBExecuteDownloadData(IAsyncResult result)
        {
            DownloadAsyncHandler bdAsyncResult = result.AsyncState as DownloadAsyncHandler;
            ITaggedServiceWriter tswDataDownload;
            FileInfo dfiFile = new FileInfo();
            IServiceReader swGetInfo = null;
            int ioResult;
            try
            {
                // If this call fails, the error is stored and the handler completes without reading
                // the reply.
                swGetInfo = _onlineDevice.EndExecuteService(result);
            }
            catch (Exception ex)
            {
                bdAsyncResult.Exception = ex;
                bdAsyncResult.Complete();
                return;
            }
            ioResult = 0;
            try
            {
                foreach (IServiceTagReader nrTag in swGetInfo)
                {
                    if (nrTag.TagId == 0x0081)
                    {
                        foreach (IServiceTagReader nr2 in nrTag)
                            switch (nr2.TagId)
                            {
                                case 0x01:
                                    dfiFile.Name = nr2.ReadString(FileTransferHelper.GetFileEncoding(_onlineDevice));
                                    break;
                                case 0x02:
                                    dfiFile.CRCCheckSum = nr2.ReadUInt();
                                    dfiFile.Size = nr2.ReadUInt();
                                    break;
                                case 0x08:
                                    ioResult = nr2.ReadUShort();
                                    break;
                                default:
                                    nr2.ReadBytes();
                                    break;
                            }
                    }
                    else
                    {
                        // Any other top-level tag ends the transfer with a communication error
                        // without sending anything more.
                        bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
                        bdAsyncResult.Complete();
                        return;
                    }
                }

                // Cancellation is checked only after the reply has been parsed, since the request
                // was already in flight.
                if (bdAsyncResult.Cancel)
                {
                    bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DownloadCancel"));
                    bdAsyncResult.Complete();
                    return;
                }

                // A non-empty name means the file exists on the device, and it counts as identical
                // only when its size equals the stream length and its CRC equals the CRC of the
                // whole stream.
                if (dfiFile.Name != null && dfiFile.Name.Length > 0)
                    bdAsyncResult.Identical = (long)(dfiFile.Size) == _file.Length && (dfiFile.CRCCheckSum == BuildCRCSum((ulong)(_file.Length)));
                else
                    switch (ioResult)
                {
                    // With no name in the reply, these three codes still allow a fresh transfer;
                    // any other code aborts with FileNotValid.
                    case (int)ServiceReply.ioOk:
                    case (int)ServiceReply.ioFileNotFound:
                    case (int)ServiceReply.ioInvalidResultPackage:
                        break;
                    default:
                        bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotValid"));
                        bdAsyncResult.Complete();
                        return;
                }
                // Resume is chosen when the device file is non-empty, shorter than the stream, and
                // its CRC equals the CRC of the stream's first bytes of that length; e.g. a
                // 10000-byte stream and a 4000-byte device file with matching prefix CRC use
                // command 3 and start at Position 4000. Otherwise command 2 starts at 0.
                if (!bdAsyncResult.Identical)
                {
                    if (dfiFile.Size > 0 && dfiFile.Size < (ulong)(_file.Length) && dfiFile.CRCCheckSum == BuildCRCSum(dfiFile.Size))
                    {
                        bdAsyncResult.Position = dfiFile.Size;
                        bdAsyncResult.Continue = (dfiFile.Size != 0);
                        tswDataDownload = _onlineDevice.CreateService(0x00000008L, 3);
                    }
                    else
                        tswDataDownload = _onlineDevice.CreateService(0x00000008L, 2);
                    IDataNodeWriter dataNodeWriter = ((IComplexNodeWriter)tswDataDownload).AddDataTag(0x00000001, ContentAlignment.Align40);
                    dataNodeWriter.Write(_stTargetFileName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                    dataNodeWriter.AlignWithFillByte(0);
                    dataNodeWriter = ((IComplexNodeWriter)tswDataDownload).AddDataTag(0x00000002, ContentAlignment.Align40);
                    // The start request again carries the CRC and 32-bit length of the whole
                    // stream, not of the part still to send.
                    dataNodeWriter.Write(BuildCRCSum((ulong)(_file.Length)));
                    dataNodeWriter.Write((UInt32)(_file.Length));

                    IAsyncResult ar=_onlineDevice.BeginExecuteService(tswDataDownload, new AsyncCallback(CBExecuteStartDownload), bdAsyncResult);
                    bdAsyncResult.Progress = DownloadProgress.Started;

                    if (ar.CompletedSynchronously)
                        CBExecuteStartDownload(ar);
                }
                else
                    bdAsyncResult.Complete();
            }
            catch (Exception ex1)
            {
                bdAsyncResult.Exception = ex1;
                bdAsyncResult.Complete();
            }
        }

        /// <summary>
        /// Handles the start reply: tag 0x84's children fill _dfi, including the SessionID needed
        /// by all later requests; an unexpected top-level tag stores a communication error and
        /// marks ioResult so no chunk is sent.
        /// </summary>
        private void CBExecuteStartDownload(IAsyncResult result)
        {
            int ioResult = 0;
            DownloadAsyncHandler bdAsyncHandler = result.AsyncState as DownloadAsyncHandler;
            try
            {
                foreach (IServiceTagReader nrTag in _onlineDevice.EndExecuteService(result))
                {
                    if (nrTag.TagId == 0x84)
                    {
                        foreach (IServiceTagReader nr2 in nrTag)
                        {
                            switch (nr2.TagId)
                            {
                                case 0x01:
                                    _dfi.Name = nr2.ReadString(FileTransferHelper.GetFileEncoding(_onlineDevice));
                                    break;
                                case 0x02:
                                    _dfi.CRCCheckSum = nr2.ReadUInt();
                                    _dfi.Size = nr2.ReadUInt();
                                    break;
                                case 0x03:
                                    _dfi.SessionID = nr2.ReadUInt();
                                    break;
                                case 0x08:
                                    ioResult = nr2.ReadUShort();
                                    break;
                                default:
                                    nr2.ReadBytes();
                                    break;
                            }
                        }
                    }
                    else
                    {
                        bdAsyncHandler.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
                        bdAsyncHandler.Complete();
                        ioResult = (int)ServiceReply.ioComError;
                    }
                }
                // Only ioOk continues; every other code is mapped to a message and completes the
                // handler.
                if (ioResult == (int)ServiceReply.ioOk)
                {
                    bdAsyncHandler.Size = (ulong)(_file.Length);
                    UInt64 ulPosition = bdAsyncHandler.Position;
                    // BuildCRCSum left the stream elsewhere, so it is moved to Position, which is
                    // 0 or the resume offset.
                    _file.Position = (long)(ulPosition);
                    bdAsyncHandler.Progress = DownloadProgress.Started;
                    SendNextBytes(bdAsyncHandler);
                }
                else
                {
                    String exMessage = "";
                    switch (ioResult)
                    {
                        case (int)ServiceReply.ioInvalidResultPackage:
                            exMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFile");
                            break;
                        case (int)ServiceReply.ioComError:
                            exMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError");
                            break;
                        case (int)ServiceReply.ioInvalidFileSize:
                            exMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
                            break;
                        case (int)ServiceReply.ioInvalidFileCRC:
                            exMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
                            break;
                        case (int)ServiceReply.ioFileExists:
                            exMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
                            break;
                        case (int)ServiceReply.ioInvalidDataStruct:
                            exMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
                            break;
                        default:
                            exMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileTransferError");
                            break;
                    }
                    bdAsyncHandler.Exception = new Exception(exMessage);
                    bdAsyncHandler.Complete();
                }
            }
            catch (Exception e)
            {
                bdAsyncHandler.Exception = e;
                bdAsyncHandler.Complete();
            }
        }

        /// <summary>
        /// Builds one chunk request (command 4). Tag 6 is added before tag 5 but written last,
        /// because the chunk length it carries is known only after tag 5 has been sized.
        /// </summary>
        private void SendNextBytes(DownloadAsyncHandler bdAsyncResult)
        {
            ITaggedServiceWriter service;
            IDataNodeWriter dataNodeWriter;
            IAsyncResult asyncResult = null;
            try
            {
                service = _onlineDevice.CreateService(0x00000008L, 4); //Data download
                IDataNodeWriter crcWr = ((IComplexNodeWriter)service).AddDataTag(0x00000006, ContentAlignment.Align40);
                dataNodeWriter = ((IComplexNodeWriter)service).AddDataTag(0x00000005, ContentAlignment.Align40);// Data
                dataNodeWriter.Write(_dfi.SessionID);

                // The chunk is the smaller of the tag's available space minus 7 and the remaining
                // bytes; with 1024 available and 6000 remaining it is 1017, and with 500 remaining
                // it is 500.
                bdAsyncResult.Bytes = (uint)(Math.Min((ulong)((IServiceNodeWriter)dataNodeWriter).AvailableBytes - 7ul, bdAsyncResult.RemainingBytes));
                byte[] byteTransmt = new byte[bdAsyncResult.Bytes];
                _file.Read(byteTransmt, 0, (int)bdAsyncResult.Bytes);
                dataNodeWriter.Write(byteTransmt);
                dataNodeWriter.AlignWithFillByte(0);

                crcWr.Write((uint)bdAsyncResult.Bytes);

                bdAsyncResult.Progress = DownloadProgress.Download;
                asyncResult = _onlineDevice.BeginExecuteService(service, new AsyncCallback(CBExecuteDownload), bdAsyncResult);
                // Stored so GetProgress can query the status of this particular request.
                bdAsyncResult.DownloadAsyncResult = asyncResult;
                // A synchronous completion calls CBExecuteDownload, which calls SendNextBytes
                // again, so each such chunk adds nested calls on this thread.
                if (asyncResult.CompletedSynchronously)
                    CBExecuteDownload(asyncResult);
            }
            catch (Exception ex1)
            {
                bdAsyncResult.Exception = ex1;
                bdAsyncResult.Complete();
            }
        }

        /// <summary>
        /// Checks a chunk reply: every top-level tag must be 0x05 with ioOk; disk full has its own
        /// message, and any other code or tag ends the transfer with WrongAnswer.
        /// </summary>
        private void CBExecuteDownload(IAsyncResult result)
        {
            DownloadAsyncHandler bdAsyncResult = result.AsyncState as DownloadAsyncHandler;
            try
            {
                foreach (IServiceTagReader nrTag in _onlineDevice.EndExecuteService(result))
                    if (nrTag.TagId == 0x05)
                    {
                        ushort iRes = nrTag.ReadUShort();
                        if (iRes == (int)ServiceReply.ioDiskFull)
                        {
                            bdAsyncResult.Exception = new Exception(Strings.ErrDiskFull);
                            bdAsyncResult.Complete();
                            return;
                        }
                        else if (iRes != (int)ServiceReply.ioOk)
                        {
                            bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
                            bdAsyncResult.Complete();
                            return;
                        }
                    }
                    else
                    {
                        bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
                        bdAsyncResult.Complete();
                        return;
                    }
            }
            catch (Exception ex)
            {
                bdAsyncResult.Exception = ex;
                bdAsyncResult.Complete();
                return;
            }
            // Position moves only after the device acknowledged the chunk, so a failed chunk is
            // not counted.
            bdAsyncResult.Position += bdAsyncResult.Bytes;
            // Cancellation completes the handler here, and since that sets the event, the
            // IsCompleted test below stops the chunk loop.
            if (bdAsyncResult.Cancel)
            {
                bdAsyncResult.Exception = new Exception(Strings.DownloadCancel);
                bdAsyncResult.Complete();
            }
            // Chunks continue while bytes remain; the return skips the end request until the last
            // chunk is acknowledged.
            if (bdAsyncResult.RemainingBytes > 0 && !bdAsyncResult.IsCompleted)
            {
                SendNextBytes(bdAsyncResult);
                return;
            }

            try
            {
                // A cancelled transfer completes without an end request, because CancelDownload
                // sends its own command.
                if (!bdAsyncResult.Cancel) 
                {
                    // End request (command 8) with session ID and target name in tag 7; Progress
                    // becomes End after the request is issued.
                    ITaggedServiceWriter tswEndDown = _onlineDevice.CreateService(0x00000008L, 8);
                    IDataNodeWriter dataNodeWriter = ((IComplexNodeWriter)tswEndDown).AddDataTag(0x00000007, ContentAlignment.Align40);
                    dataNodeWriter.Write(_dfi.SessionID);
                    dataNodeWriter.Write(_stTargetFileName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                    dataNodeWriter.AlignWithFillByte(0);
                    IAsyncResult ar=_onlineDevice.BeginExecuteService(tswEndDown, new AsyncCallback(CBEnd), bdAsyncResult);
                    bdAsyncResult.Progress = DownloadProgress.End;
                    if (ar.CompletedSynchronously)
                        CBEnd(ar);
                }
            }
            catch (Exception e)
            {
                bdAsyncResult.Exception = e;
                bdAsyncResult.Complete();
            }
        }


        /// <summary>
        /// Checks the end reply: tag 7 carries the result code, with size and CRC errors mapped to
        /// their own messages and anything else to WrongAnswer. Because Exception keeps the first
        /// error, the cancel message only appears when no earlier error was stored.
        /// </summary>
        private void CBEnd(IAsyncResult result)
        {

            DownloadAsyncHandler bdAsyncResult = result.AsyncState as DownloadAsyncHandler;
            try
            {
                foreach (IServiceTagReader nrTag in _onlineDevice.EndExecuteService(result))
                    if (nrTag.TagId == 0x07)
                    {
                        ushort iRes = nrTag.ReadUShort();
                        if (iRes != (int)ServiceReply.ioOk)
                        {
                            if (iRes == (int)ServiceReply.ioInvalidFileSize)
                            {
                                bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError"));
                            }
                            else if (iRes == (int)ServiceReply.ioInvalidFileCRC)
                            {
                                bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError"));
                            }
                            else
                            {
                                bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
                            }
                        }
                    }
                    else
                    {
                        bdAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongAnswer"));
                    }

                if (bdAsyncResult.Cancel)
                {
                    bdAsyncResult.Exception = new Exception(Strings.DownloadCancel);
                    bdAsyncResult.Complete();
                }
                bdAsyncResult.Complete();
            }
            catch (Exception ex)
            {
                bdAsyncResult.Exception = ex;
                bdAsyncResult.Complete();
            }
        }

        /// <summary>
        /// A stored error is thrown before the method waits. If there is no error, the method
        /// blocks until the chain signals, disposes the handler and throws an error stored meanwhile.
        /// </summary>
        public void EndDownload(IAsyncResult result)
        {
            if (result == null) throw new ArgumentNullException(string.Format("IAsyncResult == null"));

            // Only the handler returned by BeginDownload is accepted; any other IAsyncResult is
            // rejected.
            DownloadAsyncHandler bdAsyncResult = result as DownloadAsyncHandler;
            if (bdAsyncResult == null)
                throw new ArgumentException(string.Format("IAsyncResult == null"));

            if (bdAsyncResult.Exception != null)
                throw bdAsyncResult.Exception;

            bdAsyncResult.Validate();

            //Block execution until the method has finished
            bdAsyncResult.AsyncWaitHandle.WaitOne();
            // Disposing here leaves the stored Exception in place, so a repeated call throws that
            // error again, or, without one, fails in Validate.
            bdAsyncResult.Dispose();
            if (bdAsyncResult.Exception != null)
                throw bdAsyncResult.Exception;
        }

        /// <summary>
        /// Computes a CRC32 over the first ulSize bytes of the stream, rewinding it to 0 first;
        /// 1000 bytes give 3 full 256-byte blocks through Update and a 232-byte remainder passed to
        /// Finish. Callers must position the stream again afterwards.
        /// </summary>
        private uint BuildCRCSum(ulong ulSize)
        {
            CRC32 crc = new CRC32();
            int iByteCount = 256;
            byte[] byteContent = new byte[256];
            int iBlockCount = (int)(ulSize / (ulong)(long)iByteCount);
            _file.Position = 0;
            for (int iBlocks = 0; iBlocks < iBlockCount; iBlocks++)
            {
                _file.Read(byteContent, 0, iByteCount);
                crc.Update(byteContent, iByteCount);
            }
            int iRest = (int)ulSize % iByteCount;
            _file.Read(byteContent, 0, iRest);
            return crc.Finish(byteContent, iRest);
        }

        /// <summary>
        /// Sets the Cancel flag that the callbacks test after each reply, then sends command 9
        /// synchronously with the session ID from _dfi; failures of that request are ignored.
        /// Passing an IAsyncResult that is not a DownloadAsyncHandler throws an
        /// InvalidCastException.
        /// </summary>
        public void CancelDownload(IAsyncResult result)
        {
            ((DownloadAsyncHandler)((Object)result)).Cancel = true;

            try
            {
                ITaggedServiceWriter tswEndDown = _onlineDevice.CreateService(0x00000008L, 9);
                IDataNodeWriter dataNodeWriter = ((IComplexNodeWriter)tswEndDown).AddDataTag(0x00000007, ContentAlignment.Align40);
                dataNodeWriter.Write(_dfi.SessionID);
                dataNodeWriter.Write(_stTargetFileName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                dataNodeWriter.AlignWithFillByte(0);
                _onlineDevice.ExecuteService(tswEndDown);
            }
            catch
            {
            }
        }

        /// <summary>
        /// False before any BeginDownload and until the info reply has been compared.
        /// </summary>
        public bool AlreadyUpToDate
        {
            get { return (_bdAsyncHandler!=null) ? _bdAsyncHandler.Identical : false; }
        }

        /// <summary>
        /// Affects only later BeginDownload calls, so it must be called before starting the
        /// download.
        /// </summary>
        public void DisableCheckedFileTransfer()
        {
            _bCheckedFileTransfer = false;
        }
        #endregion
    }
}
