/*
 * Sends file-system requests to an online device through IOnlineDevice3: listing a directory,
 * deleting and renaming files and directories, creating a directory, and reading the name,
 * checksum and size of one or many files. Each asynchronous operation builds a tagged service
 * request, starts it with BeginExecuteService and returns its own handler object. The matching
 * callback reads the tagged reply, stores results or an Exception on the handler and calls
 * Complete. The End method then waits on the handler's event, disposes it and rethrows any stored
 * exception. Directory listings answered with code 27 are continued from the callback, and
 * multi-file content info is gathered in rounds sized to the request buffer. Nonzero device status
 * codes become exceptions with resource-based messages.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using SA = System.Array;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "As Service that has to deal with other classes (like the writers and readers) a high coupling is hardly avoidably.")]
    public class DirectoryFunctionService : IDirectoryFunctionService5
    {
        /// <summary>
        /// Shared by every method: each request is created, executed and its reply read through
        /// this device, and the same device supplies the text encoding used to write and read file
        /// and directory names.
        /// </summary>
        private readonly IOnlineDevice3 _onlineDevice;

        /// <summary>
        /// Stores the device as given, with no null check. A null device fails only when a request
        /// is first built. In the Begin methods that failure is stored on the returned handler;
        /// CreateDirectory lets it propagate.
        /// </summary>
        public DirectoryFunctionService(IOnlineDevice3 onlineDevice)
        {
            _onlineDevice = onlineDevice;
        }

        #region [ class FunctionServiceAsyncHandler ]
        /// <summary>
        /// IAsyncResult used by the directory listing, rename and delete calls. The wait handle is
        /// signalled by Complete; Dispose closes it, after which
        /// Validate throws.
        /// </summary>
        private class FunctionServiceAsyncHandler : IAsyncResult, IDisposable
        {
            /// <summary>
            /// Entries gathered so far for a listing. ReadDirInfoCallback replaces this array with
            /// a longer one for each continuation page, so once the handler completes it holds the
            /// entries of every page.
            /// </summary>
            internal DirInfo[] _dir;
            /// <summary>
            /// Last device status read from a reply. After parsing, the listing callback uses it to
            /// choose between requesting another page (27), success (0 or 21) and failure (any
            /// other value).
            /// </summary>
            int _nError;
            /// <summary>
            /// Path the request was made for: the listed path, the deleted name, or the old name
            /// for renames. It is exposed through Path.
            /// </summary>
            readonly internal string _strPath;
            bool _bErrorDirectory;

            AsyncCallback _callback;
            object _state;
            bool	_bCompletedSynchronously;
            /// <summary>
            /// Failure handed to the End method. Unlike FileContentInfoAsyncHandler.Exception, each
            /// assignment here overwrites the previous one.
            /// </summary>
            Exception _ex;

            /// <summary>
            /// Starts unsignalled. Complete sets it, and Dispose closes it and clears the field,
            /// which is what makes Validate throw afterwards.
            /// </summary>
            System.Threading.ManualResetEvent _waitHandle;

            public FunctionServiceAsyncHandler(string path, AsyncCallback callback, object state)
            {
                _callback = callback;
                _state = state;
                _strPath = path;
                _waitHandle = new System.Threading.ManualResetEvent(false);
            }

            public string Path
            {
                get { return _strPath; }
            }

            public bool SetErrorDir
            {
                set { _bErrorDirectory = value; }
            }

            public int Error
            {
                get { return _nError; }
                set { _nError = value; }
            }

            public Exception Exception
            {
                get { return _ex; }
                set { _ex = value; }
            }

            /// <summary>
            /// Records the flag only; the event is signalled by Complete once the last page has
            /// been read.
            /// </summary>
            public bool SetCompletedSynchronously
            {
                set
                {
                    _bCompletedSynchronously = value;
                }
            }

            /// <summary>
            /// Sets the event before invoking the callback, so a callback that calls the matching
            /// End method does not block on it. Any exception thrown by the caller's callback is
            /// swallowed here, so it never reaches the reply processing that called Complete.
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

            #region IAsyncResult implementation
            public object AsyncState
            {
                get { return _state; }
            }
            public bool CompletedSynchronously
            {
                get	{ return _bCompletedSynchronously; }
            }
            /// <summary>
            /// Exposes the concrete ManualResetEvent so the End methods can wait on it. After
            /// Dispose this returns null.
            /// </summary>
            public System.Threading.ManualResetEvent AsyncWaitHandle    
            {
                get	{ return _waitHandle; }
            }
            System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
            {
                get { return AsyncWaitHandle; }
            }
            /// <summary>
            /// Polls the event without blocking; it becomes true once Complete has run.
            /// </summary>
            public bool IsCompleted
            {
                get { return _waitHandle.WaitOne(0, false); }
            }
            #endregion IAsyncResult implementation

            #region [class IDisposable]

            #region [IDisposable implementation]
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion [IDisposable implementation]

            bool _disposedValue;
            /// <summary>
            /// Only the first call does any work. The event is closed, and the state and callback
            /// references are dropped so the handler no longer keeps them alive.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!_disposedValue)
                {
                    // Check that this object is disposed
                    if (disposing && (_waitHandle != null))
                    {
                        _waitHandle.Close();
                        _waitHandle = null;
                        _state = null;
                        _callback = null;
                    }
                    _disposedValue = true;
                }
            }
            #endregion [class IDisposable]
            /// <summary>
            /// Guards the End methods against reuse: a handler already disposed by an earlier End
            /// call has no event left, so a second End call on it throws InvalidOperationException.
            /// </summary>
            public void Validate()
            {
                if (_waitHandle == null)
                    throw new System.InvalidOperationException();
            }
        }

        #endregion [ class FunctionServiceAsyncHandler ]

        /// <summary>
        /// Sends a directory listing request for path. The returned handler is always non-null;
        /// request setup failures are stored on the handler and complete it, so
        /// EndGetDirectoryInfo throws them.
        /// </summary>
        public IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object state, string path, bool bWasAlreadyConnected)
        {
            // Create and execute Service
            ITaggedServiceWriter service;
            IAsyncResult asRes = null;
            // The handler is created before the try block so that it can carry any setup failure
            // back to the caller.
            FunctionServiceAsyncHandler daAsyncResult = new FunctionServiceAsyncHandler(path, callback, state);
            try
            {
                // The same pair of arguments is used for the continuation requests sent from
                // ReadDirInfoCallback.
                service = _onlineDevice.CreateService(8, 12);
                IDataNodeWriter writer;
                // Tag 11 carries the path. The zero fill byte pads the data to the alignment given
                // when the tag was added.
                writer = service.AddDataTag(11, ContentAlignment.Align40);
                writer.Write( path, FileTransferHelper.GetFileEncoding(_onlineDevice) );
                writer.AlignWithFillByte(0x00);

                // The handler is passed as the state, so ReadDirInfoCallback finds it through
                // AsyncState.
                asRes = _onlineDevice.BeginExecuteService(service, ReadDirInfoCallback, daAsyncResult);
                // ReadDirInfoCallback is run here, on the calling thread, only when the device
                // result reports synchronous completion.
                if (asRes.CompletedSynchronously)
                {
                    daAsyncResult.SetCompletedSynchronously = true;
                    ReadDirInfoCallback(asRes);
                }

            }
            catch (Exception e)
            {
                // Complete is called so that End does not wait forever. The caller's callback
                // therefore runs before this method returns.
                daAsyncResult.Exception = e;
                daAsyncResult.Complete();
            }

            return daAsyncResult;
        }

        public void CancelGetDirectoryInfo(IAsyncResult result)
        {
        }

        public IDirInfo[] EndGetDirectoryInfo(IAsyncResult result)
        {
            // string.Format with no arguments returns the text unchanged, so the parameter name
            // reported is the literal text "result==null".
            if (result == null)
                throw new ArgumentNullException(string.Format("result==null", SA.Empty<object>()));

            // Only handlers created by this class pass this cast. Results from other services, or
            // a FileContentInfoAsyncHandler, are rejected.
            FunctionServiceAsyncHandler asyncResult = result as FunctionServiceAsyncHandler;
            if (asyncResult == null)
                throw new ArgumentException(string.Format("result", SA.Empty<object>()));
            
            // The stored exception is rethrown only after waiting, so a failure recorded while
            // the caller waits is still reported.
            
            asyncResult.Validate();
            // Blocks until Complete has signalled the event; Dispose
            // then closes it, so a second End call fails in Validate.
            asyncResult.AsyncWaitHandle.WaitOne();

            // Disposing before reading Exception and _dir loses nothing, because Dispose only
            // releases the event, the state and the callback.
            asyncResult.Dispose();

            if (asyncResult.Exception != null)
                throw asyncResult.Exception;

            // When no exception was stored, the callback has already assigned this array, so the
            // value returned is not null; it may be empty.
            IDirInfo[] RetVal = asyncResult._dir;
            return RetVal;
        }

        /// <summary>
        /// The same method handles the first reply and every continuation reply; each call merges
        /// its page into the handler before deciding whether to continue.
        /// </summary>
        private void ReadDirInfoCallback(IAsyncResult asRes)
        {
            // Holds only the entries parsed from this reply; entries from earlier pages are merged
            // in after parsing.
            LList<DirInfo> _dirs = new LList<DirInfo>();
            // One DirInfo is filled per entry tag. It is replaced by a fresh instance after each
            // entry, whether or not that entry was added.
            DirInfo DI = new DirInfo();
            // The state is the FunctionServiceAsyncHandler passed by BeginGetDirectoryInfos or by
            // the continuation request below.
            FunctionServiceAsyncHandler asyncResult = asRes.AsyncState as FunctionServiceAsyncHandler;
            Debug.Assert(asyncResult != null);

            try
            {
                // Takes the value read from tag 31, which is sent back unchanged in the
                // continuation request. It stays 0 when the reply has no such tag.
                UInt32 uiFlags = 0;
                IServiceReader reader = _onlineDevice.EndExecuteService(asRes);
                // success is initialised once here and not again per entry, so whether an entry is
                // kept depends on the last of tags 14, 15, 31 or 8 read so far, possibly in an
                // earlier entry. Example: an entry holding only tag 31 sets it false and is
                // dropped; a following entry with a name tag sets it true again and is kept.
                bool success = true;
                // Each outer tag may add entries, and the accumulated array is rebuilt once per
                // reply, so entries already in _dir are kept in front of the new ones.
                foreach (IServiceTagReader tagOuter in reader)
                {
                    // Tag 141 wraps the entries. Each child of it is one entry, whose own children
                    // carry that entry's fields.
                    if (tagOuter.TagId == 141)
                    {
                        foreach (IServiceTagReader tag in tagOuter)
                        {
                            foreach (IServiceTagReader tagInner in tag)
                            {
                                switch (tagInner.TagId)
                                {
                                    case 14:
                                        {
                                            success = true;
                                            DI.Name = tagInner.ReadString(FileTransferHelper.GetFileEncoding(_onlineDevice));
                                            break;
                                        }
                                    case 15:
                                        {
                                            success = true;
                                            // Five values are read in sequence from this single
                                            // tag: creation, last access and last modification
                                            // times, then the size and the flags.
                                            DI.setCreation(tagInner.ReadUInt());
                                            DI.setLastAccess(tagInner.ReadUInt());
                                            DI.setLastModification(tagInner.ReadUInt());
                                            DI.Size = tagInner.ReadUInt();
                                            DI.Flag = tagInner.ReadUInt();
                                            break;
                                        }
                                    case 31:    //Start Index
                                        {
                                            // An entry carrying this tag is not added as a listing
                                            // entry, unless a later tag 14 or 15 in the same entry
                                            // sets success again.
                                            uiFlags = tagInner.ReadUInt();
                                            success = false;
                                            break;
                                        }
                                    case 17:    //Additional infos
                                        DI.AdditionalDirInfoFlags = (AdditionalDirInfo)tagInner.ReadUInt();
                                        break;
                                    case 8:
                                        {
                                            // Overwritten by each tag 8, so the last one in the
                                            // reply decides. A top-level tag 65407 can also
                                            // overwrite it.
                                            asyncResult.Error = tagInner.ReadUShort();
                                            success = false;
                                            break;
                                        }
                                    // Tags 9 to 13 and 16 are recognised but ignored. Like unknown
                                    // tags, they fall through to ReadBytes.
                                    case 9:
                                        break;
                                    case 10:
                                        break;
                                    case 11:
                                        break;
                                    case 12:
                                        break;
                                    case 13:
                                        break;
                                    case 16:
                                        break;
                                }
                                // ReadBytes runs for every inner tag, whether or not a case above
                                // has already read from it.
                                tagInner.ReadBytes();
                            }
                            if (success)
                            {
                                _dirs.Add(DI);
                            }

                            // A new instance per entry keeps the entries already added from being
                            // changed by fields read later.
                            DI = new DirInfo();
                        }
                    }
                    else if (tagOuter.TagId == 65407)
                    {
                        // A top-level tag 65407 carries a status read as a signed short. It
                        // overwrites any status taken from an entry's tag 8.
                        asyncResult.Error = tagOuter.ReadShort();
                    }
                }

                    // First page: the array is sized to this reply's entries. Example: a reply
                    // with 3 kept entries gives a 3-element array.
                    if (asyncResult._dir == null || asyncResult._dir.Length == 0)
                    {
                        asyncResult._dir = new DirInfo[_dirs.Count];
                        _dirs.CopyTo(asyncResult._dir);
                    }
                    else
                    {
                        // Later pages: the earlier entries go in front, keeping arrival order.
                        // Example: 5 entries from earlier pages plus 3 now give an 8-element
                        // array.
                        _dirs.InsertRange(0, asyncResult._dir);
                        int _newLength = _dirs.Count;
                        asyncResult._dir = new DirInfo[_newLength];
                        _dirs.CopyTo(asyncResult._dir);
					}

                    // Status 27 makes this callback request the next page on the same handler, so
                    // the caller's End keeps waiting. Complete is not called on this path. Error
                    // keeps the value 27 until a later reply overwrites it.
                    if (asyncResult.Error == 27)
                    {
                        ITaggedServiceWriter serviceWriter = _onlineDevice.CreateService(8, 12);
                        // The continuation request carries only tag 12, holding the value from tag
                        // 31; the path is not sent again.
                        serviceWriter.AddDataTag(12, ContentAlignment.Align40).Write(uiFlags);
                        asRes = _onlineDevice.BeginExecuteService(serviceWriter, ReadDirInfoCallback, asyncResult);
                        if (asRes.CompletedSynchronously)
                        {
                            asyncResult.SetCompletedSynchronously = true;
                            // When the device completes synchronously, this recurses into
                            // ReadDirInfoCallback, one nesting level per page.
                            ReadDirInfoCallback(asRes);
                        }
                        return;
                    }
                    //error occured no directorys
                    else if (asyncResult.Error != 0 && asyncResult.Error != 21)
                    {
                        // Messages are looked up by name from the resource manager. Statuses not
                        // listed fall back to DirectoryInfoFailed.
                        string strText = "";
                        switch (asyncResult.Error)
                        {
                            case 1:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFile");
                                break;
                            case 14:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError");
                                break;
                            case 0x800:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
                                break;
                            case 0x801:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
                                break;
                            case 18:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
                                break;
                            case 13:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
                                break;
                            case 0x302:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrCmdGroupNotFound");
                                break;
                            default:
                                strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DirectoryInfoFailed");
                                break;
                        }
                        asyncResult.Exception = new Exception(strText);
                    }
                    // Reached on success and on a device error status. End then either returns
                    // _dir or throws the stored exception.
                    asyncResult.Complete();
            }
            catch (Exception e)
            {
                // Any exception while reading, merging or starting a continuation ends the
                // listing. The error flag on the handler is set only here.
                asyncResult.Exception = e;
                asyncResult.SetErrorDir = true;
                asyncResult.Complete();
            }
        }

        //Rename File and Folder
        public IAsyncResult BeginRename(IAsyncResult callback, object state, string fileNameNew, string fileNameOld)
        {
            // No request is built; calling this never reaches the device.
            throw new InvalidOperationException("This operation is not supported. Please use BeginRenameFile or BeginRenameDir instead");
        }

        public void EndRename(IAsyncResult result)
        {
            throw new InvalidOperationException("This operation is not supported. Please use EndRenameFile or EndRenameDir instead");
        }

        //Delete file

        public IAsyncResult BeginDeleteFile(AsyncCallback callback, object state, string fileName)
        {
            ITaggedServiceWriter service;
            IAsyncResult asRes = null;
            FunctionServiceAsyncHandler daAsyncResult = new FunctionServiceAsyncHandler(fileName, callback, state);
            try
            {
                // File deletion puts the name in tag 1. The directory requests in this class carry
                // their path in tag 11 instead.
                service = _onlineDevice.CreateService(8, 14);

                IDataNodeWriter writer = service.AddDataTag(1, ContentAlignment.Align40);
                writer.Write(fileName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                writer.AlignWithFillByte(0x00);
                // Shares CBExecuteDelete with BeginDeleteDir, so both deletions report status
                // codes the same way.
                asRes = _onlineDevice.BeginExecuteService(service, CBExecuteDelete, daAsyncResult);
                if (asRes.CompletedSynchronously)
                {
                    // Unlike the directory listing, the handler's CompletedSynchronously is left
                    // false on this path.
                    CBExecuteDelete(asRes);
                }
            }
            catch (Exception e)
            {
                daAsyncResult.Exception = e;
                daAsyncResult.Complete();
            }

            return daAsyncResult;
        }

        /// <summary>
        /// Reads the reply of a file or directory deletion and turns a nonzero status into an
        /// exception. The handler is completed in every case, including when EndExecuteService
        /// throws.
        /// </summary>
        private void CBExecuteDelete(IAsyncResult result)
        {
            FunctionServiceAsyncHandler asyncResult = result.AsyncState as FunctionServiceAsyncHandler;
            // Stays 0 when the reply carries no status, and 0 counts as success.
            int iRet = 0;
            try
            {
                foreach (IServiceTagReader reader in _onlineDevice.EndExecuteService(result))
                {
                    // Inside tag 141, each entry's tag 8 gives the status. The break leaves only
                    // the innermost loop, so a later entry can overwrite it; any other top-level
                    // tag is read as a status directly. Example: statuses 0 and then 18 leave 18,
                    // which fails the call.
                    if (reader.TagId == 141)
                    {
                        foreach (IServiceTagReader tag in reader)
                        {
                            foreach (IServiceTagReader tagInner in tag)
                            {
                                if (tagInner.TagId == 8)
                                {
                                    iRet = tagInner.ReadUShort();
                                    break;
                                }
                                tagInner.ReadBytes();
                            }
                        }
                    }
                    else
                        iRet = reader.ReadUShort();
                }
                // Codes are mapped to Strings properties. Code 1 and any unlisted code both give
                // FileOperationFailed.
                if (iRet != 0)
                {
                        string strText = "";
                        switch (iRet)
                        {
                            case 1:
                                strText = Strings.FileOperationFailed;
                                break;
                            case 14:
                                strText = Strings.CommunicationError;
                                break;
                            case 0x800:
                                strText = Strings.FileSizeError;
                                break;
                            case 0x801:
                                strText = Strings.FileCRCError;
                                break;
                            case 18:
                                strText = Strings.ErrFileTransferDuplicate;
                                break;
                            case 13:
                                strText = Strings.ErrInvalidResultPackage;
                                break;
                            default:
                                strText = Strings.FileOperationFailed;
                                break;
                        }
                        asyncResult.Exception = new Exception(strText);
                    }
            }
            catch (Exception e)
            {
                asyncResult.Exception = e;
            }

            // Placed outside the try so the handler is signalled even when reading the reply
            // threw.
            asyncResult.Complete();
        }

        /// <summary>
        /// Waits first, then throws any stored exception. On that path Validate and Dispose do not
        /// run; on success a second call on the same handler fails in Validate.
        /// </summary>
        public void EndDeleteFile(IAsyncResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            FunctionServiceAsyncHandler asyncResult = result as FunctionServiceAsyncHandler;
            if (asyncResult == null)
                throw new ArgumentException("", "result");

            asyncResult.AsyncWaitHandle.WaitOne();
            if (asyncResult.Exception != null)
                throw asyncResult.Exception;
            asyncResult.Validate();
            asyncResult.Dispose();
        }

        //Delete Directory

        public IAsyncResult BeginDeleteDir(AsyncCallback callback, object state, string fileName)
        {
            ITaggedServiceWriter service;
            IAsyncResult asRes = null;
            FunctionServiceAsyncHandler daAsyncResult = new FunctionServiceAsyncHandler(fileName, callback, state);
            try
            {
                // Directory deletion puts the path in tag 11 and reads its reply with
                // CBExecuteDelete, the same as file deletion.
                service = _onlineDevice.CreateService(8, 17);

                IDataNodeWriter writer = service.AddDataTag(11, ContentAlignment.Align40);
                writer.Write(fileName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                writer.AlignWithFillByte(0x00);
                asRes = _onlineDevice.BeginExecuteService(service, CBExecuteDelete, daAsyncResult);
                if (asRes.CompletedSynchronously)
                {
                    CBExecuteDelete(asRes);
                }
            }
            catch (Exception e)
            {
                daAsyncResult.Exception = e;
                daAsyncResult.Complete();
            }

            return daAsyncResult;
        }

        /// <summary>
        /// The first call disposes the handler, so a second call on the same handler throws
        /// InvalidOperationException from Validate before waiting.
        /// </summary>
        public void EndDeleteDir(IAsyncResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            FunctionServiceAsyncHandler asyncResult = result as FunctionServiceAsyncHandler;
            if (asyncResult == null)
                throw new ArgumentException("", "result");

            // The exception is checked after waiting here, so a failure recorded during completion
            // is thrown by EndDeleteDir.

            asyncResult.Validate();

            asyncResult.AsyncWaitHandle.WaitOne();

            asyncResult.Dispose();

            if (asyncResult.Exception != null)
                throw asyncResult.Exception;
        }

        /// <summary>
        /// Both the old and the new directory names go into tag 11, old name first; only their
        /// order tells them apart in the request.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S927:Parameter names should match base declaration and other partial definitions", Justification = "Parameter names were changed to be more clear")]
        public IAsyncResult BeginRenameDir(AsyncCallback callback, object state, string dirNameNew, string dirNameOld)
        {
            ITaggedServiceWriter service;
            IAsyncResult asRes = null;
            // The handler records the old name as its path.
            FunctionServiceAsyncHandler daAsyncResult = new FunctionServiceAsyncHandler(dirNameOld, callback, state);
            try
            {
                service = _onlineDevice.CreateService(8, 18);

                IDataNodeWriter writerOld = service.AddDataTag(11, ContentAlignment.Align40);
                writerOld.Write(dirNameOld, FileTransferHelper.GetFileEncoding(_onlineDevice));
                writerOld.AlignWithFillByte(0x00);

                IDataNodeWriter writerNew = service.AddDataTag(11, ContentAlignment.Align40);
                writerNew.Write(dirNameNew, FileTransferHelper.GetFileEncoding(_onlineDevice));
                writerNew.AlignWithFillByte(0x00);

                asRes = _onlineDevice.BeginExecuteService(service, CBExecuteRenameDir, daAsyncResult);
                if (asRes.CompletedSynchronously)
                {
                    CBExecuteRenameDir(asRes);
                }
            }
            catch (Exception e)
            {
                daAsyncResult.Exception = e;
                daAsyncResult.Complete();
            }

            return daAsyncResult;
        }

        /// <summary>
        /// Reads the reply the same way as CBExecuteDelete. Texts are fetched by resource name:
        /// code 1 maps to InvalidFile and unlisted codes map to RenameFailed. Being public, it can
        /// also be called directly with a result whose state is a handler of this class.
        /// </summary>
        public void CBExecuteRenameDir(IAsyncResult result)
        {
            FunctionServiceAsyncHandler asyncResult = result.AsyncState as FunctionServiceAsyncHandler;
            int iRet = 0;
            try
            {
                foreach (IServiceTagReader reader in _onlineDevice.EndExecuteService(result))
                {
                    if (reader.TagId == 141)
                    {
                        foreach (IServiceTagReader tag in reader)
                        {
                            foreach (IServiceTagReader tagInner in tag)
                            {
                                if (tagInner.TagId == 8)
                                {
                                    iRet = tagInner.ReadUShort();
                                    break;
                                }
                                tagInner.ReadBytes();
                            }
                        }
                    }
                    else
                        iRet = reader.ReadUShort();
                }
                if (iRet != 0)
                {
                    string strText = "";
                    switch (iRet)
                    {
                        case 1:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFile");
                            break;
                        case 14:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError");
                            break;
                        case 0x800:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
                            break;
                        case 0x801:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
                            break;
                        case 18:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
                            break;
                        case 13:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
                            break;
                        default:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenameFailed");
                            break;
                    }
                    asyncResult.Exception = new Exception(strText);
                }
            }
            catch (Exception e)
            {
                asyncResult.Exception = e;
            }

            // Outside the try, so End is released even when reading the reply failed.
            asyncResult.Complete();
        }

        //EndRenameDir
        public void EndRenameDir(IAsyncResult result)
        {
            // Same order as EndDeleteFile: wait, throw any stored error, then Validate and Dispose
            // on success.
            if (result == null)
                throw new ArgumentNullException("result");

            FunctionServiceAsyncHandler asyncResult = result as FunctionServiceAsyncHandler;
            if (asyncResult == null)
                throw new ArgumentException("", "result");

            asyncResult.AsyncWaitHandle.WaitOne();
            if (asyncResult.Exception != null)
                throw asyncResult.Exception;
            asyncResult.Validate();
            asyncResult.Dispose();
        }

        //Create Directory
        public void CreateDirectory(string stDirName)
        {
            ITaggedServiceWriter service;
            int iRet = 0;
            try
            {
                // Runs synchronously through ExecuteService. No handler is involved, and the
                // directory name goes in tag 11.
                service = _onlineDevice.CreateService(8, 16);
                IDataNodeWriter writer = service.AddDataTag(11, ContentAlignment.Align40);
                writer.Write(stDirName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                writer.AlignWithFillByte(0x00);

                foreach (IServiceTagReader reader in _onlineDevice.ExecuteService(service))
                {
                    // Every data tag is read as a signed status, so the last one wins; tags that
                    // are not data tags are skipped.
                    if (reader.IsDataTag)
                    {
                        iRet = reader.ReadShort();
                    }
                }

                if (iRet != 0)
                {
                    string strText = "";
                    switch (iRet)
                    {
                        case 1:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFile");
                            break;
                        case 14:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError");
                            break;
                        case 0x800:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
                            break;
                        case 0x801:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
                            break;
                        case 18:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
                            break;
                        case 13:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
                            break;
                        default:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CreateDirectoryFailed");
                            break;
                    }
                    // Thrown inside the try, but only the two cancellation types are caught. This
                    // exception therefore reaches the caller, while a cancellation ends the method
                    // silently, the same way a success does.
                    throw new Exception(strText);
                }
            }
            catch (CancelledByUserException) { }
            catch (OperationCanceledException) { }
        }

        //Rename
        public IAsyncResult BeginRenameFile(AsyncCallback callback, object state, string fileNameNew, string fileNameOld)
        {
            ITaggedServiceWriter service;
            IAsyncResult asRes = null;
            FunctionServiceAsyncHandler daAsyncResult = new FunctionServiceAsyncHandler(fileNameOld, callback, state);
            try
            {
                // File renames send the old name and then the new name, both in tag 1; their order
                // is what separates them.
                service = _onlineDevice.CreateService(8, 15);
                IDataNodeWriter writerOld = service.AddDataTag(1, ContentAlignment.Align40);
                writerOld.Write(fileNameOld, FileTransferHelper.GetFileEncoding(_onlineDevice));
                writerOld.AlignWithFillByte(0x00);
                IDataNodeWriter writerNew = service.AddDataTag(1, ContentAlignment.Align40);
                writerNew.Write( fileNameNew, FileTransferHelper.GetFileEncoding(_onlineDevice) );
                writerNew.AlignWithFillByte(0x00);

                // CBExecuteRenameFile reads the reply and completes the handler.
                asRes = _onlineDevice.BeginExecuteService(service, CBExecuteRenameFile, daAsyncResult);
                if (asRes.CompletedSynchronously)
                {
                    CBExecuteRenameFile(asRes);
                }
            }
            catch (Exception e)
            {
                daAsyncResult.Exception = e;
                daAsyncResult.Complete();
            }

            return daAsyncResult;
        }

        /// <summary>
        /// Reads the reply the same way as CBExecuteRenameDir and maps the same codes to the same
        /// messages.
        /// </summary>
        public void CBExecuteRenameFile(IAsyncResult result)
        {
            FunctionServiceAsyncHandler asyncResult = result.AsyncState as FunctionServiceAsyncHandler;
            int iRet = 0;
            try
            {
                foreach (IServiceTagReader reader in _onlineDevice.EndExecuteService(result))
                {
                    if (reader.TagId == 141)
                    {
                        foreach (IServiceTagReader tag in reader)
                        {
                            foreach (IServiceTagReader tagInner in tag)
                            {
                                if (tagInner.TagId == 8)
                                {
                                    iRet = tagInner.ReadUShort();
                                    break;
                                }
                                tagInner.ReadBytes();
                            }
                        }
                    }
                    else
                        iRet = reader.ReadUShort();
                }
                if (iRet != 0)
                {
                    string strText = "";
                    switch (iRet)
                    {
                        case 1:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidFile");
                            break;
                        case 14:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError");
                            break;
                        case 0x800:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileSizeError");
                            break;
                        case 0x801:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileCRCError");
                            break;
                        case 18:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrFileTransferDuplicate");
                            break;
                        case 13:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrInvalidResultPackage");
                            break;
                        default:
                            strText = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RenameFailed");
                            break;
                    }
                    asyncResult.Exception = new Exception(strText);
                }
            }
            catch (Exception e)
            {
                asyncResult.Exception = e;
            }

            asyncResult.Complete();
        }

        /// <summary>
        /// Same order as EndRenameDir: a stored exception is thrown before Validate and Dispose
        /// run.
        /// </summary>
        public void EndRenameFile(IAsyncResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            FunctionServiceAsyncHandler asyncResult = result as FunctionServiceAsyncHandler;
            if (asyncResult == null)
                throw new ArgumentException("", "result");

            asyncResult.AsyncWaitHandle.WaitOne();
            if (asyncResult.Exception != null)
                throw asyncResult.Exception;

            asyncResult.Validate();

            asyncResult.Dispose();
        }

        #region [class FileContentInfoAsyncHandler]

        /// <summary>
        /// Result handler for file content info requests. It differs from
        /// FunctionServiceAsyncHandler in three ways: Exception keeps the first error assigned, a
        /// Cancel flag is checked after parsing, and SetCompleted signals the event without
        /// invoking the callback.
        /// </summary>
        private class FileContentInfoAsyncHandler : IAsyncResult, IDisposable
        {
            public FileContentInfoAsyncHandler(AsyncCallback callback, object state)
            {
                _callback = callback;
                _state = state;
                _waitHandle = new System.Threading.ManualResetEvent(false);
            }

            AsyncCallback _callback;
            object _state;
            bool _bCompletedSynchronously;
            /// <summary>
            /// Assigned at the end of parsing unless Cancel is set; End returns it only when no
            /// exception was stored.
            /// </summary>
            internal FileContentInfo _fciFileContentInfo;
            System.Threading.ManualResetEvent _waitHandle;
            Exception _ex;

            /// <summary>
            /// Read after the reply has been parsed. When true, the parsed data is not stored and a
            /// DownloadCancel exception is recorded, unless an earlier error was already recorded.
            /// </summary>
            public bool Cancel
            {
                get;
				set;
			}

            /// <summary>
            /// Same order as in FunctionServiceAsyncHandler: the event is set first, then the
            /// callback runs, and any exception from the callback is swallowed.
            /// </summary>
            public void Complete()
            {
                try
                {
                    _waitHandle.Set();
                    _callback?.Invoke(this);
                }
                catch { }
            }

            #region [class IDisposable]
            bool _disposedValue;
            /// <summary>
            /// Only the first call releases anything. The event is closed and cleared, which makes
            /// Validate, and any later Complete or SetCompleted, find no event.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!_disposedValue)
                {
                    // Check that this object is disposed
                    if (disposing && (_waitHandle != null))
                    {
                        _waitHandle.Close();
                        _waitHandle = null;
                        _state = null;
                        _callback = null;
                    }
                    _disposedValue = true;
                }
            }
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion [class IDisposable]

            public void Validate()
            {
                if (_waitHandle == null)
                    throw new InvalidOperationException();
            }

            public Exception Exception
            {
                get { return _ex; }
                set
                {
                    // Keeps only the first error; later assignments are ignored, so the earliest
                    // failure is the one End throws. Example: CommunicationError stored first,
                    // then DownloadCancel, leaves CommunicationError.
                    if (_ex == null)
                        _ex = value;
                }
            }

            /// <summary>
            /// Signals the event and records the flag, but unlike Complete it does not invoke the
            /// caller's callback.
            /// </summary>
            public void SetCompleted(bool bSynchronously)
            {
                _waitHandle.Set();
                _bCompletedSynchronously = bSynchronously;
            }
            public object AsyncState
            {
                get
                {
                    return _state;
                }
            }
            public System.Threading.WaitHandle AsyncWaitHandle
            {
                get
                {
                    return _waitHandle;
                }
            }
            public bool CompletedSynchronously
            {
                get
                {
                    return _bCompletedSynchronously;
                }
            }
            /// <summary>
            /// Polls without blocking. BeginGetMultipleFileContentInfo spins on this property for
            /// each round handler.
            /// </summary>
            public bool IsCompleted
            {
                get { return _waitHandle.WaitOne(0, false); }
            }
        }
        #endregion [class FileContentInfoAsyncHandler]

        /// <summary>
        /// Asks for the name, checksum and size of one file, with the name in tag 1. Completion and
        /// error handling follow the same handler pattern as the directory calls.
        /// </summary>
        public IAsyncResult BeginGetFileContentInfo(AsyncCallback callback, object state, string fileName)
        {
            ITaggedServiceWriter service;
            IAsyncResult asRes = null;
            FileContentInfoAsyncHandler daAsyncResult = new FileContentInfoAsyncHandler(callback, state);
            try
            {
                service = _onlineDevice.CreateService(8, 1);

                IDataNodeWriter writer;
                writer = service.AddDataTag(1, ContentAlignment.Align40);
                writer.Write(fileName, FileTransferHelper.GetFileEncoding(_onlineDevice));
                writer.AlignWithFillByte(0x00);

                asRes = _onlineDevice.BeginExecuteService(service, CBGetFileContentInfo, daAsyncResult);
                if (asRes.CompletedSynchronously)
                {
                    CBGetFileContentInfo(asRes);
                }
            }
            catch (Exception e)
            {
                // The failure is wrapped in a new exception whose message is GetFileInfoFailed
                // followed by the original message; the original exception is not kept as the
                // inner exception. SetCompleted releases End but does not invoke the caller's
                // callback.
                daAsyncResult.Exception = new Exception(Strings.GetFileInfoFailed + e.Message);
                daAsyncResult.SetCompleted(true);
            }

            return daAsyncResult;
        }

        /// <summary>
        /// Validates, waits, disposes, then throws any stored error, so a second call on the same
        /// handler fails in Validate.
        /// </summary>
        public IFileContentInfo EndGetFileContentInfo(IAsyncResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            FileContentInfoAsyncHandler asyncResult = result as FileContentInfoAsyncHandler;
            if (asyncResult == null)
                throw new ArgumentException("result");

            asyncResult.Validate();

            asyncResult.AsyncWaitHandle.WaitOne();

            asyncResult.Dispose();

            if (asyncResult.Exception != null)
                throw asyncResult.Exception;

            return asyncResult._fciFileContentInfo;
        }

        /// <summary>
        /// If EndExecuteService throws, the handler is completed with that error and the reply is
        /// not parsed.
        /// </summary>
        private void CBGetFileContentInfo(IAsyncResult asRes)
        {
            FileContentInfoAsyncHandler asyncResult = asRes.AsyncState as FileContentInfoAsyncHandler;
            // One result object serves the whole reply. If several tag 129 blocks arrive, later
            // fields overwrite earlier ones in this object.
            FileContentInfo FI = new FileContentInfo();
            IServiceReader serviceReader = null;
            try
            {
                serviceReader = _onlineDevice.EndExecuteService(asRes);
            }
            catch (Exception e)
            {
                // Returning here skips parsing, because there is no reader to parse.
                asyncResult.Exception = e;
                asyncResult.Complete();
                return;
            }

            try
            {
                foreach (IServiceTagReader tagOuter in serviceReader)
                {
                    // Only tag 129 holds file data. Inside it, tag 2 carries the checksum followed
                    // by the size.
                    if (tagOuter.TagId == 129)
                    {
                        foreach (IServiceTagReader tagInner in tagOuter)
                        {
                            switch (tagInner.TagId)
                            {
                                case 1:
                                {
                                    FI.Name = tagInner.ReadString(FileTransferHelper.GetFileEncoding(_onlineDevice));
                                    break;
                                }
                                case 2:
                                {
                                    FI.CRCCheckSum = tagInner.ReadUInt();
                                    FI.Size = tagInner.ReadUInt();
                                    break;
                                }
                                case 8:
                                {
                                    // The status is read only to move past it; its value is not
                                    // checked in this method.
                                    tagInner.ReadUShort();
                                    break;
                                }
                                default:
                                {
                                    tagInner.ReadBytes();
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any other top-level tag records CommunicationError and completes the
                        // handler, but reading continues and Complete runs again below. Because
                        // the Exception setter keeps the first error, End still throws this one.
                        asyncResult.Exception = new Exception( APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
                        asyncResult.Complete();
                    }
                }
                if (asyncResult.Cancel)
                {
                    asyncResult.Exception = new Exception( APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DownloadCancel"));
					asyncResult.Complete();
                }
                else
				{
                    // The result is stored even if an error was recorded above; End throws that
                    // error instead of returning the result.
                    asyncResult._fciFileContentInfo = FI;
					asyncResult.Complete();
				}
            }
            catch(Exception ex)
            {
                asyncResult.Exception = ex;
				asyncResult.Complete();
            }
        }

        public bool GetFreeDiskSpace(string stDirectory, out ulong uiFreeBytes)
        {
            uiFreeBytes = 0;
            return false;
        }

        #region [ Multi File Tranfer ]
        #region [class MultiFileTransferAsyncHandler]

        //Multiple Files GetContentInfo
        private class MultiFileContentInfoAsyncHandler : FileContentInfoAsyncHandler
        {
            public MultiFileContentInfoAsyncHandler(AsyncCallback callback, object state) : base(callback,state) {}

            /// <summary>
            /// Set when a reply's top-level tag 8 carries code 27. It tells
            /// BeginGetMultipleFileContentInfo to send the remaining names again.
            /// </summary>
            internal bool                       _hadRemainingEntries;
            /// <summary>
            /// Entries in arrival order. A round handler holds one entry per tag 129 in its reply;
            /// the outer handler holds the entries of all rounds appended together.
            /// </summary>
            internal List<IFileContentInfo>     _listFciFileContentInfo = new List<IFileContentInfo>();
        }
        #endregion

        /// <summary>
        /// Does all its work before returning. It sends as many requests as needed, waits for each
        /// one, and completes the returned handler, which also invokes the caller's callback,
        /// before returning it.
        /// </summary>
        public IAsyncResult BeginGetMultipleFileContentInfo(AsyncCallback callback, object state, string[] fileNames)
        {
            IAsyncResult asRes  = null;
            MultiFileContentInfoAsyncHandler daAsyncResult = new MultiFileContentInfoAsyncHandler(callback, state);

            // allDataSent becomes true once ConfigureService has written every name from
            // lastValidIndex to the end. lastValidIndex is where the next round starts writing.
            // endOfBuffer records a request-buffer overflow.
            bool        allDataSent     = false;
            int         lastValidIndex  = 0;
            bool        endOfBuffer     = false;

            try
            {
                int     numReceivedItems = 0;
                while (!allDataSent)
                {
                    // A fresh request is built for every round.
                    ITaggedServiceWriter service = _onlineDevice.CreateService(8, 21);
                    // Clears the overflow flag from the previous round before ConfigureService may
                    // set it again.
                    if(endOfBuffer)
                    {
                        endOfBuffer = false;
                    }

                    // Writes names from lastValidIndex until the buffer overflows or all names are
                    // written, updating the three values passed by reference.
                    ConfigureService(fileNames, ref allDataSent, ref lastValidIndex, ref endOfBuffer, service, _onlineDevice);

                    // Each round gets its own handler with no callback, so only the outer handler
                    // reports to the caller.
                    MultiFileContentInfoAsyncHandler resultHandler = new MultiFileContentInfoAsyncHandler(null, state);
                    asRes = _onlineDevice.BeginExecuteService(service, CBGetMultiFileContentInfo, resultHandler);
                    if (asRes.CompletedSynchronously)
                    {
                        CBGetMultiFileContentInfo(asRes);
                    }

                    // Busy-waits while pumping Windows messages with Application.DoEvents. Other
                    // UI events can therefore run inside this call before it returns.
                    while (!resultHandler.IsCompleted)
                    {
                        Application.DoEvents();
                    }

                    // Also disposes the round handler and throws any error that round stored; the
                    // catch below wraps that error.
                    IFileContentInfo[] partialResults = EndGetMultipleFileContentInfo(resultHandler);
                    daAsyncResult._listFciFileContentInfo.AddRange(partialResults);
                    numReceivedItems += partialResults.Length;

                    if (resultHandler._hadRemainingEntries)
                    {
                        // Entries arrive in request order, so the count received so far is the
                        // index of the first unanswered name. Example: with 10 names, a first
                        // reply that answers 6 and reports code 27 sets lastValidIndex to 6, and
                        // the next round starts at fileNames[6].
                        lastValidIndex = numReceivedItems;//last item was rejected
                        allDataSent = false; //retransmit with the remaining infos
                    }
                }

                // SetCompleted marks synchronous completion and sets the event; Complete then sets
                // it again and invokes the caller's callback.
                daAsyncResult.SetCompleted(true);
                daAsyncResult.Complete();
            }
            catch (Exception e)
            {
                // The message is prefixed with GetFileInfoFailed. Entries gathered in earlier
                // rounds stay in the list, but End throws before returning them.
                daAsyncResult.Exception = new Exception(Strings.GetFileInfoFailed + e.Message);
                daAsyncResult.SetCompleted(true);
                daAsyncResult.Complete();
            }

            return daAsyncResult;
        }

        /// <summary>
        /// Each name goes into its own complex tag 145, holding a data tag 1 with the name.
        /// lastValidIndex is set to the index of the last name written. When the request buffer
        /// overflows, EndOfBufferException ends the loop with allDataSent still false.
        /// </summary>
        private static void ConfigureService(string[] fileNames, ref bool allDataSent, ref int lastValidIndex, ref bool endOfBuffer, ITaggedServiceWriter service, IOnlineDevice onlineDevice)
        {
            try
            {
                for (int i = lastValidIndex; i < fileNames.Length; i++)
                {
                    // The cast to IComplexNodeWriter is what allows complex tags to be added to
                    // the request.
                    IDataNodeWriter writer = ((IComplexNodeWriter)service).AddComplexTag(145).AddDataTag(1, ContentAlignment.Align40);
                    writer.Write(fileNames[i], FileTransferHelper.GetFileEncoding(onlineDevice));
                    writer.AlignWithFillByte(0x00);
                    lastValidIndex = i;
                }
                allDataSent = true;
            }
            catch (EndOfBufferException)
            {
                endOfBuffer = true;
                // The last top-level tag is removed. When that tag is at index 0, the request
                // keeps it.
                int lastIndex = service.Count - 1;
                if (lastIndex > 0)
                {
                    service.RemoveAt(lastIndex);
                }
                return;
            }
        }

        /// <summary>
        /// Checks the stored exception first, before Validate and waiting, so an error is thrown
        /// even for a handler that was already disposed. Otherwise it waits, disposes and returns
        /// the gathered entries.
        /// </summary>
        public IFileContentInfo[] EndGetMultipleFileContentInfo(IAsyncResult result)
        {
            if (result == null)
                throw new ArgumentNullException("result");

            MultiFileContentInfoAsyncHandler asyncResult = result as MultiFileContentInfoAsyncHandler;
            if (asyncResult == null)
                throw new ArgumentException("asyncResult");

            if (asyncResult.Exception != null)
                throw asyncResult.Exception;

            asyncResult.Validate();

            asyncResult.AsyncWaitHandle.WaitOne();

            asyncResult.Dispose();

            // ToArray returns a new array, so later changes to the list do not affect the caller's
            // copy.
            return asyncResult._listFciFileContentInfo.ToArray();
        }


        /// <summary>
        /// A failure in EndExecuteService or while parsing is stored and completes the handler. On
        /// success, ReadMultiFileContentInfoResult completes it.
        /// </summary>
        private void CBGetMultiFileContentInfo(IAsyncResult asRes)
        {
            MultiFileContentInfoAsyncHandler asyncResult = asRes.AsyncState as MultiFileContentInfoAsyncHandler;

            try
            {
                IServiceReader serviceReader = _onlineDevice.EndExecuteService(asRes);

                ReadMultiFileContentInfoResult(serviceReader, asyncResult);
            }
            catch (Exception e)
            {
                asyncResult.Exception = e;
                asyncResult.Complete();
            }
        }

        /// <summary>
        /// Reads every top-level tag, then completes the handler. Because Exception keeps the first
        /// value, an error recorded by a tag survives the extra Complete here.
        /// </summary>
        private void ReadMultiFileContentInfoResult(IServiceReader reader, MultiFileContentInfoAsyncHandler bdAsyncResult)
        {
            foreach (IServiceTagReader tag in reader)
            {
                ReadMultiFileContentInfoResult_ReadTag(tag, bdAsyncResult);
            }
            // When Cancel is set, a DownloadCancel exception is recorded, unless an earlier error
            // already was.
            if (bdAsyncResult.Cancel)
            {
                bdAsyncResult.Exception = new Exception( (APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DownloadCancel")));
                bdAsyncResult.Complete();
            }
            else
            {
                bdAsyncResult.Complete();
            }
        }

        /// <summary>
        /// Handles one top-level tag: tag 129 adds one entry, tag 8 carries a status, and any other
        /// tag id is recorded as a communication error.
        /// </summary>
        private void ReadMultiFileContentInfoResult_ReadTag(IServiceTagReader tagOuter, MultiFileContentInfoAsyncHandler bdAsyncResult)
        {
            if (tagOuter.TagId == 129)
            {
                // A new entry per tag 129, so each file gets its own object, unlike the
                // single-file callback.
                FileContentInfo FI = new FileContentInfo();
                foreach (IServiceTagReader tagInner in tagOuter)
                {
                    switch (tagInner.TagId)
                    {
                        case 1:
                            {
                                FI.Name = tagInner.ReadString(FileTransferHelper.GetFileEncoding(_onlineDevice));
                                break;
                            }
                        case 2:
                            {
                                FI.CRCCheckSum = tagInner.ReadUInt();
                                FI.Size = tagInner.ReadUInt();
                                break;
                            }
                        case 8:
                            {
                                tagInner.ReadUShort();
                                break;
                            }
                        default:
                            {
                                tagInner.ReadBytes();
                                break;
                            }
                    }
                }
                // Added even when fields are missing; those fields keep whatever values
                // FileContentInfo starts with.
                bdAsyncResult._listFciFileContentInfo.Add(FI);
            }
            else if (tagOuter.TagId == 8)
            {
                ushort id = tagOuter.ReadUShort();
                // Code 27 is not treated as an error. It means only part of the names were
                // answered, and the caller resends the rest.
                if (id == 27)
                    bdAsyncResult._hadRemainingEntries = true;
                else if(id != 0)
                {
                    bdAsyncResult.Exception = new Exception( APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
                    bdAsyncResult.Complete();
                    // The return leaves only this tag; ReadMultiFileContentInfoResult goes on
                    // reading further tags and completes the handler again.
                    return;
                }
            }
            else
            {
                // Other tags in the remaining top-level tags are not parsed; the reply is marked
                // with CommunicationError, and reading of the tags that follow still continues.
                bdAsyncResult.Exception = new Exception( APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CommunicationError"));
                bdAsyncResult.Complete();
            }
        }
        #endregion [ Multi File Tranfer ]
    }
}
