/*
 * Tracks one pending service request as an IAsyncResult, holding its numeric id, the reply bytes
 * with their byte order, any exception and an optional outer IAsyncResult. Reply and ByteOrder are
 * filled in through internal setters. SetComplete records the outcome, releases every waiter
 * through a manual-reset handle and, for asynchronous completion only, runs the callback. The
 * handle pumps Windows Forms messages before each wait so that a thread owning windows keeps
 * handling them while it waits.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    #region Internal classes

    /// <summary>
    /// Represents the status of an asynchronous operation.
    /// </summary>
    internal class ExecuteServiceAsyncResult : IAsyncResult
    {
        private readonly object _asyncState;
        private bool _bCompletedSynchronously;
        private bool _bIsCompleted;
        private readonly AsyncCallback _callback;
        private byte[] _reply;
        private TargetByteOrder _byteOrder;
        private Exception _exception;
        private IAsyncResult _topLevelAsyncResult;
        private readonly uint _nId;

        internal class ExecuteServiceWaitHandle : EventWaitHandle
        {
            internal ExecuteServiceWaitHandle(bool bInitialState)
                : base(bInitialState, EventResetMode.ManualReset)
            { }

            public override bool WaitOne()
            {
                // The parameterless wait is capped: 6000 slices of 5 ms each, about 30000 ms plus
                // message pumping time, each going through the pumping override below.
                for(int i=0; i < 6000; i++)
                {
                    if(WaitOne(5, false))
                    {
                        break;
                    }
                    else
                    {
                        // Only a timeout on the last slice (i = 5999) returns false; an earlier
                        // signal breaks out and returns true.
                        if(i == 6000 -1)
                        {
                            return false;
                        }
                        
                    }
                }

                return true;
            }

            public override bool WaitOne(int millisecondsTimeout, bool exitContext)
            {
                // Application.DoEvents handles the calling thread's pending messages before the
                // blocking wait, so repeated short waits keep windows responsive.
                Application.DoEvents();
                return base.WaitOne(millisecondsTimeout, exitContext);
            }

            public override bool WaitOne(TimeSpan timeout, bool exitContext)
            {
                Application.DoEvents();
                return base.WaitOne(timeout, exitContext);
            }
        }

        /// <summary>
        /// Created unsignaled; ManualReset keeps it signaled after Set, so late and repeated waits
        /// return immediately.
        /// </summary>
        private readonly ExecuteServiceWaitHandle _asyncWaitHandle = new ExecuteServiceWaitHandle(false);

        internal ExecuteServiceAsyncResult(uint nId, AsyncCallback callback, object asyncState)
        {
            _asyncState = asyncState;
            _callback = callback;
            _nId = nId;
        }

        public uint Id
        {
            get { return _nId; }
        }

        internal IAsyncResult TopLevelAsyncResult
        {
            get { return _topLevelAsyncResult; }
            set { _topLevelAsyncResult = value; }
        }

        public object AsyncState
        {
            get { return _asyncState; }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { return _asyncWaitHandle; }
        }

        public bool CompletedSynchronously
        {
            get { return _bCompletedSynchronously; }
        }

        public bool IsCompleted
        {
            get { return _bIsCompleted; }
        }

        internal byte[] Reply
        {
            get { return _reply; }
            set { _reply = value; }
        }

        internal TargetByteOrder ByteOrder
        {
            get { return _byteOrder; }
            set { _byteOrder = value; }
        }

        internal Exception Exception
        {
            get { return _exception; }
        }

        internal void SetComplete(bool bCompletedSynchronously, Exception exception)
        {
            // The result fields are written before Set so that a released waiter already sees
            // IsCompleted and Exception.
            _bCompletedSynchronously = bCompletedSynchronously;
            _bIsCompleted = true;
            _exception = exception;
            _asyncWaitHandle.Set();

            Thread.Sleep(0);

            // The callback is skipped when the operation finished synchronously or none was given;
            // if the frame form belongs to another thread it is invoked through the engine,
            // otherwise called directly.
            if (!bCompletedSynchronously && _callback != null)
            {
                if (APEnvironment.FrameForm.InvokeRequired)
                {
                    APEnvironment.Engine.InvokeInPrimaryThread(_callback, new object[] { this }, true);
                }
                else
                {
                    _callback(this);
                }
            }
        }
    }
    #endregion
}
