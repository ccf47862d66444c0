using System;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// The pending result of a service that an online device sends on its channel: the request, the channel's own
    /// pending result, and once the device answered, the reply stream in the channel's byte order or the exception
    /// that ended the request. Completing it signals the wait handle and calls the caller's callback once.
    /// </summary>
    internal class ExecuteServiceAsyncResult : IAsyncResult
    {
        private readonly AsyncCallback _callback;
        private readonly ManualResetEvent _waitHandle = new ManualResetEvent(false);
        private bool _bCompleted;

        public ExecuteServiceAsyncResult(IServiceWriter service, AsyncCallback callback, object state)
        {
            Service = service;
            _callback = callback;
            AsyncState = state;
        }

        public IServiceWriter Service { get; }

        /// <summary>The pending result of the channel that carries the request.</summary>
        public IAsyncResult ChannelAsyncResult { get; set; }

        public Stream ReplyStream { get; set; }

        public TargetByteOrder ByteOrder { get; set; }

        public Exception Exception { get; private set; }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle => _waitHandle;

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted => _bCompleted;

        /// <summary>Completes the request with the exception that ended it (null: the reply arrived).</summary>
        public void SetComplete(bool bCompletedSynchronously, Exception ex)
        {
            lock (this)
            {
                if (_bCompleted)
                    throw new InvalidOperationException("The service request is already completed.");
                _bCompleted = true;
            }
            CompletedSynchronously = bCompletedSynchronously;
            Exception = ex;
            _waitHandle.Set();
            _callback?.Invoke(this);
        }
    }

    /// <summary>
    /// The reply of a channel read into memory, so that it can be read again from its start (the channel's own
    /// stream reads forward only).
    /// </summary>
    internal class SeekableInputStream : MemoryStream
    {
        public SeekableInputStream(Stream reply)
        {
            if (reply != null)
            {
                reply.CopyTo(this);
                reply.Dispose();
            }
            Position = 0;
        }
    }
}
