using System;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>
    /// Service class for reading one record data
    /// <remarks>On complete of reading the data it will call the given callback method.</remarks>
    /// </summary>
    internal class RecordDataReadService
    {
        private readonly ProfinetServices _service;
        private RecordDataReadCallback callback;

        internal RecordDataReadService(ProfinetServices service)
        {
            _service = service;
        }

        /// <summary>
        /// Sends the read asynchronously. A true result only means the request went out; the
        /// outcome arrives through the callback. The service is closed on every failure path.
        /// </summary>
        internal bool ReadRecordData(RecordDataReadCommand cmd, RecordDataReadCallback callback)
        {
            this.callback = callback;
            try
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    if (_service.SendRecordDataReadService(cmd, RecordDataReadServiceFinished))
                        return true;
                    else _service.CloseService();
                }
            }
            catch (Exception x)
            {
                _service.CloseService();
                // Rethrowing the caught variable resets the stack trace of the exception.
                throw x;
            }

            return false;
        }

        public void RecordDataReadServiceFinished(IAsyncResult result)
        {
            RecordDataReadCommand cmd = null;
            TargetByteOrder order = 0;

            if (result != null)
            {
                ProfinetOnlineService service = result.AsyncState as ProfinetOnlineService;
                if (service != null)
                {
                    // The callback gets the exception result, and no second callback follows.
                    if (service.ServiceException != null)
                    {
                        RecordDataReadResult rslt = new RecordDataReadResult();
                        rslt.ServiceException = service.ServiceException;
                        callback(rslt);
                    }
                    else
                    {
                        cmd = service.service as RecordDataReadCommand;
                        // The cast result is used without a null check, so an AsyncState whose service
                        // is not a RecordDataReadCommand throws here.
                        cmd.error = service.Error;
                        order = service.ResponseByteOrder;
                    }
                }
            }

            // The service is closed before any retry. The retry sends again on the same service
            // object.
            if (_service != null)
                _service.CloseService();

            if (cmd != null)
            {
                RecordDataReadResult rslt = new RecordDataReadResult(cmd, order);
                // For these status codes the read is repeated once with the other instance ID (0
                // and 1 swapped). If the retry fails again, the callback gets the last result.
                if ((rslt.header != null) &&
                    (rslt.header.Status == 0xC00C0061 || rslt.header.Status == 0x1C010003 || rslt.header.Pnio == 0x1C010003))
                {
                    if (cmd.retry)
                    {
                        // retry once with the other instance id
                        cmd.retry = false;
                        if (cmd.InstanceID == 0)
                            cmd.InstanceID = 1;
                        else
                            cmd.InstanceID = 0;
                        if (_service != null && _service.SendRecordDataReadService(cmd, RecordDataReadServiceFinished))
                            return;
                    }
                }
                callback(rslt);
            }
        }

    }
}
