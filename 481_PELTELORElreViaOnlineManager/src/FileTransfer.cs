using System;

namespace PELTELOR.ElreVia.OnlineManager
{
    #region FileInfo
    /// <summary>
    /// Class for storing filen informations
    /// </summary>
    public class FileInfo
    {
        /// <summary>
        /// Backing field of Name.
        /// </summary>
        private string stName;

        ///<summary>
        /// filename in base encoding
        ///</summary>
        public string Name
        {
            get { return stName; }
            set { stName = value; }
        }

        /// <summary>
        /// The checksum covers the whole file, so it can only be compared after all sections have
        /// been received.
        /// </summary>
        private uint uiCRCCheckSum;

        ///<summary>
        /// CRC checksum for the full content of the file, section independent.
        ///</summary>
        public uint CRCCheckSum
        {
            get { return uiCRCCheckSum; }
            set { uiCRCCheckSum = value; }
        }


        private ulong ulSize;


        ///<summary>
        /// Size of the file in byte
        ///</summary>
        public ulong Size
        {
            get { return ulSize; }
            set { ulSize = value; }
        }

        /// <summary>
        /// Links this file to the transfer session that carries it.
        /// </summary>
        private uint uiSessionID;

        ///<summary>
        /// Session ID of the file transfer session
        ///</summary>
        public uint SessionID
        {
            get { return uiSessionID; }
            set { uiSessionID = value; }
        } 
    }

    #endregion FileInfo

    #region FileTransferAsyncHandler

    /// <summary>
    /// Simple asynchronous result handle for file transfer operations.
    /// </summary>
    public class FileTransferAsyncHandler : IAsyncResult
    {
        /// <summary>
        /// The state object handed back unchanged to the caller.
        /// </summary>
        private readonly Object _state;

        /// <summary>
        /// Constructor of said class.
        /// </summary>
        /// <param name="callback">Completion callback; it is not stored.</param>
        /// <param name="state">This parameter will be returned by <see cref="AsyncState"/>.</param>
        public FileTransferAsyncHandler(AsyncCallback callback, Object state)
        {
            _state = state;
        }

        /// <summary>
        /// This will return the state from the constructor.
        /// </summary>
        public Object AsyncState
        {
            // Returns the same reference given to the constructor, including null.
            get { return _state; }
        }

        /// <summary>
        /// Indicates wether this is an syncronous or an async call.
        /// This will always be an asynchronous call.
        /// </summary>
        public Boolean CompletedSynchronously
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the waiting handle.
        /// This is for class compability. It will always return null.
        /// </summary>
        public System.Threading.WaitHandle AsyncWaitHandle
        {
            // Callers that block on this handle get a NullReferenceException, so they must not
            // wait on it.
            get { return null; }
        }

        /// <summary>
        /// Returns wether the result is already available. Always false.
        /// </summary>
        public Boolean IsCompleted
        {
            // Always false, so a caller that polls this property for completion will never exit
            // its loop.
            get { return false; }
        }
    }

    #endregion FileTransferAsyncHandler
}
