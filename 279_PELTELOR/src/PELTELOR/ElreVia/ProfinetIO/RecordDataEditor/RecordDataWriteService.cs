/*
 * Sends a record-data write command and reports its asynchronous reply to the caller as a
 * RecordDataWriteResult. It follows the same path as the generic record-data service: it stores
 * the callback, sends the command, and in the completion handler either reports a service
 * exception or closes the service and then builds a result. The result reads a response header
 * when enough bytes came back, and the base class judges the outcome from the command and that
 * header.
 */
using System;
using System.Runtime.Remoting.Messaging;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.OnlineHelper;

using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;


namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class RecordDataWriteService
    {
        /// <summary>
        /// Set on each WriteRecordData call and used by the completion handler, so a second call
        /// before completion replaces the callback of the first.
        /// </summary>
        RecordDataWriteCallback callback;
        readonly ProfinetServices _service = new ProfinetServices();

        #region constructor
        internal RecordDataWriteService(ProfinetServices service)
        {
            _service = service;
        }
        #endregion


        #region Methods
        /// <summary>
        /// Returns true when the send is accepted, and the callback then follows. Returns false
        /// when there is no primary project or the send is refused, and closes the service in the
        /// refused case.
        /// </summary>
        internal bool WriteRecordData(RecordDataWriteCommand cmd, RecordDataWriteCallback callback)
        {
            this.callback = callback;

            try
            {
                //send request
                var workProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (workProject != null)
                {
                    if (_service.SendRecordDataWriteService(cmd, RecordDataWriteServiceFinished))
                        return true;

                    _service.CloseService();
                }
            }
           catch (Exception ex)
            {
                // Closes the service before the exception goes on to the caller.
                _service.CloseService();
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// If result is null or its AsyncState is not a ProfinetOnlineService, no callback is made.
        /// </summary>
        public void RecordDataWriteServiceFinished(IAsyncResult result)
        {
            RecordDataWriteCommand cmd = null;
            var responseByteOrder = default(TargetByteOrder);

            if (result != null)
            {
                var o = result.AsyncState as ProfinetOnlineService;
                if (o != null)
                {
                    // A service exception is reported at once, and no second callback follows.
                    if (o.ServiceException != null)
                    {
                        var res = new RecordDataWriteResult();
                        res.ServiceException = o.ServiceException;
                        this.callback.Invoke(res);
                    }
                    else
                    {
                        cmd = o.service as RecordDataWriteCommand;
                        // The online error is stored on the command for CheckResult to judge
                        // later.
                        cmd.error = o.Error;
                        responseByteOrder = o.ResponseByteOrder;
                    }
                }
            }

            // Closing comes before the result is built and delivered.
            if (_service != null)
                _service.CloseService();

            if (cmd != null)
            {
                var res = new RecordDataWriteResult(cmd, responseByteOrder);
                this.callback.Invoke(res);
            }
        }


        #endregion



    }

    internal class RecordDataWriteResult : RecordDataResult
    {
        internal RecordDataWriteCommand cmd;
        internal RecordDataWriteResponseHeader header;


        internal RecordDataWriteResult()
            : base()
        { 
        }

        internal RecordDataWriteResult(RecordDataWriteCommand cmd, TargetByteOrder responseByteOrder)
            : this()
        {
            this.cmd = cmd;
            // A header is read only when at least 26 response bytes are present. Otherwise header
            // stays null and is still passed to CheckResult.
            if(cmd.bytes!=null && cmd.bytes.Length >= 26)
            {
                var byteData = new ByteData(cmd.bytes, responseByteOrder);
                this.header = RecordDataWriteResponseHeader.Read(byteData);
            }


            // CheckResult sets the error state from the command and the header, which may be null.
            base.CheckResult(cmd, header);
        }

        /// <summary>
        /// Builds an error result that carries only a message, with no command or header.
        /// </summary>
        static internal RecordDataWriteResult CreateFailed(string errorMessage)
        {
            RecordDataWriteResult rdr = new RecordDataWriteResult();
            rdr.error = true;
            rdr.errorMessage = errorMessage;
            return rdr;
        }
    }
}
