/*
 * Sends a record-data command through a ProfinetServices object and turns the asynchronous reply
 * into a RecordDataCommandResult for the caller's callback. WriteRecordData stores the callback in
 * a field and starts the send, and RecordDataServiceFinished later reads that field. The finished
 * handler delivers a service exception at once; otherwise it closes the service and then hands on
 * a result built from the command. That result reads a 16-byte header and either copies the record
 * data or fills the error fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineHelper;

using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class RecordDataServiceExt
    {
        /// <summary>
        /// Set by WriteRecordData and read by RecordDataServiceFinished, so a second call before
        /// completion replaces the callback of the first.
        /// </summary>
        RecordDataCallback callback;
        /// <summary>
        /// The constructor overwrites this initializer, so the service passed in is the one that
        /// sends and gets closed.
        /// </summary>
        readonly ProfinetServices _service = new ProfinetServices();

        #region constructor
        internal RecordDataServiceExt(ProfinetServices service)
        {
            _service = service;
        }
        #endregion

        #region methods

        /// <summary>
        /// Returns true only when the send is accepted, and the result then arrives later through
        /// the callback. Returns false with no callback when there is no primary project or the
        /// send is refused, and closes the service in the refused case.
        /// </summary>
        internal bool WriteRecordData(RecordDataCmdExt cmd, RecordDataCallback callback)
        {
            this.callback = callback;

            try
            {
                //send request
                var workProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (workProject != null)
                {
                    if (_service.SendRecordDataCmdService(cmd, RecordDataServiceFinished))
                        return true;

                    _service.CloseService();
                }
            }
           catch (Exception ex)
            {
                // Closes the service before rethrowing, so a failed send does not leave it open.
                _service.CloseService();
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Completion handler given to SendRecordDataCmdService. If the result is null or its
        /// AsyncState is not a ProfinetOnlineService, cmd stays null and the callback is never
        /// called.
        /// </summary>
        public void RecordDataServiceFinished(IAsyncResult result)
        {
            RecordDataCmdExt cmd = null;
            var responseByteOrder = default(TargetByteOrder);

            if (result != null)
            {
                var o = result.AsyncState as ProfinetOnlineService;
                if (o != null)
                {
                    // The exception result is sent alone; no decoded result follows.
                    if (o.ServiceException != null)
                    {
                        var res = new RecordDataCommandResult();
                        res.ServiceException = o.ServiceException;
                        this.callback.Invoke(res);
                    }
                    else
                    {
                        // The online error code is copied onto the command so the result
                        // constructor can choose between a service error and parsing the response.
                        cmd = o.service as RecordDataCmdExt;
                        cmd.error = o.Error;
                        responseByteOrder = o.ResponseByteOrder;
                    }

                }
            }

            // The service is closed before the decoded result is handed to the callback.
            if (_service != null)
                _service.CloseService();
            
            if (cmd != null)
            {
                var res = new RecordDataCommandResult(cmd, responseByteOrder);
                this.callback.Invoke(res);
            }
        }
        #endregion


    }

    internal class RecordDataCommandResult : RecordDataResult
    {
        internal RecordDataCmdExt cmd;

        readonly uint Status;
        readonly uint DataLength;
        readonly byte[] Data;

        internal RecordDataCommandResult()
            : base()
        { 
        }

        /// <summary>
        /// Picks one of three outcomes: a service error (cmd.error not 0), a stack error (header
        /// status not 0), or success with optional record data.
        /// </summary>
        internal RecordDataCommandResult(RecordDataCmdExt cmd, TargetByteOrder responseByteOrder)
            : this()
        {
            this.cmd = cmd;
            if (cmd.error == 0)
            {
                // 16 bytes is the size of the four 32-bit header fields read below.
                if (cmd.responseBytes!=null && cmd.responseBytes.Length >= 16)
                {
                    ByteData rdib = new ByteData(cmd.responseBytes, responseByteOrder);
                    uint Len1 = rdib.ReadUInt32();                      //version
                    uint Len2 = rdib.ReadUInt32();                      //service
                    Status = rdib.ReadUInt32();                         //status
                    DataLength = rdib.ReadUInt32();                     //length

                    if (Status == 0)
                    {
                        // Example: a 20-byte response with DataLength 4 yields 4 data bytes. If
                        // DataLength is 0 or larger than the bytes left, Data stays null and no
                        // error is set.
                        if (DataLength > 0 && (cmd.responseBytes.Length - 16) >= DataLength)
                        {
                            //copy record data
                            byte[] data = new byte[DataLength];
                            // Copying starts at the read position after the four header fields.
                            Array.Copy(cmd.responseBytes, rdib.Pos, data, 0, DataLength);
                            this.Data = data;
                        }
                    }
                    else
                    {
                        //error form PN-Stack
                        this.error = true;
                        // The decoded status text is then put into a message together with the
                        // slot, subslot and index of the command.
                        this.errorMessage = PNStructures.PNIOStatusDecoder.Decode(Status);
                        this.errorMessage = string.Format(Strings.ScanGetIMData_StackError, cmd.slot, cmd.subslot, cmd.index, this.errorMessage);
                        this.errorSource = RecordDataResult.ErrorSource.Stack;
                    }
                }
                else
                {
                    //error since responseBytes is null or length less than 16
                    this.error = true;
                    this.errorSource = RecordDataResult.ErrorSource.OnlineService;
                    this.errorMessage = "Online Service failed: No Data !";
                }

            }
            else
            {
                //the error is from online service
                this.error = true;
                this.errorSource = RecordDataResult.ErrorSource.OnlineService;
                // When no text is known for the code, the message shows the code in hex.
                if (!APEnvironment.OnlineUtilitySystemInstance.TryGetServiceErrorString(cmd.error, out this.errorMessage))
                    this.errorMessage = string.Format("Unkown Service-Error: {0:x}", cmd.error);
            }
        }

    }
}
