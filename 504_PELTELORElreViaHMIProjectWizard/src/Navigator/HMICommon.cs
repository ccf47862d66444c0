/*
 * Provides shared static helpers for the HMI navigators. They sort project objects into four
 * filter categories (visualizations, data sources, features and programming), switch between the
 * HMI perspective and a backup perspective, and record which navigator controls have created a
 * folder. GetHMIFilterResult finds an object's owning application, decides whether the object is
 * in scope, and then dispatches to one of the IsHMI predicates, which climb the parent chain.
 * AddObjectFilterCallback and HasChildsFromFilter apply the same categories to object factories
 * and navigator tree nodes. SetPerspective creates the backup perspective when the HMI perspective
 * is entered and removes it when leaving or shutting down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.RecipeManObject;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.WorkspaceObject;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
	/// <summary>
	/// Contains common methods for HMI Project Wizard.
	/// </summary>
	//------------------------------------------------------------------------
	abstract class HMICommon
	{
		internal static readonly Icon ICON_HMI_SMALL = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.HMIProjectWizard.Navigator.HMICommon), "PELTELOR.ElreVia.HMIProjectWizard.Resources.ELREVIAHMISmall.ico");
		internal static readonly Icon ICON_HMI_LARGE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.HMIProjectWizard.Navigator.HMICommon), "PELTELOR.ElreVia.HMIProjectWizard.Resources.ELREVIAHMILarge.ico");
		internal static readonly Icon ICON_DEVICES_SMALL = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.HMIProjectWizard.Navigator.HMICommon), "PELTELOR.ElreVia.HMIProjectWizard.Resources.DevicesSmall.ico");
		internal static readonly Icon ICON_DEVICES_LARGE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.HMIProjectWizard.Navigator.HMICommon), "PELTELOR.ElreVia.HMIProjectWizard.Resources.DevicesLarge.ico");
		internal static readonly Icon ICON_APPLICATION_SMALL = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.HMIProjectWizard.Navigator.HMICommon), "PELTELOR.ElreVia.HMIProjectWizard.Resources.ApplicationSmall.ico");
		internal static readonly Icon ICON_APPLICATION_LARGE = APEnvironment.Engine.ResourceManager.GetIcon(typeof(PELTELOR.ElreVia.HMIProjectWizard.Navigator.HMICommon), "PELTELOR.ElreVia.HMIProjectWizard.Resources.ApplicationLarge.ico");
		/// <summary>
		/// Maps a folder object's guid to the navigator controls that created it in their view. The
		/// map is static, so it is shared by every control, and nothing in this class removes
		/// entries.
		/// </summary>
		private static Dictionary<Guid, List<INavigatorControl>> _dictFolderCreatedInView = new Dictionary<Guid, List<INavigatorControl>>();

		internal static void AddFolderInView(Guid folderObjectGuid, INavigatorControl control)
		{
			List<INavigatorControl> lstControls = null;
			// A control already recorded for this folder is not added again, so each list holds
			// distinct controls.
			if (_dictFolderCreatedInView.TryGetValue(folderObjectGuid, out lstControls))
			{
				if (!lstControls.Contains(control))
					lstControls.Add(control);
			}
			else
			{
				lstControls = new List<INavigatorControl>();
				lstControls.Add(control);
				_dictFolderCreatedInView.Add(folderObjectGuid, lstControls);
			}
		}
		/// <summary>
		/// True only after AddFolderInView was called with this exact folder guid and control.
		/// </summary>
		internal static bool IsFolderCreatedInView(Guid folderObjectGuid, INavigatorControl control)
		{
			List<INavigatorControl> lstControls = null;
			return _dictFolderCreatedInView.TryGetValue(folderObjectGuid, out lstControls) && lstControls.Contains(control);
		}
		/// <summary>
		/// Lazily yields every primary-project object whose type implements IApplicationObject.
		/// Because of yield, PrimaryProject is read and the object manager is queried again each
		/// time the sequence is enumerated, so callers must make sure a primary project exists.
		/// </summary>
		internal static IEnumerable<IMetaObjectStub> GetAllApplications()
		{
			Int32 nPrime = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			Guid[] apObjects = APEnvironment.ObjectMgr.GetAllObjects(nPrime);
			foreach(Guid id in apObjects)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nPrime, id);
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					yield return mos;
			}
		}
		internal static bool POUsActive
		{
			get { return OptionHelper.PousActive; }
			set { OptionHelper.PousActive = value; }
		}

		/// <summary>
		/// Gets the device object of the specified application object.
		/// </summary>
		/// <param name="mosApp">The <see cref="IMetaObjectStub"/> that represents the application object.</param>
		/// <returns>The <see cref="IMetaObjectStub"/> that represents the device object.</returns>
		internal static IMetaObjectStub GetDevice(IMetaObjectStub mosApp)
		{
			if (mosApp == null)
			{
				throw new ArgumentNullException("mosApp");
			}
			IMetaObjectStub mosDevice = mosApp;
			// Climbs from the application through its parents until an object of a device type is
			// found. For example, Application under PLC logic under Device returns the Device
			// stub. Reaching a root (empty parent guid) without a device sets the stub to null,
			// which ends the loop and returns null.
			while (mosDevice != null && !typeof(IDeviceObject).IsAssignableFrom(mosDevice.ObjectType))
			{
				if (mosDevice.ParentObjectGuid != Guid.Empty)
				{
					mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(mosDevice.ProjectHandle, mosDevice.ParentObjectGuid);
					continue;
				}
				mosDevice = null;
			}
			return mosDevice;
		}
		//------------------------------------------------------------------------ 
		internal static bool AllApplicationsInOfflineState
		{
			get
			{
				// Without a primary project there is nothing online, so it counts as offline.
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return true;
				var apps = HMICommon.GetAllApplications();
				// Count() enumerates the lazy sequence once and the foreach enumerates it again,
				// so the project objects are scanned twice. A project with no applications counts
				// as offline.
				if (apps.Count() == 0)
					return true;
				foreach (var mos in apps)
				{
					IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(mos.ObjectGuid);
					// A single logged-in application is enough to make the whole result false.
					if (onlineApp != null && onlineApp.IsLoggedIn)
						return false;
				}
				return true;
			}
		}

		private static string HMIPerspectiveName
		{
			get
			{
				// An OEM customization value in the ViewCommands section overrides the default
				// name "HMI". The backup name works the same way with the default "HMI_Backup".
				if (APEnvironment.Engine.OEMCustomization.HasValue("ViewCommands", "HMIPerspectiveName"))
					return APEnvironment.Engine.OEMCustomization.GetStringValue("ViewCommands", "HMIPerspectiveName");
				else
				{
					return "HMI";
				}
			}
		}
		private static string HMIBackupPerspectiveName
		{
			get
			{
				if (APEnvironment.Engine.OEMCustomization.HasValue("ViewCommands", "HMIBackupPerspectiveName"))
					return APEnvironment.Engine.OEMCustomization.GetStringValue("ViewCommands", "HMIBackupPerspectiveName");
				else
					return "HMI_Backup";
			}
		}
		/// <summary>
		/// Stores the current layout into the HMI perspective when the flag is true, or into the
		/// backup perspective when it is false. A perspective that does not exist is silently
		/// skipped, and nothing happens unless the frame implements IFrame9.
		/// </summary>
		internal static void UpdatePerspective(bool updateHmiPerspective)
		{
			string sPersp = HMIPerspectiveName;
			string sPerspBackup = HMIBackupPerspectiveName;
			if (APEnvironment.Engine.Frame is IFrame9 && sPersp != null && sPerspBackup != null)
			{
				IPerspectiveManager mgrPersp = ((IFrame9)APEnvironment.Engine.Frame).PerspectiveMgr;
				IPerspective perspBackup = mgrPersp.GetPerspective(sPerspBackup);
				IPerspective persp = mgrPersp.GetPerspective(sPersp);

				if (updateHmiPerspective && persp != null)
					persp.Update();
				if (!updateHmiPerspective && perspBackup != null)
					perspBackup.Update();
			}
		}

		//------------------------------------------------------------------------
		// Set the HMI perspective or the backup perspective, depending on OptionHelper.UseHmiPerspective

		public static void SetPerspective(bool bForUIReady, bool bForShutDown)
		{
			SetPerspective(bForUIReady, bForShutDown, true);
		}
		/// <summary>
		/// Branches on OptionHelper.UseHmiPerspective. In HMI mode it either restores and deletes
		/// the backup on shutdown, or makes sure both perspectives exist and activates the HMI one.
		/// Otherwise it leaves the layout alone at UI-ready, removes any backup at shutdown, or on
		/// a normal switch optionally saves the HMI layout and returns to the backup.
		/// UseHmiPerspectiveUser records the outcome of a switch.
		/// </summary>
		public static void SetPerspective(bool bForUIReady, bool bForShutDown, bool saveHMIPerspective)
		{
			string sPersp = HMIPerspectiveName;
			string sPerspBackup = HMIBackupPerspectiveName;
			if (APEnvironment.Engine.Frame is IFrame9 && sPersp != null && sPerspBackup != null)
			{
				IPerspectiveManager mgrPersp = ((IFrame9)APEnvironment.Engine.Frame).PerspectiveMgr;
				if (OptionHelper.UseHmiPerspective)
				{
					IPerspective perspBackup = mgrPersp.GetPerspective(sPerspBackup);
					IPerspective persp = mgrPersp.GetPerspective(sPersp);
					// On shutdown in HMI mode, the HMI layout is saved first, then the backup is
					// activated and removed. The next HMI-mode call therefore finds no backup and
					// creates a fresh one.
					if (bForShutDown && perspBackup != null)
					{
						if (persp != null)
							persp.Update();
						perspBackup.Activate(false);
						perspBackup.Remove();
						return;
					}
					// The backup is created and filled from the current layout before the HMI
					// perspective is activated, so it captures the layout the user had before
					// switching.
					if (perspBackup == null)
					{
						perspBackup = mgrPersp.CreatePerspective(sPerspBackup);
						perspBackup.Update();
					}
					if (persp == null)
						persp = mgrPersp.CreatePerspective(sPersp);
					persp.Activate(false);
					OptionHelper.UseHmiPerspectiveUser = true;
					return;
				}
				// Backup Perspective
				if (bForUIReady | bForShutDown)
				{
					if (bForShutDown)
					{
						IPerspective perspBackup = mgrPersp.GetPerspective(sPerspBackup);
						if (perspBackup != null)
							perspBackup.Remove();
					}
					return;
				}
				if (saveHMIPerspective)
				{
					IPerspective persp = mgrPersp.GetPerspective(sPersp);
					if (persp == null)
						persp = mgrPersp.CreatePerspective(sPersp);
					persp.Update();
				}
				// If no backup exists, for example because the HMI perspective was never entered,
				// the current layout stays and UseHmiPerspectiveUser keeps its value.
				IPerspective perspBack = mgrPersp.GetPerspective(sPerspBackup); // switched away from HMI
				if (perspBack != null)
				{
					perspBack.Activate(false);
					perspBack.Remove();
					OptionHelper.UseHmiPerspectiveUser = false;
				}
			}
		}
		/// <summary>
		/// Walks up from the object to the first ancestor (or the object itself) implementing
		/// IDeviceObject15 and returns that device's flag. It returns false if a guid in the chain
		/// does not exist, if the root is reached without such a device, or if the read object does
		/// not cast.
		/// </summary>
		public static bool UseDeviceAppStructure(int projectHandle, Guid objectGuid)
		{
			Guid guidObject = objectGuid;
			while (guidObject != Guid.Empty)
			{
				if(!APEnvironment.ObjectMgr.ExistsObject(projectHandle, guidObject))
					return false;
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
				if (typeof(IDeviceObject15).IsAssignableFrom(mos.ObjectType))
				{
					IDeviceObject15 dev = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject).Object as IDeviceObject15;
					if (dev == null)
						return false;
					return dev.UseDeviceApplicationStructure;
				}
				guidObject = mos.ParentObjectGuid;
			}
			return false;
		}
		/// <summary>
		/// A PLC logic object counts as transparent only when its device uses the device
		/// application structure. An unknown object gives false.
		/// </summary>
		public static bool IsTransparentObject(int projectHandle, Guid objectGuid)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			if (mos == null)
				return false;
			return typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType) && UseDeviceAppStructure(mos.ProjectHandle, mos.ObjectGuid);
		}
		/// <summary>
		/// Only these four names are HMI filters; any other string, including null, is not.
		/// </summary>
		internal static bool IsHMIFilter(string filter)
		{
			if (filter == "HMIVisualizations" || filter == "HMIDatasources" || filter == "HMIFeatures" || filter == "HMIProgramming")
				return true;
			return false;
		}
		//------------------------------------------------------------------------
		internal static bool GetHMIFilterResult(string filter, IMetaObjectStub mos)
		{
			IMetaObjectStub mosApp = null;
			IMetaObjectStub mosTest = mos;
			// With POUs inactive, the Features filter shows three things directly, even outside
			// any application: the current HMI root device, global text lists and global image
			// pools.
			if (filter == "HMIFeatures" && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !POUsActive)
			{
				IMetaObjectStub hmiModel = HMIViewsProjectModel.CurrentRoot;
				if (hmiModel != null && mos.ProjectHandle == hmiModel.ProjectHandle && mos.ObjectGuid == hmiModel.ObjectGuid)
					return true;
			}
			if (filter == "HMIFeatures" && typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType) && !POUsActive)
				return true;
			if (filter == "HMIFeatures" && typeof(IGlobalImagePoolObject).IsAssignableFrom(mos.ObjectType) && !POUsActive)
				return true;
			// The parent is checked before the type, so an object with an empty parent guid is
			// never tested. A top-level application therefore leaves mosApp null.
			while (mosTest.ParentObjectGuid != Guid.Empty)
			{
				if (typeof(IApplicationObject).IsAssignableFrom(mosTest.ObjectType))
				{
					mosApp = mosTest;
					break;
				}
				mosTest = APEnvironment.ObjectMgr.GetMetaObjectStub(mosTest.ProjectHandle, mosTest.ParentObjectGuid);
			}
			IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
			if (proj == null)
				return false;
			// An object is only classified when POUs mode is on, or when it lies inside the
			// primary project's active application. Anything else is hidden.
			if (POUsActive || (mosApp != null && proj.ActiveApplication == mosApp.ObjectGuid && proj.Handle == mosApp.ProjectHandle))
			{
				// In POUs mode, objects inside an application are excluded, so only objects
				// outside every application can pass.
				if (POUsActive && mosApp != null)
					return false;
				switch (filter)
				{
					case "HMIVisualizations":
						return IsHMIVisualizations(mos, HMICommon.POUsActive);
					case "HMIDatasources":
						return IsHMIDatasources(mos, HMICommon.POUsActive);
					case "HMIFeatures":
						return IsHMIFeature(mos, HMICommon.POUsActive);
					case "HMIProgramming":
						return IsHMIProgramming(mos, HMICommon.POUsActive);
					default:
						break;
				}
			}
			return false;
		}

		/// <summary>
		/// The result is true whenever the object or any ancestor is a visual object. A folder
		/// under a visualization returns true through the recursion, while a non-visual object at
		/// the root returns false. The data sources, feature and programming variants below follow
		/// the same climb.
		/// </summary>
		internal static bool IsHMIVisualizations(IMetaObjectStub mos, bool bPool)
		{
			bool bIs = typeof(IVisualObject).IsAssignableFrom(mos.ObjectType);
			if(bIs && bPool && mos.ParentObjectGuid == Guid.Empty)
				return true;
			if (!bIs && mos.ParentObjectGuid != Guid.Empty)
				return HMICommon.IsHMIVisualizations(APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid), bPool);
			return bIs;
		}
		internal static bool IsHMIDatasources(IMetaObjectStub mos, bool bPool)
		{
			bool bIs = typeof(IDataSourcesObject).IsAssignableFrom(mos.ObjectType) || typeof(IDataSourceObject).IsAssignableFrom(mos.ObjectType);
			if (bIs && bPool && mos.ParentObjectGuid == Guid.Empty)
				return true;
			if (!bIs && mos.ParentObjectGuid != Guid.Empty)
				return HMICommon.IsHMIDatasources(APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid), bPool);
			return bIs;
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, bPool only qualifies the workspace check, and
		/// every other listed type counts regardless of it. AddObjectFilterCallback passes false,
		/// which leaves workspace objects out, while IsHMIProgramming(Type) passes true, which
		/// treats them as features.
		/// </summary>
		internal static bool IsHMIFeature(Type type, bool bPool)
		{
			return typeof(IAlarmConfigurationObject).IsAssignableFrom(type) || typeof(IAlarmClassObject).IsAssignableFrom(type) ||
				typeof(IAlarmGroupObject).IsAssignableFrom(type) || typeof(IAlarmStorageObject).IsAssignableFrom(type) ||
				typeof(IRecipeManObject).IsAssignableFrom(type) || typeof(IRecipeDefinitionObject).IsAssignableFrom(type) ||
				typeof(ITrendRecordingObject2).IsAssignableFrom(type) || typeof(ITrendRecordingManagerObject).IsAssignableFrom(type) ||
				typeof(IImagePoolObject).IsAssignableFrom(type) || typeof(ITextListObject).IsAssignableFrom(type) ||
				typeof(IVisualManagerObject).IsAssignableFrom(type) || typeof(IUnitConversionObject).IsAssignableFrom(type) ||
				typeof(IWorkspaceObject).IsAssignableFrom(type) && bPool;
		}
		internal static bool IsHMIFeature(IMetaObjectStub mos, bool bPool)
		{
			bool bIs = HMICommon.IsHMIFeature(mos.ObjectType, bPool);
			if (bIs && bPool && mos.ParentObjectGuid == Guid.Empty)
				return true;
			if (!bIs && mos.ParentObjectGuid != Guid.Empty)
				return HMICommon.IsHMIFeature(APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid), bPool);
			return bIs;
		}
		/// <summary>
		/// Any type that is not a folder, application, feature (workspace included), visual object
		/// or data sources collection counts as programming.
		/// </summary>
		internal static bool IsHMIProgramming(Type type)
		{
			return !typeof(IFolderObject).IsAssignableFrom(type) && !typeof(IApplicationObject).IsAssignableFrom(type) &&			
					!IsHMIFeature(type, true) && !typeof(IVisualObject).IsAssignableFrom(type) && !typeof(IDataSourcesObject).IsAssignableFrom(type);
		}
		internal static bool IsHMIProgramming(IMetaObjectStub mos, bool bPool)
		{
			// Applications, PLC logic objects and devices never count. Since this check runs
			// before the climb, recursion from a child stops with false when it reaches such an
			// ancestor, so a folder directly under an application returns false.
			if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType) || typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType) || typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				return false;
			bool bIs = IsHMIProgramming(mos.ObjectType);
			if (bIs && bPool && mos.ParentObjectGuid == Guid.Empty)
				return true;
			if (!bIs && mos.ParentObjectGuid != Guid.Empty)
				return HMICommon.IsHMIProgramming(APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid), bPool);
			return bIs;
		}

		//------------------------------------------------------------------------
		public static bool AddObjectFilterCallback(INavigatorControl control, IObjectFactory objectFactory, object data)
		{
			// Data that is null or not a string falls back to "All". Any filter name not listed
			// accepts every factory type.
			string sFilter = (data as string) ?? "All";
			Type type = objectFactory.ObjectType;
			switch (sFilter)
			{
				case "HMIVisualizations":
					return typeof(IVisualObject).IsAssignableFrom(type);
				case "HMIDatasources":
					return typeof(IDataSourcesObject).IsAssignableFrom(type) || typeof(IDataSourceObject).IsAssignableFrom(type);
				case "HMIFeatures":
					return IsHMIFeature(type, false);
				case "HMIProgramming":
					return IsHMIProgramming(type);
				default:
					return true;
			}
		}
		//------------------------------------------------------------------------
		/// <summary>
		/// Checks the entire hierarchy below a node recursively to bind whether there are children of a certain type.
		/// </summary>
		public static bool HasChildsFromFilter(ISVNode node, string filter)
		{
			foreach (ISVNode childNode in node.Children)
			{
				// Only folder children are searched recursively, so children of non-folder nodes
				// are never visited. A folder with no matching descendants is then tested against
				// the filter by its own type.
				if (typeof(IFolderObject).IsAssignableFrom(childNode.ObjectType) && HasChildsFromFilter(childNode, filter))
					return true;
				switch (filter)
				{
					case "HMIVisualizations":
						if (!typeof(IVisualObject).IsAssignableFrom(childNode.GetMetaObjectStub().ObjectType))
							continue;
						return true;
					case "HMIDatasources":
						if (typeof(IDataSourcesObject).IsAssignableFrom(childNode.GetMetaObjectStub().ObjectType) || typeof(IDataSourceObject).IsAssignableFrom(childNode.GetMetaObjectStub().ObjectType))
							return true;
						// The break leaves only the switch, so the loop moves on to the next
						// child, with the same effect as continue in the other cases.
						break;
					case "HMIFeatures":
						if (!IsHMIFeature(childNode.GetMetaObjectStub().ObjectType, false))
							continue;
						return true;
					case "HMIProgramming":
						if (!IsHMIProgramming(childNode.GetMetaObjectStub().ObjectType))
							continue;
						return true;
					default:
						continue;
				}
			}
			return false;
		}

	}
}
