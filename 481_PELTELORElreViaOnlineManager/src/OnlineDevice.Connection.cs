/*
 * Opens a communication channel through a gateway to a runtime device. DoConnect then also logs in
 * and handles an expired password or inactive user management reported through
 * _provideCredentialsArgs. ReadTargetInformation and DoConnect take the gateway, address, node
 * name, device identification and encryption wish either from explicit fields, when
 * _guidDeviceObject is empty, or from the device object's communication settings, where
 * TryToGetUpdatedAddress may resolve the address again by name, IP address or DNS. Both open the
 * channel, attach a TLS validator where required and check the target identity; on any failure
 * they close the channel or gateway and rethrow. TimerElapsed polls monitoring values and the
 * operating mode at an interval while a session is active, and the Create methods build user,
 * rights and trace managers, loading defaults from target settings XML.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.UserManagementModule;
using PRJ = PELTELOR.ElreVia.ProjectManagement;
using OBJ = PELTELOR.ElreVia.ObjectManagement;

namespace PELTELOR.ElreVia.OnlineManager
{
    public partial class OnlineDevice : IOnlineDevice25, IDisposable, IGenericInterfaceExtensionProvider, IOnlineX509CertificateAgent2, IOnlineDeviceSecurity3, ICanHandleAddressChangeWarningForNameTracking, ISupportsOnlineUserManagementItemsRefresh, IOnlineDeviceWithAdvancedServices, IOnlineDeviceWithVolatilePasswordPolicy
    {
        #region IOnlineDevice

            /// <summary>
            /// Runs the same resolve-and-connect steps as DoConnect but stops after
            /// CheckTargetIdent and returns its result, so it opens a channel without logging in.
            /// On success the gateway, the channel and _bConnected stay set.
            /// </summary>
            [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "New method but old code, will be improved by seperate issues")]
            public TargetInformation ReadTargetInformation()
            {
                // Subscribers can veto the connection by setting e.Exception. It is thrown before
                // the try block, so no gateway or channel has been touched and the cleanup in the
                // catch block does not run for it.
                if (BeforeDeviceLogin != null)
                {
                    OnlineCancelEventArgs e = new OnlineCancelEventArgs(_guidDeviceObject);
                    BeforeDeviceLogin(this, e);
                    if (e.Exception != null)
                    {
                        throw e.Exception;
                    }
                }

                try
                {
                    IDeviceAddress deviceAddress = null;
                    // Starts from the explicitly supplied identification. It is replaced by the
                    // device object's identification only when a gateway with a driver is found
                    // below.
                    IDeviceIdentification deviceIdent = _explicitDeviceId;
                    bool bSimulation = false;
                    bool bAbortConnection = false;
                    bool bAskForEncryption = false;
                    // Stays empty unless one of the branches below finds a node name. The TLS
                    // validator receives whatever value ends up here.
                    string stNodeName = string.Empty;

                    // An empty device guid means the address is not bound to a project device.
                    // Gateway and address then come from _guidGateway and _deviceAddress, and
                    // simulation mode, the stored encryption setting and the encryption target
                    // setting are not consulted.
                    if (this._guidDeviceObject.Equals(Guid.Empty))
                    {
                        _gateway = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(_guidGateway);
                        deviceAddress = _deviceAddress;
                        if (_deviceAddress is IDeviceAddress2 deviceAddress2)
                        {
                            stNodeName = deviceAddress2.VolatileNodeName;
                        }

                        // Encryption is requested when the scanned target description marks it
                        // mandatory. A missing description leaves the flag unchanged.
                        if (_deviceAddress is IDeviceAddress3 deviceAddress3
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription is not null
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription.Encryption == RuntimeEncryptionSupport.Mandatory)
                        {
                            bAskForEncryption = true;
                        }
                    }
                    else
                    {
                        // Device-bound path: the gateway, simulation mode, encryption wish and
                        // address all come from the device object and its communication settings.
                        IDeviceObject device = DeviceObject;
                        _gateway = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway);
                        if (device is IDeviceObject4 deviceObject4)
                        {
                            bSimulation = deviceObject4.SimulationMode;
                        }

                        if (device.CommunicationSettings is ICommunicationSettings6 communicationSettings6)
                        {
                            bAskForEncryption = communicationSettings6.IsCommunicationEncrypted;
                        }

                        // Checks _deviceAddress, not the address stored in the communication
                        // settings, for a mandatory-encryption description, and can only switch
                        // the flag on.
                        if (_deviceAddress is IDeviceAddress3 deviceAddress3
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription is not null
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription.Encryption == RuntimeEncryptionSupport.Mandatory)
                        {
                            bAskForEncryption = true;
                        }

                        // The target setting can force encryption even when the communication
                        // settings leave it off.
                        if (EnforceEncryptionTargetSetting)
                        {
                            bAskForEncryption = true;
                        }

                        // Without a gateway or driver, deviceAddress stays null, and the
                        // configuration check below then throws.
                        if (_gateway != null && _gateway.Driver != null)
                        {
                            deviceAddress = device.CommunicationSettings.Address;
                            // An updated address takes priority over the stored one and brings its
                            // own volatile node name. bAbortConnection can be set even when no
                            // address comes back, for example when the user declines an address
                            // change.
                            if (TryToGetUpdatedAddress(device, _gateway, out IDeviceAddress newAddress, out bAbortConnection))
                            {
                                deviceAddress = newAddress;
                                if (newAddress is IDeviceAddress2 newAddress2)
                                {
                                    stNodeName = newAddress2.VolatileNodeName;
                                }
                            }
                            else
                            {
                                // Fallback order for the node name: the scanned device name if it
                                // is present and non-empty, otherwise the Name of the
                                // communication settings.
                                if (device.CommunicationSettings is ICommunicationSettings5 communicationSettings5
                                    && communicationSettings5.ScanInformation != null
                                    && !string.IsNullOrEmpty(communicationSettings5.ScanInformation.DeviceName))
                                {
                                    stNodeName = communicationSettings5.ScanInformation.DeviceName;
                                }
                                else if (device.CommunicationSettings is ICommunicationSettings2 communicationSettings2)
                                {
                                    stNodeName = communicationSettings2.Name;
                                }
                            }

                            deviceIdent = device.DeviceIdentification;
                        }
                    }

                    // TryEncryptedCommunication is a one-shot request. It is merged in here and
                    // reset at once, so the next attempt starts without it even if this one fails.
                    bAskForEncryption |= this.TryEncryptedCommunication;
                    this.TryEncryptedCommunication = false;

                    // The configuration check comes before the abort check. A missing gateway or
                    // an empty address is therefore reported as invalid configuration even when
                    // the address lookup also asked to abort.
                    if (this._gateway == null || deviceAddress == null || deviceAddress.Length == 0)
                    {
                        throw new InvalidOnlineConfigException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidGatewayConfig"));
                    }
                    else if (bAbortConnection)
                    {
                        Helper.ThrowDeviceNotConnectedException();
                    }

                    // The gateway must be connected before a channel can be opened on it. If later
                    // steps fail, the catch block disconnects it again.
                    _gateway.Connect();
                    _channel = _gateway.Instance.OpenChannel(deviceAddress);

                    // TLS setup is skipped in simulation mode and for channels that are not
                    // ISecureChannel. When the validator does not enforce TLS and no encryption
                    // was requested, the channel keeps its default settings.
                    if (_channel is ISecureChannel sc && !bSimulation)
                    {
                        // set the node name
                        // IMPORTANT: don't change the order, Tls validator uses the node name
                        var tlsValidator = APEnvironment.SecurityMgr.GetTlsCommunicationValidator(stNodeName, deviceIdent, _guidDeviceObject);
                        if (tlsValidator != null && (tlsValidator.IsTlsCommunicationEnforced(stNodeName, deviceIdent, _guidDeviceObject) || bAskForEncryption))
                        {
                            sc.NodeName = stNodeName;
                            sc.TlsCommunicationValidator = tlsValidator;
                        }
                    }

                    // _bConnected is set only after the channel exists. The catch block therefore
                    // uses ForceDisconnect for failures after this point and a plain gateway
                    // disconnect for failures before it.
                    _bConnected = true;
                    // A new channel starts with session id 0. TimerElapsed compares this id with
                    // MAGIC_SESSION_ID before it polls anything.
                    _dwSessionId = 0;
                    System.Diagnostics.Debug.WriteLine(string.Format("Channel created: {0}", Environment.TickCount));

                    // Returns the target information read over the new channel. If
                    // CheckTargetIdent throws, the catch block tears the connection down.
                    return CheckTargetIdent();
                }
                catch
                {
                    // Cleanup depends on how far the connection got. In every failure case the
                    // gateway reference and the cached runtime version are cleared, and the
                    // exception is rethrown unchanged.
                    if (_bConnected)
                    {
                        ForceDisconnect();
                    }
                    else if (_gateway != null && _gateway.IsConnected)
                    {
                        _gateway.Disconnect();
                    }
                    _gateway = null;
                    _runtimeVersion = null;
                    throw;
                }
            }
            
            // The following will throw an exception in an failure case.
            // This will be a high risk to change, so stay with current pattern.
            private void DoConnect()
            {
                // Full login sequence. After the same resolve-and-connect steps as
                // ReadTargetInformation, it logs in and, if the version is still unknown, fills in
                // the runtime version from target settings. It then handles a
                // PasswordExpiredException or an OnlineManager2Exception left in
                // _provideCredentialsArgs, subscribes to application download events and raises
                // DuringDeviceLogin and AfterDeviceLogin.
                if (BeforeDeviceLogin != null)
                {
                    OnlineCancelEventArgs e = new OnlineCancelEventArgs(_guidDeviceObject);
                    BeforeDeviceLogin(this, e);
                    if (e.Exception != null)
                    {
                        throw e.Exception;
                    }
                }
                try
                {
                    IDeviceAddress deviceAddress = null;
                    IDeviceIdentification deviceIdent = _explicitDeviceId;
                    bool bSimulation = false;
                    bool bAbortConnection = false;
                    bool bAskForEncryption = false;
                    string stNodeName = string.Empty;

                    // Same resolution as in ReadTargetInformation: an unbound connection uses
                    // _guidGateway and _deviceAddress, and a bound one uses the device object's
                    // communication settings.
                    if (_guidDeviceObject.Equals(Guid.Empty))
                    {
                        _gateway = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(_guidGateway);
                        deviceAddress = _deviceAddress;
                        if (_deviceAddress is IDeviceAddress2 deviceAddress2)
                        {
                            stNodeName = deviceAddress2.VolatileNodeName;
                        }

                        if (_deviceAddress is IDeviceAddress3 deviceAddress3
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription is not null
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription.Encryption == RuntimeEncryptionSupport.Mandatory)
                        {
                            bAskForEncryption = true;
                        }
                    }
                    else
                    {
                        IDeviceObject device = DeviceObject;
                        _gateway = (GatewayWrapper)APEnvironment.OnlineMgr.GetGateway(device.CommunicationSettings.Gateway);
                        if (device is IDeviceObject4 deviceObject4)
                        {
                            bSimulation = deviceObject4.SimulationMode;
                        }

                        if (device.CommunicationSettings is ICommunicationSettings6 communicationSettings6)
                        {
                            bAskForEncryption = communicationSettings6.IsCommunicationEncrypted;
                        }

                        if (_deviceAddress is IDeviceAddress3 deviceAddress3
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription is not null
                            && deviceAddress3.VolatileInfos.VolatileTargetDescription.Encryption == RuntimeEncryptionSupport.Mandatory)
                        {
                            bAskForEncryption = true;
                        }

                        if (EnforceEncryptionTargetSetting)
                        {
                            bAskForEncryption = true;
                        }

                        if (_gateway != null && _gateway.Driver != null)
                        {
                            deviceAddress = device.CommunicationSettings.Address;
                            // May replace the stored address with one found by name, IP address or
                            // DNS tracking, or set bAbortConnection. Its node name then takes
                            // priority over the scanned or configured name.
                            if (TryToGetUpdatedAddress(device, _gateway, out IDeviceAddress newAddress, out bAbortConnection))
                            {
                                deviceAddress = newAddress;
                                if (newAddress is IDeviceAddress2 newAddress2)
                                {
                                    stNodeName = newAddress2.VolatileNodeName;
                                }
                            }
                            else
                            {
                                if (device.CommunicationSettings is ICommunicationSettings5 communicationSettings5
                                    && communicationSettings5.ScanInformation != null
                                    && !string.IsNullOrEmpty(communicationSettings5.ScanInformation.DeviceName))
                                {
                                    stNodeName = communicationSettings5.ScanInformation.DeviceName;
                                }
                                else if (device.CommunicationSettings is ICommunicationSettings2 communicationSettings2)
                                {
                                    stNodeName = communicationSettings2.Name;
                                }
                            }
                            deviceIdent = device.DeviceIdentification;
                        }
                    }

                    // Merges the one-shot encryption request and resets it before any check that
                    // could throw.
                    bAskForEncryption |= this.TryEncryptedCommunication;
                    this.TryEncryptedCommunication = false;

                    // An invalid configuration is reported before a requested abort, exactly as in
                    // ReadTargetInformation.
                    if (_gateway == null || deviceAddress == null || deviceAddress.Length == 0)
                    {
                        throw new InvalidOnlineConfigException(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidGatewayConfig"));
                    }
                    else if (bAbortConnection)
                    {
                        Helper.ThrowDeviceNotConnectedException();
                    }

                    _gateway.Connect();
                    _channel = _gateway.Instance.OpenChannel(deviceAddress);

                    if (_channel is ISecureChannel sc && !bSimulation)
                    {
                        // set the node name
                        // IMPORTANT: don't change the order, Tls validator uses the node name
                        var tlsValidator = APEnvironment.SecurityMgr.GetTlsCommunicationValidator(stNodeName, deviceIdent, _guidDeviceObject);
                        // The validator is attached only when TLS is enforced for this node and
                        // identification or encryption was requested in some other way.
                        if (tlsValidator != null && (tlsValidator.IsTlsCommunicationEnforced(stNodeName, deviceIdent, _guidDeviceObject) || bAskForEncryption))
                        {
                            sc.NodeName = stNodeName;
                            sc.TlsCommunicationValidator = tlsValidator;
                        }
                    }

                    _bConnected = true;
                    _dwSessionId = 0;
                    System.Diagnostics.Debug.WriteLine(string.Format("Channel created: {0}", Environment.TickCount));
                    // The identity check result is discarded here. Only its exceptions matter, and
                    // they abort the connection through the catch block.
                    CheckTargetIdent();

                    // A zero result from Login is treated as an invalid reply package and fails
                    // the whole connection, including disconnect.
                    if (Login() == 0)
                    {
                        throw new OnlineManagerException(Strings.InvalidResultPackage);
                    }

                    // When no runtime version is known, the version from the target settings of
                    // deviceIdent is used. The version comparisons further down depend on it.
                    if (RuntimeSystemVersion == Constants.RTS_VERSION_0000)
                    {
                        TryGetRuntimeSystemVersion(deviceIdent);
                    }

                    // If credential handling left a PasswordExpiredException behind, the user is
                    // asked for a new password. This happens only for connections bound to a
                    // device object.
                    if (_provideCredentialsArgs != null
                        && _provideCredentialsArgs.Exception is PasswordExpiredException
                        // Note: We want to allow sending the "activate user management" command to a not yet associated gateway,
                        //       see DoConnectHandleActivateUserMgt(). Only if we know the device we allow updates of the password.
                        && DeviceObjectGuid != Guid.Empty)
                    {
                        // Only interactive user input may answer the change request. The exception
                        // is cleared so that handlers start from a clean state.
                        _provideCredentialsArgs.PermittedSourceKinds = CredentialSourceKind.UserInput;
                        _provideCredentialsArgs.Exception = null;
                        // If RaiseProvideCredentials returns false, nothing more happens here,
                        // PermittedSourceKinds stays at UserInput and the connection continues.
                        if (APEnvironment.OnlineMgr.RaiseProvideCredentials(this, _provideCredentialsArgs))
                        {
                            _provideCredentialsArgs.PermittedSourceKinds = CredentialSourceKind.Cert | CredentialSourceKind.Attributes;
                            // A handler reports cancellation or failure by setting Exception. The
                            // stored user name and password are then cleared before it is thrown,
                            // and the catch block disconnects.
                            if (_provideCredentialsArgs.Exception != null)
                            {
                                _stPassword = string.Empty;
                                SetUserNameAndTriggerUpdateEvent(string.Empty);
                                throw _provideCredentialsArgs.Exception;
                            }
                            else
                            {
                                IDeviceUserManagement4 devMgmt = CreateUserManagement() as IDeviceUserManagement4;
                                System.Diagnostics.Debug.Assert(devMgmt != null, "Cast should always be valid, the implementation is in the same plugin");
                                try
                                {
                                    // Runtimes at or above RTS_VERSION_35160 also take the old
                                    // password, so the credentials must be
                                    // UserPasswordCredentialsWithOldPw. Older runtimes use the
                                    // two-argument IDeviceUserManagement2 call.
                                    if (RuntimeSystemVersion >= Constants.RTS_VERSION_35160)
                                    {
                                        devMgmt.ChangePasswordOnlineUser(((UserPasswordCredentialsWithOldPw)_provideCredentialsArgs.Credentials).Username, ((UserPasswordCredentialsWithOldPw)_provideCredentialsArgs.Credentials).Password, ((UserPasswordCredentialsWithOldPw)_provideCredentialsArgs.Credentials).OldPassword);
                                    }
                                    else
                                    {
                                        ((IDeviceUserManagement2)devMgmt).ChangePasswordOnlineUser(((UserPasswordCredentials)_provideCredentialsArgs.Credentials).Username, ((UserPasswordCredentials)_provideCredentialsArgs.Credentials).Password);
                                    }
                                    // The new user name and password are stored for this
                                    // connection only after the password change succeeded.
                                    SetUserNameAndTriggerUpdateEvent(((UserPasswordCredentials)_provideCredentialsArgs.Credentials).Username);
                                    _stPassword = ((UserPasswordCredentials)_provideCredentialsArgs.Credentials).Password;
                                }
                                catch
                                {
                                    // Any failure of the change, including a failed credentials
                                    // cast, wipes the stored user name and password before
                                    // rethrowing, which then leads to disconnect.
                                    SetUserNameAndTriggerUpdateEvent(string.Empty);
                                    _stPassword = string.Empty;
                                    throw;
                                }
                            }
                        }
                    }
                    
                    // V3.5.15.0: Allow automatic activation of user management if not yet enabled in the currently downloaded application
                    if (_provideCredentialsArgs != null
                        && _provideCredentialsArgs.Exception is OnlineManager2Exception omEx)
                    {
                        // Error code 70 triggers automatic activation of the user management. Any
                        // other OnlineManager2Exception aborts the connection.
                        if (omEx.ErrorCode == 70)
                        {
                            // Enable the user management in the currently downloaded application
                            DoConnectHandleActivateUserMgt(deviceIdent, omEx.ErrorCode);
                        }
                        else
                        {
                            // Throw instead of just silently ignoring that credentials could not be provided
                            throw _provideCredentialsArgs.Exception;
                        }
                    }

                    // Reached only when login and credential handling succeeded. From here on the
                    // device reacts to application download events.
                    _bApplicationDownloaded = true;
                    APEnvironment.OnlineMgr.BeforeApplicationDownload += OnBeforeApplicationDownload;
                    APEnvironment.OnlineMgr.AfterApplicationDownload += OnAfterApplicationDownload;

                    // Discards _runtimeVersion, including a value that TryGetRuntimeSystemVersion
                    // set above.
                    _runtimeVersion = null;

                    // DuringDeviceLogin handlers receive this device. Both events are raised
                    // inside the try block, so an exception from a handler disconnects and
                    // propagates.
                    if (DuringDeviceLogin != null)
                    {
                        DuringDeviceLogin(this, new DuringDeviceLoginEventArgs(_guidDeviceObject, this));
                    }
                    if (AfterDeviceLogin != null)
                    {
                        AfterDeviceLogin(this, new OnlineEventArgs(_guidDeviceObject));
                    }
                }
                catch (Exception)
                {
                    // Same cleanup as in ReadTargetInformation: ForceDisconnect after the channel
                    // was created, otherwise only the gateway is disconnected, then the references
                    // are cleared and the exception rethrown.
                    if (_bConnected)
                    {
                        ForceDisconnect();
                    }
                    else if (_gateway != null && _gateway.IsConnected)
                    {
                        _gateway.Disconnect();
                    }
                    _gateway = null;
                    _runtimeVersion = null;
                    throw;
                }
            }
            
            /// <summary>
            /// Activates user management on the connected runtime after login reported it inactive.
            /// Runtimes at or above RTS_VERSION_35160 get the add-online-user command in batch mode
            /// with the EnforceActivateUserMgmt keyword. For older runtimes the original message is
            /// extended with a hint about the device description and thrown again with the same
            /// error code.
            /// </summary>
            private void DoConnectHandleActivateUserMgt(IDeviceIdentification deviceIdent, int errorCode)
            {
                // Debug.Assert is conditional on DEBUG. In release builds its whole argument,
                // including the CreateUserManagement call, is not evaluated.
                System.Diagnostics.Debug.Assert(CreateUserManagement(deviceIdent) is IDeviceUserManagement4, "Cast should always be valid, the implementation is in the same plugin");
                if (RuntimeSystemVersion >= Constants.RTS_VERSION_35160)
                {
                    // Special logic for enabling the user management via command. In addition to "regular" login this will also reset credentials of connection.
                    ICommand enforceActivateUsermgtCommand = APEnvironment.Engine.CommandManager.GetCommand(GUID_ADDONLINEUSERCOMMAND);

                    // Initial credentials are optional. Without a callback, or when the callback
                    // throws, credentials stay null and the command gets only the device guid.
                    InitialDeviceUserCredentials credentials = null;
                    if (InitialDeviceUserCredentialsCallback != null)
                    {
                        try
                        {
                            credentials = InitialDeviceUserCredentialsCallback();
                        }
                        catch
                        {
                            // Unpredictable script here
                        }
                    }

                    // The command addresses the device by guid, so an unbound connection gets a
                    // temporary guid registered in the online manager cache. The finally block
                    // unregisters it and restores Guid.Empty even if the command throws.
                    bool bTemporaryGuid = false;
                    try
                    {
                        if (this._guidDeviceObject == Guid.Empty)
                        {
                            // Set device guid temporarily
                            bTemporaryGuid = true;
                            _guidDeviceObject = Guid.NewGuid();
                            APEnvironment.OnlineMgr.AddTemporaryOnlineDeviceToCache(this._guidDeviceObject, this);
                        }

                        if (credentials != null)
                        {
                            // Argument order is the command keyword, the device guid, then user
                            // name, password and the flags as text.
                            enforceActivateUsermgtCommand.ExecuteBatch(new[] { "EnforceActivateUserMgmt", this._guidDeviceObject.ToString(), credentials.Username, credentials.Password, credentials.Flags.ToString() });
                        }
                        else
                        {
                            enforceActivateUsermgtCommand.ExecuteBatch(new[] { "EnforceActivateUserMgmt", this._guidDeviceObject.ToString()});
                        }
                    }
                    finally
                    {
                        if (bTemporaryGuid)
                        {
                            APEnvironment.OnlineMgr.RemoveTemporaryOnlineDeviceFromCache(this._guidDeviceObject);
                            this._guidDeviceObject = Guid.Empty;
                        }
                    }
                }
                else
                {
                    // Keeps the original error code so callers can still tell the case apart, and
                    // stores the new exception in _provideCredentialsArgs before throwing it.
                    string stErrorMsg = _provideCredentialsArgs.Exception.Message + Environment.NewLine + Strings.Err_DevDescMightBeTooOld;
                    _provideCredentialsArgs.Exception = new OnlineManager2Exception(stErrorMsg, errorCode);
                    throw _provideCredentialsArgs.Exception;
                }
            }

            /// <summary>
            /// Looks up the device address again according to its tracking mode. It returns true
            /// only when it assigned a non-null address. bAbortConnection tells the caller to stop:
            /// it is set when a lookup ran but found nothing, or when the user rejected a changed
            /// address. Secure online mode, simulation mode, settings without
            /// ICommunicationSettings5 or a missing address handler leave the result false without
            /// abort. Exceptions are swallowed, and the result then reflects whatever address was
            /// assigned by that point.
            /// </summary>
            private bool TryToGetUpdatedAddress(IDeviceObject device, IGateway gateway, out IDeviceAddress updatedAddress, out bool bAbortConnection)
            {
                updatedAddress = null;
                bAbortConnection = false;
                if (device.CommunicationSettings is ICommunicationSettings5 communicationSettings5 && !communicationSettings5.SecureOnlineMode)
                {
                    if (device is IDeviceObject4 deviceObject && !deviceObject.SimulationMode)
                    {
                        try
                        {
                            IDeviceAddressHandler2 adrHandler = APEnvironment.CreateDeviceAddressHandler();
                            if (adrHandler != null)
                            {
                                // By-name tracking pings the stored address first. If the device
                                // answering there has the configured name, its address is kept.
                                // Otherwise the name is resolved through the gateway.
                                if (communicationSettings5.TrackingMode == DeviceTrackingMode.ByName)
                                {
                                    IDeviceAddress adr = communicationSettings5.Address;
                                    ITargetDescription target = adrHandler.PingDeviceAddress(adr, (IGateway2)_gateway, 1);
                                    if (target?.Name == communicationSettings5.Name)
                                    {
                                        updatedAddress = target.Address;
                                    }
                                    else
                                    {
                                        updatedAddress = adrHandler.GetDeviceAddressForName(communicationSettings5.Name, gateway);
                                        if (this is OnlineDevice onlineDevice)
                                        {
                                            // A changed address is confirmed with the user only
                                            // when name tracking from a scan is active and both
                                            // addresses are known. Their ToString values are
                                            // compared to detect the change, and declining returns
                                            // false with abort set.
                                            if (device.CommunicationSettings is ICommunicationSettings7 cs7
                                                && cs7.IsNameTrackingFromScanActive
                                                && updatedAddress != null
                                                && adr != null
                                                && updatedAddress.ToString() != adr.ToString())
                                            {
                                                if (APEnvironment.MessageService.Prompt(string.Format(Strings.Prompt_AddressChangedForTrackedName, updatedAddress.ToString(), communicationSettings5.Name, adr.ToString())
                                                        , PromptChoice.YesNo, PromptResult.Yes, "WarningAdressOfResolvedPLCChanged") != PromptResult.Yes)
                                                {
                                                    bAbortConnection = true;
                                                    return false;
                                                }
                                            }
                                        }
                                    }

                                    // No device was found under the tracked name, so the caller is
                                    // told to abort and not to use the stored address.
                                    if (updatedAddress == null)
                                    {
                                        bAbortConnection = true;
                                    }

                                    // The tracked name becomes the volatile node name, which the
                                    // caller passes on to the TLS validator.
                                    if (updatedAddress is IDeviceAddress2 adr2)
                                    {
                                        adr2.VolatileNodeName = communicationSettings5.Name;
                                    }
                                }
                                else if (communicationSettings5.TrackingMode == DeviceTrackingMode.ByIPAddress && communicationSettings5.ScanInformation != null)
                                {
                                    // Empty or whitespace-only scan data skips IP tracking, so the
                                    // caller falls back to the stored address.
                                    if (!string.IsNullOrWhiteSpace(communicationSettings5.ScanInformation.IPAddressAndPort))
                                    {
                                        // strip port
                                        string stAddress = communicationSettings5.ScanInformation.IPAddressAndPort;
                                        // Default port when the scan data holds no colon. For a
                                        // value of the form address:1217, the text before the
                                        // first colon is parsed as the IP address and 1217 as the
                                        // port.
                                        ushort port = 11740;
                                        if (stAddress.Contains(":"))
                                        {
                                            ushort.TryParse(stAddress.Substring(stAddress.IndexOf(":") + 1), out port);
                                            stAddress = stAddress.Substring(0, stAddress.IndexOf(":"));
                                        }

                                        // Text that is not an IP address leaves updatedAddress
                                        // null without abort, so the stored address is used.
                                        if (IPAddress.TryParse(stAddress, out IPAddress address))
                                        {
                                            updatedAddress = adrHandler.GetDeviceAddressForIPAddress(address, port, gateway);
                                            if (updatedAddress == null)
                                            {
                                                bAbortConnection = true;
                                            }
                                            if (updatedAddress is IDeviceAddress2 adr2)
                                            {
                                                adr2.VolatileNodeName = communicationSettings5.ScanInformation.DeviceName;
                                            }
                                        }
                                    }
                                }
                                else if (communicationSettings5.TrackingMode == DeviceTrackingMode.ByDns && communicationSettings5.ScanInformation != null)
                                {
                                    // The DNS path needs the optional online utility. If the
                                    // utility is missing, the text is not a valid DNS name or it
                                    // cannot be resolved, no address is set and no abort is
                                    // requested. Otherwise the port comes from the resolver.
                                    var onlineUtility = APEnvironment.TryCreateOnlineUtility2();
                                    if (!string.IsNullOrWhiteSpace(communicationSettings5.ScanInformation.IPAddressAndPort))
                                    {
                                        string stDns = communicationSettings5.ScanInformation.IPAddressAndPort;
                                        IPAddress address = null;
                                        if (onlineUtility != null && onlineUtility.IsValidDns(stDns) && onlineUtility.TryGetIpFromDns(stDns, out address, out ushort port))
                                        {
                                            updatedAddress = adrHandler.GetDeviceAddressForIPAddress(address, port, gateway);
                                            if (updatedAddress == null)
                                            {
                                                bAbortConnection = true;
                                            }

                                            if (updatedAddress is IDeviceAddress2 adr2)
                                            {
                                                adr2.VolatileNodeName = communicationSettings5.ScanInformation.DeviceName;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                }

                // True only for a newly found address. A false result with bAbortConnection still
                // false means the caller keeps the stored address.
                return updatedAddress != null;
            }

            /// <summary>
            /// Owners are cleared before the event is raised, so AfterDeviceLogout handlers already
            /// see no remaining owners.
            /// </summary>
            protected virtual void RaiseAfterDeviceLogout()
            {
                _owners.Clear();

                if (AfterDeviceLogout != null)
                {
                    AfterDeviceLogout(this, new OnlineEventArgs(_guidDeviceObject));
                }
            }

            // The following is not allowed to throw an exception
            private void TimerElapsed(object sender, EventArgs e)
            {
                // Skips the tick while an earlier tick is still running, after disposal, without a
                // connection or a valid session, or while status and monitoring are suspended.
                // Together with _bInTimerElapsed this keeps polls from overlapping.
                if (_bInTimerElapsed
                    || _bDisposed
                    || !_bConnected
                    || _dwSessionId <= MAGIC_SESSION_ID
                    || _bSuspendStatusAndMonitoring)
                {
                    return;
                }
                // detect time change
                if (_nLastTimerElapsed > DateTime.Now.Ticks)
                {
                    // If the clock moved backwards, the last run lies in the future. Resetting to
                    // 0 makes the next comparison exceed the interval, so polling resumes at once
                    // and does not stall until the clock catches up.
                    _nLastTimerElapsed = 0L;
                }
                // Example: with an interval of 5,000,000 ticks (0.5 s) and the last run at tick T,
                // a tick at T+3,000,000 does nothing and one at T+5,000,000 polls.
                if (DateTime.Now.Ticks - _nLastTimerElapsed >= _nMonitoringTicks)
                {
                    try
                    {
                        // Marks the poll as running so that re-entrant ticks return at the guard
                        // above.
                        _bInTimerElapsed = true;
                        ReadMonitoringValues();
                        UpdateOperatingModeAsync();
                    }
                    catch (Exception ex)
                    {
                        // Errors go to debug output only, so a failed poll never stops the timer.
                        // The next poll is tried after a full interval.
                        Debug.WriteLine(ex.ToString());
                    }
                    finally
                    {
                        _bInTimerElapsed = false;
                        // The timestamp is taken after the work is done, so the interval counts
                        // from the end of the previous poll.
                        _nLastTimerElapsed = DateTime.Now.Ticks;
                    }
                }
            }

            /// <summary>
            /// Reads the runtime version from the target settings of ident. A missing entry, or a
            /// string that Version cannot parse, leaves _runtimeVersion unchanged, because every
            /// exception is swallowed.
            /// </summary>
            private void TryGetRuntimeSystemVersion(IDeviceIdentification ident)
            {
                try
                {
                    PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetInfo = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(ident);
                    if (targetInfo != null)
                    {
                        string stVersion = LocalTargetSettings.RuntimeVersion.GetStringValue(targetInfo);
                        _runtimeVersion = new Version(stVersion);
                    }
                }
                catch
                { }
            }
            
            // Create user management specific to the associated (existing) device object
            public IDeviceUserManagement CreateUserManagement()
            {
                // Passing null makes the overload fall back to the device object's identification.
                return this.CreateUserManagement(null);
            }

            // Create user management specific to the specified (possibly temporary) device identification
            // Should be private because MessageAuthentication.GetMauthContextString has problems with implementing IDeviceIdentification
            private IDeviceUserManagement CreateUserManagement(IDeviceIdentification ident)
            {
                // The management object is returned even when no defaults could be loaded into it.
                IDeviceUserManagement ret = new DeviceUserManagement(this);

                // Reading DeviceObject may throw, for example for an unbound connection. The error
                // is ignored and ident stays null.
                if (ident is null)
                {
                    try
                    {
                        ident = this.DeviceObject.DeviceIdentification;
                    }
                    catch
                    { }
                }

                PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetInfo = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(ident);
                if (targetInfo != null)
                {
                    try
                    {
                        // Users and groups are stored as CDATA XML in the target settings, and an
                        // empty value skips loading. A parse or load error is shown to the user
                        // with its message, and the object is still returned.
                        string stContent = LocalTargetSettings.UsersAndGroups.GetCDATAValue(targetInfo);
                        if (!string.IsNullOrEmpty(stContent))
                        {
                            var xd = new XmlDocument();
                            xd.LoadXml(stContent);
                            ret.Load(xd.DocumentElement);
                        }
                    }
                    catch (Exception e)
                    {
                        APEnvironment.MessageService.Error(
                            string.Format(Strings.InvalidDeviceUserManagementEntry, e.Message),
                            "InvalidDeviceUserManagementEntry");
                    }
                }

                return ret;
            }

            // Create rights specific to the associated (existing) device object
            public IDeviceRightsManagement CreateRightsManagement()
            {
                IDeviceRightsManagement ret = new DeviceRightsManagement(this);

                // Unlike CreateUserManagement, there is no fallback here: any exception from
                // reading DeviceObject or its identification reaches the caller.
                PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetInfo = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(this.DeviceObject.DeviceIdentification);
                if (targetInfo != null)
                {
                    try
                    {
                        // Rights are stored as CDATA XML in the target settings. An empty value
                        // skips loading, and parse or load errors are reported to the user without
                        // being thrown.
                        string stContent = LocalTargetSettings.Rights.GetCDATAValue(targetInfo);
                        if (!string.IsNullOrEmpty(stContent))
                        {
                            var xd = new XmlDocument();
                            xd.LoadXml(stContent);
                            ret.Load(xd.DocumentElement);
                        }
                    }
                    catch (Exception e)
                    {
                        APEnvironment.MessageService.Error(
                            string.Format(Strings.InvalidDeviceRightsManagementEntry, e.Message),
                            "InvalidDeviceRightsManagementEntry");
                    }
                }

                return ret;
            }

            public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory traceObjectFactory)
            {
                // The trace manager depends on the factory, so a null factory is rejected before
                // anything is built.
                if (traceObjectFactory == null)
                {
                    throw new ArgumentNullException(nameof(traceObjectFactory));
                }

                return new DeviceTraceManager(this, traceObjectFactory);
            }

        #endregion

        #region IGenericInterfaceExtensionProvider

        // Used by OnlineAccess client interface to implement the GenericInterfaceExtensions
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            // Events are only forwarded to a base provider. Without one, the call fails with
            // NotImplementedException.
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        #endregion
    }
}
