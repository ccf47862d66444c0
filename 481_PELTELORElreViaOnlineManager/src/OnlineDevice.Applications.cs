/*
 * Implements the application, boot-project, monitoring-service, user-login and operating-mode
 * parts of an online device. Most request methods follow the same path: CreateService picks a
 * service group and command, data tags are added and padded, ExecuteService sends the request, and
 * the method walks the reply tags to collect data or a result code. The methods share instance
 * state: _bDisposed, _bConnected and _bInDisconnect gate requests, and _operatingMode caches the
 * device mode. The asynchronous mode poll uses _bInUpdatingOperatingMode so that only one poll is
 * in flight, and its callback clears that flag. The login fields are cleared together through
 * CallFunction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Reflection;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineDevice : IOnlineDevice25
    {
        #region IGenericInterfaceExtensionProvider Members

        /// <summary>
        /// Forwards the subscription to the base extension provider; without one, event attachment
        /// is not available and the call throws.
        /// </summary>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Mirrors AttachToEvent: forwards to the base provider and throws NotImplementedException
        /// when there is none.
        /// </summary>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region GenericInterfaceExtensionProvider Implementation

        /// <summary>
        /// The two names accepted here are the same two that CallFunction handles, so a new
        /// function needs a case in both switches.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }

            switch (stFunction)
            {
                case "GetLoggedOnUsername":
                    return true;
                case "ResetLoggedOnUser":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds a fresh document whose root element is named Output, and the selected function
        /// writes its result as that element's text.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            if (functionData == null)
            {
                throw new ArgumentNullException("functionData");
            }

            XmlDocument outputData = new XmlDocument();
            outputData.AppendChild(outputData.CreateElement("Output"));

            // A function name that matches no case is not rejected: the caller gets the Output
            // element with empty text.
            switch (stFunction)
            {
                case "GetLoggedOnUsername":
                    {
                        outputData.DocumentElement.InnerText = LoggedOnUsername;
                        break;
                    }
                case "ResetLoggedOnUser":
                {
                    // The user name is cleared through the setter so that ActiveOnlineUserChanged
                    // fires, and then the password and last-valid credentials are wiped, leaving
                    // no stored login.
                    SetUserNameAndTriggerUpdateEvent(string.Empty);
                    _stPassword = "";
                    _stUsernameLastValid = "";
                    _stPasswordLastValid = "";
                    outputData.DocumentElement.InnerText = "";
                    break; 
                }
            }

            // For GetLoggedOnUsername the text is the current user name; for ResetLoggedOnUser it
            // is an empty string.
            return outputData;
        }

        #endregion //GenericInterfaceExtensionProvider Implementation

        #region fields and properties

        /// <summary>
        /// Gets the currently logged on user name (compatibility).
        /// </summary>
        public string LoggedOnUsername
        {
            get
            {
                return _stUsername;
            }
        }

        /// <summary>
        /// Stores the new name before raising ActiveOnlineUserChanged, so handlers that read
        /// LoggedOnUsername already see the new value.
        /// </summary>
        void SetUserNameAndTriggerUpdateEvent(string name)
        {
            _stUsername = name;
            // The null check skips raising the event when no handler is attached.
            if (ActiveOnlineUserChanged != null)
                ActiveOnlineUserChanged(this, new OnlineEventArgs(_guidDeviceObject));
        }

        /// <summary>
        /// Gets the currently logged on password (compatibility).
        /// </summary>
        public string LoggedOnPassword
        {
            get
            {
                // The key-flag assertion runs before the stored password is returned, so a caller
                // that fails it gets no value.
                CodeAccessSecurity.AssertCallerHasKeyFlag("LoggedOnPassword");
                return _stPassword;
            }
        }

        /// <summary>
        /// Fills two parallel arrays with the program names and states on the device. It falls back
        /// to the parameterless ReadApplicationList when the runtime answers with an unknown
        /// command group.
        /// </summary>
        public void ReadApplicationList( out string[] names, out ApplicationState[] states )
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            LList<string> lstNames = new LList<string>(); 
            LList<ApplicationState> lstStates = new LList<ApplicationState>(); 

            // The start-index tag carries two 4-byte values: the first index and the maximum
            // count. Writing 0 and 0x7FFFFFFF requests the whole list from the beginning.
            ITaggedServiceWriter writer = CreateService( Constants.RTS_ID_PROGRAM_LOADER, Constants.RTS_CMD_GET_ALL_PROGRAM_INFOS );
            IDataNodeWriter dataNode = writer.AddDataTag( Constants.RTS_ID_STARTINDEX, ContentAlignment.Align40 );

            dataNode.Write( (uint)0 );
            dataNode.Write( 0x7FFFFFFF );

            foreach (IServiceTagReader tagTop in ExecuteService(writer))
            {
                if( tagTop.TagId == Constants.RTS_ID_PROGRAM_INFO )     //program informations found
                {
			        foreach (IServiceTagReader tagInfo in tagTop)
                    {	//within Program_Info are two further tags 
						//(but the order is given by the RTS, so we have to read the 
						//tags in the correct order
                        if (tagInfo.TagId == Constants.RTS_ID_PROGRAM_INFO_STATE)
                        {
                            //State tag is of the type BYTE
                            ApplicationState state = (ApplicationState)tagInfo.ReadByte();
                            // Within the state tag the state byte comes first and the UTF-8 name
                            // follows. The name and state are added as a pair, so index i in both
                            // lists describes the same program.
                            string strName = tagInfo.ReadString( Encoding.UTF8 );

                            lstNames.Add( strName );
                            lstStates.Add( state );
                        }
                        else
                            tagInfo.ReadBytes();
                    }
                }
                else if ( tagTop.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_UNKNOWN_CMD_GRP )
                {
                    // The runtime does not know the command group, so the names come from the
                    // parameterless overload, which can return null.
                    names = ReadApplicationList();
                    if (names != null)
                    {
                        // That path gives names only, so each state is filled with the value
                        // 0xFFFFFFFF cast to ApplicationState, one per name.
                        states = new ApplicationState[ names.Length ];
                        for (int i = 0; i < states.Length; i++)
                            states[i] = (ApplicationState)(uint)0xFFFFFFFF;
                    }
                    else
                        states = null;
                    // Returning here drops any program information already collected from earlier
                    // reply tags.
                    return;
                }

            }

            // If the reply held no program-info tags, both arrays are empty rather than null.
            names = lstNames.ToArray(); 
            states = lstStates.ToArray();
        }

        /// <summary>
        /// Loads a program as boot application.
        /// </summary>
        /// <param name="stAppName">The name of the program.</param>
        public void LoadBootApplication( string stAppName )
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // The boot-project name sits in a data tag nested inside a string-data complex tag.
            ITaggedServiceWriter writer = CreateService( Constants.RTS_ID_BOOTPROJECT, Constants.RTS_CMD_CREATE_BOOTPROJECT );
            IDataNodeWriter dataNode = writer.AddComplexTag( Constants.RTS_ID_STRING_DATA ).AddDataTag( Constants.RTS_ID_BOOTPROJECT_NAME, ContentAlignment.Align40 );

            dataNode.Write( stAppName, Encoding.UTF8);
            // Pads the UTF-8 name with zero bytes up to the alignment of the tag.
            dataNode.AlignWithFillByte( (byte)0 );

            // Only a result tag or an unknown-command-group tag is examined. A reply without
            // either ends the loop with no exception.
            foreach (IServiceTagReader tagTop in ExecuteService(writer))
            {
                if (tagTop.TagId == Constants.RTS_ID_RESULT)
                {
                    // The result code goes to ThrowResultException; the return afterwards stops
                    // reading further tags even when that call does not throw.
                    OnlineUtility.ThrowResultException((ERROR)tagTop.ReadUShort());
                    return; 	//argh - an executeService call above could call code inside catch blocks where previously thrown exceptions can be handled 
						        //especially inside this same instance. This can happen when using the BeginInvoke API! 
                }
                else if (tagTop.TagId == Constants.RTS_ID_UNKNOWN_CMD_GRP)
                {
                    OnlineUtility.ThrowResultException((ERROR)tagTop.ReadUShort());
                    return;
                }
            }
        }

        /// <summary>
        /// Register a program to become a boot application. 
        /// </summary>
        /// <param name="stAppName">The name of the program.</param>
        public void RegisterBootApplication( string stAppName )
        {
            // Uses the same request layout and reply handling as LoadBootApplication; only the
            // bootproject command differs.
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            ITaggedServiceWriter writer = CreateService( Constants.RTS_ID_BOOTPROJECT, Constants.RTS_CMD_REGISTER_BOOTPROJECT );
            IDataNodeWriter dataNode = writer.AddComplexTag( Constants.RTS_ID_STRING_DATA ).AddDataTag( Constants.RTS_ID_BOOTPROJECT_NAME, ContentAlignment.Align40 );

            dataNode.Write( stAppName, Encoding.UTF8);
            dataNode.AlignWithFillByte( (byte)0 );

            foreach (IServiceTagReader tagTop in ExecuteService(writer))
            {
                // A result tag and an unknown-command-group answer are both passed to
                // ThrowResultException; any other reply is treated as success.
                if (tagTop.TagId == Constants.RTS_ID_RESULT)
                {
                    OnlineUtility.ThrowResultException((ERROR)tagTop.ReadUShort());
                    return;
                }
                else if (tagTop.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_UNKNOWN_CMD_GRP)	//will not happen particularly often (for example: runtime is there, but does not support this function) 
                {
                    OnlineUtility.ThrowResultException((ERROR)tagTop.ReadUShort());
                    return; 	//argh - an executeService call above could call code inside catch blocks where previously thrown exceptions can be handled 
						        //especially inside this same instance. This can happen when using the BeginInvoke API! 
                }
            }
        }

        /// <summary>
        /// The paged variant returns names and detailed application infos. The names and infos are
        /// gathered into separate lists, so the arrays line up only when the device sends both a
        /// state tag and an app-state tag for every program.
        /// </summary>
        public void ReadApplicationList2( int nStartIndex, int nMaxCount, out string[] appNames, out IOnlineApplicationInfo[] appInfos )
        {
            // Both outputs are reset before the disposed check, so they never keep values a caller
            // passed in.
            appNames = null;
            appInfos = null;

            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            LList<string> lstNames = new LList<string> (); 
            LList<IOnlineApplicationInfo> lstInfos = new LList<IOnlineApplicationInfo> ();

            ITaggedServiceWriter writer = CreateService( Constants.RTS_ID_PROGRAM_LOADER, Constants.RTS_CMD_GET_ALL_PROGRAM_INFOS2 );
            IDataNodeWriter dataNode = writer.AddDataTag( Constants.RTS_ID_STARTINDEX, ContentAlignment.Align40 );

            // Both counts are cast to uint, so a negative argument wraps. For example, -1 is sent
            // as 0xFFFFFFFF.
            dataNode.Write( (uint) nStartIndex );
            dataNode.Write( (uint) nMaxCount );

		
            ((IComplexNodeWriter)writer).AddDataTag( Constants.RTS_CMD_FLAGS_OPTION, ContentAlignment.Align40 ).Write( 1 );
		
            // Unlike ReadApplicationList, this loop has no unknown-command-group fallback at the
            // top level: such a reply leaves both arrays empty.
            foreach (IServiceTagReader tagTop in ExecuteService(writer))
            {
                if (tagTop.TagId == Constants.RTS_ID_PROGRAM_INFO)     //program informations found
                {
			        foreach (IServiceTagReader tagInfo in tagTop)
                    {	//within Program_Info are further tags 
						//(but the order is given by the RTS, so we have to read the 
						//tags in the correct order
                        if (tagInfo.TagId == Constants.RTS_ID_PROGRAM_COUNT)
                            tagInfo.ReadUInt();
                        else if (tagInfo.TagId == Constants.RTS_ID_PROGRAM_INFO_STATE)	//APP_State only a name
                        {
                            string strName = tagInfo.ReadString(Encoding.UTF8);
                            lstNames.Add(strName);
                        }
                        else if (tagInfo.TagId == Constants.RTS_ID_APP_STATE)      //this is the real app_state
                        {
                            // A new info object is filled from the nested app-state sub-tags; any
                            // field whose sub-tag is absent keeps its default.
                            OnlineApplicationInfo info = new OnlineApplicationInfo();

                            foreach (IServiceTagReader tagAppState in tagInfo)
                            {
                                if (tagAppState.TagId == Constants.RTS_ID_APP_CONTAINER_NAME)
                                    info.ProjectName = tagAppState.ReadString( Encoding.ASCII); 
                                else if (tagAppState.TagId == Constants.RTS_ID_APP_CONTAINER_VERSION)
                                    info.Version = tagAppState.ReadString( Encoding.ASCII); 
                                else if (tagAppState.TagId == Constants.RTS_ID_APP_CONTAINER_DATE)
                                {
                                    // The container date is a count of seconds since 1970-01-01
                                    // UTC. For example, 86400 gives 1970-01-02 00:00 UTC, which is
                                    // then converted to the local time zone.
                                    DateTime DateInUTC = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                                    DateInUTC = DateInUTC.AddSeconds((double)tagAppState.ReadUInt());

                                    DateTime DateInLocal = DateInUTC.ToLocalTime();
                                    info.LastModification = DateInLocal; 
                                }
                                else if (tagAppState.TagId == Constants.RTS_ID_APP_CONTAINER_AUTHOR)
                                    info.Author = tagAppState.ReadString( Encoding.ASCII); 
                                else if (tagAppState.TagId == Constants.RTS_ID_APP_CONTAINER_INFO)
                                    info.Description = tagAppState.ReadString( Encoding.ASCII);
                                else if (tagAppState.TagId == Constants.RTS_ID_APP_CONTAINER_PROFILE)
                                    info.Profile = tagAppState.ReadString( Encoding.ASCII); 
                                else if (tagAppState.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_UNKNOWN_CMD_GRP)
                                    tagAppState.ReadUShort();
                                else if (tagAppState.TagId == Constants.RTS_ID_APP_CONTAINER_COMPILERVERSION)
                                    info.CompilerVersion = tagAppState.ReadString( Encoding.ASCII); 
                            }
                            lstInfos.Add((IOnlineApplicationInfo) info );
                        }
                        else
                            tagInfo.ReadBytes();
                    }
                }
            }

            // Both lists are turned into arrays, so a reply without matching tags yields empty
            // arrays, not null.
            appNames = lstNames.ToArray();
            appInfos = lstInfos.ToArray();
        }

        /// <summary>
        /// DO NOT USE!!! Use ReadApplicationList function without parameters.
        /// </summary>
        /// <param name="appNames"></param>
        /// <param name="appInfos"></param>
        public void ReadApplicationList2( out string[] appNames, out IOnlineApplicationInfo[] appInfos )
        {
            // Start 0 and int.MaxValue as the count request every application in one call.
            ReadApplicationList2(0, int.MaxValue, out appNames, out appInfos);
        }

        /// <summary>
        /// Creates a monitoring read service
        /// </summary>
        /// <param name="varRef">VariableReference of the variable to read.</param>
        /// <param name="id">identifier the created service will get.</param>
        /// <returns>the complete service as bytes</returns>
        public byte[] CreateReadMonitoringService( IVarRef varRef, int id )
        {
            // Builds the service for the variable's address info; the error message is discarded,
            // so an empty array is the only sign of failure.
            if (varRef == null)
                throw new ArgumentNullException("varRef");
            string stErrorMsgDummy;
            return CreateReadMonitoringService2(varRef.AddressInfo, id, out stErrorMsgDummy);
        }

        public IList<byte> CreateMonitoring2ReadByteCode(IVarRef varRef, out uint uiByteSize)
        {
            if (varRef == null)
                throw new ArgumentNullException("varRef");
            string stErrorMsgDummy;
            // Like CreateReadMonitoringService, this passes the address info of the reference on
            // and drops the error text.
            return CreateMonitoring2ReadByteCode2(varRef.AddressInfo, out uiByteSize, out stErrorMsgDummy);
        }

        public long MonitoringIntervalTicks
        {
            get
            {
                return _nMonitoringTicks;
            }
        }
        /// <summary>
        /// Serializes a single read-value monitoring service to bytes. It returns an empty array
        /// with a message when the address info cannot be written, and the full service with an
        /// empty message on success.
        /// </summary>
        public byte[] CreateReadMonitoringService2( IAddressInfo ai, int id, out string stErrorMsg )
        {
            if (ai == null)
                throw new ArgumentNullException("ai");

            // The address info is written into the command-list complex tag of a multi-monitoring
            // read-value service, and this node is what gets serialized later.
            IComplexNodeWriter nodeAddressInfo = CreateService( PELTELOR.ElreVia.Core.Online.Constants.RTS_MULTI_MON_CMD_READVALUE, PELTELOR.ElreVia.Core.Online.Constants.RTS_CMD_READ_VALUE ).AddComplexTag( Constants.RTS_ID_MON_MULTI_CMDLIST );

            // The writer is chosen from the runtime type of the address info; a type with no
            // registered writer gets the error message built below.
            IAddressInfoWriter aiWriter = AddressInfoWriterCollection.GetAddressInfoWriter(ai); 
            if (aiWriter == null)
            {
                stErrorMsg = string.Format("Unknown type of addressInfo '{0}'", ai.GetType().FullName);
                return new byte[0];
            }

            // WriteAddressInfo reports failure through its return value and sets stErrorMsg
            // itself, so the message is passed through unchanged.
            if( ! aiWriter.WriteAddressInfo(nodeAddressInfo, true, ai, id, null, null, out stErrorMsg) )
            {
                return new byte[0]; 
            }

			// The buffer is sized from the node's Size so that WriteTo fills it exactly.
			byte[] serviceBytes = new byte[ nodeAddressInfo.Size ];

			using (ChunkedMemoryStream ms = new ChunkedMemoryStream(serviceBytes, true))
			{
				using (BinaryWriter bw = new BinaryWriter(ms))
				{
                    nodeAddressInfo.WriteTo(bw);
					bw.Flush();
				}
			}
            
			// An empty message marks success for callers of the three-argument form.
			stErrorMsg = ""; 
			return serviceBytes;
        }

        public IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiByteSize, out string stErrorMsg)
        {
            // Passes this device on to MonH.CreateMonitoring2ReadByteCode together with the
            // address info; the byte size and error text come back through its out parameters.
            return MonH.CreateMonitoring2ReadByteCode(this, ai, out uiByteSize, out stErrorMsg);
        }

        #endregion


        #region IOnlineDevice16 Members



        /// <summary>
        /// Setting true suspends status and monitoring updates and is allowed only for the
        /// command-helper caller that IsKosherCaller accepts. Setting false is open to any caller.
        /// </summary>
        public bool AreStatusAndMonitoringUpdatesSuspended
        {
            get
            {
                return _bSuspendStatusAndMonitoring;
            }
            set
            {
                // When a custom monitoring configurator allows monitoring during download for this
                // device, the setter returns at once and ignores the value in both directions.
                if (APEnvironment.CustomMonitoringConfiguratorOrNull != null
                    && APEnvironment.CustomMonitoringConfiguratorOrNull.AllowMonitoringDuringDownload(this))
                    return; 

                if (value)
                {
                    //Since this property can be called ony by OnlineCommandHelper,
                    //we check that the caller is correct based on the namespace name
                    //of the caller
                    var st = new StackTrace();
                    // The trace is taken inside the setter, so frame 0 is the setter and frame 1
                    // is the code that assigned the property.
                    if (IsKosherCaller(st))
                    {
                        _bSuspendStatusAndMonitoring = true; 
                    }
                    else
                        throw new InvalidOperationException("Call is violating code access rules.");
                }
                else
                    _bSuspendStatusAndMonitoring = false; 
            }
        }

        /// <summary>
        /// Looks at frame 1 of the given trace and accepts it only when its declaring type can be
        /// resolved and both its simple name and its assembly-qualified name match the expected
        /// type.
        /// </summary>
        bool IsKosherCaller(StackTrace trace)
        {
            if (trace.FrameCount > 1)
            {
                MethodBase callerMethod = trace.GetFrame(1).GetMethod();
                if (callerMethod != null && 
                    callerMethod.DeclaringType != default(Type) &&
                    callerMethod.DeclaringType.AssemblyQualifiedName != null)
                {
                    // The simple name must equal OnlineCommandHelper and the assembly-qualified
                    // name must start with the full type name followed by the plugin assembly
                    // name.
                    return callerMethod.DeclaringType.Name == "OnlineCommandHelper" &&
                        callerMethod.DeclaringType.AssemblyQualifiedName.StartsWith("PELTELOR.ElreVia.OnlineCommands.OnlineCommandHelper, OnlineCommands.plugin");
                }
            }
            // A trace with one frame or less, or a frame whose method or type cannot be resolved,
            // is rejected.
            return false; 
        }
        /// <summary>
        /// Lazily reads the runtime version from the target settings of the device and caches it in
        /// _runtimeVersion.
        /// </summary>
        public Version RuntimeSystemVersion
        {
            get
            {
                if (_runtimeVersion == null)
                {
                    // The default is stored before the lookup, so a failed lookup still leaves a
                    // non-null cached value and the lookup is not tried again.
                    _runtimeVersion = Constants.RTS_VERSION_0000;

                    try
                    {
                        // Without a device guid or device object, the default version stays
                        // cached.
                        if (_guidDeviceObject != Guid.Empty && this.DeviceObject != null)
                        {
                            var deviceIdent = this.DeviceObject.DeviceIdentification;
                            PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings s = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdent);
                            // get the rts version
                            string stRTSVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(s);
                            // A malformed version string makes the Version constructor throw; the
                            // empty catch swallows it and the default remains.
                            _runtimeVersion = new Version(stRTSVersion); 
                        }
                    }
                    catch { }
                }

                return _runtimeVersion; 
            }
        }
        #endregion

        #region IOnlineDevice15 Members

        /// <summary>
        /// Reports success as a bool instead of throwing: the request goes out only while the
        /// device is connected, not disposed and not disconnecting, and errors are caught and
        /// traced.
        /// </summary>
        public bool SendFileDownloadNotificationService(string stApplicationName, FileDownloadNotificationMode mode)
        {
            // NotSupported is the value returned when the reply carries neither a result tag nor
            // an unknown-group tag.
            ERROR err = ERROR.NotSupported; 
            if ( _bConnected && ! _bDisposed && ! _bInDisconnect )
            {
                try
                {
                    ITaggedServiceWriter writer = CreateService( PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_FILE, PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_TRIGGER_FILE_NOTIFICATION );
                    
                    IDataNodeWriter dataNode = writer.AddDataTag(PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_TRIGGER_FILE_NOTIFICATION_CMD_CODE, ContentAlignment.Align40);

                    // An empty or null application name is replaced by the projectless-device name
                    // before the name is written.
                    if (string.IsNullOrEmpty(stApplicationName))
                        stApplicationName = PELTELOR.ElreVia.Core.Online.Constants.RTS_STR_PROJECTLESS_DEVICE;

					// The notification mode is sent as a uint in the command-code tag, and the
					// application name goes in its own padded tag.
					dataNode.Write((uint)mode);

                    IDataNodeWriter appnameNode = writer.AddDataTag(PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_TRIGGER_FILE_NOTIFICATION_PROJECT_NAME, ContentAlignment.Align40);
					appnameNode.Write(stApplicationName, Encoding.UTF8); 
                    appnameNode.AlignWithFillByte((byte)0);

                    foreach (IServiceTagReader tagTop in ExecuteService(writer))
                    {
                        // A reply tag with id 8 carries the ushort result code. An
                        // unknown-command-group tag maps to L7UnknownCmdGrp, and when several
                        // appear, the last one wins.
                        if (tagTop.TagId == 8)
                        {
                            err = (ERROR)tagTop.ReadUShort(); 
                        }
                        else if (tagTop.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_UNKNOWN_CMD_GRP)
                        {
                            err = ERROR.L7UnknownCmdGrp; 
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception becomes Failed after its message is traced, so a caller only
                    // sees false.
                    Trace.WriteLine(ex.Message); 
                    err = ERROR.Failed; 
                }
            }
            else
                err = ERROR.CHSClosed; 

            // Every non-Ok outcome is traced by name before false is returned.
            if (err != ERROR.Ok)
                Trace.WriteLine("SyncFileStartStopFailed: " + Enum.GetName(typeof(ERROR), err)); 
            
            return err == ERROR.Ok; 
        }

        #endregion

        #region IOnlineDevice14 Members

        /// <summary>
        /// Sends the board-info wink command with the value 1 and throws OnlineManagerException
        /// when the device does not report Ok. Unlike most requests here, it has no disposed check.
        /// </summary>
        public void Wink()
        {
            ITaggedServiceWriter writer = CreateService(PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_BOARDINFO, PELTELOR.ElreVia.Core.Online.Constants.RTS_CMD_BOARDINFO_WINK);

            IDataNodeWriter dataNode = writer.AddDataTag(PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_BOARDINFO_WINK, ContentAlignment.Align40);
            dataNode.Write(1);
            dataNode.AlignWithFillByte((byte)0);
            IServiceReader readers = ExecuteService(writer);

            //temp holds the error
            ERROR e = ERROR.Failed;
            // The error stays Failed unless a result tag reads Ok, so a reply with no result tag
            // also throws. When several tags appear, the last one wins.
            foreach (IServiceTagReader tagTop in readers)
            {
                if (tagTop.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_RESULT)
                {
                    e = (ERROR)tagTop.ReadUShort();
                }
                else if (tagTop.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_UNKNOWN_CMD_GRP)
                {
                    e = ERROR.L7UnknownCmdGrp;
                }
            }
            // The message combines the localized wink-failure text with the description of the
            // error code.
            if (e != ERROR.Ok)
                throw new OnlineManagerException(Strings.WinkFailed + " " + OnlineUtility.GetResultExceptionString(e));
        }

        #endregion

        #region IOnlineDevice17 Members

        /// <summary>
        /// Returns the mode cached by the poll or the last switch, and 0 whenever the device is not
        /// connected, is disposed or is disconnecting.
        /// </summary>
        public DeviceOperatingMode OperatingMode
        {
            get 
            {
                if(_bConnected && ! _bDisposed && ! _bInDisconnect)
                    return _operatingMode;
                return 0;
            }
        }

        /// <summary>
        /// Returns the stored target description as is; nothing here loads it.
        /// </summary>
        public ITargetDescription TargetDescription
        {
            get { return _targetDiscription; }
        }
        /// <summary>
        /// Create and execute the covering service detached from the collections. 
        /// Started by the CallBack from the Connect process.
        /// Also done by the Timer.
        /// </summary>
        private void UpdateOperatingModeAsync()
        {
            // The poll runs only while connected, not disposed, not disconnecting and with
            // operating-mode support. Otherwise the cached mode is left untouched.
            if (IsConnected && !_bDisposed && _bOperatingModeSupported && !_bInDisconnect)
            {
                // While a previous poll is still waiting for its callback, this call returns
                // without sending anything, which prevents overlapping requests.
                if (_bInUpdatingOperatingMode)
                    return;

                try
                {
                    // The guard is set before the request is started; UpdateOperatingModeCallback
                    // or the catch below clears it again.
                    _bInUpdatingOperatingMode = true;
                    ITaggedServiceWriter writer = CreateService(PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_BOARDINFO, PELTELOR.ElreVia.Core.Online.Constants.RTS_CMD_BOARDINFO_GET_DEBUG_FLAG);
                    IAsyncResult ar = BeginExecuteService(writer, new AsyncCallback(UpdateOperatingModeCallback), null);
                    // For a request that finished synchronously, the callback is called here to
                    // store the mode and clear the guard.
                    if (ar.CompletedSynchronously) //should not happen if finished, ExecuteService does an AsyncWaitHandle.WaitOne()
                        UpdateOperatingModeCallback(ar); 
                }
                catch
                {
                    //When calling the service in a timer and the device disconnects we can not 
                    //avoid getting an exception like 'this _handle is invalid'. 
                    //We simply ignore that, the service is started when the callback returns.
                    _bInUpdatingOperatingMode = false;
                    // When starting the request fails, the guard is cleared so that the next call
                    // can poll again, and the cached mode falls back to 0.
                    _operatingMode = (DeviceOperatingMode)0;
                }
            }
        }

        /// <summary>
        /// Callback from the endless loop   (UpdateOperatingModeAsync) for getting the operating
        /// mode of the device
        /// </summary>
        /// <param name="asyncResult">the result from the service</param>
        private void UpdateOperatingModeCallback(IAsyncResult asyncResult)
        {
            // if an exception was thrown delete the last operating mode
            bool isExceptionCaught = true;

            // A null result skips reading, so the mode falls back to 0 below.
            if (asyncResult != null)
            {
                try
                {
                    //There must be more than one BOARDINFO_DEBUG_ENABLE tags because we have one for the result
                    //plus one for the real status.
                    foreach (IServiceTagReader readers in EndExecuteService(asyncResult))
                    {
                        // The uint of the first debug-enable tag becomes the mode, and the break
                        // leaves the remaining tags unread.
                        if (readers.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_BOARDINFO_DEBUG_ENABLE)
                        {
                            _operatingMode = (DeviceOperatingMode)readers.ReadUInt();
                            isExceptionCaught = false;
                            break;
                        }

                    }
                }
                catch
                {
                    //an exception was thrown but it will be ignored
                }
            }
            
            // The mode is reset to 0 after an exception, and also when the reply held no
            // debug-enable tag.
            if (isExceptionCaught)
            {
                _operatingMode = (DeviceOperatingMode)0;
            }
            // Clearing the guard last lets UpdateOperatingModeAsync start the next poll.
            _bInUpdatingOperatingMode = false;
        }


        /// <summary>
        /// Requires a connection and a primary project. It switches to Debug from any mode, but to
        /// Locked or Operational only from Debug.
        /// </summary>
        public void SwitchOperatingMode(DeviceOperatingMode mode)
        {
			if (!IsConnected)
				Helper.ThrowDeviceNotConnectedException();

            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                throw new InvalidOperationException("Called without a primary project!");

            // For example, from Locked a request for Operational throws ErrNotSupported, while a
            // request for Debug is sent; any other enum value always throws.
            switch (mode)
            {
                case DeviceOperatingMode.Debug:
                    break;
                case DeviceOperatingMode.Locked:
                    if (_operatingMode != DeviceOperatingMode.Debug)
                    {
                        throw new InvalidOperationException(Strings.ErrNotSupported);
                    }

                    break;
                case DeviceOperatingMode.Operational:
                    if (_operatingMode != DeviceOperatingMode.Debug)
                    {
                        throw new InvalidOperationException(Strings.ErrNotSupported);
                    }
                    break;
                default:
                    throw new InvalidOperationException(Strings.ErrNotSupported);
            }
            //Check whether the device can be switched to operational

            if(mode != DeviceOperatingMode.Operational || _operatingMode != DeviceOperatingMode.Debug)
                SendOperatingModeService(mode);
            else //if operational
            {
                // Switching to Operational runs the requirement precheck first, so the service is
                // sent only after that check returns without throwing.
                PrecheckRequirementsForSwitchingToOperationalMode();
                SendOperatingModeService(mode);
            }
        }

        /// <summary>
        /// Sends the debug-enable command with the new mode and updates _operatingMode only when
        /// the device answers with a zero result.
        /// </summary>
        private void SendOperatingModeService(DeviceOperatingMode mode)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);

            ITaggedServiceWriter writer = CreateService(PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_BOARDINFO, PELTELOR.ElreVia.Core.Online.Constants.RTS_CMD_BOARDINFO_DEBUG_ENABLE);

            IDataNodeWriter dataNode = writer.AddDataTag(PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_BOARDINFO_DEBUG_ENABLE, ContentAlignment.Align40);

            // The mode is written as a uint and padded with zero bytes to the alignment of the
            // tag.
            dataNode.Write((uint)mode);
            dataNode.AlignWithFillByte((byte)0);
            IServiceReader readers = ExecuteService(writer);

            //temp holds the error
            bool bError = true; 
            foreach (IServiceTagReader tagTop in readers)
            {
                if (tagTop.TagId == PELTELOR.ElreVia.Core.Online.Constants.RTS_ID_RESULT)
                {
                    // A zero result code is the only reply that stores the new mode and clears the
                    // error flag; a reply without a result tag counts as failure.
                    if (tagTop.ReadUShort() == 0)
                    {
                        _operatingMode = mode;
                        bError = false; 
                    }
                }
            }
            // The failure message names the requested mode in upper case, and any mode other than
            // Locked or Operational is reported as Debug.
            if (bError)
            {
                string stMode = Strings.OperatingModeDebug;
                if (mode == DeviceOperatingMode.Locked)
                    stMode = Strings.OperatingModeLocked;
                else if (mode == DeviceOperatingMode.Operational)
                    stMode = Strings.OperatingModeOperational;

                throw new OnlineManagerException(string.Format(Strings.FailedSettingNewOperatingMode, stMode.ToUpperInvariant()));
            }
        }

        #endregion
    }

}
