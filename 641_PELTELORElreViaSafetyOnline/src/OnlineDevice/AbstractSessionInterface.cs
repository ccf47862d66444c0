/*
 * Runs a safety online session on top of an underlying device connection. SharedConnect and
 * SharedDisconnect count the owners that hold the session. TriggerUserLoginProcedure first
 * connects the underlying device and then runs ProcessSafetyConnect. That method sends a plain
 * connect with the connect ident stored in the options (ExecuteSrtsConnect). If that connect is
 * not accepted, it either resends stored tele access request data or opens the new-connect dialog
 * and sends a confirmed or unconfirmed connect (ExecuteSrtsNewConnect). The session state shared
 * by these steps is the connect id, max telegram size, node name, tele access request data and
 * cached password. ResetSessionIds, the project-closed handler and the address-change handler
 * clear that state, and Initialize must run first so the keep-alive timer and those handlers are
 * wired.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    #region SessionInterface
    /// <summary>
    /// Several paths pass `this as SafetyOnlineDevice` to DeviceService and call RefreshState on
    /// it, so they assume the concrete instance is a SafetyOnlineDevice.
    /// </summary>
    public abstract class AbstractSessionInterface : AbstractUnderlyingConnection
    {
        /// <summary>
        /// Category key for the OEM customization values read below: SuppressConnect,
        /// AbortConfirmedConnect and AbortTeleaccessConnect.
        /// </summary>
        internal const string                   CSTCATEGORY_SAFETYONLINE                    = "SafetyOnline";
        /// <summary>
        /// Calls the base first, then gives the keep-alive timer its callback and subscribes to
        /// address changes and project closing; SharedConnect starts that timer, so this must have
        /// run before any connect.
        /// </summary>
        public override void                    Initialize          (Guid guidDeviceObject, IOnlineDevice onlinedeviceToWrap)
        {
            base.Initialize(guidDeviceObject, onlinedeviceToWrap);
            _sessionKeepAliveTimer.Initialize(new EventHandler(OnKeepAliveTimerElapsed));
            APEnvironment.DeviceManager.DeviceAddressChanging       += new DeviceAddressChangingEventHandler(HookDeviceAddressChange);
            APEnvironment.ObjectMgr.ProjectClosed                   += new ProjectClosedEventHandler(OnProjectClosed);
        }

        #region Events
        public event AfterDeviceLoginEventHandler AfterDeviceLogin;
        public event BeforeDeviceLogoutEventHandler BeforeDeviceLogout;
        /// <summary>
        /// DisconnectSession and TriggerUserLoginProcedure invoke the events directly, so an
        /// override of these two methods is not called on those paths.
        /// </summary>
        protected virtual void                  OnAfterDeviceLogin                          (OnlineEventArgs e)                 { if (AfterDeviceLogin  != null) AfterDeviceLogin(this, e); }
        protected virtual void                  OnBeforeDeviceLogout                        (OnlineCancelEventArgs e)           { if (BeforeDeviceLogout != null) BeforeDeviceLogout(this, e); }

        /// <summary>
        /// Only closing the primary project has an effect, and only the stored tele access request
        /// data is dropped; connect id and telegram size stay as they are.
        /// </summary>
        private void                            OnProjectClosed                             (object sender, ProjectClosedEventArgs e)
        {
            // if integration project is closed, disconnect
            if (e.ProjectHandle == CommHelper.GetPrimaryProjectHandle())
            {
                ResetTeleAccessSession();
            }
        }

        /// <summary>
        /// Reacts only to this device, and only if one of its sub objects has a type implementing
        /// ISafetyPlcLogicObject. In that case the tele access data and the connect ident stored in
        /// the options are cleared, so the next ProcessSafetyConnect sends ID 0 and an empty node
        /// name.
        /// </summary>
        private void                            HookDeviceAddressChange                     (object sender, DeviceAddressChangingEventArgs e)
        {
            if (!e.ObjectGuid.Equals(SafetyOnlineDeviceInterfaceGuid))
                return;
            
            // Set by the first matching sub object; the loop stops there.
            bool bSafetyPlcFound = false;

            IMetaObject imo = CommHelper.GetMetaDeviceObject(e.ObjectGuid);
            foreach (Guid objectGuidSubObject in imo.SubObjectGuids)
            {
                IMetaObjectStub imoSub = APEnvironment.ObjectMgr.GetMetaObjectStub(imo.ProjectHandle, objectGuidSubObject);

                // Is sub object safety plc?
                if (typeof(ISafetyPlcLogicObject).IsAssignableFrom(imoSub.ObjectType))
                {
                    bSafetyPlcFound = true;
                    break;
                }
            }

            if (bSafetyPlcFound)
            {
                ResetTeleAccessSession();
                ResetConnectIdentInOptions();
            }
        }

        /// <summary>
        /// Read-modify-write of the persisted ident: only ID and NodeName are cleared, other fields
        /// such as UserName are written back unchanged.
        /// </summary>
        private void                            ResetConnectIdentInOptions                  ()
        {
            SosConnectionIdent  connectIdent        = SafetyOptionHelper.GetConnectIdentFromOptions(SafetyOnlineDeviceInterfaceGuid);
            connectIdent.ID         = 0;
            connectIdent.NodeName   = string.Empty;
            SafetyOptionHelper.SetDeviceConnectIdent    (connectIdent);
        }
        #endregion
        #region Login/Logout
        /// <summary>
        /// The timer is stopped before the request so the callback cannot fire again while a
        /// keep-alive is running. Nothing happens when not connected, and the timer then stays
        /// stopped.
        /// </summary>
        private void OnKeepAliveTimerElapsed(object sender, System.EventArgs e)
        {
            _sessionKeepAliveTimer.StopKeepAliveTimer();
            
            // When the test hook suppresses keep-alives, the return below comes before the try, so
            // the finally does not run and the timer stays stopped until the next SharedConnect
            // starts it.
            if (IsConnected)
            {
                // Hook for SNMP testing in Win ElreVia: Suppress Keep Alive messages
                if (PELTELOR.ElreVia.SafetyOnline.SK1.SrtsTestHelper.DataManipulationManager != null &&
                    (bool)PELTELOR.ElreVia.SafetyOnline.SK1.SrtsTestHelper.DataManipulationManager.SuppressSrtsKeepAlive)
                    return;
                                                
                // Any failure of the keep-alive is swallowed; the finally restarts the timer
                // whenever this connected branch was entered.
                try
                {
                    Guid            safetyAppGuid = CommHelper.GetSafetyAppGuidByDeviceGuid(this.SafetyOnlineDeviceInterfaceGuid);
                    IOnlineApplication11 safetyOnlineApp = CommHelper.GetSafetyOnlineApp(safetyAppGuid);
                    // The keep-alive is only sent when the safety application of this device can
                    // be resolved; reply and frame error are read but not evaluated.
                    if (safetyOnlineApp != null)
                    {
                        SosSrtsReply reply = null;
                        SrtsFrameError eFrameError = SrtsFrameError.PROTOCOL_ID_INVALID;
                        DeviceService       ds          = new DeviceService(this as SafetyOnlineDevice);
                        ds.KeepAlive();
                        ds.SyncExecute(out reply, out eFrameError);
                    }
                }
                catch
                {
                }
                finally
                {
                    _sessionKeepAliveTimer.StartKeepAliveTimer();
                }    
            }
        }

        /// <summary>
        /// Order matters. First the safety application is logged out, with errors only logged. Then
        /// BeforeDeviceLogout is raised, then a disconnect request is sent with errors ignored, the
        /// ids are reset, the underlying device is disconnected and the owner list is emptied.
        /// </summary>
        protected void                        DisconnectSession                           ()
        {
            Debug.Assert(SafetyOnlineDeviceInterface != null);

            // When already disconnected nothing is done, so the owner list is not cleared on this
            // path.
            if (!IsConnected)
                return;

            try
            {
                Guid                safetyAppGuid = CommHelper.GetSafetyAppGuidByDeviceGuid(this.SafetyOnlineDeviceInterfaceGuid);
                IOnlineApplication11    safetyOnlineApp = CommHelper.GetSafetyOnlineApp(safetyAppGuid);
                if (safetyOnlineApp != null && safetyOnlineApp.IsLoggedIn)
		            safetyOnlineApp.Logout();
            }
            catch (Exception e)
            {
                Debug.WriteLine("Disconnecting session: " + e.Message + " " + e.StackTrace);
            }

            // A listener can veto by setting Exception on the args; it is rethrown here. The rest
            // is then skipped: ids not reset, underlying device still connected, owners still
            // registered.
            if (BeforeDeviceLogout != null)
            {
                OnlineCancelEventArgs onlinecancelargs = new OnlineCancelEventArgs(SafetyOnlineDeviceInterfaceGuid);
                BeforeDeviceLogout(this, onlinecancelargs);

                if (onlinecancelargs.Exception != null)
                {
                    throw onlinecancelargs.Exception;
                }
            }
                                    
            try
            {
                // try to disconnect by Srts from Safety SP (ignore errors)
                SosSrtsReply                reply           = null;
                SrtsFrameError              error           = SrtsFrameError.NO_ERROR;
                DeviceService               ds              = new DeviceService(this as SafetyOnlineDevice);
                ds.Disconnect();
                ds.SyncExecute(out reply, out error);
                // ParseOKNoData may throw on an error reply; that is caught below like any
                // transport error.
                ds.ParseOKNoData(reply, error);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Disconnecting from Safety SP: " + e.Message + " " + e.StackTrace);
            }
            // False keeps the tele access request data and the node name, so a following connect
            // can resend that data and GetNodeName can still read the name.
            ResetSessionIds(false);
            ((IOnlineDevice)SafetyOnlineDeviceInterface).Disconnect();
            _alSharers.Clear();
        }
        
        /// <summary>
        /// Returns true when a session connect id was obtained by one of three routes: the plain
        /// connect with the stored ident, resending stored tele access data, or the new-connect
        /// dialog. A false return always leaves all session ids reset. On an exception a
        /// connect-failed message may be shown and, if success had already been set, a disconnect
        /// is sent before the exception is rethrown.
        /// </summary>
        private bool                        ProcessSafetyConnect                        (bool bRename, string stNewDeviceName)
        {
            bool    bSuccess        = false;
            UpdatePlcObjectName();
            try
            {
                // fetch connect data  
                uint            uiSrtsMaxTelegramSize   = 0;
                uint            uiSrtsReplyConnectId    = 0;
                string          stSrtsPlcIdent          = String.Empty;
                string          stSrtsNodeName          = String.Empty;
                SoiTeleAccessState eSrtsTeleAccessState = SoiTeleAccessState.TAS_LEGACY;

                // evaluate connection type from device description if property exists
                SosConnectionType   eConnectType;
                string              stConnectDesc;
                // Throws DeviceConnectFailedException when the device description has no usable
                // connection type; the outer catch then shows the connect-failed message.
                GetConnectionTypeOrThrow(out eConnectType, out stConnectDesc);

                // Hook for testing in WinElreVia
                if (null != SrtsTestHelper.DataManipulationManager)
                {
                    string hookName = string.Empty;

                    // manipulating hookname
                    hookName = (string)SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(hookName, "S1.2-GFA5.1a");

                    // Test hook only: a matching hook name overrides the connection type and
                    // dialog text taken from the device description.
                    switch (hookName)
                    {
                        case "ConnectByAction":
                            eConnectType    = SosConnectionType.CONFIRM_BY_ACTION;
                            stConnectDesc   = "Testhook für ConnectByAction aktiv!\n\rWird von Win Srts aktuell nicht unterstützt";
                            break;
                        case "ConnectById":
                            eConnectType    = SosConnectionType.CONFIRM_BY_ID;
                            stConnectDesc   = "Testhook für ConnectById aktiv!\n\rEingabe der Id '3s' erforderlich!";
                            break;
                        default:
                            break;
                    }
                }

                // allocate a data service writer to receive telegram size
                ICustomServiceWriter    writer                  = ((IOnlineDevice)SafetyOnlineDeviceInterface).CreateCustomService
                                                                        (160L, 0, 23284);
                // The free space of this custom service writer is taken as the online-side limit
                // and sent with the connect request.
                uint            uiOnlineMaxTelegramSize = (uint)writer.AvailableBytes;

                // read connect data from options
                SosConnectionIdent connectIdent = SafetyOptionHelper.GetConnectIdentFromOptions(SafetyOnlineDeviceInterfaceGuid);

                // If Rename then always set ID = 0!
                if (bRename)
                {
                    connectIdent.ID         = 0;
                    connectIdent.NodeName   = String.Empty;
                }

                // Reset authentication password in case of another logged in user
                if (connectIdent.UserName.ToUpperInvariant() != Helper.GetWindowsUserName().ToUpperInvariant())
                {
                    ResetAuthentication();
                }

                // Always reset connect ID in case of Rename!
                if (bRename)
                {
                    // ResetSessionIds() passes true, so a rename also discards stored tele access
                    // data and the cached node name.
                    ResetSessionIds();
                }

                // connect session by Srts
                bSuccess = ExecuteSrtsConnect(connectIdent, uiOnlineMaxTelegramSize,
                                                out uiSrtsMaxTelegramSize,
                                                out uiSrtsReplyConnectId, out stSrtsPlcIdent, out stSrtsNodeName,
                                                out eSrtsTeleAccessState);

                // Example: online limit 1023 and device limit 2000 give min 1023, then (1023 / 4)
                // * 4 = 1020. Both limits are read before the success check, so this is set on
                // every non-throwing connect.
                _uiMaxTelegramSize  = Math.Min(uiOnlineMaxTelegramSize, uiSrtsMaxTelegramSize);
                _uiMaxTelegramSize  = (_uiMaxTelegramSize / 4) * 4;             // set the max telegram size to a multiple of 4

                if (bSuccess)
                {
                    // node name and ID may be outdated (ID may have been reset by project change, rename may have suppressed CCE)
                    // in any case, trust the connect dialog - which must have been confirmed by the user
                    _stDeviceName = connectIdent.NodeName;
                    _uiSessionConnectId = connectIdent.ID;
                }
                else
                {
                    // check if user has selected (re-) activation of tele access by dialog
                    if (TeleAccessSession)      // this is TRUE when previous session has been ended by tele access connect
                    {
                        try
                        {
                            // SendAndCheckUnconfirmedNewConnect assigns the new id straight into
                            // _uiSessionConnectId through its out parameter.
                            SendAndCheckUnconfirmedNewConnect(uiSrtsReplyConnectId, _abyTeleAccessRequestData, out _uiSessionConnectId);
                            bSuccess = true;
                        }
                        catch (Exception e)     // Exceptions are catched in outer try-catch block
                        {
                            // discard unusable teleAccessRequest and pass e to Exception-handler
                            ResetTeleAccessSession();
                            throw e;    //No recall of Reset-method necessary → possible loop through here
                        }
                    }
                    else
                    {
                        // establish first connection or reconnect after restart
                        // any user interaction is suppressed if eSrtsTeleAccessSetting != ACCESS_CASUAL
                        // if we get here Srts connect didn't work (user is not allowed to see the Safety SP non confidentially)

                        // N.B. requestData is associated with the current session. It may be still available after disconnect.
                        // But we must not rely on this feature. requestData may be taken from previous session and tried to send
                        // but will be rejected by Safety SP because ReplyConnectID is 0!
                        byte[]  requestData = null;
                        // Opens the connect dialog and sends the chosen request; the returned
                        // decision and the id written to _uiSessionConnectId select one of the
                        // three outcomes below.
                        SosDialogConnectResult eUserDecision = ExecuteSrtsNewConnect(bRename, eConnectType, stConnectDesc, eSrtsTeleAccessState, uiSrtsReplyConnectId,
                                                                                        stSrtsPlcIdent, stSrtsNodeName, stNewDeviceName,
                                                                                        out _uiSessionConnectId, out requestData);
                        // Confirmed access starts a normal session: tele access data and the
                        // cached password are cleared, and the name is the new one for a rename,
                        // else the name reported by the device.
                        if (0 != _uiSessionConnectId && SosDialogConnectResult.ACCESS_CONFIRMED == eUserDecision)
                        {
                            ResetTeleAccessSession();
                            ResetAuthentication();
                            _stDeviceName = bRename ? stNewDeviceName : stSrtsNodeName;

                            bSuccess = true;
                        }
                        else if (0 != _uiSessionConnectId && SosDialogConnectResult.ACCESS_TELEACCESS == eUserDecision)
                        {
                            _stDeviceName = stSrtsNodeName;
                            SetTeleAccessSession(requestData);
                            ResetConnectIdentInOptions();

                            bSuccess = true;
                        }
                        else
                        {
                            ResetSessionIds();
                        }
                    }
                }
                // Covers every unsuccessful route, including a dialog result without an id, and
                // also clears tele access data and the node name.
                if (!bSuccess)
                {
                    ResetSessionIds();
                }
                return bSuccess;
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                                
                string stTmpDeviceInfo = String.Empty;
                // The name shown in the message may be empty when no name is cached.
                if (_stDeviceName != null)
                {
                    stTmpDeviceInfo = _stDeviceName;
                }
                
                // The message is shown only for connect failures and not when the caller is the
                // test manager; every exception is still rethrown below.
                if (e is DeviceConnectFailedException && !Helper.CheckIfCallingPluginIsTestManager() )
                {
                    SosMessageService.ShowMessage(stTmpDeviceInfo, e.Message, "SafetyOnlineException_ConnectFailed", Severity.Error, PromptChoice.OK, true);
                }
                // Success can already be true only when a step after it threw, such as writing the
                // options; the ids are then reset and a disconnect is sent so the device is not
                // left with the session.
                if (bSuccess)
                {
                    ResetSessionIds();

                    // try to disconnect by Srts from Safety SP (ignore errors)
                    try
                    {
                        SosSrtsReply    reply = null;
                        SrtsFrameError  error = SrtsFrameError.NO_ERROR;
                        DeviceService   ds = new DeviceService(this as SafetyOnlineDevice);
                        ds.Disconnect();
                        ds.SyncExecute(out reply, out error);
                    }
                    catch { }
                }
                throw;
            }
        }
        
        /// <summary>
        /// BeginDeviceConnect supplies the id used for this request, and EndDeviceConnect runs in
        /// every case. A frame error becomes DeviceConnectFailedException, an ArgumentException
        /// from ParseConnect is wrapped the same way, and the result is true only for reply code 1.
        /// </summary>
        private bool                        ExecuteSrtsConnect                          (SosConnectionIdent connectIdent, uint uiOnlineMaxTelegramSize,
                                                                                            out uint uiSrtsMaxTelegramSize, out uint uiSrtsReplyConnectId,
                                                                                            out string stSrtsPlcIdent, out string stSrtsNodeName,
                                                                                            out SoiTeleAccessState soiSrtsTeleAccessState)
        {
            uint                uiId    = 0;
            SosOnlineDeviceConnect.BeginDeviceConnect(this.SafetyOnlineDeviceInterfaceGuid, APEnvironment.Engine.Projects.PrimaryProject.Id, connectIdent, out uiId);
            try
            {
                SosSrtsReply        reply = null;
                SrtsFrameError      error = SrtsFrameError.NO_ERROR;
                DeviceService       ds = new DeviceService(this as SafetyOnlineDevice, uiId);
                ds.Connect(uiId, connectIdent.NodeName, uiOnlineMaxTelegramSize);
                ds.SyncExecute(out reply, out error);
                if (error == SrtsFrameError.NO_ERROR)
                {
                    return ParseConnect(reply, out uiSrtsMaxTelegramSize, out uiSrtsReplyConnectId, out stSrtsPlcIdent, out stSrtsNodeName, out soiSrtsTeleAccessState);
                }
                else
                {
                    Debug.WriteLine("Error while executing Srts Connect: " + error.ToString());
                    throw new DeviceConnectFailedException(ResourcesSK1.FeedbackErrConnection);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                if (e is ArgumentException)
                {
                    throw new DeviceConnectFailedException(e.Message);
                }
                throw;
            }
            finally
            {
                SosOnlineDeviceConnect.EndDeviceConnect(this.SafetyOnlineDeviceInterfaceGuid);
            }
        }

        /// <summary>
        /// Only reply codes 1 and 0x9000 are accepted; any other code or a null reply raises
        /// ArgumentException. Both codes carry the max telegram size first. Only 0x9000 also
        /// carries the reply connect id, PLC ident, node name and access management blob, and it
        /// returns false, which sends ProcessSafetyConnect into its tele access or dialog branch
        /// with the values read here.
        /// </summary>
        private static bool                 ParseConnect                                (SosSrtsReply srReply,
                                                                                            out uint uiMaxTelegrammSize , out uint uiSrtsReplyConnectId,
                                                                                            out string stSrtsPlcIdent, out string stSrtsNodeName,
                                                                                            out SoiTeleAccessState soiSrtsTeleAccessState)
        {
            uiMaxTelegrammSize      = 0;
            uiSrtsReplyConnectId    = 0;
            stSrtsPlcIdent          = String.Empty;
            stSrtsNodeName          = String.Empty;
            soiSrtsTeleAccessState  = SoiTeleAccessState.TAS_LEGACY; 

            if (srReply == null)
                throw new ArgumentException();

            if (1 != srReply.ReplyCode && 0x9000 != srReply.ReplyCode)
            {
                Debug.WriteLine("Error while parsing connection reply: " + srReply.ReplyCode.ToString());
                throw new ArgumentException(ResourcesSK1.FeedbackErrConnection);
            }
            SafetyServiceReader reader = new SafetyServiceReader(srReply.GetData());
            uiMaxTelegrammSize = reader.ReadUInt32();

            if (0x9000 == srReply.ReplyCode)
            {
                uiSrtsReplyConnectId    = reader.ReadUInt32();
                reader.ReadStrBlob(0x9001, out stSrtsPlcIdent);
                reader.ReadStrBlob(0x9002, out stSrtsNodeName);
                // mandatory blob from SP but for legacy connection the reader ignores it
                bool bParsingError = false;
                // Exceptions from the reader here are swallowed and leave the state at TAS_LEGACY.
                // Length 4 with value 1 gives activated and value 0 gives deactivated; any other
                // value or length sets the parsing error.
                try
                {
                    ushort uiBlobLen_1     = reader.ReadBlobHead(0x9055);
                    uint uiAccessMgmtState = reader.ReadUInt32();
                    if (4 == uiBlobLen_1)
                    {
                        if (1 == uiAccessMgmtState)
                            soiSrtsTeleAccessState = SoiTeleAccessState.TAS_ACTIVATED;
                        else if (0 == uiAccessMgmtState)
                            soiSrtsTeleAccessState = SoiTeleAccessState.TAS_DEACTIVATED;
                        else
                        {
                            Debug.WriteLine("Error while parsing connection reply blob AccessManagementState: " + uiAccessMgmtState.ToString());
                            bParsingError = true;
                        }
                    }                    
                    else
                    {
                        Debug.WriteLine("Error while parsing connection reply blob AccessManagementState length != 8, got: " + uiBlobLen_1.ToString());
                        bParsingError = true;
                    }
                }
                catch
                { }
                // Only a blob that was read but holds unexpected content fails the connect.
                if ( bParsingError )
                    throw new ArgumentException(ResourcesSK1.FeedbackErrConnection);
            }

            return (1 == srReply.ReplyCode);
        }

        /// <summary>
        /// Chooses the dialog layout, prompts the user and sends the resulting request as a
        /// confirmed or unconfirmed connect under the given connect id. It then parses the reply: a
        /// stored confirmed ident's ID or an unconfirmed reply id comes back through
        /// uiReplyConnectId. EndDeviceNewConnect runs in every case, and failures surface as
        /// DeviceConnectFailedException.
        /// </summary>
        private SosDialogConnectResult      ExecuteSrtsNewConnect                       (bool bRename,
                                                                                            SosConnectionType ctConnectType, string stConnectDesc,
                                                                                            SoiTeleAccessState soiTeleAccess,
                                                                                            uint uiConnectId, string stPlcIdent,
                                                                                            string stCurrNodeName, string stNewNodeName,
                                                                                            out uint uiReplyConnectId, out Byte[] abyRequestData)
        {
            SosDialogConnectDisplayType eDisplayType;
            // A rename always uses the rename layout, whatever tele access state the device
            // reported.
            if (bRename)
            {
                eDisplayType = SosDialogConnectDisplayType.RENAME_NO_TELEACCESS;
            }
            else if (SoiTeleAccessState.TAS_ACTIVATED == soiTeleAccess)
            {
                eDisplayType = SosDialogConnectDisplayType.NEWCONNECT_TELEACCESS_ENABLED;
            }
            else
            {
                eDisplayType = SosDialogConnectDisplayType.NEWCONNECT_TELEACCESS_DISABLED;
            }

            try
            {
                SosDialogConnectResult eUserDecision = SosOnlineDeviceConnect.BeginDeviceNewConnect
                                                                            (SafetyOnlineDeviceInterfaceGuid, uiConnectId,
                                                                                PlcObjectName, stCurrNodeName, stPlcIdent, stConnectDesc, ctConnectType, eDisplayType,
                                                                                Helper.GetWindowsUserName(), out abyRequestData);                
                // Fixed from the dialog result before the customizations below may change the
                // decision. An ACCESS_CONFIRMED turned into CANCELLED_TELEACCESS is then sent
                // unconfirmed, but its reply still takes the confirmed-parse branch, where the id
                // becomes 0.
                bool    bReqSent    = SosDialogConnectResult.ACCESS_CONFIRMED == eUserDecision || SosDialogConnectResult.CANCELLED_CONFIRMED == eUserDecision;
                SosSrtsReply        reply       = null;
            	SrtsFrameError      error       = 	SrtsFrameError.PROTOCOL_ID_INVALID;

                // check conversion requirement from S2.2-A-GA5.3 and change request data to tele access if needed
                if (SosDialogConnectResult.ACCESS_CONFIRMED == eUserDecision)
                {
                    // When this OEM value exists and is true, a confirmed connect is replaced by
                    // abort request data and sent as an unconfirmed connect.
                    if (APEnvironment.Engine.OEMCustomization.HasValue(CSTCATEGORY_SAFETYONLINE, "AbortConfirmedConnect"))
                    {
                        bool bTestReqCC_GA5_3 = APEnvironment.Engine.OEMCustomization.GetBoolValue(CSTCATEGORY_SAFETYONLINE, "AbortConfirmedConnect");

                        if (bTestReqCC_GA5_3)
                        {
                            abyRequestData = RequestDataForAbortConnect();
                            eUserDecision = SosDialogConnectResult.CANCELLED_TELEACCESS;
                        }
                    }
                }

                // check conversion requirement from S2.2-A-GA5.3 and change request data to tele access if needed
                if (SosDialogConnectResult.ACCESS_TELEACCESS == eUserDecision)
                {
                    // The same replacement for a tele access decision, when that OEM value is
                    // true.
                    if (APEnvironment.Engine.OEMCustomization.HasValue(CSTCATEGORY_SAFETYONLINE, "AbortTeleaccessConnect"))
                    {
                        bool bTestReqTC_GA5_3 = APEnvironment.Engine.OEMCustomization.GetBoolValue(CSTCATEGORY_SAFETYONLINE, "AbortTeleaccessConnect");

                        if (bTestReqTC_GA5_3)
                        {
                            abyRequestData = RequestDataForAbortConnect();
                            eUserDecision = SosDialogConnectResult.CANCELLED_TELEACCESS;
                        }
                    }
                }
                // FOR TESTING PURPOSE ONLY ********
                if (null != SrtsTestHelper.DataManipulationManager)
                {
                    string hookName = string.Empty;

                    // manipulating hookname
                    hookName = (string)SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(hookName, "S1.2-HFA5.2a-d");

                    switch (hookName)
                    {
                        case "RemoveDialogConfirmation":
                            SosOnlineController.RemoveDialogConfirmation(this.SafetyOnlineDeviceInterfaceGuid, 1);
                            break;
                        case "SendServiceTwiceWithReusedConfirmation":
                            Byte[]      tmpData = abyRequestData;

                            // send NewConnect with confirmation service
                            DeviceService   tmpDs = new DeviceService(this as SafetyOnlineDevice, uiConnectId);
                            tmpDs.ConfirmedConnect(tmpData);
                            tmpDs.SyncExecute(out reply, out error);

                            // receive telegram with new connect id
                            SrtsSafetyReader reader = new SrtsSafetyReader(reply.GetData());
                            SosConnectionIdent  tmpSci = null;
                            SosOnlineDeviceConnect.ParseNewConnect(reply, this.SafetyOnlineDeviceInterfaceGuid, ProjectName, out tmpSci);
                            // The id from this extra confirmed connect becomes the id used by the
                            // main request below.
                            uiConnectId = tmpSci.ID;

                            // pending confirmation for probably expired action
                            SosOnlineController.AddDialogConfirmation(this.SafetyOnlineDeviceInterfaceGuid, 1);

                            // and send confirmed service again 
                            break;
                        case "SendServiceTwiceWithoutSecondConfirmation":
                            DeviceService tmpDs2 = new DeviceService(this as SafetyOnlineDevice, uiConnectId);
                            tmpDs2.ConfirmedConnect(abyRequestData);
                            tmpDs2.SyncExecute(out reply, out error);

                            break;

                        case "VerifyDialogConfirmationExpired":

                            bool dialogconfirmationexpired = false;
                            string testError = string.Empty;
                            try
                            {                                
                                // Disconnecting here ends the current session in the middle of the
                                // new-connect sequence; the result is shown in a message box.
                                DisconnectSession();    // dialog confirmation expired after disconnect
                                dialogconfirmationexpired = !SosOnlineController.CheckServiceRequest(this.SafetyOnlineDeviceInterfaceGuid, 513);
                            }
                            catch (Exception ee)
                            {
                                testError = "Exception: " + ee.Message;
                            }
                            finally
                            {
                                if (dialogconfirmationexpired)
                                {
                                    System.Windows.Forms.MessageBox.Show("Test succeeded: Dialog confirmation has expired after disconnect.", "Test of safety requirement §S1.2-HFA5.2a-d");
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show("Test failed. " + testError, "Test of safety requirement §S1.2-HFA5.2a-d");
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }

                // The main request: confirmed decisions send a confirmed connect and tele access
                // decisions an unconfirmed one; any other value adds no connect request before
                // SyncExecute.
                DeviceService       ds          = new DeviceService(this as SafetyOnlineDevice, uiConnectId);
                switch (eUserDecision)
                {
                    case SosDialogConnectResult.CANCELLED_CONFIRMED:
                    case SosDialogConnectResult.ACCESS_CONFIRMED:
                        ds.ConfirmedConnect(abyRequestData);
                        break;
                    case SosDialogConnectResult.CANCELLED_TELEACCESS:
                    case SosDialogConnectResult.ACCESS_TELEACCESS:
                        ds.UnconfirmedConnect(abyRequestData);
                        break;
                    default:
                        Debug.Assert(true, "Undefined enum value SosDialogConnectResult!");
                        break;
                }
                ds.SyncExecute(out reply, out error);      
              
                if (bReqSent)
                {
                    SosConnectionIdent sciConnectionIdent = null;
                    // Throws DeviceConnectFailedException on a frame error or an error reply; a
                    // parse failure only shows a message and leaves the ident unset.
                    ParseConfirmedNewConnect(bRename, stCurrNodeName, reply, error, out sciConnectionIdent);
                    // Only a confirmed access stores the new ident in the options;
                    // CANCELLED_CONFIRMED, or a reply that could not be parsed, returns 0.
                    if (SosDialogConnectResult.ACCESS_CONFIRMED == eUserDecision && sciConnectionIdent != null)
                    {
                        SafetyOptionHelper.SetDeviceConnectIdent(sciConnectionIdent);
                        uiReplyConnectId = sciConnectionIdent.ID;
                    }
                    else
                    {
                        uiReplyConnectId = 0;
                    }
                }
                else        // this is true for ACCESS_TELEACCESS and CANCELLED_TELEACCESS
                {
                    uiReplyConnectId = 0;

                    // A failed service reply only shows a message; any other exception is
                    // rethrown.
                    try // tele access can fail, ignore any exception and return 0 to reactivate this user action
                    {
                        ds.ParseUnconfirmedNewConnect(reply, error, out uiReplyConnectId);
                    }
                    catch (Exception e)
                    {
                        if (e is SrtsServiceFailedException)
                        {
                            SosMessageService.ShowMessage(stCurrNodeName, ResourcesSK1.FeedbackNewConnectFailed,
                                                            "OnlineCommands_FeedbackNewUnconfirmedConnectFailed",
                                                            Severity.Error, PromptChoice.OK, true);
                        }
                        else
                        {
                            throw;
                        }
                    }

                    // A successful tele access connect clears the stored ident, so later plain
                    // connects do not reuse it.
                    if (SosDialogConnectResult.ACCESS_TELEACCESS == eUserDecision && uiReplyConnectId != 0)
                    {
                        ResetConnectIdentInOptions();
                    }
                }
                return eUserDecision;
            }   // outer try block
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                // Exceptions that are not already DeviceConnectFailedException are wrapped,
                // keeping only the message.
                if (!(e is DeviceConnectFailedException))
                {
                    throw new DeviceConnectFailedException(e.Message);
                }
                throw;
            }
            finally
            {
                SosOnlineDeviceConnect.EndDeviceNewConnect(this.SafetyOnlineDeviceInterfaceGuid);
            }
        }
      
        /// <summary>
        /// A null reply, reply code 0xffff or a frame error raises DeviceConnectFailedException. A
        /// parse ArgumentException shows a rename- or connect-specific message instead, and
        /// exception types other than ArgumentException are caught without a message.
        /// </summary>
        private void                        ParseConfirmedNewConnect                     (bool bRename, string stCurrNodeName,
                                                                                              SosSrtsReply srReply, SrtsFrameError errorcode,
                                                                                              out SosConnectionIdent sciConnectionIdent)
        {
            sciConnectionIdent = null;
            if (srReply != null && srReply.ReplyCode != 0xffff && errorcode == SrtsFrameError.NO_ERROR)
            {
                try
                {
                    SosOnlineDeviceConnect.ParseNewConnect(srReply, this.SafetyOnlineDeviceInterfaceGuid, ProjectName, out sciConnectionIdent);
                }
                catch (Exception e)
                {
                    if (e is ArgumentException)
                    {
                        if (bRename)
                        {
                                SosMessageService.ShowMessage(stCurrNodeName, ResourcesSK1.DialogConnectRenameFailed,
                                                                "SafetyOnline_RenameFailed",
                                                                Severity.Error, PromptChoice.OK, true);
                        }
                        else
                        {
                                SosMessageService.ShowMessage(stCurrNodeName, ResourcesSK1.FeedbackNewConnectFailed,
                                                                "OnlineCommands_FeedbackNewConnectFailed",
                                                                Severity.Error, PromptChoice.OK, true);
                        }
                    }
                }
            }
            else
            {
                Debug.WriteLine("Error while establishing a new connect: " + errorcode.ToString());
                throw new DeviceConnectFailedException(ResourcesSK1.FeedbackErrConnection);
            }
        }


        /// <summary>
        /// Sends the given request data as an unconfirmed connect under uiRequestConnId and returns
        /// the id parsed from the reply; exceptions reach the caller, which then drops the tele
        /// access data.
        /// </summary>
        private void                        SendAndCheckUnconfirmedNewConnect           (uint uiRequestConnId, byte[] abyRequestData, out uint uiReplyConnId)
        {           
            SosSrtsReply    reply   = null;
            SrtsFrameError  error   = SrtsFrameError.NO_ERROR;

            DeviceService ds = new DeviceService(this as SafetyOnlineDevice, uiRequestConnId);
            ds.UnconfirmedConnect(abyRequestData);
            ds.SyncExecute(out reply, out error);

            ds.ParseUnconfirmedNewConnect(reply, error, out uiReplyConnId);
       }

        /// <summary>
        /// The request data is a u16 tag, a u16 length of 4, then a string blob with an empty
        /// string. It is used to turn a confirmed or tele access decision into an aborting
        /// unconfirmed connect.
        /// </summary>
        private byte[]                      RequestDataForAbortConnect                  ()
        {
            // build ServiceData StrBlob of zero length
            SafetyServiceWriter writer = new SafetyServiceWriter();
            writer.Write((UInt16)0x9051);   // blob head
            writer.Write((UInt16)4);
            writer.WriteStrBlob(0x9050, "");    // zero length StrBlob
            byte[]  tmpData = writer.GetBuffer();

            return tmpData;
        }

        /// <summary>
        /// Reads the device object of this interface from the primary project. The resolved
        /// description is returned, and the numeric value 1 maps to confirm-by-ID and 2 to
        /// confirm-by-action. A null description or any other value throws
        /// DeviceConnectFailedException.
        /// </summary>
        private void                        GetConnectionTypeOrThrow                    (out SosConnectionType ctConnectType, out string stConnectDesc)
        {
            // evaluate tkconnect by device description by traversing the structure after the device's description
            IDeviceObject6  devObj  = APEnvironment.ObjectMgr.GetObjectToRead(CommHelper.GetPrimaryProjectHandle(), this.SafetyOnlineDeviceInterfaceGuid)
                                                .Object as IDeviceObject6;
            int     nTkconnectValue;
            stConnectDesc = SafetyOnlineTargetSettings.ResolveConnectionTypeOrNull(devObj, out nTkconnectValue);

            if (null == stConnectDesc)
                throw new DeviceConnectFailedException(Strings.ErrorMissingConfigurationInDevdesc);

            switch (nTkconnectValue)
            {
                case 1:
                    ctConnectType   = SosConnectionType.CONFIRM_BY_ID;
                    break;
                case 2:
                    ctConnectType   = SosConnectionType.CONFIRM_BY_ACTION;
                    break;

                default:
                    throw new DeviceConnectFailedException(Strings.ErrorMissingConfigurationInDevdesc);
            }

        }
        #endregion

        #region Public Session stuff
        
        /// <summary>
        /// A true SuppressConnect OEM value makes this a no-op: nothing connects and the owner is
        /// not registered. Otherwise only the first connect runs the login, which may throw, and
        /// starts the keep-alive. Each owner is registered once while connected, and a login that
        /// ends without a session registers no owner.
        /// </summary>
        public virtual void                     SharedConnect                               (object owner)
        {
            if (APEnvironment.Engine.OEMCustomization.HasValue(CSTCATEGORY_SAFETYONLINE, "SuppressConnect"))
            {
                if (APEnvironment.Engine.OEMCustomization.GetBoolValue(CSTCATEGORY_SAFETYONLINE, "SuppressConnect"))
                    return;
            }

            if (!IsConnected)
            {
                // Cleared so owners left from an earlier session do not keep a new session alive.
                _alSharers.Clear();
                TriggerUserLoginProcedure(false, String.Empty);
                if (IsConnected)
                    _sessionKeepAliveTimer.StartKeepAliveTimer();
            }

            if (IsConnected && !_alSharers.Contains(owner))
            {
                _alSharers.Add(owner);
            }
        }

        /// <summary>
        /// Removing an unknown owner is ignored. Whenever the list is empty afterwards, the timer
        /// stops and the session is disconnected, even if this owner was never registered.
        /// </summary>
        public virtual void                     SharedDisconnect                             (object owner)
        {
            if( _alSharers.Contains(owner) )
            {
                _alSharers.Remove(owner);
            }

            if( _alSharers.Count == 0 )
            {
                _sessionKeepAliveTimer.StopKeepAliveTimer();
                DisconnectSession();
            }
        }

        #endregion
        
        #region Session Helper
        /// <summary>
        /// Connects the underlying device first and disconnects it again if that fails. It then
        /// runs the safety connect: success raises AfterDeviceLogin and refreshes the device state,
        /// while failure or an exception disconnects the underlying device. ArgumentException and
        /// SrtsCommunicationException are rethrown as OnlineManagerException.
        /// </summary>
        private void                            TriggerUserLoginProcedure                   (bool bRename, String stNewNodeName)
        {
            try
            {
                DoOnlDevConnect();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                DoOnlDevDisconnect();
                throw e;
            }
                        
            try
            {
                bool bSCConnect = ProcessSafetyConnect(bRename, stNewNodeName);
                if (bSCConnect)
                {
                    if (AfterDeviceLogin != null)
                        AfterDeviceLogin(this, new OnlineEventArgs(SafetyOnlineDeviceInterfaceGuid));

                    (this as SafetyOnlineDevice).RefreshState();
                }
                else
                {
                    DoOnlDevDisconnect();
                }
            }
            catch (Exception e)
            {  
                Debug.WriteLine(e.Message + " " + e.StackTrace);
                DoOnlDevDisconnect();
                if (e is ArgumentException || e is SrtsCommunicationException)
                {
                    throw new OnlineManagerException(e.Message);
                }
                throw;
            }
        }
        #endregion

        #region Ids
        /// <summary>
        /// Full reset, including tele access request data and the cached node name.
        /// </summary>
        private void                            ResetSessionIds                             ()
        {
            ResetSessionIds(true);
        }

        /// <summary>
        /// Connect id and telegram size are always zeroed; with false, tele access data and node
        /// name survive, as DisconnectSession needs.
        /// </summary>
        internal void                           ResetSessionIds                             (bool bTeleAccess)
        {
            _uiSessionConnectId     = 0;
            _uiMaxTelegramSize      = 0;
            if (bTeleAccess)
            {
                _abyTeleAccessRequestData   = null;
                _stDeviceName               = string.Empty;
            }
        }

        internal uint                           MaxTelegramSize                             { get { return _uiMaxTelegramSize; } }

        internal uint                           ConnectId                                   { get { return _uiSessionConnectId; } }

        /// <summary>
        /// True while request data from a tele access connect is stored; ProcessSafetyConnect then
        /// resends it instead of opening the dialog.
        /// </summary>
        internal bool                           TeleAccessSession                           { get { return (null != _abyTeleAccessRequestData); } }

        /// <summary>
        /// Only the request data is dropped; the session ids are left as they are.
        /// </summary>
        internal void                           ResetTeleAccessSession                      ()
        {
            _abyTeleAccessRequestData = null;
        }

        /// <summary>
        /// Stores a copy, so later changes to the caller's array do not affect it; null leaves any
        /// previous data in place.
        /// </summary>
        internal void                           SetTeleAccessSession                        (Byte[] abyRequestData)
        {
            if (null != abyRequestData)
            {
                _abyTeleAccessRequestData = new Byte[abyRequestData.Length];
                abyRequestData.CopyTo(_abyTeleAccessRequestData, 0);
            }
        }

        /// <summary>
        /// Does nothing while connected or for an empty name. Otherwise it runs the login as a
        /// rename, which sends ID 0 and shows the rename dialog, then always disconnects, even when
        /// the login throws. SharedConnect is not used, so no owner is registered and no keep-alive
        /// starts.
        /// </summary>
        public void                             SetNodeName                                 (string stNewNodeName)
        {
            // ensure that device is offline
            if (IsConnected)
            {
                return;
            }

            if (stNewNodeName == string.Empty || stNewNodeName == "")
            {
                return;
            }
                        
            try
            {
                TriggerUserLoginProcedure(true, stNewNodeName);
            }
            finally
            {
                DisconnectSession();
            }
        }

        /// <summary>
        /// Returns the cached name if there is one; with bStayOffline it returns a fixed "no info"
        /// text instead. Otherwise it connects, takes the name, disconnects and keeps that name. A
        /// failed login is swallowed and leaves an empty name, so the result is "".
        /// </summary>
        public String                           GetNodeName                                 (bool bStayOffline)
        {
            // only if device info is not available yet (device info is outdated on project change or never been fetched)
            if (_stDeviceName != null && _stDeviceName != string.Empty && _stDeviceName != "" )
            {
                return _stDeviceName;
            }
            else if (bStayOffline)
            {
                return ResourcesSK1.ErrorNoInfoAvailable;
            }            
            
            // now fetch device info
            string stTempDeviceName = string.Empty;
            try
            {                
                TriggerUserLoginProcedure(false, String.Empty);

                stTempDeviceName = _stDeviceName;
            }
            catch
            {
                // node name can't be resolved, refuse auto connect
                // don't throw because stDeviceName is error reason or not available
            }
            finally
            {
                DisconnectSession();
                _stDeviceName = stTempDeviceName;
            }
            return _stDeviceName;
        }

        /// <summary>
        /// Stores a copy of the password bound to the current user; null leaves the previous
        /// values.
        /// </summary>
        internal void                           SetAuthentication                           (byte[] abyNewPw)
        {
            if ( null != abyNewPw)
            {
                _abyPw = new byte[abyNewPw.Length];
                _stUser = Helper.GetElreviaUserName();
                abyNewPw.CopyTo(_abyPw, 0);
            }
        }

        internal void                           ResetAuthentication                         ()
        {
            _abyPw  = null;
            _stUser = String.Empty;
        }

        /// <summary>
        /// The cached password is discarded when the user changed since it was stored; the result
        /// can be null and never prompts.
        /// </summary>
        internal Byte[]                         GetAuthentication                           ()
        {
            // windows user name or windows domain changed?
            if (_stUser.ToUpperInvariant() != Helper.GetElreviaUserName().ToUpperInvariant() )
            {
                ResetAuthentication();    
            }           
               
            return _abyPw;
        }

        /// <summary>
        /// Like GetAuthentication, but prompts when nothing is cached; cancelling raises
        /// CancelledByUserException.
        /// </summary>
        internal Byte[]                         GetAuthentication2                          ()
        {
            // windows user name or windows domain changed?
            if (_stUser.ToUpperInvariant() != Helper.GetElreviaUserName().ToUpperInvariant() )
            {
                ResetAuthentication();    
            }
            // if authentication not present retrieve interactively
            if (null == _abyPw)
            {
                GetUserAuthentication();
            }
            return _abyPw;
        }

        /// <summary>
        /// A cached non-empty password of the same user is kept; a zero-length one counts as
        /// missing. The prompt names the device by the session name when connected and by the node
        /// name in the options when offline.
        /// </summary>
        internal void GetUserAuthentication()
        {
            // windows user name or windows domain changed?
            if (_stUser.ToUpperInvariant() != Helper.GetElreviaUserName().ToUpperInvariant())
            {
                ResetAuthentication();
            }

            // if authentication not present retrieve interactively
            if (null != _abyPw && 0 != _abyPw.Length)
            {
                return;
            }

            byte[] abyTempPw = null;

            string deviceName;
            if (IsConnected)
            {
                deviceName  = _stDeviceName;
            }
            else
            {
                // Use device name from options when offline
                SosConnectionIdent connectIdent = SafetyOptionHelper.GetConnectIdentFromOptions(SafetyOnlineDeviceInterfaceGuid);
                deviceName = connectIdent.NodeName;
            }
                                
            if (!SosDialogs.PromptAuthentification(SafetyOnlineDeviceInterfaceGuid, deviceName, true, false, out abyTempPw))
                throw new CancelledByUserException();

            SetAuthentication(abyTempPw);
        }
        #endregion
        #region IDeviceConnection
        /// <summary>
        /// Uses the instance itself as owner, so Connect and Disconnect pair up with one entry in
        /// the owner list.
        /// </summary>
        public void                             Connect                                     ()
        {
            if (IsConnected)
            {
                throw new InvalidOperationException("Already connected!");
            }
            
            SharedConnect(this);
        }
        public void                             Disconnect                                  ()
        {
            SharedDisconnect(this);
        }
        #endregion

        #region Variables & Properties

        /// <summary>
        /// Its callback is set in Initialize; SharedConnect starts it and SharedDisconnect or the
        /// callback itself stops it.
        /// </summary>
        private SessionKeepAliveTimer           _sessionKeepAliveTimer                      = new SessionKeepAliveTimer();
        /// <summary>
        /// Owners registered by SharedConnect; the session is disconnected when this becomes empty,
        /// and DisconnectSession clears it.
        /// </summary>
        private ArrayList                       _alSharers                                  = new ArrayList();
        
        /// <summary>
        /// Zero means no session; set by ProcessSafetyConnect.
        /// </summary>
        private uint                            _uiSessionConnectId                         = 0;
        /// <summary>
        /// Set on connect to the smaller of both limits, rounded down to a multiple of 4.
        /// </summary>
        private uint                            _uiMaxTelegramSize                          = 0;
        private string                          _stDeviceName                               = string.Empty;
        /// <summary>
        /// Non-null marks a tele access session; owned copy made by SetTeleAccessSession.
        /// </summary>
        private Byte[]                          _abyTeleAccessRequestData                   = null;

        /// <summary>
        /// Cached password, valid only while _stUser matches the current user name.
        /// </summary>
        private Byte[]                          _abyPw                                      = null;
        private String                          _stUser                                     = String.Empty;
        #endregion

    }




    #endregion
}
