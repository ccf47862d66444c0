/*
 * Implements the security side of the online device. It reads the runtime's security settings page
 * by page over a tagged service, maps selected settings to and from communication, user management
 * and code protection policies, and writes changed settings back. Each policy write goes through
 * SendRuntimeSecurityPolicies: it reads the current settings, edits the matching entries in place,
 * flags them as changed and sends only the flagged ones. Certificate key lengths come from a
 * default list filtered by the device's minimum RSA key length, read over a shared connection.
 * They are recomputed and stored in the global user options after every settings write that sends
 * anything. Event handlers reset the logged-on user when the simulation mode or the device
 * identification changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	public partial class OnlineDevice : IOnlineDevice25, IOnlineX509CertificateAgent2,
		IOnlineDeviceSecurity3, ICanHandleAddressChangeWarningForNameTracking
	{
		#region Communication policy reading/sending

		/// <summary>
		/// Asks the device for the state of a certificate operation on a handle and maps the
		/// returned error to a state. Pending gives SignStateRequired for self-signed operations
		/// and UserInputRequired otherwise. Ok gives Ok only for self-signed operations. Every
		/// other outcome returns None.
		/// </summary>
		public OnlineX509CertStates CheckCertOperation(ushort usHandle, OnlineX509Operation operation, bool bIsSelfSignedOperation)
		{
			OnlineX509CertStates enState = OnlineX509CertStates.None;
			ERROR enErr = ERROR.NotSupported;

			// The operation value is sent one higher, so an operation whose enum value is 0 goes
			// out as 1.
			uint enOp = (uint)operation + 1;
			var service = CreateService(34, 9);
			service.AddDataTag(28, ContentAlignment.Align40).Write(enOp);
			service.AddDataTag(27, ContentAlignment.Align40).Write((uint)usHandle);

			var answer = ExecuteService(service);
			// Error tags are only looked at in answers of command group 162. Any other answer, or
			// one without tag 65407, leaves NotSupported, which ends as None.
			if (answer.Header.CommandGroup == 162)
			{
				foreach (IServiceTagReader tag in answer)
				{
					if (tag.TagId == 65407)
					{
						enErr = (ERROR)tag.ReadUShort();
					}
				}
			}

			if (enErr == ERROR.Pending)
			{
				if (bIsSelfSignedOperation)
				{
					enState = OnlineX509CertStates.SignStateRequired;
				}
				else
				{
					enState = OnlineX509CertStates.UserInputRequired;
				}
			}
			else if (enErr == ERROR.Ok)
			{
				// An Ok for an operation that is not self-signed leaves the state at None.
				if (bIsSelfSignedOperation)
				{
					enState = OnlineX509CertStates.Ok;
				}
			}

			return enState;
		}

		/// <summary>
		/// Sets the target to use.
		/// </summary>
		/// <param name="targetDescription"></param>
		public void SetTargetDescription(ITargetDescription targetDescription)
		{
			_targetDiscription = targetDescription;
		}

		/// <inheritdoc/>
		public object[] GetAdditionalCertificateInformation(AdditionalCertificateInformationUsage usage, object context)
		{
			// Only the key length list is supported, and any other usage gets an empty array. The
			// lengths are boxed as uint, which SendSecuritySettings depends on when it turns them
			// back with Cast<uint>.
			if (usage == AdditionalCertificateInformationUsage.KeyLengthList)
			{
				return GetAllowedCertificateKeyLengths().Select(x => (object)x).ToArray();
			}
			else
			{
				return Array.Empty<object>();
			}
		}

		/// <summary>
		/// Returns the key lengths offered for certificates. These are the defaults at or above the
		/// CmpOpenSSL setting SECURITY.RSAMinKeyLen, or just that minimum when no default reaches
		/// it. If the device does not report the setting, the full default list is returned.
		/// </summary>
		internal uint[] GetAllowedCertificateKeyLengths()
		{
			// all supported key lengths without security settings as a fallback
			uint[] lengths = Constants.CERT_KEYLENGTHS_DEFAULT.ToArray();

			// try to read communication settings -> adapt to max allowed CA key length on device
			var conn = new object(); // PrimaryConnection seems not valid in this context
			// The same token object is passed again to SharedDisconnect below to end this use of
			// the shared connection.
			SharedConnect(conn);
			// ReadSecuritySettings throws a closed-channel result when the device is not
			// connected, so in that case the exception reaches the caller instead of a list.
			ISecuritySetting setting = ReadSecuritySettings().FirstOrDefault((s) => (s.Component == "CmpOpenSSL" && s.Key == "SECURITY.RSAMinKeyLen"));
			if (setting != null)
			{
				// Example: with defaults 1024, 2048 and 4096 and a device minimum of 2048, the
				// list becomes 2048 and 4096. A minimum of 8192 leaves nothing, so the next step
				// returns just 8192.
				lengths = lengths.Where(length => length >= setting.EditableItem.IntegerValue).ToArray();
				if (lengths.Any() == false)
				{
					// send default if no key length fit, let server decide if key is too weak
					lengths = new uint[] { (uint)setting.EditableItem.IntegerValue };
				}
			}
			// Any failure while disconnecting is swallowed, so the computed lengths are still
			// returned.
			if (IsConnected)
			{
				try
				{
					SharedDisconnect(conn);
				}
				catch
				{ // intentionally left blank
				}
			}

			return lengths;
		}

		#region IOnlineSecurity implementation


		/// <inheritdoc/>
		public void SendCommunicationPolicy(CommunicationPolicy enforcement, OnlineUserManagementPolicy userMgmtPolicy)
		{
			// Code protection is always passed as None, so on a device that reports the code
			// protection setting, this call also writes NO to it.
			var policies = new ConfiguredPolicies() { CommunicationPolicy = enforcement, UserMgmtPolicy = userMgmtPolicy, CodeProtectionPolicy = CodeProtectionPolicy.None };
			SendRuntimeSecurityPolicies(policies);
		}

		/// <summary>
		/// Sets the values of UserMgmtEnforce and UserMgmtAllowAnonymous.
		/// </summary>
		/// <param name="userMgmtPolicy"></param>
		/// <param name="setting"></param>
		void SendCommunicationPolicyHandleUserManagement(OnlineUserManagementPolicy userMgmtPolicy, ISecuritySetting setting)
		{
			// Two device keys together encode one policy. Enforcement is YES for Mandatory and
			// MandatoryWithoutAnonymous, and anonymous login is YES for Optional and Mandatory.
			// Policies outside these cases set both to NO, and settings with any other key are
			// left untouched.
			if (setting.Key == SETTINGS_USER_MGMT_ENFORCEMENT)
			{
				switch (userMgmtPolicy)
				{
					case OnlineUserManagementPolicy.None:
					case OnlineUserManagementPolicy.Optional:
						{
							setting.SelectableItemValue = "NO";
						}
						break;
					case OnlineUserManagementPolicy.Mandatory:
					case OnlineUserManagementPolicy.MandatoryWithoutAnonymous:
						{
							setting.SelectableItemValue = "YES";
						}
						break;
					default:
						{
							setting.SelectableItemValue = "NO";
						}
						break;
				}
			}
			else if (setting.Key == SETTINGS_USER_MGMT_ALLOW_ANONYMOUS)
			{
				switch (userMgmtPolicy)
				{
					case OnlineUserManagementPolicy.None:
					case OnlineUserManagementPolicy.MandatoryWithoutAnonymous:
						{
							setting.SelectableItemValue = "NO";
						}
						break;
					case OnlineUserManagementPolicy.Optional:
					case OnlineUserManagementPolicy.Mandatory:
						{
							setting.SelectableItemValue = "YES";
						}
						break;
					default:
						{
							setting.SelectableItemValue = "NO";
						}
						break;
				}
			}
		}

		/// <inheritdoc/>
		public CommunicationPolicy ReadCommunicationPolicy(out OnlineUserManagementPolicy userMgmtPolicy)
		{
			// Uses the retrying read, so up to three device reads happen before an exception
			// reaches the caller.
			var policies = ReadRuntimeSecurityPolicies();
			userMgmtPolicy = policies.UserMgmtPolicy;
			return policies.CommunicationPolicy;
		}

		/// <summary>
		/// Tries ReadSecuritySettings up to three times. The first successful list is returned, and
		/// the exception of the third failed attempt is rethrown to the caller.
		/// </summary>
		IList<ISecuritySetting> ReadSecuritySettingsWithRetries()
		{
			const int cnMaximumTries = 3;
			int tryCount = 0;
			do
			{
				++tryCount;
				try
				{
					return ReadSecuritySettings();
				}
				catch
				{
					if (tryCount >= cnMaximumTries)
						throw;
				}
			} while (tryCount <= cnMaximumTries);

			return new LList<ISecuritySetting>();
		}

		/// <summary>
		/// Only the first setting with the anonymous login key decides. YES gives true, while NO,
		/// any other value or a missing setting all give false.
		/// </summary>
		bool ReadCommunicationPolicyAllowAnonymousLogin(IList<ISecuritySetting> settings)
		{
			foreach (var setting in settings)
			{
				if (setting.Component == COMPONENT_USER_MGMT && setting.Key == SETTINGS_USER_MGMT_ALLOW_ANONYMOUS)
				{
					switch (setting.SelectableItemValue)
					{
						case "YES":
							return true;
						case "NO":
							return false;
						default:
							return false;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Inverse of SendCommunicationPolicyHandleUserManagement. NO gives Optional with anonymous
		/// login and None without it, YES gives Mandatory or MandatoryWithoutAnonymous, and any
		/// other value gives None. Example: Optional is written as enforcement NO and anonymous
		/// YES, which reads back as Optional.
		/// </summary>
		OnlineUserManagementPolicy ReadCommunicationPolicyHandleUserManagement(ISecuritySetting setting, bool allowAnonymousLogin)
		{
			switch (setting.SelectableItemValue)
			{
				case "NO":
					if (allowAnonymousLogin)
						return OnlineUserManagementPolicy.Optional;
					break;
				case "YES":
					if (allowAnonymousLogin)
						return OnlineUserManagementPolicy.Mandatory;
					else
						return OnlineUserManagementPolicy.MandatoryWithoutAnonymous;
				default:
					break;
			}
			return OnlineUserManagementPolicy.None;
		}

		/// <inheritdoc/>
		public IList<ISecuritySetting> ReadSecuritySettings()
		{
			// Reads every setting of the security category in pages. Each request after the first
			// carries the component and key of the last setting received, and the loop repeats
			// while the device acknowledges with EntriesRemaining. A final error other than Ok is
			// thrown through ThrowResultException.
			IList<ISecuritySetting> list = new LList<ISecuritySetting>();
			ISecuritySetting startSetting = null;
			// Only the value left after the last answer decides whether the call throws.
			ERROR enErrLast = ERROR.Ok;
			// Once an acknowledge or unknown command group tag has been seen in this call, later
			// access reply tags no longer override the error.
			bool bErrTageReceived = false;
			bool bRepeatService = true;

			if (_bConnected && !_bDisposed && !_bInDisconnect)
			{
				while (bRepeatService == true)
				{
					bRepeatService = false;
					var serviceSetting = CreateService(6, 6);

					IDataNodeWriter catDataWriter = serviceSetting.AddDataTag(32, ContentAlignment.Align40);   // category
					catDataWriter.Write(CATEGORY_SECURITY, System.Text.Encoding.UTF8);
					catDataWriter.AlignWithFillByte(0x00);

					// This is set only after an EntriesRemaining answer. It is cleared right after
					// being written, so a later round resumes only when the device asks again.
					if (startSetting != null)
					{
						IComplexNodeWriter selectedItem = serviceSetting.AddComplexTag(135);    // compare option
						IDataNodeWriter compDataWriter = selectedItem.AddDataTag(16, ContentAlignment.Align40);    // component
						compDataWriter.Write(startSetting.Component, System.Text.Encoding.UTF8);
						compDataWriter.AlignWithFillByte(0x00);

						// Write the setting
						IDataNodeWriter keyDataWriter = selectedItem.AddDataTag(17, ContentAlignment.Align40);    // key
						keyDataWriter.Write(startSetting.Key, System.Text.Encoding.UTF8);
						keyDataWriter.AlignWithFillByte(0x00);

						startSetting = null;
					}
					// Each round sends one request and handles the whole answer before deciding
					// whether to loop.
					var answerSettings = ExecuteService(serviceSetting);
					foreach (IServiceTagReader tag in answerSettings)
					{
						if (tag.TagId == 21)                                                  // acknowledge
						{
							enErrLast = (ERROR)tag.ReadShort();
							bErrTageReceived = true;
							if (enErrLast == ERROR.EntriesRemaining)
							{
								bRepeatService = true;
								// The last entry read so far marks the point where the next
								// request resumes.
								startSetting = list.Last();
							}
						}
						else if (tag.TagId == 65407)                                          // unknown command group
						{
							enErrLast = ERROR.L7UnknownCmdGrp;
							bErrTageReceived = true;
						}
						/* read specific used tags */
						else if (tag.TagId == 134)                                            // settings
						{
							// Each settings tag yields one entry, and fields absent from the reply
							// keep their defaults.
							SecuritySetting setting = new SecuritySetting();
							foreach (IServiceTagReader tagSetting in tag)
							{
								if (tagSetting.TagId == 135)                                  // compare option
								{
									foreach (IServiceTagReader tagSettingInfo in tagSetting)
									{
										if (tagSettingInfo.TagId == 16)                       // component
										{
											setting.Component = tagSettingInfo.ReadString(System.Text.Encoding.UTF8);
										}
										else if (tagSettingInfo.TagId == 17)                  // key
										{
											setting.Key = tagSettingInfo.ReadString(System.Text.Encoding.UTF8);
										}
										else if (tagSettingInfo.TagId == 33)                  // description
										{
											setting.Description = tagSettingInfo.ReadString(System.Text.Encoding.UTF8);
										}
										else if (tagSettingInfo.TagId == 34)                  // flags
										{
											setting.Flags = tagSettingInfo.ReadUInt();
										}
										else
										{
											//ignore tag                                                          // e.g.: 32 category          
											tagSettingInfo.ReadBytes();
										}
									}
								}
								else if (tagSetting.TagId == 136)                             // selectable item value
								{
									foreach (IServiceTagReader tagSelectable in tagSetting)
									{
										// A fresh item is created for every child of the
										// selectable tag and added to the setting after that child
										// is handled, whatever its tag id.
										SecurityItemBase itemBase = new SecurityItemBase();
										if (tagSelectable.TagId == 35)                        // value
										{
											setting.SelectableItemValue = tagSelectable.ReadString(System.Text.Encoding.UTF8);
										}
										else if (tagSelectable.TagId == 137)                  // possible values
										{
											foreach (IServiceTagReader tagSelected in tagSelectable)
											{
												if (tagSelected.TagId == 49)                  // flags
												{
													itemBase.Flags = tagSelected.ReadUInt();
												}
												else if (tagSelected.TagId == 50)             // name
												{
													itemBase.Name = tagSelected.ReadString(System.Text.Encoding.UTF8);
												}
												else if (tagSelected.TagId == 51)             // description
												{
													itemBase.Description = tagSelected.ReadString(System.Text.Encoding.UTF8);
												}
												else
												{
													//ignore tag                                     // 48 TAGS, not ID, not used
													tagSelectable.ReadBytes();
												}
											}
										}
										else
										{
											tagSelectable.ReadBytes();
										}
										setting.AddSelectableItem(itemBase);
									}
								}
								else if (tagSetting.TagId == 138)                             // editable item value
								{
									SecurityItemEditable itemEditable = new SecurityItemEditable();
									foreach (IServiceTagReader tagSetting2 in tagSetting)
									{
										if (tagSetting2.TagId == 49) {                        // flags
											itemEditable.Flags = tagSetting2.ReadUInt();
										} else if (tagSetting2.TagId == 66) {                 // value
											itemEditable.Value = tagSetting2.ReadString(System.Text.Encoding.UTF8);
											// IsIntegerValue follows whichever of the value tags
											// 66 and 64 came last.
											// SendSecuritySettings_AddSpecificTags uses it to pick
											// the value tag it writes.
											itemEditable.IsIntegerValue = false;
										} else if (tagSetting2.TagId == 67) {                 // default value
											itemEditable.DefaultValue = tagSetting2.ReadString(System.Text.Encoding.UTF8);
										} else if (tagSetting2.TagId == 64) {                 // integer value
											itemEditable.IntegerValue = tagSetting2.ReadInt();
											itemEditable.IsIntegerValue = true;
										} else if (tagSetting2.TagId == 65) {                 // integer default value
											itemEditable.DefaultIntegerValue = tagSetting2.ReadInt();
										} else {
											tagSetting2.ReadBytes();
										}
									}
									setting.EditableItem = itemEditable;
								}
								else
								{
									// Unrecognised tags are consumed with ReadBytes so the reader
									// moves on to the next tag.
									tagSetting.ReadBytes();
								}
							}
							// The setting is added even when the reply lacked its component or
							// key.
							list.Add(setting);
						}
						else if (tag.TagId == 65410 && bErrTageReceived == false)            // access reply
						{
							// An access reply is used only while no acknowledge or unknown command
							// group tag has been seen.
							enErrLast = ReadOnlineAccessResult(tag);
						}
					}
				}
			}
			else
			{
				// Not being connected, being disposed or being in a disconnect all end in a thrown
				// CHSClosed result.
				enErrLast = ERROR.CHSClosed;
			}

			if (enErrLast != ERROR.Ok)
			{
				OnlineUtility.ThrowResultException(enErrLast);
			}

			return list;
		}

		/// <summary>
		/// Returns the result sub-tag of an access reply. A reply without it, or one that fails
		/// while being read, yields NotInitialized, which ReadSecuritySettings then throws.
		/// </summary>
		ERROR ReadOnlineAccessResult(IServiceTagReader tag)
		{
			try
			{
				foreach (IServiceTagReader subTag in tag)
				{
					if (subTag.TagId == 32)                                                   // result
					{
						return (ERROR)subTag.ReadUShort();
					}
				}
			}
			catch
			{
				/* Do nothing */
			}

			return ERROR.NotInitialized;
		}

		/// <inheritdoc/>
		public void SendSecuritySettings(IList<ISecuritySetting> settings, bool bOnlyChangedSettings)
		{
			// A null list is ignored without contacting the device.
			if (settings == null)
			{
				return;
			}

			ERROR enErrLast = ERROR.Ok;
			// Builds one request holding every setting to send, executes it once and takes the
			// error from its answer. It then recomputes the allowed key lengths and stores them in
			// the global user options before any error is thrown.
			if (_bConnected && !_bDisposed && !_bInDisconnect)
			{
				var service = CreateService(6, 7);
				bool bSettingsFound = false;

				foreach (var setting in settings)
				{
					// With bOnlyChangedSettings, only entries flagged IsChangedInIDE are written;
					// otherwise the whole list is sent.
					if (bOnlyChangedSettings == false || setting.IsChangedInIDE)
					{
						bSettingsFound = true;
						var tag = service.AddComplexTag(134);                                 // settings

						IDataNodeWriter catDataWriter = tag.AddDataTag(32, ContentAlignment.Align40);   // category
						catDataWriter.Write(CATEGORY_SECURITY, System.Text.Encoding.UTF8);
						catDataWriter.AlignWithFillByte(0x00);

						var compareOption = service.AddComplexTag(135);                       // compare option

						// Write component
						IDataNodeWriter compDataWriter = compareOption.AddDataTag(16, ContentAlignment.Align40);
						compDataWriter.Write(setting.Component, System.Text.Encoding.UTF8);
						compDataWriter.AlignWithFillByte(0x00);

						// Write name
						IDataNodeWriter keyDataWriter = compareOption.AddDataTag(17, ContentAlignment.Align40);
						keyDataWriter.Write(setting.Key, System.Text.Encoding.UTF8);
						keyDataWriter.AlignWithFillByte(0x00);

						// Write selectedValue or value
						SendSecuritySettings_AddSpecificTags(service, setting);
					}
				}
				// When nothing qualifies, no request is sent and the stored key lengths are not
				// updated.
				if (bSettingsFound == false)
				{
					return;
				}

				var answer = ExecuteService(service);
				foreach (IServiceTagReader tag in answer)
				{
					if (tag.TagId == 21)                                                      // acknowledge
					{
						enErrLast = (ERROR)tag.ReadUShort();
					}
					else if (tag.TagId == 65407)                                              // unknown command group
					{
						// An answer with an unknown command group becomes L7UnknownCmdGrp, which
						// is thrown at the end.
						enErrLast = ERROR.L7UnknownCmdGrp;
					}
				}

				// Because the key length could change only by checking the client/device settings
				// (saving all settings and refreshing the combobox), the IDE must store the additional information.
				uint[] IDESelectableKeyLengths = GetAdditionalCertificateInformation(AdditionalCertificateInformationUsage.KeyLengthList, null).Cast<uint>().ToArray();
				// GetAllowedCertificateKeyLengths reads the settings again over a shared
				// connection, so the stored lengths reflect the values just written.
				APEnvironment.OptionStorage.GetRootKey(OptionRoot.GlobalUserOptions).CreateSubKey("{7C6058B9-091D-4C1C-A699-132D288AA777}")["SelectableKeyLengthValues"] = IDESelectableKeyLengths;
			}
			else
			{
				enErrLast = ERROR.CHSClosed;
			}

			if (enErrLast != ERROR.Ok)
			{
				OnlineUtility.ThrowResultException(enErrLast);
			}
		}

		/// <summary>
		/// Settings without an editable item send their selected value as tag 35 inside tag 136.
		/// Editable ones send tag 138 holding either the integer as tag 18 or the text as tag 19,
		/// chosen by IsIntegerValue.
		/// </summary>
		static void SendSecuritySettings_AddSpecificTags(ITaggedServiceWriter service, ISecuritySetting setting)
		{
			if (setting.EditableItem == null)
			{
				IDataNodeWriter valueWriter = service.AddComplexTag(136).AddDataTag(35, ContentAlignment.Align40);
				valueWriter.Write(setting.SelectableItemValue, System.Text.Encoding.UTF8);
				valueWriter.AlignWithFillByte(0x00);
			}
			else
			{
				var tag = service.AddComplexTag(138);
				if (setting.EditableItem.IsIntegerValue)
				{
					tag.AddDataTag(18, ContentAlignment.Align40).Write(setting.EditableItem.IntegerValue);
				}
				else
				{
					IDataNodeWriter valueWriter = tag.AddDataTag(19, ContentAlignment.Align40);
					valueWriter.Write(setting.EditableItem.Value, System.Text.Encoding.UTF8);
					valueWriter.AlignWithFillByte(0x00);
				}
			}
		}

		/// <inheritdoc/>
		public bool EnforceEncryptionTargetSetting
		{
			get
			{
				try
				{
					// Any exception while looking up the target settings or reading the value
					// makes the property return false.
					var target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(DeviceObject.DeviceIdentification);
					return LocalTargetSettings.EncryptedCommunication.GetBoolValue(target);
				}
				catch
				{
					return false;
				}
			}
		}

		/// <inheritdoc/>
		public bool TryEncryptedCommunication
		{
			get;
			set;
		}

		/// <inheritdoc/>
		public uint UsedCryptType
		{
			get
			{
				return (uint)_cryptTypeToUse;
			}
		}
		#endregion //== communication policy reading/sending


		/// <inheritdoc/>
		public event EventHandler<OnlineEventArgs> ActiveOnlineUserChanged;

		/// <summary>
		/// Occurs if the simulation mode has changed and a login has been changed.
		/// </summary>
		void OnAfterSimulationModeChanged(object sender, SimulationModeArgs args)
		{
			// The logged-on user is reset only when the logic object in the event exists in the
			// primary project and its parent is this device.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				// do we have a logic for our device?
				if (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, args.PlCLogicObjectGuid))
				{
					if (APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, args.PlCLogicObjectGuid).ParentObjectGuid == DeviceObjectGuid)
					{
						ResetLoggedOnUser();
					}
				}
			}
		}

		void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			if (e.ObjectGuid == DeviceObjectGuid)
			{
				// Only the extended argument type carries the previous identification. With a
				// plain DeviceEventArgs, nothing is reset.
				var deviceEventArgs = e as DeviceEventArgs2; // Check if argument type is helpful
				if (deviceEventArgs != null)
				{
					// Has the target identification changed?
					if (e.DeviceIdentification.Id != deviceEventArgs.DeviceIdentificationOld.Id
						|| e.DeviceIdentification.Type != deviceEventArgs.DeviceIdentificationOld.Type
						|| e.DeviceIdentification.Version != deviceEventArgs.DeviceIdentificationOld.Version)
					{
						// A change in any of id, type or version invalidates the current login.
						ResetLoggedOnUser();
					}
				}
			}
		}

		private void MaybeGetVolatileCredentialsFromRegisteredDevice()
		{
			// Takes over the login of the registered online device for the same device object.
			// This happens only when that device is connected, this instance holds no current or
			// last valid credentials, and both registered values are non-empty.
			var registeredDevice = APEnvironment.OnlineMgr.GetExistingOnlineDeviceOrNullInternal(DeviceObjectGuid) as IOnlineDevice16;
			if (registeredDevice != null && registeredDevice.IsConnected)
			{
				string registeredUsername = (registeredDevice as IOnlineDevice6)?.LoggedOnUsername;
				string registeredPassword = (registeredDevice as IOnlineDevice6)?.LoggedOnPassword;
				// Verify if proxy device is Disconnected & current device  is not logged in
				if (_stUsername == string.Empty && _stPassword == string.Empty
					&& _stUsernameLastValid == string.Empty && _stPasswordLastValid == string.Empty
					&& !string.IsNullOrEmpty(registeredUsername) && !string.IsNullOrEmpty(registeredPassword))
				{
					// Use shared credentials
					SetLoggedOnUser(registeredUsername, registeredPassword);
				}
			}
		}

		/// <inheritdoc/>
		public event EventHandler<OnlineEventArgs> OnlineUserManagementItemsChanged;

		/// <inheritdoc/>
		public void TriggerOnlineUserManagementItemsChanged(IDeviceUserManagement mgmt)
		{
			// Calls for user management objects of other devices raise no event.
			if (mgmt.OnlineDevice == this)
			{
				OnlineUserManagementItemsChanged?.Invoke(this, new OnlineEventArgs(_guidDeviceObject));
			}
		}

		/// <inheritdoc/>
		public InitialDeviceUserCredentialsCallback InitialDeviceUserCredentialsCallback { get; set; }

		public bool HasRuntimePasswordPolicySettings { get { return _volatileRuntimePasswordPolicy != null; } }

		public RuntimePasswordPolicySettings RuntimePasswordPolicySettings
		{
			get
			{
				// The getter hands out the stored policy and clears it. A second read returns
				// null, and HasRuntimePasswordPolicySettings turns false.
				var policy = _volatileRuntimePasswordPolicy;
				_volatileRuntimePasswordPolicy = null;
				return policy;
			}
		}

		/// <inheritdoc/>
		public void SendRuntimeSecurityPolicies(ConfiguredPolicies newPolicies)
		{
			// Settings are read from the device and edited in place. Only entries marked
			// IsChangedInIDE by the handlers are sent back, so other settings are not written.
			var settings = ReadSecuritySettings();
			bool bSendIt = false;
			if (settings == null)
			{
				return;
			}
			foreach (var setting in settings)
			{
				if (setting.Component == COMPONENT_SECURE_CH && setting.Key == SETTINGS_COMMUNICATION_MODE)
				{
					SendRuntimeSecurityPolicies_HandleCommunication(setting, newPolicies.CommunicationPolicy, out bSendIt);
				}
				else if (setting.Component == COMPONENT_USER_MGMT) // handled specially
				{
					// Every setting of the user management component is marked changed and resent,
					// though only the enforcement and anonymous login keys receive new values.
					SendRuntimeSecurityPolicies_HandleUserManagement(setting, newPolicies.UserMgmtPolicy, out bSendIt);
				}
				else if (setting.Component == COMPONENT_APPLICATION && setting.Key == SETTINGS_POLICY_CODEPROTECTION)
				{
					SendRuntimeSecurityPolicies_HandleCodeSecurity(setting, newPolicies.CodeProtectionPolicy, out bSendIt);
				}
			}
			// Send the whole settings list
			if (bSendIt)
			{
				SendSecuritySettings(settings, true /*just changed settings*/ );
			}
		}

		void SendRuntimeSecurityPolicies_HandleCommunication(ISecuritySetting setting, CommunicationPolicy usedPolicy, out bool bSendIt)
		{
			// Policy values without a case of their own fall back to optional encryption.
			switch (usedPolicy)
			{
				case CommunicationPolicy.NoEncryption:
					setting.SelectableItemValue = COMMUNICATION_POLICY_NO_ENCRYPTION;
					break;
				case CommunicationPolicy.OptionalEncryption:
					setting.SelectableItemValue = COMMUNICATION_POLICY_OPTIONAL_ENCRYPTION;
					break;
				case CommunicationPolicy.EnforcedEncryption:
					setting.SelectableItemValue = COMMUNICATION_POLICY_ENFORCED_ENCRYPTION;
					break;
				default:
					setting.SelectableItemValue = COMMUNICATION_POLICY_OPTIONAL_ENCRYPTION;
					break;
			}
			// Every handler sets this to true, so a send happens as soon as any matching setting
			// is found.
			bSendIt = true;
			setting.IsChangedInIDE = true;
		}

		void SendRuntimeSecurityPolicies_HandleUserManagement(ISecuritySetting setting, OnlineUserManagementPolicy usedPolicy, out bool bSendIt)
		{
			SendCommunicationPolicyHandleUserManagement(usedPolicy, setting);
			bSendIt = true;
			setting.IsChangedInIDE = true;
		}

		void SendRuntimeSecurityPolicies_HandleCodeSecurity(ISecuritySetting setting, CodeProtectionPolicy usedPolicy, out bool bSendIt)
		{
			// Only EnforcedDecryption maps to YES; None and every other value write NO.
			if (usedPolicy == CodeProtectionPolicy.EnforcedDecryption)
			{
				setting.SelectableItemValue = "YES";
			}
			else
			{
				setting.SelectableItemValue = "NO";
			}
			bSendIt = true;
			setting.IsChangedInIDE = true;
		}

		/// <inheritdoc/>
		public ConfiguredPolicies ReadRuntimeSecurityPolicies()
		{
			// Prepare possible settings
			var policies = new ConfiguredPolicies() { CommunicationPolicy = CommunicationPolicy.NoEncryption, UserMgmtPolicy = OnlineUserManagementPolicy.None, CodeProtectionPolicy = CodeProtectionPolicy.None };

			// Get all security relevant settings from the device
			var settings = ReadSecuritySettingsWithRetries();
			// Any policy whose setting the device does not report keeps the defaults NoEncryption,
			// None and None.
			if (settings != null)
			{
				// The anonymous flag is taken from the whole list first, so the enforcement
				// mapping does not depend on the order in which the settings arrive.
				bool allowAnonymousLogin = ReadCommunicationPolicyAllowAnonymousLogin(settings);
				foreach (var setting in settings)
				{
					if (setting.Component == COMPONENT_SECURE_CH && setting.Key == SETTINGS_COMMUNICATION_MODE)
					{
						policies.CommunicationPolicy = ReadRuntimeSecurityPolicies_HandleCommunication(setting);
					}
					else if (setting.Component == COMPONENT_USER_MGMT && setting.Key == SETTINGS_USER_MGMT_ENFORCEMENT)
					{
						policies.UserMgmtPolicy = ReadCommunicationPolicyHandleUserManagement(setting, allowAnonymousLogin);
					}
					else if (setting.Component == COMPONENT_APPLICATION && setting.Key == SETTINGS_POLICY_CODEPROTECTION)
					{
						policies.CodeProtectionPolicy = ReadRuntimeSecurityPolicies_HandleCodeSecurity(setting);
					}
				}
			}
			return policies;
		}
		#endregion //== IOnlineDeviceSecurity3 implementation
	}
}
