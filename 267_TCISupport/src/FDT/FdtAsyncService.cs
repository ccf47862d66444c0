/*
 * Builds an FDT service request, sends it asynchronously over an online device and evaluates the
 * tagged reply. SendAsyncService first makes sure the device is connected, trying a shared connect
 * and then a plain Connect, and remembers which one was used so CloseService can undo it. It
 * writes the request from the FdtService and dispatches it with FdtCallback as completion.
 * FdtCallback turns error tags or receive data into ServiceResult and decides whether to raise
 * ServiceEndCallback. One reply code instead schedules a resend through a one-shot timer handled
 * by OnResentTimer. _onlineDevice is shared by all these paths and holds the device from the most
 * recent SendAsyncService call.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.FdtCommunicationManager;
using TCISupport.FDT;

namespace TCISupport.FDT
{
    [TypeGuid("{F54FF14A-5CCB-4F00-9281-A0A6155EEEB7}")]
    public class FdtAsyncService : IFdtAsyncService
    {
        private const ushort TagErrorCode = 65407;
        private const ushort ErrorMsgNotAllowed = 770;
        private const ushort ErrorMsgReCreated = 769;
        private const ushort ErrorRspFehltNachEnde = 11;
        private const ushort ErrorRspFehltAmEnde = 12;
        private const ushort ErrorRspFehlerAmEnde = 13;
        private const ushort ErrorMsgInvalidRouteCount = 10;

        private IOnlineDevice _onlineDevice;
        private bool _bConnectionEstablished;
        /// <summary>
        /// Starts true and is cleared only when a plain Connect had to be used; CloseService reads
        /// it to choose between SharedDisconnect and Disconnect. Nothing in this class sets it back
        /// to true.
        /// </summary>
        private bool _bSharedConnect = true;
        /// <summary>
        /// Token handed to SharedConnect; CloseService passes this same object to SharedDisconnect.
        /// Each shared connect attempt replaces it with a new token.
        /// </summary>
        private object _ConnectObject;

        public bool SendAsyncService(IOnlineDevice onlineDevice, IFdtService fdtservice)
        {
            if (onlineDevice != null)
            {
                try
                {
                    _onlineDevice = onlineDevice;

                    try
                    {
                        if (_onlineDevice.IsConnected == false)
                        {
                            // A connection that was up earlier and is now lost ends the service at
                            // once. The end callback gets null instead of an IAsyncResult, the
                            // flag is reset and no reconnect is tried on this call; the next call
                            // goes through the connect path again.
                            if (true == _bConnectionEstablished)
                            {
                                fdtservice.ServiceEndCallback.Invoke(null);
                                _bConnectionEstablished = false;
                                return false;
                            }

                            // A shared connect is tried first when the device supports
                            // IOnlineDevice3. The plain Connect below is the fallback, used only
                            // if the device is still not connected.
                            var od = _onlineDevice as IOnlineDevice3;
                            if (od != null)
                            {
                                _ConnectObject = new object();
                                od.SharedConnect(_ConnectObject);
                            }
                        }

                        if (_onlineDevice.IsConnected == false)
                        {
                            _onlineDevice.Connect();
                            _bSharedConnect = false;
                        }
                    }
                    catch
                    {
                        fdtservice.ServiceEndCallback.Invoke(null);
                        _bConnectionEstablished = true;
                    }

                    if (_onlineDevice.IsConnected)
                    {
                        _bConnectionEstablished = true;

                        // The request is one complex tag holding a send header and, when a writer
                        // callback exists, a send data tag. FdtCallback looks for the matching
                        // receive tags in the reply.
                        ITaggedServiceWriter w = _onlineDevice.CreateService(
                                (long) FdtServiceConstants.CommandGroup.FDTService,
                                (int) FdtServiceConstants.FDTCommands.FDTCommand);

                        IComplexNodeWriter c = w.AddComplexTag(FdtServiceConstants.TAG_FDTSERVICE);
                        IDataNodeWriter d = c.AddDataTag(FdtServiceConstants.TAG_FDTSENDHEADER, ContentAlignment.Align40);
                        d.Write(fdtservice.ModuleID);
                        d.Write(fdtservice.ModuleInstance);
                        // The reference GUID goes out as its 16 bytes. FdtCallback passes reply
                        // data to ReaderCallback only when the received header carries the same
                        // GUID.
                        d.Write(fdtservice.ReferenceNumber.ToByteArray());
                        d.Write((byte)fdtservice.ServiceType);
                        // Pads the tag content with zero bytes to the alignment chosen when the
                        // tag was added.
                        d.AlignWithFillByte(0);
                        if (fdtservice.WriterCallback != null)
                        {
                            d = c.AddDataTag(FdtServiceConstants.TAG_FDTSENDDATA, ContentAlignment.Align40);
                            // The writer callback appends its own payload to the send data tag and
                            // also receives the service, so it can read the module and reference
                            // values.
                            fdtservice.WriterCallback(d,fdtservice);
                            d.AlignWithFillByte(0);
                        }

                        IAsyncResult res = null;
                        // Processes pending window messages before the request is dispatched.
                        System.Windows.Forms.Application.DoEvents();
                        var od12 = onlineDevice as IOnlineDevice12;
                        // When called off the UI thread and the device supports IOnlineDevice12,
                        // the threaded variant is used and given the calling thread's managed ID.
                        // Otherwise the plain asynchronous call is made. Both pass the FdtService
                        // as AsyncState, which is where FdtCallback takes it from.
                        if (od12 != null && APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired)
                        {
                            res = od12.BeginExecuteThreadedService(w, FdtCallback, fdtservice, System.Threading.Thread.CurrentThread.ManagedThreadId);
                        }
                        else
                        {
                            res = _onlineDevice.BeginExecuteService(w, FdtCallback, fdtservice);
                        }

                        // When the result reports synchronous completion, FdtCallback is run here
                        // directly on the caller's thread.
                        if (res.CompletedSynchronously)
                        {
                            FdtCallback(res);
                        }
                        // True only means the request was dispatched. The outcome arrives later in
                        // ServiceResult and through ServiceEndCallback.
                        return true;
                    }
                }
                catch { }
            }

            // Reached for a null device, for a device still not connected after the connect
            // attempts, or for any exception while building or sending.
            return false;
        }

        /// <summary>
        /// Runs on a thread pool thread when the one-shot retry timer fires. It disposes the timer
        /// first. It then resends the same FdtService, with the same reference GUID, through the
        /// device stored by the last SendAsyncService call, or ends the service with a null result
        /// when that device is offline.
        /// </summary>
        private void OnResentTimer(object sender)
        {
            // Retry to send the request after 5 milliseconds.
            // We have to retry because the requested is send by an original sender which is not availbale.
            var state = sender as ResentTimerState;
            if (state != null)
            {
                var service = state.ExecutingFdtService;
                if (service != null)
                {
                    state.CleanUp();

                    if (_onlineDevice.IsConnected)
                    {
                        SendAsyncService(_onlineDevice, service);
                    }
                    else
                    {
                        service.ServiceEndCallback.Invoke(null);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates the response, sets ServiceResult and invokes the end callback only when the
        /// commission has finished or the service could not be ended.
        /// </summary>
        private void FdtCallback(IAsyncResult result)
        {
            IServiceReader service = null;
            var fdtservice = result.AsyncState as FdtService;
            try
            {
                // Uses _onlineDevice, the device stored by the most recent SendAsyncService call.
                service = _onlineDevice.EndExecuteService(result);
            }
            catch
            {
                // On failure the service stays null, so the end callback is raised here for
                // BadCommunication.
                fdtservice.ServiceResult = FdtServiceResults.BadCommunication;
                if (fdtservice.ServiceEndCallback != null)
                {
                    fdtservice.ServiceEndCallback.Invoke(result);
                }
            }

            // Set by a recognized terminating error code or by the ReaderCallback return value. A
            // reply without receive data, or with data for another reference GUID, leaves it
            // false.
            bool bFinishedCommission = false;

            if (service != null)
            {
                // Auswertung der empfangenen Antwort
                Guid receivedguid = Guid.Empty;

                foreach (IServiceTagReader main in service)
                {
                    if (main.IsDataTag && main.TagId == TagErrorCode)
                    {
                        // Each error tag carries one 16-bit code. The codes matched below set
                        // ServiceResult and finish the service; any other code is ignored and
                        // parsing continues.
                        var errorcode = main.ReadUShort();
                        if (errorcode == ErrorMsgNotAllowed || errorcode == ErrorMsgReCreated)
                        {
                            fdtservice.ServiceResult = FdtServiceResults.BadService;
                            bFinishedCommission = true;
                        }

                        // Am Ende fehlt Response Daten:
                        if (errorcode == ErrorRspFehltNachEnde)
                        {
                            fdtservice.ServiceResult = FdtServiceResults.BadMessageFormat;
                            bFinishedCommission = true;
                        }

                        if (errorcode == ErrorRspFehltAmEnde)
                        {
                            fdtservice.ServiceResult = FdtServiceResults.BadMessageLength;
                            bFinishedCommission = true;
                        }

                        // Am Ende Fehler in Response Daten:
                        if (errorcode == ErrorRspFehlerAmEnde)
                        {
                            fdtservice.ServiceResult = FdtServiceResults.BadMessageData;
                            bFinishedCommission = true;
                        }

                        // This code does not finish the service. A one-shot timer resends it after
                        // 5 ms, and the method returns at once, so the end callback is not raised
                        // and later tags are not read.
                        if (errorcode == ErrorMsgInvalidRouteCount)
                        {
                            // Ziel:
                            // Die Route baut sich selber ab und implementiert ein Timeout
                            // Wir brechen nach 5ms ab und fordern die Higher Layer zum Wiederholen auf, denn dann steht die Messenger Route nicht mehr rum und blockiert alles
                            // Wenn das Empfangsmesssage duplizieren, dann habenwir ohne dieses Kode ein Deadlock.
                            ResentTimerState resentTimerState = new ResentTimerState(fdtservice);
                            // The timer is created disarmed so the state object holds its
                            // reference before it can fire, which lets OnResentTimer dispose it.
                            // SetAndStartTimer then arms it.
                            System.Threading.Timer timer = new System.Threading.Timer(OnResentTimer, resentTimerState, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                            resentTimerState.SetAndStartTimer(timer);
                            return;
                        }
                    }

                    // Among complex tags, only the service tag is parsed; others are skipped.
                    if (!main.IsDataTag)
                    {
                        bool found = false;
                        if (main.TagId == FdtServiceConstants.TAG_FDTSERVICE)
                        {
                            foreach (var sub in main)
                            {
                                if (sub.IsDataTag)
                                {
                                    switch ((uint)sub.TagId)
                                    {
                                        case FdtServiceConstants.TAG_FDTRECEIVEHEADER:
                                            var r = sub.ReadBytes();
                                            try
                                            {
                                                // new Guid(byte[]) throws unless given exactly 16
                                                // bytes. The exception is swallowed and the GUID
                                                // held before is kept.
                                                receivedguid = new Guid(r);
                                            }
                                            catch { }
                                            break;
                                        case FdtServiceConstants.TAG_FDTRECEIVEDATA:
                                            if (fdtservice.ReaderCallback != null)
                                            {
                                                // Data for a different reference GUID is not passed
                                                // on, yet it still counts as found and sets GoodOk.
                                                if (fdtservice.ReferenceNumber == receivedguid)
                                                {
                                                    bFinishedCommission = fdtservice.ReaderCallback(sub, fdtservice);
                                                }
                                            }
                                            found = true;
                                            fdtservice.ServiceResult = FdtServiceResults.GoodOk;
                                            break;
                                    }
                                }
                                // Stops after the first receive data tag in this service tag; the
                                // remaining sub-tags are not read.
                                if (found) break;
                            }
                        }
                    }
                }
            }

            if (bFinishedCommission && fdtservice.ServiceEndCallback != null)
            {
                fdtservice.ServiceEndCallback.Invoke(result);
            }
        }

        #region IFdtAsyncService Members

        /// <summary>
        /// Replies are matched to the service by the reference GUID given here.
        /// </summary>
        public IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, Guid guidReferenceNumber, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback)
        {
            return new FdtService(uiModuleID, uiModuleInstance, guidReferenceNumber, ServiceType, WriterCallback, ReaderCallback, ServiceEndCallback);
        }

        public IFdtService CreateService(uint uiModuleID, uint uiModuleInstance, FdtServiceTypes ServiceType, FdtWriterCallback WriterCallback, FdtReaderCallback ReaderCallback, AsyncCallback ServiceEndCallback)
        {
            // A fresh GUID per service gives FdtCallback a reference to match replies against.
            var uid = Guid.NewGuid();
            return new FdtService(uiModuleID, uiModuleInstance, uid, ServiceType, WriterCallback, ReaderCallback, ServiceEndCallback);
        }

        /// <summary>
        /// Undoes the connect made by SendAsyncService. It releases the shared connection using the
        /// same token, or disconnects outright when a plain Connect was used. Errors are swallowed.
        /// </summary>
        public void CloseService()
        {
            try
            {
                if (_bSharedConnect)
                {
                    var od = _onlineDevice as IOnlineDevice3;
                    if (od != null && _ConnectObject != null)
                    {
                        od.SharedDisconnect(_ConnectObject);
                    }
                }
                else
                {
                    _onlineDevice.Disconnect();
                }
            }
            catch { }
        }

        #endregion
    }
}
