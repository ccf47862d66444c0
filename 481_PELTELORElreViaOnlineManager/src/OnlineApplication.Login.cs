/*
 * Manages one application's online session on a device: it builds tagged service requests, sends
 * them through the device and reads the tagged replies. TryLogin builds a request from the client
 * modes and parses the reply into the session id, the code and data guids, and the persistent CRC
 * and length, turning a concurrent-login refusal into an exception. Logout undoes this, clears
 * state in a finally step and stops the monitoring timer later through a one-shot timer tick. Most
 * other requests create, reinitialise or inspect the application on the device, keyed by its name
 * or by the session id stored at login. Forced-variable lookup walks compile-context signatures to
 * turn force items into instance paths, prefixes them with device-tree names and wraps them as
 * watches.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.Exceptions;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Downloads;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.OnlineManager
{
	public partial class OnlineApplication : IOnlineApplication24, IOnlineInstrumentationProvider, IDebuggableOnlineApplication2, IDebuggableOnlineApplication, IDisposable, ISupportRecycledDataTags
	{
		/// <summary>
		/// Decides whether the caller frame at nIndex + 1 holds an instance of the first declaring
		/// signature along stInstancePath. For each instance path of that signature that prefixes
		/// stInstancePath, an absolute address equal to the frame's instance area and offset
		/// answers true, and a stack-relative address recurses one frame further with that sub path
		/// and its signatures. Returns false when there is no further frame, no signature, no
		/// match, or any exception.
		/// </summary>
		private static bool CheckStackInstance (ICallStackEntry[] callstack, int nIndex, string stInstancePath, ISignature[] declaringSignatures, ICompileContext comcon)
		{
			try {
				// The next frame must exist, so with a callstack of length 3 and nIndex 2 the
				// result is false.
				if (callstack.Length <= nIndex + 1 || declaringSignatures.Length < 1)
					return false;

				IDataLocation locInstance = callstack [nIndex + 1].LocationInstance;
				ISignature[] signatures;
				IVariable[] pathVariables;

				// Only declaringSignatures[0] is searched; the signatures returned here feed the
				// recursive call.
				foreach (string stSubInstancePath in comcon.InstancePaths (declaringSignatures [0], out pathVariables, out signatures)) {
					if (stInstancePath.StartsWith (stSubInstancePath)) {
						IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference (comcon.ApplicationGuid, stSubInstancePath);
						// An absolute address that does not match falls through to the next path,
						// but a stack-relative one returns the recursion's result without trying
						// later paths.
						if (varRef.AddressInfo is IAbsoluteAddressInfo && (varRef.AddressInfo as IAbsoluteAddressInfo).Area == locInstance.Area
						    && (varRef.AddressInfo as IAbsoluteAddressInfo).Offset == locInstance.Offset)
							return true;
						else if (varRef.AddressInfo is IStackRelativeAddressInfo)
							return CheckStackInstance (callstack, nIndex + 1, stSubInstancePath, signatures, comcon);
					}
				}
				return false;
			}
			catch {
				return false;
			}
		}
		/// <summary>
		/// Two nulls count as equal, exactly one null as unequal, and otherwise IsEqual decides.
		/// </summary>
		private static bool IDataLocationEquals(IDataLocation loc1, IDataLocation loc2)
		{
			if (loc1 == null && loc2 == null)
				return true;
			if ((loc1 == null && loc2 != null) || (loc1 != null && loc2 == null))
				return false;
			return loc1.IsEqual(loc2);
		}

		/// <summary>
		/// Logout unsubscribes this handler. Only the device this application uses triggers a
		/// logout, and it is forced, so BeforeApplicationLogout handlers get no chance to veto.
		/// </summary>
		internal void OnAfterDeviceLogout(object sender, OnlineEventArgs e)
		{
			if (_device != null && sender == _device)
				Logout(true);	// Logout should not fail since the device is gone
		}

		/// <summary>
		/// Asks the device, sending the session id and crc, whether the execution points may be
		/// claimed. The last reply tag wins: tag 24 gives true when nonzero, tag 65407 gives false,
		/// and no such tag leaves false.
		/// </summary>
		public bool ClaimExecutionpoints(uint crc)
		{
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);
			
			if ((GetRuntimeVersion () < new Version (3, 5, 5, 0))) {
				return false;
			}
			bool returnValue = false;
			ITaggedServiceWriter writer = _device.CreateService(2, 64);
			IDataNodeWriter dataTag = writer.AddDataTag(17);
			dataTag.Write(_dwSessionId);
			IDataNodeWriter dataTagCrc = writer.AddDataTag(25);
			dataTagCrc.Write(crc);
			foreach (IServiceTagReader tagReader in _device.ExecuteService(writer))
			{
				if (tagReader.TagId == 24) {
					returnValue = tagReader.ReadInt() != 0;
				}else if(tagReader.TagId == 65407)
				{
					returnValue = false;
				}
			}
			return returnValue;
		}
		
		/// <summary>
		/// Adds complex tag 129 with the application name, plus tag 18 with the parent name, to the
		/// given request, or to a new service 2/3 when service is null. Licensed-software metrics
		/// are appended, and the same writer is returned so ReinitAppOnDevice can reuse this
		/// payload under its own service id.
		/// </summary>
		public ITaggedServiceWriter CreateAppOnDeviceService(ITaggedServiceWriter service, string stParentApplication){
			if(service == null)
				service = OnlineDevice.CreateService(2, 3);
			
			IComplexNodeWriter complexTag = service.AddComplexTag(129);
			IDataNodeWriter dataTag = complexTag.AddDataTag(16, ContentAlignment.Align42);
			dataTag.Write(ApplicationName, Encoding.UTF8);
			dataTag.AlignWithFillByte(0);

			// A null or empty parent name both mean that no parent tag is written.
			if (stParentApplication != null && stParentApplication != string.Empty) {
				IDataNodeWriter dataTagParentAppName = complexTag.AddDataTag (18, ContentAlignment.Align42);
				dataTagParentAppName.Write (stParentApplication, Encoding.UTF8);
				dataTagParentAppName.AlignWithFillByte (0);
			}
			
			DownloadCommand.AppendLicensedSoftwareMetrics(service, ApplicationGuid);
			
			return service;
		}

		/// <summary>
		/// Only reply tag 1 is checked: any code other than Ok is raised through
		/// ThrowResultException, and a reply without tag 1 passes silently.
		/// </summary>
		public void CreateAppOnDevice(string stParentApplication){
			ITaggedServiceWriter service = CreateAppOnDeviceService(null, stParentApplication);
			foreach (IServiceTagReader tagReader in OnlineDevice.ExecuteService(service)) {
				if(tagReader.TagId == 1)//0x0001
				{
					ERROR err = (ERROR)tagReader.ReadUShort();
					if (err != ERROR.Ok) {
						OnlineUtility.ThrowResultException(err);
					}
				}
			}
		}
		
		/// <summary>
		/// Sends the create payload under service 2/36. A top-level 65407 error is raised. In tag
		/// 1, AppNotCreated with bForceCreate falls back to CreateAppOnDevice with the same parent,
		/// which is a second round trip. The first of these tags ends the method.
		/// </summary>
		public void ReinitAppOnDevice(string stParentAppName, bool bForceCreate)
		{
			ITaggedServiceWriter service = OnlineDevice.CreateService(2, 36);
			CreateAppOnDeviceService(service, stParentAppName);
            foreach (IServiceTagReader tagReader in OnlineDevice.ExecuteService(service))
			{
				if (tagReader.TagId == 65407)
				{
					OnlineUtility.ThrowResultException((ERROR)tagReader.ReadUShort());
					return;
				}
				else if(tagReader.TagId == 1)//0x0001
				{
					ERROR err = (ERROR)tagReader.ReadUShort();
					if (err == ERROR.AppNotCreated && bForceCreate)
						CreateAppOnDevice(stParentAppName);
					else if (err != ERROR.Ok)
						OnlineUtility.ThrowResultException(err);
					return;
				}
			}
		}


		/// <summary>
		/// Sends login service 2/1. The first tag 129 in the reply is parsed and decides the
		/// result. A tag 65407 seen before it means NotSupported, and a reply with neither tag
		/// yields Failed.
		/// </summary>
		internal ERROR TryLogin(ApplicationLoginClientModes clientModes)
		{
			ERROR errResult = ERROR.Failed;

			ITaggedServiceWriter writer = _device.CreateService (2, 1);
			BuildLoginService (writer, clientModes);

			// Reset before reading so a reply without sub tag 18 leaves no stale CRC or length
			// from an earlier login.
			_dwPersistentCRC = 0;
			_dwPersistentLen = 0;

			bool extendedFailureInfoAvailable = false;
			string user = string.Empty, name = string.Empty, host = string.Empty;
            foreach (IServiceTagReader tagReader in _device.ExecuteService(writer))
			{
				if (tagReader.TagId == 129)//0x0081
				{
                    // clientModes is passed by ref so a mode reported in sub tag 25 is the one the
                    // concurrent-login check sees.
                    ParseLoginReply(ref errResult, ref extendedFailureInfoAvailable, ref user, ref host, ref name, ref clientModes, tagReader);
                    CheckAndThrowConcurrentLogin(errResult, extendedFailureInfoAvailable, user, host, name, clientModes);

                    return errResult;
				}
                else if (tagReader.TagId == 65407)
				{
                    return ERROR.NotSupported;
				}
			}
			return errResult;
		}

        /// <summary>
        /// Sub tag 16 or 65407 carries the error code. Tag 18 carries the persistent CRC and then
        /// its length. Tags 22, 23 and 24 carry user, name and host, and tag 25 the client modes,
        /// which are also stored in LoginConfiguration. Any of tags 22 to 25 marks extended failure
        /// info as available.
        /// </summary>
        private void ParseLoginReply(ref ERROR errResult, ref bool extendedFailureInfo, ref string user, ref string host, ref string name, ref ApplicationLoginClientModes clientModes, IServiceTagReader tag)
        {
			foreach (IServiceTagReader subTagReader in tag)
			{
				if ((subTagReader.TagId == 16) || (subTagReader.TagId == 65407))
				{
					errResult = (ERROR)subTagReader.ReadUShort();
                    if (errResult == ERROR.Ok)
                    {
                        // The code alone is a 2-byte ushort, so the session id (4 bytes) and the
                        // code and data guids (16 bytes each) are read only when more content
                        // follows. Otherwise the previous values of these fields are kept.
                        if (subTagReader.ContentSize > 2)
                        {
                            _dwSessionId = subTagReader.ReadUInt();
                            _guidCode = new Guid(subTagReader.ReadBytes(16));
                            _guidData = new Guid(subTagReader.ReadBytes(16));
                        }
                    }
				}
				else if(subTagReader.TagId == 18)//0x0012
				{
					_dwPersistentCRC = subTagReader.ReadUInt();
					_dwPersistentLen = subTagReader.ReadUInt();
				}
				else if(subTagReader.TagId == 22)
				{
					extendedFailureInfo = true;
					user = subTagReader.ReadString(Encoding.UTF8);
				}
				else if (subTagReader.TagId == 23)
				{
					extendedFailureInfo = true;
					name = subTagReader.ReadString(Encoding.UTF8);
				}
				else if(subTagReader.TagId == 24)
				{
					extendedFailureInfo = true;
					host = subTagReader.ReadString(Encoding.UTF8);
				}
				else if(subTagReader.TagId == 25)
				{
					extendedFailureInfo = true;
					clientModes = (ApplicationLoginClientModes)subTagReader.ReadUInt();
					LoginConfiguration.ClientModes = clientModes;
				}
			}
        }

        /// <summary>
        /// With the ParameterInActiveInterface flag, the modes as a uint (tag 3) and the name (tag
        /// 2) go inside complex tag 130. Otherwise only data tag 1 with the name is sent. Both
        /// forms pad the name with zero fill bytes.
        /// </summary>
        private void BuildLoginService(ITaggedServiceWriter writer, ApplicationLoginClientModes modes)
        {
            if (modes.HasFlag(ApplicationLoginClientModes.ParameterInActiveInterface))
            {
                IComplexNodeWriter complexNode = writer.AddComplexTag(130);
                IDataNodeWriter flagsNode = complexNode.AddDataTag(3);
                flagsNode.Write((uint)modes);
                IDataNodeWriter nameNode = complexNode.AddDataTag(2, ContentAlignment.Align40);
                nameNode.Write(this.ApplicationName, Encoding.UTF8);
                nameNode.AlignWithFillByte(0);
            }
            else
            {
                IDataNodeWriter nameNode = writer.AddDataTag(1, ContentAlignment.Align40);
                nameNode.Write(this.ApplicationName, Encoding.UTF8);
                nameNode.AlignWithFillByte(0);
            }
        }

        /// <summary>
        /// Only NotSupported together with extended failure info counts as a concurrent login; any
        /// other result returns, and the caller gets errResult. The message names the user only
        /// when one was reported.
        /// </summary>
        private void CheckAndThrowConcurrentLogin(ERROR errResult, bool extendedFailureInfoAvailable, string user, string host, string name, ApplicationLoginClientModes modes)
        {
            if (errResult == ERROR.NotSupported && extendedFailureInfoAvailable)
            {
                string errMessage;
                if (string.IsNullOrEmpty(user))
                {
                    errMessage = string.Format(Strings.ErrClientAlreadyLoggedIn_HostName, host, name);
                }
                else
                {
                    errMessage = string.Format(Strings.ErrClientAlreadyLoggedIn_UserHostName, user, host, name);
                }
                // This is exact equality, not HasFlag, so ParameterInActiveInterface combined with
                // other flags gets the plain exception carrying the numeric error.
                if (modes == ApplicationLoginClientModes.ParameterInActiveInterface)
                {
                    throw new ApplicationConcurrentLoginWithDetailsException(errMessage, modes, user, host, name);
                }
                else
                {
                    throw new OnlineManager2Exception(errMessage, (int)errResult);
                }
            }
        }

        internal Version GetRuntimeVersion(){
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return new Version(0, 0, 0, 0);
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, DeviceGuid);
            if (metaObj == null)
                return new Version(0, 0, 0, 0);
            IDeviceObject deviceObj = metaObj.Object as IDeviceObject;
            if (deviceObj == null)
                return new Version(0, 0, 0, 0);
            PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings settings =
                APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObj.DeviceIdentification);
            string strVer = LocalTargetSettings.RuntimeVersion.GetStringValue(settings);
            try{
                return new Version(strVer);
            }catch{
            }
            return new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Requests service 2/53 for this application by name. The first reply tag 135 ends the
        /// method: its sub tag 5 gives the raw bytes and sub tag 65407 gives an error. rawbytes
        /// stays null when sub tag 5 is absent.
        /// </summary>
        internal ERROR GetApplicationContent(out byte[] rawbytes)
        {
            ERROR err = ERROR.Failed;
            ITaggedServiceWriter service = this._device.CreateService(2, 53);

            IComplexNodeWriter sendTag = service.AddComplexTag(129);
            IDataNodeWriter sendData = sendTag.AddDataTag(16, ContentAlignment.Align42);
            sendData.Write(this.ApplicationName, Encoding.UTF8);
            sendData.AlignWithFillByte(0);

            rawbytes = null;
            foreach (IServiceTagReader replyTag in this._device.ExecuteService(service))
            {
                // Any reply tag sets Ok, so Failed survives only for an empty reply, and a reply
                // without tag 135 returns Ok with null bytes.
                err = ERROR.Ok;
                if (replyTag.TagId == 135)
                {
                    foreach(IServiceTagReader subTag in replyTag){
                        if(subTag.TagId == 5){
                            rawbytes = subTag.ReadBytes();
                        }else if(subTag.TagId == 65407){
                            err = (ERROR)subTag.ReadUShort();
                        }
                    }
                    return err;
                }
            }
            return err;
        }

        /// <summary>
        /// Uses the same request pattern with service 2/41. The first tag 135 creates the info
        /// object and fills it from its sub tags. applicationInfo stays null without tag 135, and
        /// any reply sets Ok unless sub tag 65407 reports an error.
        /// </summary>
        internal ERROR GetApplicationInfo(out OnlineApplicationInfo applicationInfo)
        {
            ERROR err = ERROR.Failed;
            ITaggedServiceWriter service = this._device.CreateService(2, 41);

            IComplexNodeWriter sendTag = service.AddComplexTag(129);
            IDataNodeWriter sendData = sendTag.AddDataTag(16, ContentAlignment.Align42);
            sendData.Write(this.ApplicationName, Encoding.UTF8);
            sendData.AlignWithFillByte(0);

            applicationInfo = null;
            foreach (IServiceTagReader replyTag in this._device.ExecuteService(service))
            {
                err = ERROR.Ok;
                if (replyTag.TagId == 135)
                {
                    applicationInfo = new OnlineApplicationInfo();
                    foreach (IServiceTagReader subTag in replyTag)
                    {
                        if (subTag.TagId == 1)
                        {
                            applicationInfo.ProjectName = subTag.ReadString(Encoding.UTF8);
                        }
                        else if (subTag.TagId == 2)
                        {
                            applicationInfo.Version = subTag.ReadString(Encoding.ASCII);
                        }
                        else if (subTag.TagId == 3)
                        {
                            DateTime tdatetemp, creationDateTime;
                            // Sub tag 3 holds seconds since the Unix epoch in UTC; for example,
                            // 3600 becomes one hour after the epoch, which is then converted to
                            // local time.
                            tdatetemp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                            tdatetemp = tdatetemp.AddSeconds(subTag.ReadUInt());
                            creationDateTime = tdatetemp.ToLocalTime();
                            applicationInfo.LastModification = creationDateTime;
                        }
                        else if (subTag.TagId == 4)
                        {
                            applicationInfo.Author = subTag.ReadString(Encoding.UTF8);
                        }
                        else if (subTag.TagId == 5)
                        {
                            applicationInfo.Description = subTag.ReadString(Encoding.UTF8);
                        }
                        else if (subTag.TagId == 6)
                        {
                            applicationInfo.Profile = subTag.ReadString(Encoding.ASCII);
                        }
                        else if (subTag.TagId == 65407)
                        {
                            err = (ERROR)subTag.ReadUShort();
                        }
                        else if(subTag.TagId == 8)
                        {
                            applicationInfo.CompilerVersion = subTag.ReadString(Encoding.ASCII);
                        }
                    }
                    return err;
                }
            }
            return err;
        }

        /// <summary>
        /// Unless the logout is forced, BeforeApplicationLogout subscribers can veto by setting
        /// Exception, which is rethrown before any state changes. The finally block ensures that
        /// cleanup and AfterApplicationLogout happen even if disconnecting throws.
        /// </summary>
        internal void Logout(bool bForced)
        {
            if (!bForced && BeforeApplicationLogout != null)
            {
                OnlineCancelEventArgs e = new OnlineCancelEventArgs(ApplicationGuid);
                BeforeApplicationLogout(this, e);
                if (e.Exception != null)
                    throw e.Exception;
            }

			try {
				IsLoggedIn = false;
				FlowControlEnabled = false;
				// The execution-point request and the app logout need _device and the session id,
				// so they run before the disconnect and before Logout_AfterLoggingOut clears
				// _device. An exception in the first call also skips LogoutFromApp, because both
				// calls share one try.
				if (_device != null) {
					_device.AfterDeviceLogout -= OnAfterDeviceLogout;
					try {
						// ignore any error in our cleanup logic
						LeaveExecutionpointsActive ();
						LogoutFromApp();
					} catch {
					}
				}

				if (_device != null) {
					// A device offering IOnlineDevice3 gets a shared disconnect naming this
					// application; other devices are disconnected directly.
					IOnlineDevice3 onlineDevice3 = _device as IOnlineDevice3;
					if (onlineDevice3 != null) {
						onlineDevice3.SharedDisconnect (this);
					} else {
						_device.Disconnect ();
					}
				}
			} finally{
				Logout_AfterLoggingOut();
			}
        }

		/// <summary>
		/// Drops the device and pending async results, resets the status timestamps, raises
		/// AfterApplicationLogout and clears the client modes set during login. The monitoring
		/// timer is stopped later, through _delayedLogoutTimer, only when it is running and
		/// FrameForm exists and reports InvokeRequired as false.
		/// </summary>
		private void Logout_AfterLoggingOut(){
			CleanUpRecycledTags();
			_device = null;
			_monitoringAsyncResult = null;
			_readStatusAsyncResult = null;
			_flowAsyncResult = null;
			_dtLastStatusCallback = DateTime.MinValue;
			_uiLastChangeOfAppState = 0;

			if (AfterApplicationLogout != null)
				AfterApplicationLogout(this, new OnlineEventArgs(ApplicationGuid));

			if (MonitoringTimerController.ApplicationMonitoringTimer.Enabled && APEnvironment.FrameForm != null && !APEnvironment.FrameForm.InvokeRequired)
			{
				// Delayed call for timer stop because stopping timer in event handlers is problematic
				if (_delayedLogoutTimer.Enabled)
				{
					// Stopping and then starting restarts the countdown, so repeated logouts give
					// a single tick after the last one.
					_delayedLogoutTimer.Stop();	// restarted below
				}
				_delayedLogoutTimer.Start();
			}		

			LoginConfiguration.ClientModes = 0u;
		}

        /// <summary>
        /// Stops the monitoring timer only if no login has finished or started since, then stops
        /// itself, so it fires once per start.
        /// </summary>
        private void DelayedLogoutTimer_Tick(object sender, EventArgs e)
        {
            // Just to be safe recheck timer's prerequisites
            if (MonitoringTimerController.ApplicationMonitoringTimer.Enabled && !IsLoggedIn && !_bLoginInProgress)
            {
                MonitoringTimerController.StopApplicationTimer(this);
            }
            _delayedLogoutTimer.Stop();
        }

        /// <summary>
        /// Ends the application session with service 2/2, sending the session id in tag 0. Nothing
        /// is sent when there is no device or the device's SessionId is -1, and the reply is not
        /// inspected.
        /// </summary>
        internal void LogoutFromApp()
        {
            if(_device == null || _device.SessionId == -1)
                return;
            ITaggedServiceWriter writer = _device.CreateService(2, 2);
            IDataNodeWriter dataTag = writer.AddDataTag(0);
            dataTag.Write(_dwSessionId);
            _device.ExecuteService(writer);
        }

		/// <summary>
		/// Tells the device, in tag 24 as 1 or 0, whether execution points stay active after this
		/// session ends. It throws after disposal and sends nothing for runtimes below 3.5.5.0.
		/// </summary>
		private void LeaveExecutionpointsActive(){
			
			if (_bDisposed)
				throw new ObjectDisposedException(GetType().Name);
		
			if (GetRuntimeVersion() < new Version(3,5,5,0))
				return;

			ITaggedServiceWriter writer = _device.CreateService(2, 57);
			IDataNodeWriter dataTagSessionId = writer.AddDataTag(17);
			dataTagSessionId.Write(_dwSessionId);
			IDataNodeWriter dataTagState = writer.AddDataTag(24);
			dataTagState.Write(ExecutionpointsRemainActive ? 1 : 0);

			_device.ExecuteService(writer);
		}


        /// <summary>
        /// Both outs stay false when there is no session or no tag 2. Reply tag 1 is passed to
        /// ThrowResultException. Tag 2 holds two codes, boot project first and archive second, and
        /// each flag is true only for Ok.
        /// </summary>
        public void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate)
        {
            bBootProjectUpToDate = false;
            bArchiveUpToDate = false;

            if(_device == null || _device.SessionId == -1)
                return;
            ITaggedServiceWriter writer = _device.CreateService(2, 40);
            IDataNodeWriter dataTag = writer.AddDataTag(0);
            dataTag.Write(_dwSessionId);
            foreach (IServiceTagReader tagReader in _device.ExecuteService(writer))
            {
                if (tagReader.TagId == 1)
                {
                    OnlineUtility.ThrowResultException((ERROR)tagReader.ReadUShort());
                }
                else if (tagReader.TagId == 2)
                {
                    ERROR err_bp = (ERROR)tagReader.ReadUShort();
                    ERROR err_ar = (ERROR)tagReader.ReadUShort();
                    bBootProjectUpToDate = err_bp == ERROR.Ok;
                    bArchiveUpToDate = err_ar == ERROR.Ok;
                }
            }
        }

		/// <summary>
		/// Walks from the object up through its parents until Guid.Empty, keeping only the names of
		/// application and device objects and prepending each before a dot. For a chain App
		/// (application), then Folder, then Dev (device), the result is "Dev.App". A primary
		/// project must be open.
		/// </summary>
		internal static string GetDevicePrefixedApplicationName(Guid objectGuid){
			LStringBuilder sb = new LStringBuilder();
			while(objectGuid != Guid.Empty){
				IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
				Debug.Assert(metaObj != null);
				if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObj.ObjectType) || typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(metaObj.ObjectType)){
					if (sb.Length == 0)
						sb.Insert(0, metaObj.Name);
					else
						sb.Insert(0, metaObj.Name + ".");
				}
				objectGuid = metaObj.ParentObjectGuid;
			}
			return sb.ToString();
		}
		
		#region IOnlineApplication2 Members

		/// <summary>
		/// Refreshes the force list, maps each item to an instance path, prefixes the path with the
		/// device-tree name and creates a watch for it. Items with no path, or whose lookup or
		/// watch creation throws, are dropped, and a null force list gives an empty array.
		/// </summary>
		public IOnlineVarRef[] GetForcedVarRefs()
		{
			LList<IOnlineVarRef> arlFoundVarRefs = new LList<IOnlineVarRef>();
			ReadForceList(true, true);
			LList<ForceItem> lstActiveForceList = _monitoringHelper.ForceList.GetAllForceItems();
			if (lstActiveForceList == null) {
				return arlFoundVarRefs.ToArray();
			}
			LList<string> arlInstancePaths = new LList<string> (); 
			foreach(ForceItem forceItem in lstActiveForceList)
			{
				try {
					string stInstancePath = FindVariable(forceItem, ApplicationGuid);
					if (stInstancePath != null)
						arlInstancePaths.Add (stInstancePath);
				} catch {	// Exception may occur when generated code not available; ok to ignore
				}
			}
			
			//	extend with the deviceTree
			//	"Prj.Device (TCP/IP).Device.Application.Program.<instancepath>"
			string stDevicePrefix = GetDevicePrefixedApplicationName(ApplicationGuid);
			// Prefixes in place, so "Dev.App" and "PLC_PRG.x" become "Dev.App.PLC_PRG.x".
			for (int i=0; i<arlInstancePaths.Count; i++) {
				arlInstancePaths [i] = stDevicePrefix + "." + arlInstancePaths [i];
			}

			foreach (string stInstancePath in arlInstancePaths) {
				try {
					// The device-prefixed path is resolved without an application guid, so it must
					// be fully qualified.
					IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference (stInstancePath);
					var watch = APEnvironment.OnlineMgr.CreateWatch (varRef);
					// The watch-list expression is set only on watches that implement
					// IOnlineVarRef5.
					var watch5 = watch as IOnlineVarRef5;
					if (watch5 != null)
						watch5.WatchListExpression = stInstancePath;
					arlFoundVarRefs.Add (watch);
				} catch {	// Exception may occur when generated code not available; ok to ignore
				}
			}

			return arlFoundVarRefs.ToArray ();
		}

		/// <summary>
		/// Only absolute addresses are searched: area, offset, bit offset and size are copied into
		/// a new force item. Any other address gives null.
		/// </summary>
		public string FindIoVariableForDirectAddress(IAddressInfo addressInfo)
		{
			IAbsoluteAddressInfo absoluteAddressInfo = addressInfo as IAbsoluteAddressInfo;
			if (absoluteAddressInfo != null) {
				return FindVariable (new ForceItem (new AbsoluteAddressInfo (absoluteAddressInfo.Area, absoluteAddressInfo.Offset, absoluteAddressInfo.BitOffset, absoluteAddressInfo.Size), null, null), ApplicationGuid);
			}
			return null;
		}

		/// <summary>
		/// Returns the first match in signature order, or null when no compile context is
		/// available. Signatures whose names contain "__" are skipped. Global and IO-config
		/// signatures search all their variables. Other POUs search only strong-typed variables,
		/// using the path "Pou.variable".
		/// </summary>
		private static string FindVariable(ForceItem forceItem, Guid applicationGuid){
			//	iterate all POUs
			ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(applicationGuid);
            if (comcon == null)
                return null;
			foreach(ISignature signature in comcon.AllSignatures){
				if (signature.OrgName.Contains("__"))
					continue;
				Operator pouType = signature.POUType;
				if(pouType == Operator.Var_Global || pouType == Operator.IO_Config){
					string instancePath = FindVariable(forceItem, comcon, signature);
					if(instancePath != null)
						return instancePath;

					// Mappings are not included in the InstancePaths call done by the FindVariable method above
					if(signature.Name == "IOCONFIG_GLOBALS_MAPPING" && forceItem.AddressInfo != null) {
						ICompileContext11 comcon11 = comcon as ICompileContext11;
						if (comcon11 != null) {
							// The cast requires the force item's address to be absolute here.
							IDirectVariable directVariable = comcon11.FindDirectVariable((IAbsoluteAddressInfo)forceItem.AddressInfo);
							if (directVariable != null) {
								return directVariable.ToString();
							}
						}
					}
				}else{
					IScope scope = comcon.CreateIScope(signature.Id);
					foreach(IVariable variable in signature.All){
						// Variables whose names contain "__" are skipped only in this branch; the
						// signature overload used for globals applies no such filter.
						if (variable.OrgName.Contains("__"))
							continue;
						if(variable.GetFlag(VarFlag.StrongTypedVariable)){
							string instancePath = FindVariable(forceItem, comcon, scope, variable, signature.OrgName + "." + variable.OrgName);
							if(instancePath != null)
								return instancePath;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Searches every variable of the signature without the name or strong-type filters,
		/// building paths as "Signature.variable" and returning the first match.
		/// </summary>
		private static string FindVariable(ForceItem forceItem, ICompileContext comcon, ISignature signature){
			IScope scope = comcon.CreateIScope(signature.Id);

			foreach(IVariable variable in signature.All){
				string instancePath = FindVariable(forceItem, comcon, scope, variable, signature.OrgName + "." + variable.OrgName);
				if(instancePath != null)
					return instancePath;
			}
			return null;
		}

		/// <summary>
		/// Starts the recursive search with its two trailing arguments set to 0.
		/// </summary>
		private static string FindVariable(ForceItem forceItem, ICompileContext comcon, IScope scope, IVariable variable, string stInstancePath)
        {
			return FindVariable (forceItem, comcon, scope, variable, stInstancePath, 0, 0);
        }

		#endregion


    }
}
