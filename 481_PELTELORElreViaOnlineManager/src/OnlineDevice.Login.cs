#region Using Directives
#region Framework Using Directives
using System;
using System.Linq;
using System.Diagnostics;
using System.Text;
#endregion
#region Application Using Directives
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Online.AddressInfo;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online.GwClient;
using ELREVIA.Online.Services;
#endregion
#endregion

namespace PELTELOR.ElreVia.OnlineManager {	
	#region Using Directives
	#region Framework Using Directives
	#endregion
	#region Application Using Directives
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.Core.Online;	
	using PELTELOR.ElreVia.Core.Online.GwClient;
	#endregion
	#endregion

	///
	/// dbgopt returnonuse::true
	///
	public partial class OnlineDevice : IOnlineDevice25 {

		/// <summary>
		/// Handle the login of a device.
		/// </summary>
		/// <param name="dwCurrentSessionId"></param>
		/// <returns></returns>
		/// <remarks>
		/// If the device doesn't require a authentication the login process is independent
		/// of the session id.
		/// <para>
		/// <code>
		/// LOGIN PROCESS:
		///
		/// To the target(including gateway) we send in tag 0x22 the crypt type.
		/// Additionally we send in tag 0x25 the desired version for the login protocol, this should be "1".
				/*
				 * The following return codes are possible from the login states, 
				 * for each of them a defined behaviour in the client implementation is neccessary:
				 *
				 * L7DB_LOGIN_PENDING : Login pending. Login must be canceled after a timeout.
				 * L7DB_LOGIN_NOTREADYYET : Login not ready yet. This can be found for example if a power fail occured in the PLC.
				 *                      The login, reset and debug process must wait some time (2 sec.), 
				 *                      because the PLC needs some time for the error handling and restart of the bootproject after a power fail,
				 *                      but the PLC is already applying this error type.
				 *                      For temporary purpose retry maximum 10 times.
				 * L7DB_LOGIN_REFUSED : Login refused.
				 * L7DB_LOGIN_SUCCESS : Login is successfull. Password was OK.
				 * L7DB_NOPASSWORD    : No password needed.
				 * L7DB_OLDPASSWORD   : The target understands the old password mechanism.
				 * L7DB_REUSEACCEPTED : One or multiple target instances reused.
				 * L7DB_ACTIVATEUSERMGT : Enforced password management is activated. Change initial password.
				 *
				 * After that the target is in the received login state, whether some code is loaded or not.
				 * The Login operation also stops the PLC when a program loop is processed.
				 */
		// Login protocol normal without password:
		// 
		// MAX	->	TARGET	CONNECT (CDRv2 - Session according initialization procedure)
		// MAX	->	TARGET	LOGIN
		// TARGET	->	MAX	Login Pending (Flag 0x08 set)
		// TARGET	->	MAX	Login OK (Flag 0x08 cleared, L7DB_ERR_SUCCESS
		//
		// Login protocol normal with password:
		//
		// MAX	->	TARGET	CONNECT (CDRv2 - Session according initialization procedure)
		// MAX	->	TARGET	LOGIN (requires any authentication)
		// TARGET	->	MAX	Login Pending (required authentication, Flag 0x08 set) with crypt type, login version, random salt (crypted only)
		// MAX	->	TARGET	LOGIN (provides username and crypted password)
		// (the password request is processed)
		// TARGET	->	MAX	Login Pending (Flag 0x08 set) 
		// TARGET	->	MAX	Login OK (Flag 0x08 cleared, L7DB_ERR_SUCCESS) (if password is correct) else L7DB_WRONG_PASSWORD
		//
		// the following is to be supported by the gateway:
		// MAX	->	GATEWAY CALLDEVICE (Login request with password) (CDRv1)
		// GATEWAY	->	MAX	/						/ (with max. 1 second waiting time)
		// A protocol version introduced with ELREVIA 2.3.7.0.
		/// </code>
		///</para>
		/// </remarks>
		private ERROR DeviceLoginAsymmetric(uint dwCurrentSessionId)
		{
			const uint version = 1;
			ERROR	e;
			e = ERROR.Ok;

			IServiceReader readerForLogin;
			{			
				{
					ITaggedServiceWriter login = new TaggedServiceWriter(_channel.CommunicationBufferSize, 0xCD55, _channel.ByteOrder, 1, 0x02, dwCurrentSessionId);
					{
						var t = login.AddDataTag(0x22, ContentAlignment.Align40);
						t.Write((uint)_cryptTypeToUse);
					}
					{
						var t = login.AddDataTag(0x25, ContentAlignment.Align40);	// current version is 1
						t.Write(version);
					}
					readerForLogin = EndExecuteService(BeginExecuteService(login, null, new DeviceLoginState()));
				}
				string stKeyText = string.Empty;
				byte[] acKey = Array.Empty<byte>();
				foreach (IServiceTagReader reader in readerForLogin)
				{
					switch (reader.TagId)
					{
						case 0xFF82:
							foreach (IServiceTagReader r in reader)
							{
								switch (r.TagId)
								{
									case 0x0020 :
										e = (ERROR)r.ReadUShort();
										break;
									case 0x0021 :
										dwCurrentSessionId = r.ReadUInt();
										break;
									case 0x0024 :
												//read target information if avaiable
										_flags = (TargetProperties)r.ReadUInt(); /*init the target with a valid set of information*/
										break;
								}
							}
							break;
						case 0x0027 :
							stKeyText = reader.ReadString(System.Text.Encoding.UTF8);
							break;
						case 0x0026 :
							acKey = reader.ReadBytes();
							break;
						case 0xFF7F :
							{
								e = (ERROR)reader.ReadUShort();
								break;
							} // 0xFF7F group - Message Service - Error
					} // end switch
				} // end reader
				// Pending on the first request means the target wants credentials. Every other
				// code, including Ok, skips the second request and goes straight to the result
				// switch.
				if (e == ERROR.Pending)
				{
					uint versionServer = 1;

					// Authentication required: log in again, now with username and encrypted password.
					IServiceReader reader;						
					// The second request always goes out with protocol version 2, whatever the
					// target reported in the first reply.
					versionServer++;
					{
						ITaggedServiceWriter login = new TaggedServiceWriter(_channel.CommunicationBufferSize, 0xCD55, _channel.ByteOrder, 1, 0x02, dwCurrentSessionId);
						{
							var t = login.AddDataTag(0x22, ContentAlignment.Align40);
							t.Write((uint)_cryptTypeToUse);
						}
						{
							var t = login.AddDataTag(0x25, ContentAlignment.Align40);
							t.Write(versionServer);
						}
						{
							var grp = login.AddComplexTag(0x81);
							{
								var tUser = grp.AddDataTag(0x10, ContentAlignment.Align42);
								tUser.Write(_stUsername, CommonHelper.GetUserAndGroupEncoding(this));
								tUser.AlignWithFillByte((byte)0x00);
							}
							{
								EncryptionContext context = new EncryptionContext()
								{
									OnlineDevice = this
								};
								// The key text (tag 0x27) and key bytes (tag 0x26) come from the
								// first reply. They stay empty if the target did not send them,
								// and the password is encrypted with them anyway.
								byte[] crypt = APEnvironment.SecurityEncryptionService.EncryptPassword(2, _stPassword, acKey, stKeyText, 0, context);
								var tPwd = grp.AddDataTag(0x11, ContentAlignment.Align40);
								tPwd.Write(crypt);
								tPwd.AlignWithFillByte((byte)0x00);
							}
						}
						// The flag is set only for the duration of the call, and stays false when
						// this is a re-login. It is cleared right after, so later services never
						// see it.
						_newAuthentication = !_reLogin;
						reader = EndExecuteService(BeginExecuteService(login, null, new DeviceLoginState()));
						_newAuthentication = false;
					}
					foreach (IServiceTagReader reader2 in reader)
					{
						if (reader2.TagId == 0xFF82)
						{
							foreach (IServiceTagReader r in reader2)
							{
								switch (r.TagId)
								{
									case 0x0020:
										e = (ERROR)r.ReadUShort();
										// The credentials are remembered as last valid only when
										// the second request returns Ok, not for a password-change
										// or user-management result.
										if (e == ERROR.Ok)
										{
											_stUsernameLastValid = _stUsername;
											_stPasswordLastValid = _stPassword;
										}
										break;
									case 0x0021:
										// The target may give a new session id in either reply.
										// The last one read wins, and it is stored only for the
										// three accepted results below.
										dwCurrentSessionId = r.ReadUInt();
										break;
									case 0x0024:
										//read target information if avaiable
										_flags = (TargetProperties)r.ReadUInt(); /*init the target with a valid set of information*/
										break;
								}
							}
						}
					}
				} // login pending
			}

			switch (e)
			{
				// These three results all count as a session. The caller then decides whether to
				// ask for a password change or activation. Any other result leaves the stored
				// session id untouched.
				case ERROR.Ok:
				case ERROR.PasswordChangeRequired:
				case ERROR.ActivateUserMgt:
					this._dwSessionId			= dwCurrentSessionId;
					this._tempSessionIdDuringLogin = 0;
					break;
			} // end switch (target returns)
			return e;
		}
		
		private void InteractiveLogin()
		{
			// Shortcut if we have nothing to work with.
			// Or if we are closing the application
			if (this._guidDeviceObject == Guid.Empty ||
				APEnvironment.Engine.Projects.PrimaryProject == null ||
				this.DeviceObject == null)
			{
				return;
			}

			// Find the appropriate custom IInteractiveLoginHandler implementation, if any:
			if (this._handler == null)
			{
				// With exactly two handlers, one is assumed to be the default, and the custom one
				// is picked by excluding the default's type GUID. With three or more, the profile
				// is treated as inconsistent.
				var findHandlers = APEnvironment.CreateInteractiveLoginHandlers();
				switch (findHandlers.Count())
				{
					case 0:
						return;
					case 1:
						_handler = findHandlers.First();
						break;
					case 2:
						// First throws if both handlers carry the default GUID.
						_handler = findHandlers.First(h => (TypeGuidAttribute.FromObject(h).Guid != DEFAULT_INTERACTIVE_LOGIN_HANDLER));
						break;
					default:
						throw new InvalidOperationException("More than one custom IInteractiveLoginHandlers found! Check your profile for consistency. Aborting...");
				}
			}

			// Don't do the interactive login if the interactive login handler doesn't want us to.
			if (this._handler == null || this._handler.SkipInteractiveLogin(this._guidDeviceObject))
			{
				return;
			}

			// Don't do the interactive login if the profile doesn't want us to:
			var settings = this.GetInteractiveLoginSettings();
			if (settings == null || settings.Item1 == InteractiveLoginMode.None)
			{
				return;
			}

			InteractiveLoginMode mode = settings.Item1;
			Int32 iTimeout = settings.Item2;
			String sPromptText = settings.Item3;
			// The device timeout is the profile timeout plus 100 ms. For example, 30 s gives 30.1
			// s before the poll loop gives up.
			TimeSpan deviceTimeOut = new TimeSpan(0, 0, 0, iTimeout, 100); // Sec, 100 ms, if target takes more than x seconds something is wrong
			uint dwCurrentSessionId;

			// Reuse existing interactive-login-ident if it matches the current target.
			InteractiveLoginIdent existingLoginIdent = ProjectUserOptionshelper.GetInteractiveLoginIdent(_guidDeviceObject);

			if (existingLoginIdent != null)
			{
				ICommunicationSettings2 alienSettings = this.DeviceObject.CommunicationSettings as ICommunicationSettings2;

				// A stored ident is reused only for the same host, OS user, address and
				// lower-cased node name. Matching on the address alone cannot tell apart two
				// devices behind the same COM port.
				if (alienSettings != null &&
					this.DeviceObject.CommunicationSettings.Address != null &&
					existingLoginIdent.HostName == Helper.GetHostName() &&
					existingLoginIdent.UserName == Helper.GetUserName() &&
					existingLoginIdent.Address == this.DeviceObject.CommunicationSettings.Address.ToString() && // this is not enough! The same address can point to 2 different devices as in the case of COM ports!
					!string.IsNullOrEmpty(alienSettings.Name) &&
					existingLoginIdent.NodeName == alienSettings.Name.ToLowerInvariant())
				{
					// Try to login with the same ID as the last time - either with or without BlinkCode
					if (mode == InteractiveLoginMode.SeggerFrameBuffer)
					{
						// With BlinkCode:
						var error = SendInteractiveLoginService(mode, existingLoginIdent.ID, DeviceInteractiveLoginRequests.LoginRequest, true, out dwCurrentSessionId);
						// The session id is taken even when the test login fails. The full
						// interactive login below then overwrites it.
						this._dwSessionId = dwCurrentSessionId;
						if (error == ERROR.Ok)
						{
							return;
						}
					}
					else if ((existingLoginIdent.NodeName.ToLowerInvariant() == alienSettings.Name.ToLowerInvariant()))
					{
						// Without BlinkCode:
						//The below case is when both the DEVICE and the PREVIOUS device login value do not have a wink parameter present
						if (mode == InteractiveLoginMode.KeyPress)
						{
							// For key press, a stored empty ID means this device was already
							// confirmed, so no new prompt is needed.
							if (existingLoginIdent.ID == String.Empty)
							{
								return;
							}
						}
						//The below case is when both the DEVICE and the PREVIOUS device login value have a wink parameter present
						else if (mode == InteractiveLoginMode.Blink)
						{
							// For blink, the stored WINK_IDENTIFIER marks an earlier confirmation.
							if (existingLoginIdent.ID == WINK_IDENTIFIER)
							{
								return;
							}
						}
						else
						{
							// Any other mode with a matching node is accepted as already
							// confirmed.
							return;
						}
					}
				}
			}

			//Initiate blink code msg string
			String stInteractiveLoginData = string.Empty;

			InteractiveLoginFailedException exc = null;
			bool bInProgressOnDevice = false;

			// For the Blink code, there is nothing to present to the users, so start the connection:
			if (mode == InteractiveLoginMode.Blink)
			{
				var error = SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.LoginRequest, false, out dwCurrentSessionId);
				// The blink request must return Ok or Pending before the user is asked to confirm.
				// Any other code ends the login here.
				if (error != ERROR.Ok && error != ERROR.Pending) // Also anything but Ok or Pending is now an error.
				{
					throw new InteractiveLoginFailedException(Strings.InteractiveLoginFailedGenericError + " " + OnlineUtility.GetResultExceptionString(error), false);
				}

				PromptResult result = APEnvironment.MessageService.Prompt(sPromptText, PromptChoice.OKCancel, PromptResult.OK, "InteractiveLoginConfirmWink");
				if (result != PromptResult.OK)
				{
					exc = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
				}
				else
				{
					// The session id is kept only when the user confirms the blink with OK.
					this._dwSessionId = dwCurrentSessionId;
					stInteractiveLoginData = WINK_IDENTIFIER;
				}
			}

			// For the custom, a partner implementation MUST exist which is able to display a prompt and to generate the "stInteractiveLoginData" string id:
			else if (mode == InteractiveLoginMode.SeggerFrameBuffer || mode == InteractiveLoginMode.KeyPress)
			{
				// Obtain the synthetic user id via the custom IInteractiveLoginHandler:
				this._handler.BeginInteractiveLogin(mode, iTimeout, sPromptText, this._guidDeviceObject, out stInteractiveLoginData);

				if (this._handler.CancelledByUser)
				{
					exc = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
				}
				else
				{
					// Start the login procedure on the device:
					var error = SendInteractiveLoginService(mode, stInteractiveLoginData, DeviceInteractiveLoginRequests.LoginRequest, false, out dwCurrentSessionId);

					// Wait the indicated amount of seconds for the user to type something, or for
					// the device to respond with either <error> or <stInteractiveLoginData>.
					// Poll every ~0.2 seconds:
					DateTime utcStart = DateTime.UtcNow;
					// Each pass of the loop does exactly one of these: times out, ends the login,
					// cancels, or polls once about every 200 ms. Every branch except Pending sets
					// the outcome and breaks.
					for (; ; )
					{

						// Abort immediately if configured or command returns TIME OUT.
						if (DateTime.UtcNow - utcStart >= deviceTimeOut)
						{
							// A cancel is sent to the device only if it has already acknowledged
							// the request with Pending. Otherwise nothing is running there to
							// cancel.
							if (bInProgressOnDevice)
							{
								this.SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.LoginCancel, false, out dwCurrentSessionId);
							}

							exc = new InteractiveLoginFailedException(Strings.InteractiveLoginTimedOut, false);
							this._handler.EndInteractiveLogin(false, exc);
							exc.ShouldBeHandledSilently = this._handler.CancelledByUser;
							this._dwSessionId = 0;
							break;							
						}

						// An empty user-typed string is abnormal, since it cannot be sent to the device anyway.
						// This happens if e.g. the config-dialog got unexpectd WM_CLOSE/dialog.Close():
						if (mode == InteractiveLoginMode.SeggerFrameBuffer && String.IsNullOrEmpty(stInteractiveLoginData))
						{
							if (this._handler.CancelledByUser)
							{
								exc = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
							}
							else
							{
								exc = new InteractiveLoginFailedException(Strings.InteractiveLoginFailedGenericError, true);
							}
							this._handler.EndInteractiveLogin(false, exc);
							break;
						} // End of null user input

						// Properly abort if user clicked cancel:
						if (this._handler.CancelledByUser)
						{
							this.SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.LoginCancel, false, out dwCurrentSessionId);

							exc = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
							this._handler.EndInteractiveLogin(false, exc);
							this._dwSessionId = 0;
							break;
						}

						// Error or lucky hit!
						else if (error == ERROR.Ok)
						{
							// On KeyPress you get an L7DB_ERR_SUCCESS to the first call already:
							this._handler.EndInteractiveLogin(true, null);

							// The indifferent user may have clicked Cancel at / after this moment, 
							// but without EndInteractiveLogin()'s change realization could be.
							if (this._handler.CancelledByUser)
							{
								this._dwSessionId = 0;
								exc = new InteractiveLoginFailedException(Strings.InteractiveLoginCancelledbyUser, true);
							}
							else
							{
								this._dwSessionId = dwCurrentSessionId;
							}
							break;
						}

						// No hit yet, start polling:
						else if (error == ERROR.Pending)
						{
							if (!bInProgressOnDevice)
							{
								// The session id from the first Pending reply is kept. Polling
								// replies carry MAGIC_SESSION_ID or other ids, so the local value
								// is reset to it after each poll.
								this._dwSessionId = dwCurrentSessionId;
								bInProgressOnDevice = true;
							}

							OnlineUtility.WasteSomeTime(200);
							error = this.SendInteractiveLoginService(mode, string.Empty, DeviceInteractiveLoginRequests.PollResult, false, out dwCurrentSessionId);
							if (bInProgressOnDevice)
							{
								dwCurrentSessionId = this._dwSessionId;
							}
						}
						// Bad hit:
						else if (error == ERROR.Timeout)
						{
							exc = new InteractiveLoginFailedException(Strings.InteractiveLoginTimedOut, false);
							this._handler.EndInteractiveLogin(false, exc);
							exc.ShouldBeHandledSilently = this._handler.CancelledByUser;
							this._dwSessionId = 0;
							break;
						}
						else if (error == ERROR.IdMismatch)
						{
							// Does not belong to CmpSecurity, but no better idea.
							exc = new InteractiveLoginFailedException(Strings.InteractiveLoginWrongID, true);
							this._handler.EndInteractiveLogin(false, exc);
							this._dwSessionId = 0;
							exc.ShouldBeHandledSilently = false;
							break;
						}
						// Generic error:
						else
						{
							exc = new InteractiveLoginFailedException(Strings.InteractiveLoginFailedGenericError + " " + OnlineUtility.GetResultExceptionString(error), false);
							this._handler.EndInteractiveLogin(false, exc);
							exc.ShouldBeHandledSilently = this._handler.CancelledByUser;
							this._dwSessionId = 0;
							break;
						}
					} // End of polling loop to wait for user input
				} // End of case device/Handler configured for interactive login AND  
			} // End of custom interactive login was not cancelled by user

			// However the above decision processes end, throw the exception at this point:
			if (exc != null)
			{
				throw exc;
			}

			var interactiveLoginIdent = new InteractiveLoginIdent();
			interactiveLoginIdent.HostName = Helper.GetHostName();
			interactiveLoginIdent.UserName = Helper.GetUserName();
			interactiveLoginIdent.ObjectGuidString = this._guidDeviceObject.ToString().ToLowerInvariant();

			// The node name stays empty when the settings do not implement
			// ICommunicationSettings2. Such an ident can never match the reuse check above, since
			// that check needs a non-empty name.
			interactiveLoginIdent.NodeName = String.Empty;
			interactiveLoginIdent.ID = stInteractiveLoginData;
			if (this.DeviceObject.CommunicationSettings.Address != null)
			{
				interactiveLoginIdent.Address = this.DeviceObject.CommunicationSettings.Address.ToString();
			}
			ICommunicationSettings2 deviceObjectCS = this.DeviceObject.CommunicationSettings as ICommunicationSettings2;
			if (deviceObjectCS != null)
			{
				interactiveLoginIdent.NodeName = deviceObjectCS.Name.ToLowerInvariant();
			}
			ProjectUserOptionshelper.SetInteractiveLoginIdent(interactiveLoginIdent);

			//Only set project dirty in case of Interactive login , not silent login.
			APEnvironment.Engine.Projects.PrimaryProject.SetDirty();
		} // End of method

		private Tuple<InteractiveLoginMode, Int32, String> GetInteractiveLoginSettings()
		{
			if (!(this.DeviceObject is IDeviceObject13))
			{
				return null;
			}

			// Simulation mode and a missing prompt text both turn interactive login off, because a
			// null result makes the caller return early.
			if (((IDeviceObject13)this.DeviceObject).LoginMode == InteractiveLoginMode.None ||
				((IDeviceObject13)this.DeviceObject).SimulationMode)
			{
				return null;
			}

			var ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(this.DeviceObject.DeviceIdentification);
			if (ts == null)
			{
				return null;
			}

			try
			{
				String stInteractiveLoginData = String.Empty;
				InteractiveLoginMode mode = ((IDeviceObject13)this.DeviceObject).LoginMode;
				Int32 iTimeout = LocalTargetSettings.InteractiveLoginTimeoutSeconds.GetIntValue(ts);

				// A malformed device description throws here. It is logged and treated as no
				// interactive login.
				if (mode == InteractiveLoginMode.SeggerFrameBuffer)
				{
					((IDeviceObject6)this.DeviceObject).StringTable.ResolveString("security", "interactivelogin_id_string", "", out stInteractiveLoginData);
				}
				else if (mode == InteractiveLoginMode.KeyPress)
				{
					((IDeviceObject6)this.DeviceObject).StringTable.ResolveString("security", "interactivelogin_key_press", "", out stInteractiveLoginData);
				}
				else if (mode == InteractiveLoginMode.Blink)
				{
					((IDeviceObject6)this.DeviceObject).StringTable.ResolveString("security", "interactivelogin_blink", "", out stInteractiveLoginData);
				}

				if (!String.IsNullOrEmpty(stInteractiveLoginData))
				{
					return new Tuple<InteractiveLoginMode, Int32, String>(mode, iTimeout, stInteractiveLoginData);
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine("INTERACTIVE LOGIN: Device description is not correct: " + e.Message);
			}

			return null;
		}

		private ERROR SendInteractiveLoginService(Core.Online.InteractiveLoginMode mode, String stInteractiveLoginData, DeviceInteractiveLoginRequests currentRequest, bool bTest, out uint dwSessionId)
		{
			// Until the reply carries tag 0x21, the session id stays MAGIC_SESSION_ID, so a failed
			// or thrown call never hands back a real session.
			dwSessionId = MAGIC_SESSION_ID;

			if (_bDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			ERROR retVal = ERROR.Failed;

			try
			{
				ITaggedServiceWriter optionsMessage = CreateService(1, 8);
				{
					IDataNodeWriter t = optionsMessage.AddDataTag(0x0057, ContentAlignment.Align40);
					// Request codes go in tag 0x57: 4 cancels, 3 polls for the result, and 2
					// starts a login. Cancel and poll carry no mode tag and no ID.
					if (currentRequest == DeviceInteractiveLoginRequests.LoginCancel)
					{
						t.Write(4u);
					}
					else if (currentRequest == DeviceInteractiveLoginRequests.PollResult)
					{
						t.Write(3u);
					}
					else
					{
						if (mode == InteractiveLoginMode.KeyPress)
						{
							t.Write(2u);

							t = optionsMessage.AddDataTag(0x0055, ContentAlignment.Align40);
							t.Write((uint)mode);
						}
						else if (mode == InteractiveLoginMode.SeggerFrameBuffer)
						{
							t.Write(2u);

							t = optionsMessage.AddDataTag(0x0055, ContentAlignment.Align40);
							UInt32 iData = (UInt32)mode;
							if (bTest)
							{
								// The top bit marks the request as a check of a stored ID rather
								// than a fresh login. Only frame-buffer logins set it, and the
								// lower bits still carry the mode.
								iData |= 0x80000000; //Mark that this is a validation/testing request
							}

							t.Write(iData);


							t = optionsMessage.AddDataTag(0x0056, ContentAlignment.Align40);
							// The ID string is sent as UTF-16 and padded with zero bytes to the
							// tag alignment. Only the frame-buffer mode sends an ID at all.
							t.Write(stInteractiveLoginData, Encoding.Unicode);
							t.AlignWithFillByte((Byte)0);
						}
						else if (mode == InteractiveLoginMode.Blink)
						{
							t.Write(2u);

							t = optionsMessage.AddDataTag(0x0055, ContentAlignment.Align40);
							t.Write((uint)mode);
						}
					}
				}
				foreach (IServiceTagReader reader in ExecuteService(optionsMessage))
				{
					if (reader.TagId == 0x0001)
					{
						retVal = (ERROR)reader.ReadUShort();
					}
					else if (reader.TagId == 0x0021)
					{
						dwSessionId = reader.ReadUInt();
					}
					else if (reader.TagId == 0xFF7F)
					{
						// An 0xFF7F reply means the device does not know this command group. It
						// overrides any result code already read in the loop.
						retVal = ERROR.L7UnknownCmdGrp;
					}
				}
			}
			catch
			{
				retVal = ERROR.Failed;
			}

			return retVal;
		}

		#region Login Service		
		public bool HasProperty(TargetProperties tarp)
		{
			// True only if every bit of tarp is set. An empty tarp always returns true.
			return ((_flags&tarp) == tarp);
		}
		
		public uint Login()
		{
			var project = APEnvironment.Engine.Projects.PrimaryProject;
			int primaryProjectHandle = project != null ? project.Handle : -1;

			// The credential arguments are rebuilt unless the current ones still have reuses left,
			// so the reuse count carries over between logins.
			if (_provideCredentialsArgs == null ||
				_provideCredentialsArgs.NumberOfReuses == 0)
			{
				this._provideCredentialsArgs = new ProvideDeviceCredentialsArgs(this._deviceAddress, this._guidDeviceObject, primaryProjectHandle);
			}

			if (APEnvironment.Engine.Projects.PrimaryProject != null && this._guidDeviceObject != Guid.Empty)
			{
				this.MaybeGetVolatileCredentialsFromRegisteredDevice();
				
				// Stored volatile credentials are used only when both the name and the password
				// are non-empty.
				if (!String.IsNullOrEmpty(this._stPassword) && !String.IsNullOrEmpty(this._stUsername) && _bUseVolatileCredentials)
				{
					// If volatile credentials _are_ given, then provide the client with
					// the values _only_, preferring silent login against the device.
					var credentials = new UserPasswordCredentials();
					credentials.Username = this._stUsername;
					credentials.Password = this._stPassword;
					
					this._provideCredentialsArgs.Credentials = credentials;
				}


				// find timeout in ms
				try
				{
					IDeviceObject dev = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, _guidDeviceObject).Object as IDeviceObject;
					if (dev != null)
					{
						ICommunicationSettings4 d = dev.CommunicationSettings as ICommunicationSettings4;
						if (d != null)
						{
							int nMsec = d.MonitoringIntervalMsec;
							// Only 10–1000 ms in steps of 10 are accepted. The value is kept as
							// 100 ns ticks, so 250 ms becomes 2,500,000. Any other value leaves
							// the previous tick count unchanged.
							if (nMsec >= 10 && nMsec <= 1000 && nMsec % 10 == 0)
								_nMonitoringTicks = nMsec * 10 * 1000;
							ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);

							_bOperatingModeSupported = LocalTargetSettings.LockedModeSupported.GetBoolValue(ts)
								|| LocalTargetSettings.OperationalModeSupported.GetBoolValue(ts);
						}
					}
				}
				catch { /* Null Pointer Exception when debugging */}
			}
			ERROR error = this.DeviceLogin();

			if (error == ERROR.NotReadyYet)
				throw new DeviceNotReadyYetException(Strings.DeviceNotReadyYet);
			if (error == ERROR.TooManyRetries)
				throw new InvalidOperationException(Strings.Err_OperationAborted_TooManyRetries);
			// A password change or user-management result does not stop the login. It is only
			// recorded on the credential arguments, and the device is still marked as logged in.
			if(error == ERROR.PasswordChangeRequired)
			{
				this._provideCredentialsArgs.Exception = new PasswordExpiredException(Strings.ErrPasswordExpired);
			}
			if(error == ERROR.ActivateUserMgt)
			{
				this._provideCredentialsArgs.Exception = new OnlineManager2Exception(Strings.Err_EnforcedUsermanagementNotActivated, 70);
			}
			
			this._bInUpdatingOperatingMode = false;
			this._bLoggedIn = true;

			MonitoringTimerController.StartDeviceTimer(this._guidDeviceObject);

			// A zero session id means no authenticated session was set up. In that case the
			// session id held during login is returned.
			if (_dwSessionId != 0)
			{
				_tempSessionIdDuringLogin = 0;
				return _dwSessionId;
			}
			return _tempSessionIdDuringLogin; // took the temporary session id because there was no password needed.
		}

		private void ResetLoginWithSession()
		{
			_tempSessionIdDuringLogin = 0;
			_newAuthentication = false;
			_reLogin = false;
			_duringLoginWithSession = false;
		}

		public int SessionId
			{ get 
                {
				    // The unsigned id is cast without a check, so ids above int.MaxValue come out
				    // negative.
				    return (int)_dwSessionId;
                } 
            }
		#endregion
		#region events
		///
		/// dbgopt returnonuse::true
		///
		public event BeforeDeviceLoginEventHandler			BeforeDeviceLogin;

		///
		/// dbgopt returnonuse::true
		///
		public event EventHandler<DuringDeviceLoginEventArgs>	DuringDeviceLogin;

		///
		/// dbgopt returnonuse::true
		///
		public event AfterDeviceLoginEventHandler			AfterDeviceLogin;

		///
		/// dbgopt returnonuse::true
		///
		public event BeforeDeviceLogoutEventHandler			BeforeDeviceLogout;

		///
		/// dbgopt returnonuse::true
		///
		public event AfterDeviceLogoutEventHandler			AfterDeviceLogout;
		#endregion
		#region -- not 64bit compliant
	    /// <summary>
		/// the online variable references prepared for writing on this device
		/// </summary>
		/// <!--Only used externally (Testing)-->
		public IOnlineVarRef[]		PreparedVarRefs
			{
				get
				{
					IOnlineVarRef[] retVal = 
						APEnvironment.OnlineMgr.MonitoringInstance.GetPreparedOnlineVarRefsForDevice(this._guidDeviceObject).ToArray();
					return retVal;
				}
			}
		public void WriteVariables(IOnlineVarRef[] ovrs)
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			// Only expressions the writer accepted are collected. Their prepared values are
			// cleared after the write, and failed ones keep theirs for a retry.
			LList<IMonitoringExpression> changedExpressions = new LList<IMonitoringExpression>();
			if (this.IsConnected == false)
			{
				throw new ApplicationNotLoggedInException(Strings.ApplicationNotLoggedIn);
			}

			// send service write to device
			IMonitoringServiceWriter writer = MonH.CreateMonitoringServiceWriter(this);

			writer.CreateService(EMonitoringServiceCmd.EWrite);
			writer.BeginExpressions();

			IMonitoringExpression[] exps = APEnvironment.OnlineMgr.GetMonitoringExpressions(ovrs);
			System.Diagnostics.Debug.Assert(exps != null);
			foreach (IMonitoringExpression exp in exps)
			{
				// Forced expressions and those with no prepared value are skipped. Only parameter
				// address info can be written, and any other kind is reported as an error.
				if (exp.PreparedValue != null && exp.Forced == false)
				{
					if ((exp.VarRef.AddressInfo is IParameterAddressInfo))
					{
						String errors;
						if (writer.AddWriteExpression(exp, out errors))
						{
							changedExpressions.Add(exp);
						}
						else if(String.IsNullOrEmpty(errors) == false)
						{
							System.Diagnostics.Debug.WriteLine(errors);
						}
					}
					else
					{
						OnlineMessages.Error(this._guidDeviceObject, "Unknown type of addressInfo '" + exp.VarRef.AddressInfo.GetType().FullName);
					}
				}
			}

			writer.EndExpressions();

			// When nothing was accepted, no service is sent and no event is raised.
			if (changedExpressions.Count > 0)
			{
				if (this.BeforeWriteVariables != null)
				{
					bool bCancel = false;
					PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2 e
						= new OnlineCancelEventArgs2(this._guidDeviceObject, changedExpressions.ToArray());
					this.BeforeWriteVariables(this, e);
					// A handler cancels the write by setting Exception on the event arguments. The
					// service is then not sent, and all prepared values are kept.
					if (e.Exception != null)
						bCancel = true;
					if (bCancel)
						return;
				}

				this.ExecuteService(writer.GetServiceWriter());
 
				foreach (IMonitoringExpression expression in changedExpressions)
				{
					// outdated
					expression.PreparedValue = null;
				}
			}
		}
		#endregion -- not 64bit compliant
		/// <summary>
		/// To be generic, the directory name and so on are not supported by the online manager.
		/// The device has to set these parameters.
		/// </summary>
		/// <returns></returns>
		public IDirectoryFunctionService CreateDirFunctionService()
		{
			return new DirectoryFunctionService(this);
		}

		public IFileDownload CreateFileDownload(System.IO.Stream file, String stTargetFileName)
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			return new FileDownload(file, stTargetFileName, this);
		}

		public IFileUpload CreateFileUpload(System.IO.Stream file, String stRuntimeFileName)
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			return new FileUpload(file, stRuntimeFileName, this);
		}

		public ILoggerServiceHandler CreateLoggerServiceHandler()
		{
			if (_bDisposed)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}

			return new LoggerServiceHandler(this);
		}
	}
}
