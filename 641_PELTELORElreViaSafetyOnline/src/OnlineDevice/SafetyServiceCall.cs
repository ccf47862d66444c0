/*
 * Prepares one SOS service request in a reused ActiveService object, sends it to the online device
 * synchronously or asynchronously, and then checks the reply. A caller first calls ServiceNew or
 * StatusServiceNew, which fill in ActiveService and record a timer flag. It then calls
 * SyncExecute, or AsyncSend/AsyncSend2 followed by EndExecute. Each send stamps a transaction
 * number, builds the request telegram and writes it into a custom service. The resulting reply and
 * frame error are then handed to ParseOKNoData or ParseFileDeleteOKWithData, which turn anything
 * other than the expected reply code into an exception.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    // Helper class
    internal class SafetyServiceCall
    {
    	/// <summary>
    	/// Copied into the ConnectId of every service set up by SetActiveService.
    	/// </summary>
    	uint _uiConnectID;
	    uint _uiMaxTelegramSize; 
	    /// <summary>
	    /// ServiceNew sets this to false and StatusServiceNew sets it to true; the value is passed
	    /// on to GetNextTransactionNumber when the request is sent.
	    /// </summary>
	    bool _bTimerTriggered;

        IOnlineDevice _onlineDevice;

        /// <summary>
        /// A single instance is shared by all calls, so each new service setup overwrites the
        /// previous service's fields and data.
        /// </summary>
        SosActiveService _activeService = new SosActiveService();
        internal SosActiveService ActiveService { get { return _activeService; } }

        #region CONSTRUCTORS

        internal SafetyServiceCall(IOnlineDevice onldev, uint uiConnectId, uint uiMaxTelegramSize)
        {
            _uiConnectID = uiConnectId;
            _onlineDevice = onldev;
            // A size of 0 falls back to 256, which gives MaxTelegramDataSize 256 - 24 = 232.
            _uiMaxTelegramSize = uiMaxTelegramSize == 0 ? 256 : uiMaxTelegramSize;
        }

        protected SosActiveService ServiceNew(byte byDestAddr, ushort usService)
        {
            SetActiveService(byDestAddr, usService);
            _bTimerTriggered = false;
            return ActiveService;
        }

        protected SosActiveService StatusServiceNew(byte byDestAddr, ushort usService)
        {
            SetActiveService(byDestAddr, usService);
            _bTimerTriggered = true;
            return ActiveService;
        }

        private void SetActiveService(byte byDestAddr, ushort usService)
        {
            // The cast requires the device to implement IOnlineDevice10; any other device makes
            // the cast throw InvalidCastException.
            ActiveService.DeviceObjectGuid = ((PELTELOR.ElreVia.Core.Online.IOnlineDevice10)_onlineDevice).DeviceObjectGuid;
            ActiveService.ConnectId = _uiConnectID;
            ActiveService.ServiceCode = usService;
            // The transaction number stays 0 until SetTransactionNumber runs during a send.
            ActiveService.TransactionNumber = 0;
            ActiveService.DestinationAddress = byDestAddr;
            // 24 bytes of every telegram are not available for data; requests shorter than those
            // same 24 bytes are also rejected before sending.
            ActiveService.MaxTelegramDataSize = _uiMaxTelegramSize - 24;
            
            // Clears any payload left from the previous service that used this shared object.
            ActiveService.SetData(new byte[0]); 
            
        }

        
        
        /// <summary>
        /// If the device is not IOnlineDevice10, or no SafetyOnlineDevice is found for its GUID,
        /// the transaction number keeps the 0 set by SetActiveService.
        /// </summary>
        private void SetTransactionNumber(bool bTimerTriggered)
        {

            if (_onlineDevice is IOnlineDevice10)
            {
                SafetyOnlineDevice sod = CommHelper.GetSafetyOnlineDevice(((IOnlineDevice10)_onlineDevice).DeviceObjectGuid);
                if (sod != null)
                {
                    ActiveService.TransactionNumber = sod.GetNextTransactionNumber(bTimerTriggered);
                    
                }
                
                
            }
                     

        }
        
        #endregion

        #region sync service
        internal void SyncExecute(out SosSrtsReply srReply, out   SrtsFrameError  errorcode)
		{
            // These defaults only satisfy the out contract; on a normal return CheckReplyTelegram
            // overwrites both values.
            errorcode = SrtsFrameError.CONNECTION_ID_INVALID;
            srReply = null;
            IServiceReader reader = null;
            try
            {
                ICustomServiceWriter cw = 
                    _onlineDevice.CreateCustomService(23284L, 23284, 23284);

                // The transaction number must be assigned before CreateRequestTelegram so that it
                // is serialized into the request.
                SetTransactionNumber(_bTimerTriggered);

                byte[] request = SosSrtsServiceHandler.CreateRequestTelegram(ActiveService);

                // Rejects a request that is larger than the space the writer offers, or shorter
                // than 24 bytes.
                if (request.Length > cw.AvailableBytes || request.Length < 24)
                {
                    throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                }

                cw.Write(request, 0, request.Length);

                reader = _onlineDevice.ExecuteService(cw);

                SosSrtsServiceHandler.CheckReplyTelegram(ActiveService, reader.GetContent(),
                                                        out srReply, out errorcode);

            }
            finally
            {
                // The reader is closed and disposed even when CheckReplyTelegram throws; it stays
                // null if the failure happened before ExecuteService returned.
                if (reader != null)
                {
                    reader.Close();
                    reader.Dispose();
                }
            }
        }
        #endregion

        #region async service

        /// <returns>IAsyncResult which can be used by caller (end then) </returns>
        internal IAsyncResult AsyncSend(AsyncCallback asyncReplyCB)
        {
            ICustomServiceWriter cw =
                _onlineDevice.CreateCustomService(23284L, 23284, 23284);

            SetTransactionNumber(_bTimerTriggered);

            byte[] request = SosSrtsServiceHandler.CreateRequestTelegram(ActiveService);
            
            if (request.Length > cw.AvailableBytes || request.Length < 24)
            {
                throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            cw.Write(request, 0, request.Length);

            // This object is passed as the async state, so the callback can reach this call;
            // AsyncSend2 passes the caller's state instead.
            IAsyncResult asyncStart = _onlineDevice.BeginExecuteService(cw, asyncReplyCB, this);

            return asyncStart;
        }
        
        internal IAsyncResult AsyncSend2(AsyncCallback asyncReplyCB, Object state)
        {
            
            ICustomServiceWriter cw =
                _onlineDevice.CreateCustomService(23284L, 23284, 23284);

            SetTransactionNumber(_bTimerTriggered);

            byte[] request = SosSrtsServiceHandler.CreateRequestTelegram(ActiveService);

            if (request.Length > cw.AvailableBytes || request.Length < 24)
            {
                throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            cw.Write(request, 0, request.Length);

            IAsyncResult asyncStart = _onlineDevice.BeginExecuteService(cw, asyncReplyCB, state);

            return asyncStart;
        }
        

        /// <summary>
        /// asyncResult is taken by ref and set to null in finally, so the caller's reference is
        /// cleared whether or not ending the call succeeds.
        /// </summary>
        internal void EndExecute(ref IAsyncResult asyncResult, out SosSrtsReply srReply, out SrtsFrameError errorcode)
        {
            try
            {
                srReply = null;
                errorcode = SrtsFrameError.NO_ERROR;

                IServiceReader reader =
                     _onlineDevice.EndExecuteService(asyncResult);

                SosSrtsServiceHandler.CheckReplyTelegram(ActiveService, reader.GetContent(),
                                                    out srReply, out errorcode);
                // After parsing, the reply and error code are also passed to CommHelper for a
                // further error check.
                CommHelper.CheckReplyErrorCode(srReply, errorcode);
            }
            finally
            {
                // done with it
                asyncResult = null;
            }
        }

        #endregion

        #region parse response
        /// <summary>
        /// Succeeds only if a reply exists, there is no frame error and the reply code is 0. Code
        /// 0x800B raises an authentication failure; any other code raises a communication
        /// exception.
        /// </summary>
        internal void ParseOKNoData(SosSrtsReply srReply, SrtsFrameError errorcode)
        {
            if (null == srReply || errorcode != SrtsFrameError.NO_ERROR)
            {
                Debug.WriteLine("Error in ParseOKnoData: " + errorcode.ToString());
                throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }
            if (0x800B == srReply.ReplyCode)
            {
                // was security parameter exchange not executed or is the
                // pending password wrong
                throw new SrtsAuthenticationFailedException();
            }
            if (0 != srReply.ReplyCode)
            {
                Debug.WriteLine("Error in ParseOKnoData: " + srReply.ReplyCode.ToString());
                throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }
        }

        /// <summary>
        /// Expects reply code 1 together with data whose first UInt32 holds the delete result.
        /// </summary>
        internal void ParseFileDeleteOKWithData(SosSrtsReply srReply, SrtsFrameError errorcode)
        {
            if (null == srReply || errorcode != SrtsFrameError.NO_ERROR)
            {
                Debug.WriteLine("Error in ParseOKWithData: " + errorcode.ToString());
                throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }
            if (0x800B == srReply.ReplyCode)
            {
                // was security parameter exchange not executed or is the
                // pending password wrong
                throw new SrtsAuthenticationFailedException();
            }
            if (0x0001 != srReply.ReplyCode)
            {
                Debug.WriteLine("Error in ParseOKWithData: " + srReply.ReplyCode.ToString());
                throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            SafetyServiceReader rdr = new SafetyServiceReader(srReply.GetData());
            //final result specifies success
            SafetyResult result = (SafetyResult)(byte)rdr.ReadUInt32();
            // Only the low byte of the first UInt32 counts. For example, a value of 3 gives result
            // 3, and the method reports a failed file delete.
            if (0 != (byte)result)
            {
                Debug.WriteLine("Error in ParseOKWithData, non-OK value was returned: " + result.ToString());
                throw new SrtsOnlineException(Strings.ErrorTeleAccessFileDeleteFailed);
            }
        }
  
        #endregion
    }

}
