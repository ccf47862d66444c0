using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	///   class for common methods used by DeviceCommunicationEditor
	/// </summary>
	internal class DeviceCommunicationHelper
	{
        // The TAB string.
        private const string TAB = "    ";

		// The new line string.
		private static readonly string NL = Environment.NewLine;

		internal static readonly Guid PLUGIN_DEVICE_OBJECT = new Guid(0x2a785a6d, 0xf546, 0x47d1, 0x91, 0x7, 0x6b, 0xca, 0xa0, 0xf2, 0x32, 0xcf);
		internal static readonly Guid CMD_RENAME_DEVICE   = new Guid("{A101E9EA-181F-4f34-B417-59E36089BF09}");
		internal static readonly Guid CMD_SET_ACTIVE_PATH = new Guid("{9F63B399-3EA1-4e38-AFC2-A7B042BC29DF}");
		private static readonly Version REQUIRED_VERSION   = new Version(3, 5, 4, 0);

		// Required version for project storage profile update to support encrypted communication.
		internal static readonly Version REQUIRED_VERSION_ENCRYPTED_COMMUNICATION = new Version(3, 5, 10, 0);

		// Required version for project storage profile update to support communication policies.
		internal static readonly Version REQUIRED_VERSION_COMMUNICATION_POLICY    = new Version(3, 5, 14, 0);

		// Required version for project storage profile update to support device security settings.
		internal static readonly Version REQUIRED_VERSION_DEVICE_SECURITY_SETTINGS = new Version(3, 5, 18, 0);

		// Required version for project storage profile update to support the device password policy.
		internal static readonly Version REQUIRED_VERSION_DEVICE_PASSWORD_POLICY = new Version(3, 5, 19, 0);

		internal static readonly Guid TCP_DRIVER_GUID = new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");

		internal static readonly Guid SHM_DRIVER_GUID = new Guid("{77c2d5b4-316f-4d7c-b2db-fc66496d8828}");

		internal static readonly DeviceCommunicationHelper Singleton = new DeviceCommunicationHelper();

		// The device ID of the Drarario Profibus Adapter.
		internal const string DEVICE_ID_DRARARIO = "1010 ";

		// The corrupt vendor name of the Drarario Profibus Adapter.
		private const string CORRUPT_VENDOR_NAME_DRARARIO = "ALDARIO - Karl E. B爀椀渀欀洀愀渀渀\u2000䜀洀戀䠀";

		// The correct vendor name of the Drarario Profibus Adapter.
		private const string CORRECT_VENDOR_NAME_DRARARIO = "ALDARIO - Karl E. Drarario GmbH";

		internal static readonly TimeSpan TIMESPAN_500MS = new TimeSpan(0, 0, 0, 0, 500);

		internal static readonly TimeSpan TIMESPAN_1MS = new TimeSpan(0, 0, 0, 0, 1);

		// Remaining timeout in milliseconds.
		internal const uint REMAINING_TIMEOUT_MSEC = 200;

		// Timeout for scanning devices
		internal const int FILTER_DEVICES_TIMEOUT_MS = 3000;

		internal static bool _bIsInitialized = false;

		// This flag indicates whether the scan informations can be updated.
		private static bool _bUpdateScanInfo = true;

		// Gets or sets whether updates of scan informations are allowed.
		// This property should be true only after a user interaction to suppress scanning without user control.
		internal static bool AllowScanInfoUpdate
		{
			get
			{
				// The first read of this property subscribes to the primary project switch, so the
				// flag is reset for every new project without a separate setup call; the
				// subscription happens once per process because the flag is never cleared.
				if (!_bIsInitialized)
				{
					_bIsInitialized = true;
					APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
				}

				return _bUpdateScanInfo;
			}
			set { _bUpdateScanInfo = value; }
		}
	    
		/// <summary>
		///  update scan information and device tracking mode in meta object
		///  if the project storage profile is not up to date, the if possible the user is activated for an upgrade
		/// </summary>
		/// <param name="scaninfo">the scan information to be set</param>
		/// <param name="device">the affected device</param>
		/// <param name="trackingMode">the device tracking mode</param>
		/// <param name="bAllowUpgrade">true for user activation, false for no user activation</param>
		/// <returns>true for successful setting</returns>
		internal static bool UpdateScanInfoAndTrackingMode(LocalScanInfo scaninfo, 
														   IDeviceObject device, 
														   DeviceTrackingMode trackingMode,
														   bool bAllowUpgrade)
		{
			bool bSuccess = false;
			if(scaninfo != null)
			{
				// Save scan information to the device in the IEC project. If the device
				// is not of interface type 12, we cannot store scan information. But since this data is only of additional
				// value it is no problem.
				IDeviceObject12 device12 = device as IDeviceObject12;
				// Devices without interface version 12 cannot hold scan information; this is
				// tolerated because the data is only additional.
				if(device12 != null && AllowScanInfoUpdate)
				{
					try
					{
						// Check whether device has scan information. If not this could be the case because an old upgrade is installed:
						// An active or explicit upgrade mark is not allowed for an old project storage profile!
						if(((ICommunicationSettings5)device.CommunicationSettings).ScanInformation == null)
						{
							// Project storage profile not up to date?
							Profile profile;
							string projectBackupProfile;
							APEnvironment.ObjectMgr.GetProfile(device.MetaObject.ProjectHandle, out profile, out projectBackupProfile);
							ExactVersionConstraint constraint = profile.GetVersionConstraint(PLUGIN_DEVICE_OBJECT) as ExactVersionConstraint;
							// An old device object plugin version in the profile, or a backup
							// profile that differs from the current one, means the profile must be
							// upgraded before scan information can be stored.
							if ((constraint != null && constraint.Version < REQUIRED_VERSION) ||
								projectBackupProfile != APEnvironment.ProfileName)
							{
								// allow user interaction if the project storage profile is not up to date
								if(bAllowUpgrade)
								{
									// The result of the user's choice decides whether updates stay
									// allowed for the rest of this project, so a declined upgrade
									// is not asked for again until the project changes.
									AllowScanInfoUpdate = APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
								}
								else
								{
									AllowScanInfoUpdate = false;
								}
							}
							else
							{
								// With a current profile the upgrade can be forced without asking.
								APEnvironment.ObjectMgr.ForceUpgradeStorageProfile(device.MetaObject.ProjectHandle);
								AllowScanInfoUpdate = true;
							}
						}

						if(AllowScanInfoUpdate)
						{
							device12.UpdateScanInformation(scaninfo);

							((ICommunicationSettings5)device.CommunicationSettings).TrackingMode = trackingMode;

							bSuccess = true;
						}
					}
					catch
					{
						// Any failure disables further scan updates for this project, so a broken
						// device does not raise the same error on every scan.
						AllowScanInfoUpdate = false;
					}
				}
			}
			return bSuccess;

		}

		/// <summary>
		/// get overriden device identification from settings in main targetsettings section
		/// </summary>
		/// <param name="device">the device</param>
		/// <returns>the overridden device identification or null, if no overriding is necessary
		/// </returns>
		internal static IDeviceIdentification GetOverridenDeviceIdentification(IDeviceObject device)
		{
			DeviceIdentification devid = null;

			if (device != null)
			{
				try
				{
					string overriddenID = GetDeviceID(device);
					// GetDeviceID returns the ID without blanks, so a blank is put back after the
					// fourth character before comparing; for example "ABCD 1234" becomes
					// "ABCD1234" and then "ABCD 1234" again, so an equal result means there is no
					// override and null is returned. An ID shorter than four characters makes
					// Insert throw, which the empty catch turns into null.
					if(overriddenID.Insert(4, " ") != device.DeviceIdentification.Id)
					{
						// convert the device overridden ID to Int64.
						Int64 id = System.Convert.ToInt64(overriddenID, 16);
						devid = new DeviceIdentification(device.DeviceIdentification.Type,  	// type
							id,	          // id
							device.DeviceIdentification.Version);                               // version
					}
				}
				catch
				{}
			}

			return devid;
		}

		/// <summary>
		/// get overridden device ID (from TargetSettings)
		/// </summary>
		/// <param name="device">the device</param>
		/// <returns>the overridden ID or the ID from device identification when TargetSettings has no key defined.</returns>
		internal static string GetDeviceID(IDeviceObject device)
		{
			string id = "";
			if(device != null && device.DeviceIdentification != null)
			{
				id = device.DeviceIdentification.Id.Replace(" ", "");
				ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
				if(ts != null)
				{
					try
					{
						// The device's own ID is passed as the default, so the result is the alias
						// when the target settings define one and the plain ID otherwise.
						string overrriden = ts.GetStringValue(LocalTargetSettings.CommunicationAliasId.Path, id).Replace(" ", ""); 
						if(!String.IsNullOrEmpty(overrriden))
						{
							return overrriden;
						}
					}
					catch
					{}
				}
			}
			return id;
		}

		// Sets the address of a child device, which allows direct communication and is located below the given top level device.
		// The address of the child is built from the address of the parent device followed by the active path from the target settings,
		// the gateway of the parent device is taken over as well.
		// If more than one such child device is found, an error is reported.
		internal static void SetActivePathForChildPlc(IDeviceObject deviceObject, object editor)
		{
			if (deviceObject != null)
			{
				// Only top-level devices with an address are handled, because the child address is
				// built from the parent address.
				if ((deviceObject.MetaObject.ParentObjectGuid != System.Guid.Empty) || (null == deviceObject.CommunicationSettings.Address))
				{
					// Only top device objects are taken into account.
					// Only when an address is available the active path can be calculated
					return;
				}

				ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
				if (ts != null)
				{
					try
					{
						string activePathOfChild = LocalTargetSettings.SetActivePathForChild.GetStringValue(ts);
						if (activePathOfChild != string.Empty)
						{
                            int          devicesWithParentFound = 0;
                            IDeviceObject deviceObject2Set = null;

							// search the devices below this device which allow direct communication
							Guid[] devices = APEnvironment.ObjectMgr.GetAllObjects(deviceObject.MetaObject.ProjectHandle);
                            foreach (Guid g in devices)
                            {
                                if(g==deviceObject.MetaObject.ObjectGuid)
                                {
                                    // skip the device itself
                                    continue;
                                }

                                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, g);
                                if (stub != null && typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                                {
                                    IDeviceObject da = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as IDeviceObject;
                                    if (da != null && da.AllowsDirectCommunication && stub.ParentObjectGuid != Guid.Empty)
                                    {
                                        IMetaObjectStub gwstub = APEnvironment.ObjectMgr.GetMetaObjectStub(stub.ProjectHandle, stub.ParentObjectGuid);
                                        // The parent chain is walked up to the root to find the
                                        // top-level device the child belongs to, however deeply it
                                        // is nested.
                                        while (gwstub.ParentObjectGuid != Guid.Empty)
                                        {
                                            gwstub = APEnvironment.ObjectMgr.GetMetaObjectStub(gwstub.ProjectHandle, gwstub.ParentObjectGuid);
                                        }

                                        if (gwstub.ObjectGuid == deviceObject.MetaObject.ObjectGuid)
                                        {
                                            deviceObject2Set = da;
                                            devicesWithParentFound++;
                                        }
                                    }
                                }
                            }

							// The address is only written when exactly one matching child exists;
							// with several it is unclear which one to change and an error is
							// reported instead.
							if (devicesWithParentFound==1 && deviceObject2Set!=null)
							{
                                string message = string.Format(Strings.Error_FailedToSetActivePathChild_Specific, deviceObject2Set.MetaObject.Name);
                                IDeviceAddress newAddress = deviceObject.CommunicationSettings.Address.Clone() as IDeviceAddress;
                                // set active path of the child behind the address, example path: address 0001.0002, active path 0003.0004 => 0001.0002.0003.0004
                                newAddress.SetAddress(deviceObject.CommunicationSettings.Address.ToString() + "." + activePathOfChild);
                                // Nothing is written when address and gateway already match, so
                                // the project is not modified without need.
                                if (null != deviceObject2Set.CommunicationSettings.Address && 
                                    newAddress.ToString() == deviceObject2Set.CommunicationSettings.Address.ToString() && 
                                    deviceObject2Set.CommunicationSettings.Gateway == deviceObject.CommunicationSettings.Gateway)
                                {
                                    // Active path, address and gateway already set.
                                    return;
                                }

                                try
                                {
                                    deviceObject2Set = APEnvironment.ObjectMgr.GetObjectToModify(deviceObject.MetaObject.ProjectHandle, deviceObject2Set.MetaObject.ObjectGuid).Object as IDeviceObject;

                                    deviceObject2Set.CommunicationSettings.Gateway  = deviceObject.CommunicationSettings.Gateway;
                                    deviceObject2Set.CommunicationSettings.Address  = newAddress;

                                    // The wait cursor is reset in the finally block whether
                                    // storing succeeds or not.
                                    Cursor.Current = Cursors.WaitCursor;
                                    APEnvironment.ObjectMgr.SetObject(deviceObject2Set.MetaObject, true, editor);
                                }
                                catch(Exception ex)
                                {
                                    // An object still checked out for modification is released
                                    // without saving so it is not left locked.
                                    if(deviceObject2Set!=null && deviceObject2Set.MetaObject.IsToModify)
                                    {
								        APEnvironment.ObjectMgr.SetObject(deviceObject2Set.MetaObject, false, editor);
                                    }
								    APEnvironment.MessageService.Error(message + " " + ex.Message, "Error_SettingActivePathForChildFailed");
                                }
                                finally
                                {
                                    Cursor.Current = Cursors.Default;
                                }
							}
                            if (devicesWithParentFound > 1)
                            {
                                APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + Strings.Error_MultipleDevicesFound, "Error_SettingActivePathForChildFailed_TooManyDevicesFound");
                            }
						}
					}
					catch(Exception ex)
					{
						APEnvironment.MessageService.Error(Strings.Error_FailedToSetActivePathChild_Generic + " " + ex.Message, "Error_FailedToSetActivePathChild_Generic");
					}
				}
			}
		}

		/// <summary>
		///  Reset update of scan information for new project.
		/// </summary>
		/// <param name="oldProject">the affected old project</param>
		/// <param name="newProject">the affected new project</param>
		private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			_bUpdateScanInfo = true;
		}

		/// <summary>	
		/// Gets the nearest parent device object of the application object.
		/// </summary>
		/// <param name="guidApplication">the guid of the application object, which has to be searched for a parent device object.</param>
		/// <returns>the nearest parent device object</returns>
		internal static Guid GetParentDeviceForApplication(Guid guidApplication)
		{
			Guid guidParent = Guid.Empty;

			try
			{
				int projecthandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				if (APEnvironment.ObjectMgr.ExistsObject(projecthandle, guidApplication))
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projecthandle, guidApplication);

					while (stub.ParentObjectGuid != Guid.Empty)
					{
						stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projecthandle, stub.ParentObjectGuid);
						// The first device going upward that allows direct communication is
						// returned, so a nested device below a PLC yields that PLC, not the top
						// device; Guid.Empty means none was found or an error occurred.
						if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) &&
							(APEnvironment.ObjectMgr.GetObjectToRead(projecthandle, stub.ObjectGuid).Object as IDeviceObject).AllowsDirectCommunication)
						{
							guidParent = stub.ObjectGuid;
							break;
						}
					}
				}
			}
			catch
			{}

			return guidParent;
		}
        
		/// <summary>
		/// Determines whether the access right page should be shown for entering access rights or not.
		/// </summary>
		/// <param name="device">the device</param>
		/// <returns>a boolean value with the result</returns>
		internal static bool ShowAccessRightsPage(IDeviceObject device)
		{	
			bool bShowAccessRightsPage = false;
			if (device != null)
			{
                // check whether there is at least one IConncector6 (not the dummy IConnector) with (at least one) allowed page equal to "UserManagementPage"
                
                bShowAccessRightsPage = true;

                foreach (IConnector connector in device.Connectors)
			    {
                    IConnector6 connector6 = connector as IConnector6;
                    if (connector6 != null && !connector.IsExplicit)
                    {
                        if (connector6.AllowedPages != null && connector6.AllowedPages.Length > 0)
					    {
                            bShowAccessRightsPage = false;
						    foreach (string s in connector6.AllowedPages)
						    {
							    if (s == "UserManagementPage")
							    {
								    bShowAccessRightsPage = true;
                                    break;
							    }
						    }

                            if (bShowAccessRightsPage)
                            {
                                break;
                            }
					    }
                    }			        
			    }

				// page allowed by the connectors: options and target settings decide
                if (bShowAccessRightsPage)
                {
				    // Even when the connectors allow the page, the option decides, and a target
				    // setting, when present, overrides the option.
				    bShowAccessRightsPage = OptionsHelper.ShowAccessRightsPage;
                    ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
				    ITargetSettings2 ts2 = ts as ITargetSettings2;
					if (ts2 != null && ts2.HasSetting(LocalTargetSettings.ShowAccessRightsPage.Path))
				    {
					    bShowAccessRightsPage = LocalTargetSettings.ShowAccessRightsPage.GetBoolValue(ts);
				    }
                }
			}

			return bShowAccessRightsPage;
		} 

        /// <summary>
        /// Determines whether the device supports synchronous files or not.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Value "true" when the device supports synchronous files. Value "false, when the device does not support synchronous files.</returns>
        internal static bool SupportsSyncFiles(IDeviceObject device)
        {
            bool bSupportsSyncFiles = false;
		    if (device != null)
		    {
                // check whether there is at least one IConncector6 (not the dummy IConnector) with (at least one) allowed page equal to "SyncFilesPage"
                
                bSupportsSyncFiles = true;

                foreach (IConnector connector in device.Connectors)
			    {
                    IConnector6 connector6 = connector as IConnector6;
                    if (connector6 != null && !connector.IsExplicit)
                    {
                        if (connector6.AllowedPages != null && connector6.AllowedPages.Length > 0)
					    {
                            bSupportsSyncFiles = false;
						    foreach (string s in connector6.AllowedPages)
						    {
							    if (s == "SyncFilesPage")
							    {
								   bSupportsSyncFiles = true;
                                   break;
							    }
						    }

                            if (bSupportsSyncFiles)
                            {
                                break;
                            }
					    }
                    }			        
			    }
            }

            if (bSupportsSyncFiles)
            {
                // The page is only useful when there is at least one sync file to show.
                bSupportsSyncFiles = APEnvironment.SyncOnlineFileMgr.GetSyncFileInformation(device.MetaObject.ObjectGuid, OptionsHelper.ShowAllSyncFiles).Count > 0;
            }

            return bSupportsSyncFiles;
        }

        /// <summary>
        /// Determines whether backup and restore is supported or not.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>Value "true" when backup and restore is supported. Value "false" when backup and restore is not supported.</returns>
        internal static bool SupportsBackupAndRestore(IDeviceObject device)
        {
            bool bSupportsBackupAndRestore = false;
            if (null != device)
            {
                // check whether there is at least one IConncector6 (not the dummy IConnector) with (at least one) allowed page equal to "BackupAndRestorePage"

                bSupportsBackupAndRestore = true;

                foreach (IConnector connector in device.Connectors)
                {
                    IConnector6 connector6 = connector as IConnector6;
                    if (null != connector6 && !connector.IsExplicit)
                    {
                        if (null != connector6.AllowedPages && 0 < connector6.AllowedPages.Length)
                        {
                            bSupportsBackupAndRestore = false;
                            foreach (string s in connector6.AllowedPages)
                            {
                                if (s == "BackupAndRestorePage")
                                {
                                    bSupportsBackupAndRestore = true;
                                    break;
                                }
                            }

                            if (bSupportsBackupAndRestore)
                            {
                                break;
                            }
                        }
                    }
                }

            }

            if (bSupportsBackupAndRestore)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
                if (null != ts)
                {
                    Version version;
                    // A runtime version that cannot be parsed disables backup and restore; when no
                    // target settings exist, the connector result stands.
                    if (Version.TryParse(LocalTargetSettings.RuntimeVersion.GetStringValue(ts), out version))
                    {
                        // Backup and restore requires a minimum runtime version
                        bSupportsBackupAndRestore = version >= BRHelper.MINIMUM_REQUIRED_VERSION;
                    }
                    else
                    {
                        bSupportsBackupAndRestore = false;
                    }
                }
            }

            return bSupportsBackupAndRestore;
        }
		
		/// <summary>
		/// Generates an error string from an exception for the device ping or identification service.
		/// </summary>
		/// <param name="exception">the exception</param>
		/// <returns>the error description</returns>
		internal static string GetFormattedExceptionString(Exception exception)
		{
			string error = string.Empty;

			if (exception != null)
			{
				error = exception.Message;
				if (exception is TargetMismatchException2)
				{
					TargetMismatchException2 tme = exception as TargetMismatchException2;		   
					StringBuilder sb = new StringBuilder();
					sb.Append(exception.Message);
					sb.AppendLine();
					// Each mismatch flag adds one line, so a type and version mismatch yields two
					// extra lines after the message.
					if (((tme.GetMismatchReason & TargetMismatchTypes.Type)) > 0)
					{
						sb.AppendLine();
						sb.AppendFormat(Strings.TargetMismatch_Type, tme.DeviceIdSettings.Type, tme.DeviceId.Type);
					}
					if (((tme.GetMismatchReason & TargetMismatchTypes.Id)) > 0)
					{
						sb.AppendLine();
						sb.AppendFormat(Strings.TargetMismatch_Id, tme.DeviceIdSettings.Id, tme.DeviceId.Id);
					}
					if (((tme.GetMismatchReason & TargetMismatchTypes.Version)) > 0)
					{
						sb.AppendLine();
						sb.AppendFormat(Strings.TargetMismatch_Version, tme.DeviceIdSettings.Version, tme.DeviceId.Version);
					}
					error = sb.ToString();		
				}
				else if (exception is GWNumRequestsException)
				{
					error = Strings.ErrorScanAlreadyInProgress;
				}
				else if (exception is InvalidOnlineConfigException)
				{
					error = Strings.ErrNotConnected;
				}
			}

			return error;
		}

		/// <summary>
		/// returns the ip address from gateway parameters. Ip address must be local!
		/// </summary>
		/// <param name="data">favorites data</param>
		/// <param name="ipaddress">ip address</param>
		/// <param name="usPort">port number</param>
		/// <param name="gateway">gateway object</param>
		/// <returns>false, if gateway, its parameters or ip address/port are invalid or null, true otherwise</returns>
		internal static bool CheckLocalGateway(FavoriteData data, out IPAddress ipaddress, out ushort usPort, out IGateway gateway)
		{			
			ipaddress = null;
			// The port defaults to 11743 and is only replaced when the gateway has a third
			// parameter; on any failure all outputs are reset to these defaults.
			usPort = 11743;
			gateway = null;
			try
			{
				if (data != null && data.Gateway != Guid.Empty)
				{ 
					gateway = APEnvironment.OnlineMgr.GetGateway(data.Gateway);
					if (gateway != null)
					{
						IGatewayParams parameters = gateway.DriverParameters;
											
						LocalIPCheck check = new LocalIPCheck();
						if (parameters.Ids.Length > 0)
						{
							// Parameter 0 is taken as the host and parameter 2 as the port.
							string host = parameters[0L].ToString();
							
							// localhost must be replaced by IP address
							if(host == "localhost")
							{
								host = "127.0.0.1";
							}
							
							if (check.CheckLocalIP(host))
							{
								ipaddress = IPAddress.Parse(host);
							
								if (parameters.Ids.Length > 2)
								{
									usPort = UInt16.Parse(parameters[2L].ToString());
								}

								return true;
							}
						}
					}
				}
			}
			catch
			{
				ipaddress = null;
				usPort = 11743;
				gateway = null;
				return false;
			}
			
			return false;
		}

		/// <summary>
		///   checks the matching of device ID and type; either completely or only product family (in case of a set active path)
		/// </summary>
		/// <param name="devidToMatch">the device ID to be matched to</param>
		/// <param name="devidToCheck">the device ID to be checked</param>
		/// <param name="bIsSettingActivePath">true for setting active path, false for general use case</param>
		/// <param name="stErrorText">error text, if matching fails</param>
		/// <returns>true for successful matching</returns>
		internal static bool CheckDeviceIdent(IDeviceIdentification devidToMatch, IDeviceIdentification devidToCheck, bool bIsSettingActivePath, out string stErrorText)
		{
			stErrorText = string.Empty;
			bool bMatch = false;

			if(devidToMatch != null && devidToCheck != null)
			{
				if (APEnvironment.CustomDeviceIdentificationFilterOrNull != null)
				{
				    // A custom filter takes precedence over the older activator; without either,
				    // ID (case-insensitive) and type must match, while the version is not
				    // compared.
				    bMatch = APEnvironment.CustomDeviceIdentificationFilterOrNull.IsFilterPassed(devidToMatch, 
						devidToCheck, bIsSettingActivePath, out stErrorText);
				}
				else if (APEnvironment.CustomDeviceIdentificationActivatorOrNull != null)
				{
					// compatibility for older implementations
					bMatch = APEnvironment.CustomDeviceIdentificationActivatorOrNull.IsMatch(devidToMatch, 
						devidToCheck, bIsSettingActivePath, ref stErrorText);
				}
				else if (devidToMatch.Id.ToUpperInvariant() == devidToCheck.Id.ToUpperInvariant() &&
				         devidToMatch.Type == devidToCheck.Type)
				{
					bMatch = true;
				}
			}
			return bMatch;
		}

		/// <summary>
		/// Determines whether Secure Online Mode is disabled by TargetSettings.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>Value "true" when Secure Online Mode is disabled by TargetSettings. Value "false" when Secure Online Mode is allowed.</returns>
		internal static bool IsSecureOnlineModeDisabled(IDeviceObject device)
		{
			if (null != device)
			{
				try
				{
					// generic gateway not supports secure online mode
					if (device.DeviceIdentification.Type == 4098)
					{
						return true;
					}

					ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
					// Missing target settings or settings that cannot be read end in the catch,
					// which leaves secure online mode allowed.
					return LocalTargetSettings.DisableSecureOnlineMode.GetBoolValue(ts);
				}
				catch
				{
                }
			}

			return false;
		}

		/// <summary>
		/// Determines whether secure online mode is available.
		/// </summary>
		/// <param name="commSettings">The communication settings.</param>
		/// <param name="device">The device.</param>
		/// <returns>Value "true" when online mode is available; otherwise "false".</returns>
		internal static bool HasSecureOnlineMode(ICommunicationSettings commSettings, IDeviceObject device)
		{
			if (null == commSettings || IsSecureOnlineModeDisabled(device))
			{
				return false;
			}

			// Interface version 2 carries the flag directly; otherwise both generic functions must
			// exist, since getting and setting are both needed.
			if (commSettings is ICommunicationSettings2)
			{
				return true;
			}
			else
			{
				IGenericInterfaceExtensionProvider genericProvider = commSettings as IGenericInterfaceExtensionProvider;
				if (null != genericProvider &&
					genericProvider.IsFunctionAvailable("GetSecureOnlineMode") &&
					genericProvider.IsFunctionAvailable("SetSecureOnlineMode"))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the device's secure online mode flag.
		/// </summary>
		/// <param name="commSettings">The communication settings.</param>
		/// <param name="device">The device.</param>
		/// <returns>The secure online mode flag.</returns>
		internal static bool GetSecureOnlineMode(ICommunicationSettings commSettings, IDeviceObject device)
		{
			if (IsSecureOnlineModeDisabled(device))
			{
				return false;
			}

			ICommunicationSettings2 commSettings2 = commSettings as ICommunicationSettings2;
			if (null != commSettings2)
			{
				return commSettings2.SecureOnlineMode;
			}
			else
			{
				IGenericInterfaceExtensionProvider genericProvider = commSettings as IGenericInterfaceExtensionProvider;
				if (null != genericProvider &&
					genericProvider.IsFunctionAvailable("GetSecureOnlineMode"))
				{
					XmlDocument input = new XmlDocument();
					XmlElement root = input.CreateElement("Input");
					input.AppendChild(root);
					XmlDocument output = genericProvider.CallFunction("GetSecureOnlineMode", input);
					// The generic function answers with an XML document whose root text is an XML
					// boolean such as "true" or "false".
					return XmlConvert.ToBoolean(output.DocumentElement.InnerText);
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the device's secure online mode flag.
		/// </summary>
		/// <param name="commSettings">The communication settings.</param>
		/// <param name="bSecureOnlineMode">The secure online mode flag.</param>
		/// <param name="device">The device.</param>
		internal static void SetSecureOnlineMode(ICommunicationSettings commSettings, bool bSecureOnlineMode, IDeviceObject device)
		{
			if (IsSecureOnlineModeDisabled(device))
			{
				// A device that disables secure online mode is always written as false, whatever
				// was requested.
				bSecureOnlineMode = false;
			}

			// set interface secure online mode when available
			ICommunicationSettings2 commSettings2 = commSettings as ICommunicationSettings2;
			if (null != commSettings2)
			{
				commSettings2.SecureOnlineMode = bSecureOnlineMode;
			}
			else
			{
				// call generic function "SetSecureOnlineMode"
				IGenericInterfaceExtensionProvider genericProvider = commSettings as IGenericInterfaceExtensionProvider;
				if (null != genericProvider &&
					genericProvider.IsFunctionAvailable("SetSecureOnlineMode"))
				{
					XmlDocument input = new XmlDocument();
					XmlElement root = input.CreateElement("Input");
					input.AppendChild(root);
					XmlElement valueNode = input.CreateElement("value");
					// The value is written in XML boolean form so the generic function can read it
					// back with XmlConvert.
					XmlText valueText = input.CreateTextNode(XmlConvert.ToString(bSecureOnlineMode));
					valueNode.AppendChild(valueText);
					input.DocumentElement.AppendChild(valueNode);
					genericProvider.CallFunction("SetSecureOnlineMode", input);
				}
			}
		}

		/// <summary>
		/// Checks whether two scan informations are equal.
		/// </summary>
		/// <param name="scan1"></param>
		/// <param name="scan2"></param>
		/// <returns>Value "true" when scan informations are equal.</returns>
		internal static bool ScanInfosAreEqual(IScanInformation scan1, IScanInformation scan2)
		{
			bool bReturn = false;

			// All seven fields must match, and two null scans count as not equal.
			if ((null != scan1) && (null != scan2) &&
				scan1.IPAddressAndPort == scan2.IPAddressAndPort &&
				scan1.DeviceName == scan2.DeviceName &&
				scan1.TargetID == scan2.TargetID &&
				scan1.TargetName == scan2.TargetName &&
				scan1.TargetType == scan2.TargetType &&
				scan1.TargetVendor == scan2.TargetVendor &&
				scan1.TargetVersion == scan2.TargetVersion)
				return true;

			return bReturn;
		}

		/// <summary>
		/// Is updating the scan information from the network scan supported.
		/// This option is required to suppress the message, which starts updating the scan information during a scan from the IEC project.
		/// </summary>
		/// <returns>
		/// true, when not otherwise defined into a file
		/// <OEMSetting version="1">
		///		<Settings>
		///			<Setting pluginName="DeviceCommunicationEditor">
		///				<![CDATA[IsUpdatingDevicesFromNetworkScanSupported]]>
		///			</Setting>
		///		</Settings>
		///		<!--If the file is placed in the options directory then this element is ignored.
		///			Style-options overwritten by the smc- or sdb-XML file-->
		///		<Options index="1">
		///			<Option name="IsUpdatingDevicesFromNetworkScanSupported" type="boolean">false</Option>
		///		</Options>
		/// </OEMSetting>
		/// </returns>
		internal static bool IsUpdatingDeviceFromNetworkScanSupported()
		{
			// Updating from a network scan is supported unless a customization sets it otherwise;
			// a value that cannot be read as boolean also gives true.
			if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceCommunicationEditor",
																"IsUpdatingDevicesFromNetworkScanSupported"))
			{
				try
				{
					return APEnvironment.Engine.OEMCustomization.GetBoolValue("DeviceCommunicationEditor",
						"IsUpdatingDevicesFromNetworkScanSupported");
				}
				catch
				{
				}
			}
			return true;
		}

		/// <summary>
		///   calls the gateway dialog and adds a gateway according to the chosen parameters
		/// </summary>
		/// <returns>the reference for the gateway</returns>
		internal static IGateway AddGatewayWithDialogue()
		{		
			GatewayForm gf = new GatewayForm();
			DialogResult that = gf.ShowDialog(APEnvironment.FrameForm);
			IGateway gateway = null;				
			if (that == DialogResult.OK)
			{
				try
				{
					gateway = APEnvironment.OnlineMgr.AddGateway(gf.GatewayName, 
						gf.GatewayDriverItem.Driver.DriverGuid, 
						gf.GatewayDriverItem.Params);					
				}
				catch
				{}
			}
									
			return gateway;
		}

		/// <summary>
		///   removes a gateway with help of the guid
		/// </summary>
		/// <param name="guidGateway">the id of gateway to be removed</param>
		/// <returns>true for successful removing</returns>
		internal static bool RemoveGateway(Guid guidGateway)
		{
			try
			{				
				APEnvironment.OnlineMgr.RemoveGateway(guidGateway);
				return true;
			}
			catch
			{}				
			return false;
		}

		/// <summary>
		///   Gets the (ordered) favorite gateways
		/// </summary>
		/// <returns>Sorted FavoriteData list.</returns>
		internal static IList<FavoriteData> GetFavoriteGateways()
		{
			LList<FavoriteData>  favsSorted = new LList<FavoriteData>();
			LList<FavoriteData>  favs = new LList<FavoriteData>();
			
			IGateway[]	gateways = APEnvironment.OnlineMgr.GetGateways();
			if (gateways != null)
			{
				foreach(IGateway gw in gateways)
				{
					if (!gw.Flags.HasFlag(GatewayFlags.Internal) && !gw.Flags.HasFlag(GatewayFlags.Invisible))
					{
						// at this point we know, we have selected the non-local network items
						// We need to build a list on which we can then do a sorting
				
						FavoriteData data = CreateFavoriteGateway(gw);
						if (data != null)
						{
							favs.Add(data);
						}
					}
				}
			}

 
			// sorting of the (alread stored) favorites
			IList<Guid> favIds = OptionsHelper.GatewayFavorites;

			// list empty, return unsorted gateways
			if (favs.Count == 0 || favIds == null || favIds.Count == 0)
			{
				return favs;
			}

			// we have a list with favorites
			foreach (Guid id in favIds)
			{
				// The inner loop breaks right after Remove, so the list is not enumerated again
				// after being changed.
				foreach (FavoriteData d in favs)
				{
					if (d.Gateway == id)
					{
						// we found the favorite, add it to the sortes list
						favsSorted.Add(d);

						// and remove it from unordered list
						favs.Remove(d);
						break;
					}
				}
			}


			// do we still have some items not in favorites list?
			if (favs.Count > 0)
			{
				foreach (FavoriteData d in favs)
				{
					// just add them to the end of the list
					// when applying default sorting, they will not be considered...
					// after sorting, they can be reordered ...
					favsSorted.Add(d);
				}
			}
			return favsSorted;
		}

		/// <summary>
		/// Updates the gateway parameters and the gateway name from the favorite.
		/// </summary>
		/// <param name="gateway"></param>
		/// <param name="favorite"></param>
		private static void UpdateGatewayData(IGateway gateway, FavoriteData favorite)
		{
			try
			{			
				IGatewayParams pars = gateway.DriverParameters;
				
				// find matching IDs between item descriptions and driver description
				IGatewayParamDescription[] descs = gateway.Driver.GetParameterDescriptions();
		    
				for (int i = 0; i < descs.Length; i++)
				{
					IGatewayParamDescription paramDescr = descs[i];
					// Parameters are matched by their description name, since the favorite stores
					// names and values but no parameter IDs.
					Tuple<string, string> tpDescr = favorite.Descriptions.Find(delegate (Tuple<string, string> d)
						{ return d.Item1 == paramDescr.Name; } );

					if (tpDescr != null)
					{
						// The stored text is converted to the driver's parameter type; a value
						// that does not parse throws, and the empty catch then leaves the gateway
						// unchanged.
						object paramValue = ConvertToGatewayParameter(tpDescr.Item2, paramDescr.ParamType);
						pars[paramDescr.Id] = paramValue;
					}
				}

				gateway.DriverParameters = pars;
				gateway.Name = favorite.Identifier; 
			}
			catch
			{}
		}

		/// <summary>
		/// Stores the gateway favorites back into APEnvironment gateway list.
		/// </summary>
		/// <param name="favorites">User-sorted favorites.</param>
		internal static void SaveFavoriteGateways(IList<FavoriteData> favorites)
		{
			LList<Guid> orderedList = new LList<Guid>();

			if (favorites== null || favorites.Count == 0)
			{
				return;
			}
		
			IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();
			if (gateways == null || gateways.Length == 0)
			{
				return;
			}

			foreach (IGateway gw in gateways)
			{
				if (!gw.Flags.HasFlag(GatewayFlags.Internal) && !gw.Flags.HasFlag(GatewayFlags.Invisible))
				{
					// The stored order follows the order of the online manager's gateways, not the
					// order of the list passed in, and gateways without a favorite are left out.
					FavoriteData favorite = favorites.FirstOrDefault(d => d.Gateway == gw.GatewayGuid);
					if (favorite != null)
					{
						UpdateGatewayData(gw, favorite);
						orderedList.Add(favorite.Gateway);
					}
				}
			}

			// store list of favorites 
			OptionsHelper.GatewayFavorites = orderedList;
		}

		/// <summary>
		/// Create a single FavoriteData object for gateway details
		/// </summary>
		/// <param name="gateway">gateway</param>
		/// <returns></returns>
		internal static FavoriteData CreateFavoriteGateway(IGateway gateway)
		{
			FavoriteData data = null;

			// when the driver is invalid, we can't create the favorite ...
			if (gateway != null && gateway.Driver != null)
			{
				try
				{
					// here we get the list of parameters describing the network driver and its parameters
					IGatewayParamDescription[] pars = gateway.Driver.GetParameterDescriptions();

					if (pars != null)
					{
						List<Tuple<string, string>> descriptionList = new List<Tuple<string, string>>();
		    
						foreach (IGatewayParamDescription paramDescr in pars)
						{
							// get "this" specific gateway network driver parameter value 					
							string paramValue = (gateway.DriverParameters[paramDescr.Id]).ToString();

							// Parameters with an empty value or name are skipped, since they could
							// not be matched back by name later.
							if (string.IsNullOrWhiteSpace(paramValue) || string.IsNullOrWhiteSpace(paramDescr.Name))
							{
								// something is wrong, so we just confine this item to be added ... 
								continue;
							}

							Tuple<string, string> tpDescr = new Tuple<string, string>(paramDescr.Name, paramValue);
							descriptionList.Add(tpDescr);
						}

						// use von favData constructor to create a new favorite
						data = new FavoriteData(gateway.Name, descriptionList, DeviceTrackingMode.Dummy, gateway.GatewayGuid, string.Empty);
					}
				}
				catch
				{}
			}

			return data;
		}

		/// <summary>
		/// Gets the standard gateway.
		/// </summary>
		/// <returns></returns>
		internal static IGateway AddStandardGateway()
		{
			IGateway gateway = null;
			try
			{
				IList<IGatewayDriver> drivers = APEnvironment.OnlineMgr.GetGatewayDrivers();	
				foreach (IGatewayDriver driver in drivers)
				{
					if (driver.DriverGuid == DeviceCommunicationHelper.TCP_DRIVER_GUID)
					{
						IGatewayParams pars = driver.CreateParams();						
						// Only a gateway for the TCP driver is created, with the driver's default
						// parameters.
						gateway = APEnvironment.OnlineMgr.AddGateway("Gateway-1", driver.DriverGuid, pars);
					}
				}

			}
			catch
			{
			}

			return gateway;
		}

		/// <summary>
		///   creates a FavoriteData object by a given device object
		/// </summary>
		/// <param name="deviceObject">the device object</param>
		/// <param name="bStoreNetworkSettingsInProject">indicates, if network settings are stored in project or not.</param>
		/// <returns>the created favorite</returns>
		internal static FavoriteData CreateFavoritePlcFromDevice(IDeviceObject deviceObject, bool bStoreNetworkSettingsInProject)
		{
			FavoriteData data = null;
			
            string stIdentifier = string.Empty;
			string stAddress    = string.Empty;

			DeviceTrackingMode        dtTrackingMode  = DeviceTrackingMode.Dummy; 
			Guid                      guidGateway     = Guid.Empty;
			bool                      saveCommLikeDemo = false;

			List<Tuple<string, string>> descriptionList = new List<Tuple<string, string>>();

			// check for valid communication settings ...
			if (deviceObject != null && deviceObject.CommunicationSettings != null)
			{
				guidGateway = deviceObject.CommunicationSettings.Gateway;

				// when the communication settings object has no scan information we save the data by address only
				if (deviceObject.CommunicationSettings is ICommunicationSettings5 commSet5)
				{
					dtTrackingMode = commSet5.TrackingMode;

					IScanInformation scanInfo = commSet5.ScanInformation;

					// saving the device communication settings may be denied - so we cannot access the device segment and must not access details						
					if (bStoreNetworkSettingsInProject && scanInfo != null)
					{
						Tuple<string, string> tpDescr;
						tpDescr = new Tuple<string, string>(Strings.PropertyNodeName, scanInfo.DeviceName);
						descriptionList.Add(tpDescr);
		    
						// first get the address, then the scan may have provided an IP address
						if (deviceObject.CommunicationSettings.Address != null)
						{
							stAddress = deviceObject.CommunicationSettings.Address.ToString();
							tpDescr   = new Tuple<string, string>(Strings.PropertyAddress, stAddress);
							descriptionList.Add(tpDescr);
						}
				
						// if we have a valid IP address, we use this address preferred
						if (!String.IsNullOrWhiteSpace(scanInfo.IPAddressAndPort))
						{
							dtTrackingMode   = DeviceTrackingMode.IPAddressTcp;
							stIdentifier     = scanInfo.IPAddressAndPort;
							tpDescr = new Tuple<string, string>(Strings.PropertyIPAddress, scanInfo.IPAddressAndPort);
							descriptionList.Add(tpDescr);
						}
						else if (dtTrackingMode == DeviceTrackingMode.SystemAddress || dtTrackingMode == DeviceTrackingMode.Dummy)
						{
							// The address is written in brackets, for example "[0001.0002]", which
							// is the form IsValidSystemAddress accepts.
							stIdentifier = stIdentifier = "[" + stAddress + "]";
							dtTrackingMode = DeviceTrackingMode.SystemAddress;
						}
						else if (dtTrackingMode == DeviceTrackingMode.Name)
						{
							stIdentifier = (deviceObject.CommunicationSettings as ICommunicationSettings2).Name;
						}

						if (!string.IsNullOrWhiteSpace(scanInfo.TargetID))
						{
							tpDescr = new Tuple<string, string>(Strings.PropertyTargetId, scanInfo.TargetID);
							descriptionList.Add(tpDescr);
						}

						if (!string.IsNullOrWhiteSpace(scanInfo.TargetType))
						{
							tpDescr = new Tuple<string, string>(Strings.PropertyTargetType, scanInfo.TargetType);
							descriptionList.Add(tpDescr);
						}

						if (!string.IsNullOrWhiteSpace(scanInfo.TargetVendor))
						{
							tpDescr = new Tuple<string, string>(Strings.PropertyTargetVendor, scanInfo.TargetVendor);
							descriptionList.Add(tpDescr);
						}

						if (!string.IsNullOrWhiteSpace(scanInfo.TargetVersion))
						{
							tpDescr = new Tuple<string, string>(Strings.PropertyTargetVersion, scanInfo.TargetVersion);
							descriptionList.Add(tpDescr);
						}

						data = new FavoriteData(stIdentifier, descriptionList, dtTrackingMode, guidGateway, stAddress);
					}
					else
					{
						// no scan information available: save by address
						saveCommLikeDemo = true;
					}
				}
			}

			// save the settings by address and name only
			if (saveCommLikeDemo)
			{
				// link to communication settings interface version 2 to get name at least
				ICommunicationSettings2 commSet2 = deviceObject.CommunicationSettings as ICommunicationSettings2;
				if (commSet2 != null && deviceObject.CommunicationSettings.Address != null)
				{
					stIdentifier     = "[" + deviceObject.CommunicationSettings.Address.ToString() + "]";
					stAddress        = deviceObject.CommunicationSettings.Address.ToString();
					dtTrackingMode   = DeviceTrackingMode.SystemAddress;
					Tuple<string, string> tpDescr = new Tuple<string, string>(Strings.PropertyNodeName, commSet2.Name);
					descriptionList.Add(tpDescr);
					data = new FavoriteData(stIdentifier, descriptionList, dtTrackingMode, guidGateway, stAddress);	
				}
			}

			return data;
		}

		/// <summary>
		///   creates a basic favorite PLC with description for device dialog (before scanning)
		/// </summary>
		/// <param name="stIdentifier">the address</param>
		/// <param name="addDeviceMode">the add device mode</param>
		/// <param name="stElreviaAddress">the elrevia specific address</param>
		/// <returns>new initialized FavoriteData object</returns>
		internal static FavoriteData CreateBasicPlc(string stIdentifier, DeviceTrackingMode addDeviceMode, string stElreviaAddress)
		{
			List<Tuple<string, string>> descriptionList = new List<Tuple<string, string>>(); // no descriptions ...

			return new FavoriteData(stIdentifier, descriptionList, addDeviceMode, Guid.Empty, stElreviaAddress); 
		}

		/// <summary>
		///   how to create a PLC from an xml node
		/// </summary>
		/// <param name="xml">the affected xml document </param>
		/// <returns>an new initialized FavoriteData object</returns>
		internal static FavoriteData CreateFavoritePlcFromXml(XmlNode xml)
		{
			FavoriteData data = null;
			
			try
			{
				string stIdentifier  = string.Empty;
				Guid   guidGateway   = Guid.Empty;
				string stFenvavelAddress  = string.Empty;
				List<Tuple<string, string>> descriptionList = new List<Tuple<string, string>>();
				DeviceTrackingMode dtTrackingMode = DeviceTrackingMode.SystemAddress;

				// decode the serialized xml to a favorite
				foreach (XmlElement child in xml.ChildNodes)
				{
					switch (child.Name)
					{
						case "Identifier": stIdentifier = child.InnerText; break;

						case "FenvavelAddress": stFenvavelAddress = child.InnerText; break;

						case "GatewayGuid": guidGateway = new Guid(child.InnerText); break;

						case "AddDeviceMode":
							UInt16 ui16ADM = 0;
							// only values within the number of defined tracking modes are accepted
							if (UInt16.TryParse(child.InnerText, out ui16ADM) &&  ui16ADM < Enum.GetNames(dtTrackingMode.GetType()).Length)
							{
								dtTrackingMode = (DeviceTrackingMode)ui16ADM;
							}
							break;             
                        
						case "Description":
							string name = string.Empty;
                            string val  = string.Empty;

							// The first attribute is taken as the description key; known keys are
							// mapped to the localized property names so they match the names used
							// when favorites are built from devices, and unknown keys are kept as
							// they are.
							switch(child.Attributes[0].Value)
							{
								case "DeviceName":
									name = Strings.PropertyNodeName;
									break;
								
								case "TargetID":
									name = Strings.PropertyTargetId;
									break;
								
								case "TargetName":
									name = Strings.PropertyTargetName;
									break;
								
								case "TargetType":
									name = Strings.PropertyTargetType;
									break;
								
								case "TargetVendor":
									name = Strings.PropertyTargetVendor;
									break;
								
								case "TargetVersion":
									name = Strings.PropertyTargetVersion;
									break;
								
								case "IPAddressAndPort":
									name = Strings.PropertyIPAddress;
									break;

								default:
									name = child.Attributes[0].Value;
									break;
							}
							val = child.InnerText;
							Tuple<string, string> tpDescr = new Tuple<string, string>(name, val);
							descriptionList.Add(tpDescr);
							break;
					}
				}		
				// A PLC without an identifier is dropped, since the identifier is what the
				// favorite is shown and matched by.
				if (!string.IsNullOrWhiteSpace(stIdentifier))
				{
					data = new FavoriteData(stIdentifier, 
						descriptionList, 
						dtTrackingMode, 
						guidGateway,
						stFenvavelAddress);
				}
			}
			catch
			{
			}

			return data;
		}

		/// <summary>
		///   gets the favorites from the xml stored in option file
		/// </summary>
		/// <returns>list of favorite PLCs</returns>
		internal static List<FavoriteData> ReadFavoritesFromOptionXml()
		{
			string xml = OptionsHelper.CommunicationFavorites;
			List<FavoriteData> favorites = new List<FavoriteData>();

			if (!string.IsNullOrWhiteSpace(xml))
			{	
				try
				{
					XmlDocument document = new XmlDocument();
					// No resolver is set, so loading the option text never fetches external
					// entities or documents.
					document.XmlResolver = null;
					document.LoadXml(xml);
				
					// Each PLC element is decoded on its own; one that cannot be decoded yields
					// null and is left out instead of stopping the whole list.
					foreach (XmlElement element in document.GetElementsByTagName("PLC"))
					{
						FavoriteData favorite = CreateFavoritePlcFromXml(element);
						if (favorite != null)
						{
							favorites.Add(favorite); 
						}
					}
				}
				catch(Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "Error_ReadingFavoritesFromXmlFailed");
				}
			}

			// On the very first run with no stored favorites, the local machine name is offered as
			// a name-tracked PLC and a standard gateway is created when none exists; the flag is
			// then cleared so this happens only once.
			if (favorites.Count == 0 && OptionsHelper.IsFirstTime)
			{
				FavoriteData favorite = CreateBasicPlc(Environment.MachineName, DeviceTrackingMode.Name, string.Empty);
				favorites.Add(favorite);

				IList<FavoriteData> gateways = GetFavoriteGateways();
				if (gateways == null || gateways.Count == 0)
				{
					AddStandardGateway();
				}

				OptionsHelper.IsFirstTime = false;
			}
			return favorites;
		}

		/// <summary>
		///   creates an xml string from a FavoriteData object
		/// </summary>
		/// <param name="data">the affected FavoriteData</param>
		/// <returns>the created xml string</returns>
		internal static string CreateXmlStringFromFavoritePlc(FavoriteData data)
		{
			string xml = string.Empty;

			if (data != null)
			{
				xml  = "<PLC>" + NL;
				xml += TAB + "<Identifier>" + data.Identifier + "</Identifier>" + NL;
				xml += TAB + "<FenvavelAddress>" + data.ElreviaAddress + "</FenvavelAddress>" + NL;
				xml += TAB + "<GatewayGuid>" + data.Gateway.ToString() + "</GatewayGuid>" + NL;
				// The mode is written as its numeric value, which is what the reader parses back
				// with UInt16.TryParse.
				xml += TAB + "<AddDeviceMode>" + ((byte)data.AddDeviceMode).ToString() + "</AddDeviceMode>" + NL;

				// Only the known properties are written; the node name and any unknown description
				// are not stored and are lost on the next read.
				foreach (Tuple<string, string> tpDescr in data.Descriptions)
				{
					if (tpDescr.Item1 == Strings.PropertyTargetId)
					{
						xml += TAB + "<Description name=\"TargetID\">" + tpDescr.Item2 + "</Description>" + NL;
					}
					else if (tpDescr.Item1 == Strings.PropertyTargetName)
					{
						xml += TAB + "<Description name=\"TargetName\">" + tpDescr.Item2 + "</Description>" + NL;
					}
					else if (tpDescr.Item1 == Strings.PropertyTargetType)
					{
						xml += TAB + "<Description name=\"TargetType\">" + tpDescr.Item2 + "</Description>" + NL;
					}
					else if (tpDescr.Item1 == Strings.PropertyTargetVendor)
					{
						xml += TAB + "<Description name=\"TargetVendor\">" + tpDescr.Item2 + "</Description>" + NL;
					}
					else if (tpDescr.Item1 == Strings.PropertyTargetVersion)
					{
						xml += TAB + "<Description name=\"TargetVersion\">" + tpDescr.Item2 + "</Description>" + NL;
					}
					else if (tpDescr.Item1 == Strings.PropertyIPAddress)
					{
						xml += TAB + "<Description name=\"IPAddressAndPort\">" + tpDescr.Item2 + "</Description>" + NL;
					}
				}
				xml += "</PLC>";
			}
			return xml;
		}

		/// <summary>
		///   writes the list of favorite PLCs to the option xml
		/// </summary>
		/// <param name="favorites">the favorites to bestored</param>
		internal static void WriteFavoritesToOptionXml(List<FavoriteData> favorites)
		{
			string xml = "<Favorites>" + NL;
			if (favorites != null && favorites.Count > 0)
			{
				foreach (FavoriteData data in favorites)
				{
					string plcXml = CreateXmlStringFromFavoritePlc(data);
					if (!string.IsNullOrWhiteSpace(plcXml))
					{
						xml = xml + plcXml + NL;
					}
				}
			}
			xml += "</Favorites>";

			OptionsHelper.CommunicationFavorites = xml;
		}

		/// <summary>
		///   creates a dummy node with gateway or device text according to flag parameter
		/// </summary>
		/// <param name="bIsGateway">gateway flag - true for creation of gateway node, false for device node</param>
		/// <returns>the created device or gateway dummy node</returns>
		internal static FavoriteData CreateDummyNode(bool bIsGateway)
		{
			string stDummyNodeText = Strings.NoActiveDevice;
			if (bIsGateway)
			{
				stDummyNodeText = Strings.NoActiveGateway;
			}
			return new FavoriteData(stDummyNodeText,
			                        new List<Tuple<string, string>>(), // no descriptions
			                        DeviceTrackingMode.Dummy,
			                        Guid.Empty,
			                        string.Empty);		
		}

		/// <summary>
		///  determines the target addressing mode criteria (probably one of the classes name, address or ip address)
		/// </summary>
		/// <param name="stInput">the device identified by a string</param>
		/// <returns>the target addressing mode criteria</returns>
		internal static DeviceTrackingMode DetermineAddDeviceMode(string stInput)
		{
			IOnlineUtility2 onlUtil = APEnvironment.TryCreateOnlineUtility2();

			// is it a system address?
			if (IsValidSystemAddress(stInput))
			{
				// The order of the checks decides the mode: a bracketed system address wins over
				// an IP address, which wins over a DNS name, and any other non-empty text up to 64
				// characters counts as a name.
				return DeviceTrackingMode.SystemAddress;
			}

			// is it an ip address?
			IPAddress ip;
			UInt16 usPort;
			if (IsValidIPAddress(stInput, out ip, out usPort))
			{
				return DeviceTrackingMode.IPAddressTcp;
			}
			
			// is it a DNS address to an ip address?
			if (onlUtil != null && onlUtil.IsValidDns(stInput))
			{
				onlUtil.TryGetIpFromDns(stInput, out ip, out usPort);
				return DeviceTrackingMode.DNS;
			}

			// is it a name?
			if (IsValidName(stInput))
			{
				return DeviceTrackingMode.Name;
			}
			// The dummy mode marks invalid input, so the node is not added in the communication
			// settings dialog.
			return DeviceTrackingMode.Dummy; // use this as invalid, as otherwise the node would be addeded in the communication settings dialog
		}

		/// <summary>
		///   checks on a system address
		/// </summary>
		/// <param name="stInput">the string potentially containing a system address</param>
		/// <returns>true for successful result</returns>
		internal static bool IsValidSystemAddress(string stInput)
		{
			stInput = stInput.ToUpperInvariant();
			// A single "[" both starts and ends with a bracket, so the length check is needed to
			// keep Substring from getting a negative length.
			if (!stInput.StartsWith(@"[") || !stInput.EndsWith(@"]") || stInput.Length < 2)
			{
				return false;
			}

			// The brackets are stripped, so "[0001.0002]" is checked as "0001.0002"; the input was
			// upper-cased first, so lowercase hex digits are accepted too.
			stInput = stInput.Substring(1, stInput.Length - 2);
			// Up to four characters only one group of exactly four hex digits can match.
			if (stInput.Length <= 4)
			{
				Regex rxSingleThing = new Regex(@"\b[A-F0-9]{4}\b");
				if (rxSingleThing.IsMatch(stInput))
				{
					return true;
				}
			}
			else if (stInput.Length <= 74)
			{
				// The repetition count is derived from the inner length: each further group
				// ".XXXX" adds five characters, so "0001.0002" (9 characters) gives 9 / 5 = 1
				// repetition and the longest accepted input, 74 characters, gives 14 repetitions
				// after the first group, 15 groups in all.
				Regex rxMultipleThings = new Regex(@"\b[A-F0-9]{4}([.]{1}[A-F0-9]{4}){" + (stInput.Length / 5).ToString() + @"}\b");
				if (rxMultipleThings.IsMatch(stInput))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		///  checks whether the string is a valid ip address
		/// </summary>
		/// <param name="stInput">string containing the ip address</param>
		/// <param name="ip">proposed ip address</param>
		/// <param name="usPort">proposed ip port</param>
		/// <returns>true for successful determination</returns>
		internal static bool IsValidIPAddress(string stInput, out IPAddress ip, out UInt16 usPort)
		{
			// default port
			usPort = 11740;
			// Without a port 11740 is used; the text is split at the first colon, so a second
			// colon, as in IPv6 notation, is rejected.
			ip=null;

			if (stInput.Contains(@":"))
			{
				Int32 iPos = stInput.IndexOf(@":");
				string stPort = stInput.Substring(iPos + 1);
				stInput = stInput.Substring(0, iPos);
				if (stPort.Contains(@":"))
				{
					return false;
				}
				if (!UInt16.TryParse(stPort, out usPort))
				{
					return false;
				}
			}

			int iCount = 0;
			foreach (char c in stInput.ToCharArray())
			{
				if (c =='.')
				{
					iCount++;
				}
			}
			// At least three dots are required, so shortened forms such as "10.1" that
			// IPAddress.TryParse would accept are rejected.
			if (iCount < 3)
			{
				return false;
			}

			if (IPAddress.TryParse(stInput, out ip))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		///  checks whether the string entered is a valid name (only used occasionally nowadays) 
		/// </summary>
		/// <param name="stInput"></param>
		/// <returns>true for successful check</returns>
		internal static bool IsValidName(string stInput)
		{
			// Any text from 1 to 64 characters is accepted as a name.
			return (stInput.Length <= 64 && stInput.Length > 0);
		}

		/// <summary>
		/// Determines whether the string is a valid unicode-identifier (without normalization).
		/// </summary>
		/// <param name="identifier">The string to test.</param>
		/// <param name="errorMessage">the information, why the test failed</param>
		/// <returns>A Boolean value indicating whether the string is a valid unicode-identifier (without normalization)</returns>
		internal static bool IsValidUnicodeIdentifier(string identifier, out string errorMessage)
		{
			errorMessage = String.Empty;

			try
			{
				if (!String.IsNullOrEmpty(identifier))
				{
					// Normalize throws for text with invalid code points, and that message is
					// handed back; the normalized result itself is not used.
					identifier.Normalize();
				}
				return true;
			}
			catch(Exception ex)
			{
				errorMessage = ex.Message;
			}

			return false;
		}

        /// <summary>
        /// Fixes the corrupt vendor name of the Drarario Profibus Adapter.
        /// </summary>
        /// <param name="stDeviceID">The device ID.</param>
        /// <param name="stVendorName">The corrupt vendor name.</param>
        /// <returns>The checked/corrected vendor name.</returns>
        internal static string FixCorruptVendorName(string stDeviceID, string stVendorName)
        {
            string stCheckedVendorName = stVendorName;

	        // The vendor name is only replaced for this exact device ID and this exact corrupt
	        // name; every other input is returned unchanged.
	        if (DEVICE_ID_DRARARIO == stDeviceID)
	        {
		        if (CORRUPT_VENDOR_NAME_DRARARIO == stVendorName)
		        {
			        stCheckedVendorName = CORRECT_VENDOR_NAME_DRARARIO;
		        }
	        }
		        

	        return stCheckedVendorName;
        }

		/// <summary>
		///   checks a gateway on valid content
		/// </summary>
		/// <param name="gateway">the affected gateway</param>
		/// <returns>true, if gateway is valid</returns>
		internal static bool IsValidGateway(IGateway gateway)
		{
			if (gateway != null)
			{
				// Only a TCP gateway with exactly two parameters is checked; its host must be an
				// IP address or contain no dot at all, like a plain host name. All other gateways
				// count as valid.
				if (gateway.Driver.DriverGuid == TCP_DRIVER_GUID &&
					gateway.DriverParameters != null && gateway.DriverParameters.Ids.Length == 2)
				{
					string host = gateway.DriverParameters[0].ToString();
					IPAddress ip;
					UInt16 usPort;
					if (!string.IsNullOrEmpty(host) && (IsValidIPAddress(host, out ip, out usPort) || !host.Contains(@".")))
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		///  runs a loop of 5 itarations to test ping service
		/// </summary>
		/// <param name="onldev">IOnlineDevice19 interface</param>
		[SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
		internal static void ExecuteSendEchoService(IOnlineDevice19 onldev)
		{		
			TimeSpan sendTime = new TimeSpan();

			object group = new object();
			bool bSuccess = false;
            string msgPingTime = string.Empty;
			
			if (onldev != null)
			{
				try
				{
					onldev.SharedConnect(group);

					double    dTargetEchoTimeMs  = 0;
					int       iIteration         = 1;
		            
					string stTargetEchoTime = Environment.NewLine + Environment.NewLine;
			    
					// according to FENVAVEL-83066 do not aks online instance to also check the communication status, as this makes for 3 iterations while send echo makes for another (on&off) 6 iterations
					int iEchoBufferSize = 0;

					while (onldev.SendEchoService(false, out sendTime, out iEchoBufferSize))
					{
						bSuccess = true;

						dTargetEchoTimeMs += sendTime.TotalMilliseconds;
						stTargetEchoTime  += "#" + iIteration.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat) 
                            + ": " + sendTime.TotalMilliseconds.ToString("F0", System.Globalization.CultureInfo.InvariantCulture.NumberFormat) + " ms";
						
						// The loop stops after the fifth successful echo and divides the sum by
						// five, for example 10 + 12 + 11 + 9 + 13 ms gives an average of 11.00 ms;
						// if an echo fails earlier, the loop ends without dividing and the
						// reported value is the sum, not the average.
						if (iIteration > 4) // number of pings 
						{
							dTargetEchoTimeMs = dTargetEchoTimeMs / iIteration;
							break;
						}
						stTargetEchoTime += Environment.NewLine;
						iIteration ++;
					}		

					if (bSuccess)
					{
						msgPingTime =	 string.Format(Strings.EchoTime, iIteration.ToString(), dTargetEchoTimeMs.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture.NumberFormat)) + Environment.NewLine;
						// The first series is sent without payload, so its payload size is
						// reported as 0; the second series reports the buffer size the device
						// handed back.
						msgPingTime +=	 string.Format(Strings.EchoTimePayload, 0.ToString()) 
							 + stTargetEchoTime;
		            
						//  ---------
						// measure time now with the same message including payload
						dTargetEchoTimeMs  = 0;
						iIteration         = 1;
		            
						stTargetEchoTime = Environment.NewLine + Environment.NewLine;
				    
						// according to FENVAVEL-83066 do not aks online instance to also check the communication status, as this makes for 3 iterations while send echo makes for another (on&off) 6 iterations
						bSuccess = false;

						// The same echo is repeated with payload, and bSuccess is reset before it
						// so the second block is only added when at least one payload echo
						// succeeded.
						while (onldev.SendEchoService(true, out sendTime, out iEchoBufferSize))
						{
							bSuccess = true;

							dTargetEchoTimeMs += sendTime.TotalMilliseconds;
							stTargetEchoTime  += "#" + iIteration.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat) 
								+ ": " + sendTime.TotalMilliseconds.ToString("F0", System.Globalization.CultureInfo.InvariantCulture.NumberFormat) + " ms";
							
							if (iIteration > 4) // number of pings 
							{
								dTargetEchoTimeMs = dTargetEchoTimeMs / iIteration;
								break;
							}
							stTargetEchoTime += Environment.NewLine;
							iIteration ++;
						}		

						if (bSuccess)
						{
							msgPingTime += Environment.NewLine + Environment.NewLine +
								string.Format(Strings.EchoTime, iIteration.ToString(), dTargetEchoTimeMs.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture.NumberFormat));					
							
							msgPingTime += Environment.NewLine + string.Format(Strings.EchoTimePayload, iEchoBufferSize.ToString());
							msgPingTime += stTargetEchoTime;
						}						

					}
				}
				catch (CancelledByUserException)
				{
					// A cancelled login shows no message at all, neither success nor failure.
					return;
				}
				catch (PELTELOR.ElreVia.Core.Online.InteractiveLoginFailedException ex)
				{
					// Only a silent login failure returns without a message; any other one falls
					// through and reports the echo as failed.
					if (ex.ShouldBeHandledSilently)
					{
						return;
					}
				}
				finally
				{
                    // The shared connection is only released when it is still open, because a
                    // failed connect or a dropped link leaves nothing to disconnect.
                    if (onldev.IsConnected)
                    {
					    onldev.SharedDisconnect(group);
                    }
				}
			}

			if (bSuccess)
			{
				APEnvironment.MessageService.Information(msgPingTime, "EchoServiceOk");
			}
			else
			{
                APEnvironment.MessageService.Information(Strings.EchoTimeFailed, "EchoServiceFailed");
			}
		}

		/// <summary>
		///   searches a plugin which provides a custom ISelectDeviceService
		/// </summary>
		/// <returns>the custom select device service</returns>
		internal static ISelectDeviceService GetCustomSelectDeviceProvider()
		{
			ICustomSelectDeviceServiceProvider provider = APEnvironment.TryCreateFirstCustomSelectDeviceServiceProvider();
			if (provider != null)
			{
				return provider.GetCustomSelectDeviceService();
			}
			return null;
		}

		/// <summary>
		/// Spends some time getting the gateway work done to provide status information in the communication status
		/// </summary>
		/// <param name="leisureTime">Timespan to spend "doing nothing"</param>
		internal static void SpendSomeTimeDoingNothing(TimeSpan leisureTime)
		{
			// This is a replacement for Thread.Sleep in GUI thread mode
			// We don't really want to waste so much cpu-time - but we want to spend some time to get the scan action going

			DateTime now = DateTime.UtcNow;
			// The loop keeps pumping window messages instead of sleeping, so the gateway callbacks
			// and the status display keep running on the GUI thread; it keeps the CPU busy for the
			// whole time span.
			while (DateTime.UtcNow - now < leisureTime)
			{
				Application.DoEvents();
			}
		}

	    /// <summary>
	    /// Texts are parsed with the invariant culture, so "1.5" reads the same on every system;
	    /// text that does not fit the type throws.
	    /// </summary>
	    public static object ConvertToGatewayParameter(object obj, ParamType paramType)
		{
			if (obj == null)
			{
				return null;
			}

			switch (paramType)
			{
				case ParamType.Int8:
					Debug.Assert(obj is string);
					return sbyte.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.UInt8:
					Debug.Assert(obj is string);
					return byte.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.Int16:
					Debug.Assert(obj is string);
					return short.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.UInt16:
					Debug.Assert(obj is string);
					return ushort.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.Int32:
					Debug.Assert(obj is string);
					return int.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.UInt32:
					Debug.Assert(obj is string);
					return uint.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.Int64:
					Debug.Assert(obj is string);
					return long.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.UInt64:
					Debug.Assert(obj is string);
					return ulong.Parse((string)obj, NumberFormatInfo.InvariantInfo);
				case ParamType.Char:
					Debug.Assert(obj is string);
					return char.Parse((string)obj);
				case ParamType.Float:
					Debug.Assert(obj is string);
					return float.Parse((string)obj, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
				case ParamType.Double:
					Debug.Assert(obj is string);
					return double.Parse((string)obj, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
				case ParamType.Bool:
					// Boolean values may already arrive as bool, unlike the other numeric types,
					// which are always expected as text.
					if (obj is bool)
					{
						return obj;
					}
					else if (obj is string)
					{
						return bool.Parse((string)obj);
					}
					else
					{
						Debug.Fail("Unexpected type of a boolean value");
						return obj;
					}
				case ParamType.StringAnsi:
				case ParamType.StringUnicode:
					Debug.Assert(obj is string);
					return obj;
				default:
					return obj;
			}
		}

	}
}
