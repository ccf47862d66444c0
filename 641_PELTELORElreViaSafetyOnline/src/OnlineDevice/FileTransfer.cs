/*
 * Copies a named file between the device and a local stream in chunks, using the IAsyncResult
 * Begin/End/Cancel pattern with a progress query. An upload first asks the device for the file's
 * size and CRC. It then sends READ requests from the current position, appending each reply to the
 * stream until the device flags end of file, and finally checks length and CRC. A download cuts
 * the stream into chunks that fit one telegram, sends each with a running CRC and, from the reply
 * callback, sends the next chunk until the stream is used up. Each transfer keeps its position,
 * size, CRC, cancel flag and stored exception in a nested handler, and completion is the handler's
 * ManualResetEvent being set. EndUpload and EndDownload wait on that event while pumping Windows
 * Forms messages, then rethrow any stored exception and dispose the handler.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    /// <summary>
    /// Reads a device file into the caller's stream. The final check rewinds the stream to 0 and
    /// computes a CRC over all its contents, so the stream has to be seekable and readable as well
    /// as writable.
    /// </summary>
    public class FileUpload : Core.Online.IFileUpload2
    {
        /// <summary>
        /// Chunks are written at the stream's current position, and after each write the handler's
        /// Position is taken from the stream position. A stream that already holds data makes its
        /// Length differ from the device size, so the final check stores an error.
        /// </summary>
        private Stream _file;
        private string _stDevFileName;
        /// <summary>
        /// Reset by BeginUpload and set only at the end of GetFileSizeCallback.
        /// ExecuteGetFileSizeService spins on it while the size request is outstanding, and it is
        /// shared by every upload started on this instance.
        /// </summary>
        private bool _bFileSizeFinished = false;
        private SafetyOnlineDevice _safetyOnlDev;
        /// <summary>
        /// The password and user go only into the READ requests. The size query is built with an
        /// empty byte array and an empty string instead.
        /// </summary>
        private byte[] _abyPassword = null;
        private string _stUser = null;

        public FileUpload(Stream file, string stDevFileName, SafetyOnlineDevice sonldev, byte[] abyPassword, string stUser)
        {
            _safetyOnlDev = sonldev;
            _file = file;
            _stDevFileName = stDevFileName;
            _abyPassword = abyPassword;
            _stUser = stUser;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for any IAsyncResult not returned by
        /// BeginUpload. Total stays 0 until the size reply has been parsed, and received is the
        /// stream position after the last written chunk.
        /// </summary>
        public void GetProgress(IAsyncResult asRes, out UploadProgress state, out long lBytesRecvd, out long lBytesTotal)
        {
            UploadAsyncHandler aha = (UploadAsyncHandler)asRes;
            state = aha.Progress;
            lBytesRecvd = (long)aha.Position;
            lBytesTotal = (long)aha.Size;
        }

        /// <summary>
        /// Both phases start on the calling thread. The size query blocks, pumping messages, until
        /// its reply has been handled, and the first READ request is sent before this returns.
        /// bForceOverride is not read. Progress moves from Uninitialized to Filesize when the query
        /// is sent and to File before the READ phase. The returned handler can already be
        /// completed, with the error kept in Exception for EndUpload.
        /// </summary>
        public IAsyncResult BeginUpload(bool bForceOverride, AsyncCallback callback, object state)
        {
            UploadAsyncHandler haAsync = new UploadAsyncHandler(callback,state);
            haAsync.Progress = UploadProgress.Uninitialized;
            haAsync.Bytes = 0;
            haAsync.Position = 0;

            // A true value left over from an earlier upload on this instance would let the wait
            // loop in ExecuteGetFileSizeService fall through before this upload's size reply
            // arrives.
            _bFileSizeFinished = false;
            ExecuteGetFileSizeService(ref haAsync);
            // GetFileSizeCallback stores a FileNotFoundException for a reported size of 0. A
            // missing file therefore stops here and no READ request is sent.
            if (!haAsync.Cancel && haAsync.Exception == null)
            {
                haAsync.Progress = UploadProgress.File;
                ExecuteUploadService(ref haAsync);
            }
            return haAsync;
        }

        /// <summary>
        /// Exception is checked twice. The first check reports an error already recorded without
        /// touching the wait handle, and the second catches errors stored by callbacks that ran
        /// during the wait. Validate throws InvalidOperationException once the handler has been
        /// disposed, so a second EndUpload after a successful one fails there.
        /// </summary>
        public void EndUpload(IAsyncResult result)
        {
            //Validate async parameters
            if (result == null)
            {
                throw new ArgumentNullException(string.Format("AsyncResult == null", new object[] { }));
            }

            UploadAsyncHandler haAsync = result as UploadAsyncHandler;
            if (haAsync  == null)
            {
                throw new ArgumentException(string.Format("IAsyncResult == null)", new object[] { }));
            }
            if (haAsync.Exception != null)
            {
                throw haAsync.Exception;
            }
            // Validate must run before IsCompleted, because IsCompleted dereferences the wait
            // handle that Dispose sets to null.
            haAsync.Validate();
            if (!haAsync.IsCompleted)
            {
                ActiveWait(haAsync);
            }
            if (haAsync.Exception != null)
            {
                throw haAsync.Exception;
            }
            haAsync.Dispose();
        }

        /// <summary>
        /// Waits in 100 ms slices and calls DoEvents between them, so the calling UI thread keeps
        /// processing messages while the transfer runs. The loop exits as soon as the handle is
        /// signalled. The IsCompleted check reads the same handle with a zero timeout and gives a
        /// second exit.
        /// </summary>
        private void ActiveWait(IAsyncResult asRes)
        {
            while (!asRes.AsyncWaitHandle.WaitOne(100, false))
            {
                System.Windows.Forms.Application.DoEvents();
                if (asRes.IsCompleted)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the flag that the request builders and reply callbacks check. If the handler is not
        /// yet completed, it is completed at once, which signals the wait handle and invokes the
        /// caller's callback, so EndUpload does not wait for a request already in flight.
        /// </summary>
        public void CancelUpload(IAsyncResult result)
        {
            UploadAsyncHandler haAsync = (UploadAsyncHandler)result;
            haAsync.Cancel = true;
            if (!haAsync.IsCompleted)
            {
                haAsync.Complete();
            }
        }

        /// <summary>
        /// Builds a GET_FILESIZE file service and sends it asynchronously. The reply is then
        /// handled inline if the send completed synchronously; otherwise this method spins with
        /// DoEvents until GetFileSizeCallback sets _bFileSizeFinished. When this returns, the size
        /// phase has finished, whether it succeeded or failed.
        /// </summary>
        private void ExecuteGetFileSizeService(ref UploadAsyncHandler fspAsyncHandler)
        {
            try
            {
                IAsyncResult asResult = null;
                if (!fspAsyncHandler.Cancel)
                {
                    // Each request gets a new DeviceService that the callback reads back from the
                    // handler to end the exchange. A null DevSrv makes the callbacks complete
                    // without parsing anything.
                    fspAsyncHandler.DevSrv = new DeviceService(_safetyOnlDev);
                    fspAsyncHandler.DevSrv.CreateFileService(new byte[] { }, string.Empty, DeviceFileCommands.GET_FILESIZE, _stDevFileName);
                    asResult = fspAsyncHandler.DevSrv.AsyncSend2(new AsyncCallback(GetFileSizeCallback), fspAsyncHandler);
                    fspAsyncHandler.Progress = UploadProgress.Filesize;
                }
                else
                {
                    // cancel by user
                    fspAsyncHandler.Exception = new CancelledByUserException();
                    fspAsyncHandler.Complete();
                }
                // On synchronous completion the reply is processed here by calling the callback
                // directly on this thread.
                if (asResult.CompletedSynchronously)
                {
                    GetFileSizeCallback(asResult);
                }
                else
                {
                    while (!_bFileSizeFinished)
                    {
                        System.Windows.Forms.Application.DoEvents();                         
                    }
                }
            }
            catch(Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                fspAsyncHandler.Exception = e;
                // SetCompletedSynchronously signals the wait handle but does not invoke the
                // caller's callback. A failure while building or sending the size request is
                // therefore reported only through EndUpload.
                fspAsyncHandler.SetCompletedSynchronously();
            }
        }

        /// <summary>
        /// Sends one READ request. It is called once from BeginUpload and then again from
        /// UploadCallback after each accepted chunk, so the chunk loop is a chain of request,
        /// callback, request rather than a loop in one method.
        /// </summary>
        private void ExecuteUploadService(ref UploadAsyncHandler fspAsyncHandler)
        {
            try
            {
                IAsyncResult asResult = null;
                if (!fspAsyncHandler.Cancel)
                {
                    fspAsyncHandler.DevSrv = new DeviceService(_safetyOnlDev);
                   
                    SafetyServiceWriter sswFileChunk;
                    // CreateFileService returns the service together with a writer for its request
                    // data. Whatever is written to the writer is copied into the request by
                    // SetData before sending.
                    SosActiveService requestUpload = fspAsyncHandler.DevSrv.CreateFileService(_abyPassword, _stUser, DeviceFileCommands.READ, _stDevFileName, out sswFileChunk);
                    // The request data is the current Position as a 32-bit offset followed by
                    // UInt32.MaxValue. For example, after two 1024-byte replies Position is 2048,
                    // so the next request asks from offset 2048. The uint cast truncates positions
                    // beyond 4 GiB.
                    sswFileChunk.Write((uint)fspAsyncHandler.Position);
                    sswFileChunk.Write(UInt32.MaxValue);
                    requestUpload.SetData(sswFileChunk.GetBuffer());
                    asResult = fspAsyncHandler.DevSrv.AsyncSend2(new AsyncCallback(UploadCallback), fspAsyncHandler);
                }
                else
                {
                    //cancel by user
                    fspAsyncHandler.Exception = new CancelledByUserException();
                    fspAsyncHandler.Complete();
                }
                if (asResult.CompletedSynchronously)
                {
                    UploadCallback(asResult);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                fspAsyncHandler.Exception = e;
                // Continue is false for the first request sent from BeginUpload, so that failure
                // only signals the handle and is reported by EndUpload. For later requests issued
                // from a callback, Complete also invokes the caller's callback.
                if (fspAsyncHandler.Continue && !fspAsyncHandler.IsCompleted)
                {
                    fspAsyncHandler.Complete();
                }
                else
                {
                    fspAsyncHandler.SetCompletedSynchronously();
                }
            }
        }       

        /// <summary>
        /// Ends the size exchange and rejects a missing reply or any frame error. It then parses
        /// the size and CRC. A size of 0 is treated as file not found. The success path does not
        /// complete the handler, which leaves it open for the READ phase. The flag at the end is
        /// set on every path, including after an exception, so the wait loop in
        /// ExecuteGetFileSizeService always ends once this has run.
        /// </summary>
        private void GetFileSizeCallback(IAsyncResult asResult)
        {
            UploadAsyncHandler haAsync = asResult.AsyncState as UploadAsyncHandler;
            try
            {
                if (haAsync.DevSrv == null)
                {
                    // Any Complete call in this callback also invokes the caller's callback, which
                    // then happens before BeginUpload has returned the handler.
                    haAsync.Complete();
                }
                else
                {
                    uint crc;
                    SosSrtsReply ssrReply = null;
                    SrtsFrameError frameError = SrtsFrameError.NO_ERROR;
                    haAsync.DevSrv.EndExecute(ref asResult, out ssrReply, out frameError);

                    if (ssrReply == null || frameError != SrtsFrameError.NO_ERROR )
                    {
                        Debug.WriteLine("Error in reply GetFileSize: " + frameError.ToString());
                        throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                    }

                    // The CRC is stored only when the size is non-zero and the upload was not
                    // cancelled. It is compared with a CRC of the whole stream once the last chunk
                    // arrives.
                    haAsync.Size = haAsync.DevSrv.ParseFileServiceGetSize(ssrReply, out crc);

                    if (haAsync.Cancel)
                    {
                        haAsync.Exception = new CancelledByUserException();
                        haAsync.Complete();
                    }
                    else if (haAsync.Size != 0)
                    {
                        haAsync.CRC = crc;
                    }
                    else
                    {
                        haAsync.Exception = new FileNotFoundException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                        haAsync.Complete();
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                haAsync.Exception = e;
                haAsync.Complete();
            }

            _bFileSizeFinished = true;
        }

        /// <summary>
        /// For each reply, parses one chunk, appends it to _file and sets Position from the stream
        /// position. On the end-of-file flag, it compares the stream length and a CRC computed from
        /// seed 0 with the values from the size query. A mismatch stores an exception, but the
        /// handler is completed either way. Example: size 2500 and replies of 1024, 1024 and 452
        /// bytes (the last flagged end of file) give Position 1024, 2048 and 2500, then the
        /// 2500-byte length and the CRC are checked.
        /// </summary>
        private void UploadCallback(IAsyncResult asResult)
        {
            UploadAsyncHandler haAsync = asResult.AsyncState as UploadAsyncHandler;
            try
            {
                if (haAsync.DevSrv == null)
                {
                    haAsync.Complete();
                    return;
                }       
                SosSrtsReply ssrReply = null;
                SrtsFrameError frameError = SrtsFrameError.NO_ERROR;
                haAsync.DevSrv.EndExecute(ref asResult, out ssrReply, out frameError);

                if (ssrReply == null || frameError != SrtsFrameError.NO_ERROR)
                {
                    Debug.WriteLine("Error in reply FileUpload: " + frameError.ToString());
                    throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                }  

                byte[] abyFileData;
                uint uiLen;
                bool bFinished = ParseFileServiceUpload(ssrReply, out abyFileData, out uiLen);

                // Bytes holds only the length of the latest chunk, not a running total.
                haAsync.Bytes = uiLen;

                // The write uses the length field from the reply as the byte count, not the
                // array's own length.
                _file.Write(abyFileData, 0, (int)uiLen);
                haAsync.Position = (ulong)_file.Position;

                if (bFinished)
                {
                    // The stream is rewound so the CRC covers it from byte 0. This matches the
                    // device CRC only if the stream contained nothing before the upload began.
                    _file.Position = 0;
                    uint crc = Helper.CalcCrcFromStream(0, _file);
                    if (haAsync.Size != (ulong)_file.Length || haAsync.CRC != crc)
                    {
                         haAsync.Exception = new Exception(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                    }
                    haAsync.Complete();
                }
                else if (haAsync.Cancel)
                {
                    haAsync.Exception = new Exception();
                    haAsync.Complete();
                }
                else
                {
                    // Continue set to true makes failures in the following requests complete the
                    // handler through Complete, which invokes the caller's callback, instead of
                    // only signalling the handle.
                    haAsync.Continue = true;
                    ExecuteUploadService(ref haAsync);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                haAsync.Exception = e;
                haAsync.Complete();
            }
        }

        #region Nested type: UploadAsyncHandler

        /// <summary>
        /// Holds the state of one upload and acts as its IAsyncResult. Completion means the
        /// ManualResetEvent is set. IsCompleted is a zero-timeout wait on it, so IsCompleted throws
        /// a NullReferenceException after Dispose has set the handle to null.
        /// </summary>
        internal class UploadAsyncHandler : IAsyncResult
        {
            private AsyncCallback _callback;
            private object _state;
            private Exception _ex;
            private DeviceService _servicecall;
            /// <summary>
            /// Set only by SetCompletedSynchronously, which the shown code calls only from the
            /// catch blocks of the request methods.
            /// </summary>
            private bool _bCompletedSynchronously = false;
            private bool _bIdentical = false;
            /// <summary>
            /// False for the first READ request and set to true by UploadCallback before each later
            /// one. ExecuteUploadService reads it to choose how a failure is reported.
            /// </summary>
            private bool _bContinue = false;
            private bool _bCancel = false;
            private uint _uiBytes;
            private UInt64 _ulSize;
            /// <summary>
            /// Number of bytes written to _file so far, which is also the offset requested by the
            /// next READ.
            /// </summary>
            private UInt64 _ulPosition = 0;
            private uint   _uiCRC;
            private IAsyncResult _asResultUpload;
            private ManualResetEvent _waitHandle;
            private UploadProgress _progress;

            public UploadAsyncHandler(AsyncCallback callback, object state)
            {
                _callback = callback;
                _state = state;
                _waitHandle = new ManualResetEvent(false);
            }

            public bool Cancel
            {
                get { return _bCancel; }
                set { _bCancel = value; }
            }

            public UInt64 Position
            {
                get { return _ulPosition; }
                set { _ulPosition = value; }
            }

            public UploadProgress Progress
            {
                get { return _progress; }
                set { _progress = value; }
            }

            public IAsyncResult UploadAsyncResult
            {
                get { return _asResultUpload; }
                set { _asResultUpload = value; }
            }

            public UInt64 Size
            {
                get { return _ulSize; }
                set { _ulSize = value; }
            }

            public uint CRC
            {
                get { return _uiCRC; }
                set { _uiCRC = value; }
            }

            public uint Bytes
            {
                get { return _uiBytes; }
                set { _uiBytes = value; }
            }

            /// <summary>
            /// The subtraction is unsigned. If Position exceeds Size, it wraps instead of going
            /// negative; for example, Size 100 and Position 120 give 2^64 minus 20.
            /// </summary>
            public UInt64 RemainingBytes
            {
                get { return _ulSize - _ulPosition; }
            }

            public DeviceService DevSrv
            {
                get { return _servicecall; }
                set { _servicecall = value; }
            }

            public bool Identical
            {
                get { return _bIdentical; }
                set { _bIdentical = value; }
            }

            public bool Continue
            {
                get { return _bContinue; }
                set { _bContinue = value; }
            }

            public Exception Exception
            {
                get { return _ex; }
                set { _ex = value; }
            }

            /// <summary>
            /// Signals completion without invoking the caller's callback, unlike Complete.
            /// </summary>
            public void SetCompletedSynchronously()
            {
                _waitHandle.Set();
                _bCompletedSynchronously = true;
            }

            /// <summary>
            /// The handle is set before the callback runs, so a callback that calls EndUpload finds
            /// the operation completed and does not wait. Exceptions thrown by the callback are
            /// swallowed. There is no guard against repeated calls, so each call invokes the
            /// callback again.
            /// </summary>
            public void Complete()
            {
                try
                {
                    _waitHandle.Set();

                    if (_callback != null)
                    {
                        _callback(this);
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Closes and drops the wait handle, state and callback. The null check makes a second
            /// Dispose do nothing. Afterwards Validate throws InvalidOperationException and
            /// AsyncState returns null.
            /// </summary>
            public void Dispose()
            {
                if (_waitHandle != null)
                {
                    _waitHandle.Close();
                    _waitHandle = null;
                    _state = null;
                    _callback = null;
                }
            }

            public void Validate()
            {
                if (_waitHandle == null)
                {
                    throw new InvalidOperationException();
                }
            }

            #region Implementation of IAsyncResult

            public object AsyncState
            {
                get { return _state; }
            }

            public bool CompletedSynchronously
            {
                get { return _bCompletedSynchronously; }
            }

            /// <summary>
            /// The public property is typed as ManualResetEvent, and the explicit interface member
            /// below returns the same object as a WaitHandle.
            /// </summary>
            public ManualResetEvent AsyncWaitHandle
            {
                get { return _waitHandle; }
            }

            WaitHandle IAsyncResult.AsyncWaitHandle
            {
                get { return AsyncWaitHandle; }
            }

            public bool IsCompleted
            {
                get { return _waitHandle.WaitOne(0, false); }
            }

            #endregion
        }
        #endregion

        #region Serialize Upload

        /// <returns>true wenn fertig</returns>
        internal bool ParseFileServiceUpload(SosSrtsReply srReply, out byte[] abyFileData, out uint uiLen)
        {
            // The reply code must be 1, otherwise SrtsServiceFailedException carries the code. The
            // data starts with a UInt32 return code. Both 0 and READ_EOF carry a UInt32 length
            // followed by that many bytes, and any other return code throws
            // SrtsParseValidReplyException. The result is true only for READ_EOF, which tells
            // UploadCallback to stop requesting chunks.
            if (1 != srReply.ReplyCode)
            {
                throw new SrtsServiceFailedException(srReply.ReplyCode);
            }

            SafetyServiceReader sosReader = new SafetyServiceReader(srReply.GetData());
            uint uiRetCode = sosReader.ReadUInt32();

            if ((0 == uiRetCode) || (DeviceFileCommands.READ_EOF == (DeviceFileCommands)uiRetCode))
            {
                uiLen = sosReader.ReadUInt32();

                //buffer
                abyFileData = new byte[uiLen];
                // The freshly allocated array is replaced by the array ReadBytes returns, so the
                // reply's data becomes the chunk.
                abyFileData = sosReader.ReadBytes(uiLen);

                // Every chunk is also passed to SosApplicationLogin with the device file name.
                // When a test manipulation manager is registered and returns the marker string for
                // this file, a copy with its last byte changed is passed instead, while the chunk
                // written to the stream stays unchanged. For example, 0x10 becomes 0x11 and 0xFE
                // becomes 0xFF mod 255, which is 0. A zero-length chunk makes the index -1 and
                // throws IndexOutOfRangeException.
                if (SrtsTestHelper.DataManipulationManager != null)
                {
                    var stManipulation =
                        (string)(SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(_stDevFileName,
                            "ObjectListUploadForCompare"));

                    if (stManipulation == "CorruptObjectListOnUpladForCompare")
                    {
                        //create a copy not to corrupt the orginal data
                        byte[] abyCopy = new byte[abyFileData.Length];
                        Array.Copy(abyFileData, abyCopy, abyFileData.Length);

                        abyCopy[abyFileData.Length - 1] = (byte)((byte)(abyCopy[abyFileData.Length - 1] + 1) % 255);

                        SosApplicationLogin.SetCurrentDeviceObjectListChunksCallback(abyCopy,_stDevFileName);
                    }
                    else
                    {
                        SosApplicationLogin.SetCurrentDeviceObjectListChunksCallback(abyFileData,_stDevFileName);
                    }
                }
                else
                {
                    SosApplicationLogin.SetCurrentDeviceObjectListChunksCallback(abyFileData, _stDevFileName);
                }

            }
            else
            {
                // The out parameters must be assigned before the throw for the method to compile.
                uiLen = 0;
                abyFileData = new byte[] { };
                throw new SrtsParseValidReplyException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            return (DeviceFileCommands.READ_EOF == (DeviceFileCommands)uiRetCode);
        }

        #endregion
    }


    /// <summary>
    /// Writes the caller's stream to a device file. The three-argument constructor selects custom
    /// service requests without credentials, and the five-argument constructor selects file service
    /// requests with password and user. In the second mode each reply's length and checksum are
    /// verified.
    /// </summary>
    public class FileDownload : Core.Online.IFileDownload2
    {
        private Stream _file;
        private string _stDevFileName;
        /// <summary>
        /// True only when built by the constructor that takes credentials. It selects both how each
        /// request is built and how each reply is checked.
        /// </summary>
        private bool _bIsSrtsFile;
        private SafetyOnlineDevice _safetyOnlDev;
        private byte[] _abyPassword;
        private string _stUser;

        internal FileDownload(Stream file, string stDevFileName, SafetyOnlineDevice sonldev)
        {
            _safetyOnlDev = sonldev;
            _file = file;
            _stDevFileName = stDevFileName;
            _bIsSrtsFile = false;
            _abyPassword = null;
            _stUser = null;
        }

        internal FileDownload(Stream file, string stDevFileName, SafetyOnlineDevice sonldev, byte[] abyPassword, string stUser)
        {
            _safetyOnlDev = sonldev;
            _file = file;
            _stDevFileName = stDevFileName;
            _bIsSrtsFile = true;
            _abyPassword = abyPassword;
            _stUser = stUser;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException for foreign results. Sent is the count of
        /// bytes whose replies have been accepted, and total is the stream length captured at the
        /// start.
        /// </summary>
        public void GetProgress(IAsyncResult asRes, out DownloadProgress state, out long lBytesSent, out long lBytesTotal)
        {
            DownloadAsyncHandler aha = (DownloadAsyncHandler)asRes;
            state = aha.Progress;
            lBytesSent = (long)aha.Position;
            lBytesTotal = (long)aha.Size;
        }

        /// <summary>
        /// Size is fixed from the stream length now, and the first chunk is sent before returning.
        /// bForceOverride is not read. For an empty stream, a zero-byte first chunk is still sent,
        /// and after its reply Position 0 equals Length 0, so the download completes.
        /// </summary>
        public IAsyncResult BeginDownload(bool bForceOverride, AsyncCallback callback, object state)
        {
            DownloadAsyncHandler haAsync = new DownloadAsyncHandler(callback, state);
            haAsync.Progress = DownloadProgress.File;
            haAsync.Size = (ulong)_file.Length;
            haAsync.Bytes = 0;
            haAsync.Position = 0;                  // start from file beginning

            ExecuteDownloadService(ref haAsync);

            return haAsync;
        }

        /// <summary>
        /// Follows the same order as EndUpload: check the stored error, validate, wait if needed,
        /// recheck the error, then dispose. A handler that has already been disposed throws
        /// InvalidOperationException.
        /// </summary>
        public void EndDownload(IAsyncResult result)
        {
            //Validate async parameters
            if (result == null)
            {
                throw new ArgumentNullException(string.Format("AsyncResult == null", new object[] {}));
            }

            DownloadAsyncHandler haAsync = result as DownloadAsyncHandler;
            if (haAsync == null)
            {
                throw new ArgumentException(string.Format("IAsyncResult == null)", new object[] { }));
            }
            if (haAsync.Exception != null)
            {
                throw haAsync.Exception;
            }
            haAsync.Validate();
            if (!haAsync.IsCompleted)
            {
                ActiveWait(haAsync);
            }
            if (haAsync.Exception != null)
            {
                throw haAsync.Exception;
            }

            haAsync.Dispose();
        }

        /// <summary>
        /// Waits in 100 ms slices with DoEvents in between, as in the upload's wait loop.
        /// </summary>
        private void ActiveWait(IAsyncResult asRes)
        {
            while (!asRes.AsyncWaitHandle.WaitOne(100, false))
            {
                System.Windows.Forms.Application.DoEvents();
                if (asRes.IsCompleted)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the cancel flag for the next reply callback, and completes at once if the download
        /// is not yet completed, which also invokes the caller's callback.
        /// </summary>
        public void CancelDownload(IAsyncResult result)
        {
            DownloadAsyncHandler haAsync = (DownloadAsyncHandler)result;

            haAsync.Cancel = true;
            if (!haAsync.IsCompleted)
            {
                haAsync.Complete();
            }
        }

        /// <summary>
        /// Chunk size is the telegram's MaxTelegramDataSize minus what the request writer already
        /// holds, minus FileDownloadHeaderSize, clipped to the bytes left in the stream. For
        /// example, 1000 minus 40 minus 12 gives 948, so a 2000-byte stream goes out as 948, 948
        /// and 104 bytes. The running CRC and the end offset Position plus chunk length are passed
        /// to CloseFileDownloadService to finish the request.
        /// </summary>
        private void ExecuteDownloadService(ref DownloadAsyncHandler fspAsyncHandler)
        {
            try
            {
                IAsyncResult asResult = null;
                if (!fspAsyncHandler.Cancel)
                {
                    SosActiveService requestDownload = null;
                    fspAsyncHandler.DevSrv = new DeviceService(_safetyOnlDev);

                    // The first chunk is recognised by Position being 0. It uses WRITE_CREATE or
                    // service 0x282, and every later chunk uses WRITE_APPEND or service 0x382.
                    bool bIsFirstFileSend = fspAsyncHandler.Position == 0;
                    uint serviceRemainingSize = 0;
                    DeviceFileCommands fileWriteCommand = DeviceFileCommands.WRITE_CREATE;
                    SafetyServiceWriter sswFileChunk;
                    if (_bIsSrtsFile)
                    {
                        if (!bIsFirstFileSend)
                        {
                            fileWriteCommand = DeviceFileCommands.WRITE_APPEND;
                        }

                        requestDownload =
                            fspAsyncHandler.DevSrv.CreateFileService(
                                    _abyPassword,
                                    _stUser,
                                    fileWriteCommand,
                                    _stDevFileName,
                                    out sswFileChunk);

                        serviceRemainingSize =
                            requestDownload.MaxTelegramDataSize
                            - sswFileChunk.Length
                            - fspAsyncHandler.DevSrv.FileDownloadHeaderSize;
                    }
                    else
                    {
                        ushort usSvc = 0x282;
                        if (!bIsFirstFileSend)
                        {
                            usSvc = 0x382;
                        }
                        requestDownload = fspAsyncHandler.DevSrv.CreateCustomServiceFileDownloadService(usSvc, _stDevFileName, out sswFileChunk);

                        serviceRemainingSize = requestDownload.MaxTelegramDataSize - sswFileChunk.Length - fspAsyncHandler.DevSrv.FileDownloadHeaderSize;
                    }


                    // The stream is repositioned from Position for every chunk, so it must be
                    // seekable and must not change while the download runs.
                    _file.Position = (long)fspAsyncHandler.Position;
                    /*
                     * serviceRemainingSize is uint, then convert the Length to uint
                     * in order to check remaining buffer size is bigger than needed.
                     */
                    Debug.Assert((_file.Length >= _file.Position));
                    // Comparing as long before narrowing means the cast to uint only ever sees a
                    // value smaller than the current chunk size.
                    if ((_file.Length - _file.Position) < (long)serviceRemainingSize)
                    {
                        serviceRemainingSize = (uint)((_file.Length - _file.Position));

                    }

                    byte[] abyFileData = new byte[serviceRemainingSize];
                    _file.Read(abyFileData, 0, (int)serviceRemainingSize);
                    // The previous CRC value is the seed, starting from the field default of 0.
                    // After each chunk it therefore covers the stream from byte 0 to the end of
                    // that chunk, which is what DownloadCallback compares with the device
                    // checksum.
                    fspAsyncHandler.DevFileCRC32 = SosHelper.CrcCalculator.CalculateEther32Crc(fspAsyncHandler.DevFileCRC32, abyFileData);

                    fspAsyncHandler.DevSrv.CloseFileDownloadService(
                        requestDownload, 
                        sswFileChunk,
                        abyFileData, 
                        (uint)fspAsyncHandler.Position + serviceRemainingSize, 
                        fspAsyncHandler.DevFileCRC32);

                    // Bytes holds the length of the chunk in flight. DownloadCallback adds it to
                    // Position only after the reply is accepted, so a rejected chunk does not
                    // advance the position.
                    fspAsyncHandler.Bytes = serviceRemainingSize;
                    asResult = fspAsyncHandler.DevSrv.AsyncSend2(new AsyncCallback(DownloadCallback), fspAsyncHandler);
                }
                else
                {
                    // cancel by user
                    fspAsyncHandler.Exception = new CancelledByUserException();
                    fspAsyncHandler.Complete();
                }
                if (asResult.CompletedSynchronously)
                {
                    DownloadCallback(asResult);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                fspAsyncHandler.Exception = e;
                // A failure on the first chunk only signals the handle for EndDownload. For chunks
                // sent from DownloadCallback, Continue is true, so Complete also invokes the
                // caller's callback.
                if (fspAsyncHandler.Continue && !fspAsyncHandler.IsCompleted)
                {
                    fspAsyncHandler.Complete();
                }
                else
                {
                    fspAsyncHandler.SetCompletedSynchronously();
                }
            }
        }

        /// <summary>
        /// Ends the exchange and rejects a missing reply or frame error. In credential mode, the
        /// reported length must equal Position plus Bytes and the checksum must equal the running
        /// CRC. A mismatch completes the handler, which makes IsCompleted true and skips the next
        /// step. Otherwise Position advances; if it reaches the stream length the download
        /// completes, else the next chunk is sent. Example: after the first 948-byte reply of a
        /// 2000-byte stream, Position becomes 948.
        /// </summary>
        private void DownloadCallback(IAsyncResult asResult)
        {
            DownloadAsyncHandler haAsync = asResult.AsyncState as DownloadAsyncHandler;
            try
            {
                if (haAsync.DevSrv == null)
                {
                    haAsync.Complete();
                    return;
                }

                SosSrtsReply ssrReply = null;
                SrtsFrameError frameError = SrtsFrameError.NO_ERROR;
                haAsync.DevSrv.EndExecute(ref asResult, out ssrReply, out frameError);

                if (ssrReply == null || frameError != SrtsFrameError.NO_ERROR)
                {
                    Debug.WriteLine("Error in reply FileDownload: " + frameError.ToString());
                    throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                }

                if (_bIsSrtsFile)
                {
                    uint uiLen;
                    uint uiChecksum;
                    haAsync.DevSrv.ParseFileSrvDownload(ssrReply, out uiLen, out uiChecksum);
                    // The reported length is checked against the end offset sent with this chunk,
                    // not against the chunk length. For example, the second 948-byte chunk must be
                    // answered with 1896.
                    if (uiLen != (haAsync.Bytes + haAsync.Position) || uiChecksum != haAsync.DevFileCRC32)
                    {
                        haAsync.Exception = new Exception(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                        haAsync.Complete();
                    }
                }
                else
                {
                    haAsync.DevSrv.ParseCstFileSrvDownload(ssrReply);
                }

                // Cancel is checked after the reply has been accepted, so the chunk in flight has
                // already been written on the device.
                if (haAsync.Cancel)
                {
                    haAsync.Exception = new CancelledByUserException();
                    haAsync.Complete();
                }

                // IsCompleted is true here if a length or checksum mismatch or a cancel has
                // already completed the handler. In that case Position is not advanced and no
                // further chunk is sent.
                if (!haAsync.IsCompleted)
                {
                    haAsync.Position = haAsync.Bytes + haAsync.Position;
                    // The end test compares with the stream length at this moment, not with Size
                    // captured by BeginDownload.
                    if ((long)haAsync.Position == _file.Length)
                    {
                        // download has been complete
                        haAsync.Complete();
                    } 
                    else
                    {
                        // download next file chunk
                        haAsync.Continue = true;
                        ExecuteDownloadService(ref haAsync);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                haAsync.Exception = e;
                haAsync.Complete();
            }
        }

        #region Nested type: DownloadAsyncHandler
        /// <summary>
        /// Holds the state of one download and acts as its IAsyncResult. It works like the upload
        /// handler, with an extra running CRC. IsCompleted is a zero-timeout wait on the
        /// ManualResetEvent and throws after Dispose.
        /// </summary>
        private class DownloadAsyncHandler : IAsyncResult
        {
            private AsyncCallback _callback;
            private object _state;
            private Exception _ex;
            private DeviceService _servicecall;
            private bool _bCompletedSynchronously = false;
            private bool _bIdentical = false;
            /// <summary>
            /// Set to true by DownloadCallback before each chunk after the first, and read by
            /// ExecuteDownloadService to choose how a failure is reported.
            /// </summary>
            private bool _bContinue = false;
            private bool _bCancel = false;
            private uint _uiBytes;
            private ulong _ulSize;
            /// <summary>
            /// Offset of the next chunk to send, equal to the number of bytes the device has
            /// confirmed so far.
            /// </summary>
            private ulong _ulPosition = 0;
            /// <summary>
            /// Running CRC over all bytes sent so far. It starts at 0 and is used as the seed for
            /// each new chunk.
            /// </summary>
            private uint _deviceFileCRC32;
            private IAsyncResult _asResultDownload;
            private ManualResetEvent _waitHandle;
            private DownloadProgress _progress;

            public DownloadAsyncHandler(AsyncCallback callback, object state)
            {
                _callback = callback;
                _state = state;
                _waitHandle = new ManualResetEvent(false);
            }

            public bool Cancel
            {
                get { return _bCancel; }
                set { _bCancel = value; }
            }

            public ulong Position
            {
                get { return _ulPosition; }
                set { _ulPosition = value; }
            }

            public DownloadProgress Progress
            {
                get { return _progress; }
                set { _progress = value; }
            }

            public IAsyncResult DownloadAsyncResult
            {
                get { return _asResultDownload; }
                set { _asResultDownload = value; }
            }

            public ulong Size
            {
                get { return _ulSize; }
                set { _ulSize = value; }
            }

            public uint Bytes
            {
                get { return _uiBytes; }
                set { _uiBytes = value; }
            }

            /// <summary>
            /// Unsigned subtraction, which wraps around to a very large value if Position ever
            /// exceeds Size.
            /// </summary>
            public UInt64 RemainingBytes
            {
                get { return _ulSize - _ulPosition; }
            }

            public DeviceService DevSrv
            {
                get { return _servicecall; }
                set { _servicecall = value; }
            }

            public UInt32 DevFileCRC32
            {
                get { return _deviceFileCRC32; }
                set { _deviceFileCRC32 = value; }
            }

            public bool Identical
            {
                get { return _bIdentical; }
                set { _bIdentical = value; }
            }

            public bool Continue
            {
                get { return _bContinue; }
                set { _bContinue = value; }
            }

            public Exception Exception
            {
                get { return _ex; }
                set { _ex = value; }
            }

            /// <summary>
            /// Signals completion without invoking the caller's callback, as used by the failure
            /// path for the first chunk.
            /// </summary>
            public void SetCompletedSynchronously()
            {
                _waitHandle.Set();
                _bCompletedSynchronously = true;
            }

            /// <summary>
            /// Sets the handle before invoking the callback and swallows exceptions the callback
            /// throws. Repeated calls invoke the callback again.
            /// </summary>
            public void Complete()
            {
                try
                {
                    _waitHandle.Set();

                    if (_callback != null)
                    {
                        _callback(this);
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// The null check makes a second Dispose do nothing. Afterwards Validate throws
            /// InvalidOperationException and IsCompleted throws NullReferenceException.
            /// </summary>
            public void Dispose()
            {
                if (_waitHandle != null)
                {
                    _waitHandle.Close();
                    _waitHandle = null;
                    _state = null;
                    _callback = null;
                }
            }

            public void Validate()
            {
                if (_waitHandle == null)
                {
                    throw new InvalidOperationException();
                }
            }

            #region Implementation of IAsyncResult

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

            /// <summary>
            /// Completion is read from the event itself, so the flag and the handle can never
            /// disagree.
            /// </summary>
            public bool IsCompleted
            {
                get { return _waitHandle.WaitOne(0, false); }
            }

            #endregion
        }
        #endregion
    }
}
