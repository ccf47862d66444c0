/*
 * An IAsyncResult that only carries a state object and always reports itself as completed
 * synchronously. AsyncWaitHandle is null, so callers must check IsCompleted rather than wait on a
 * handle.
 */
using System;
using System.Threading;

namespace PELTELOR.ElreVia.Ethercat
{

    public class HistoryAsyncHandler : IAsyncResult
    {

        private readonly Object _objectdata;

        public HistoryAsyncHandler(Object data)
        {
            _objectdata = data;
        }

        public Object AsyncState
        {
            get
            {
               
                return _objectdata;
            }
        }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                return null;
            }
        }

        public bool CompletedSynchronously
        {
            get
            {   
                return true;
            }
        }

        public bool IsCompleted
        {
            get
            {   
                return true;
            }
        }
    }
}
