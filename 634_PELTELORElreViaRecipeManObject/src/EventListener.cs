/*
 * Keeps recipe objects in step with project changes. EventListener hooks the object manager's add
 * and remove events once all system instances exist. When a recipe definition is removed, it
 * refreshes the parent's language model. When a recipe manager is removed, it unloads the recipe
 * management library, and when one is added it decides whether to insert that library.
 * RecipeManagerTargetsettings resolves the target settings of the device above a given object
 * once, in its constructor, and serves recipe manager settings from them.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{
	using System;

	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.LanguageModelUtilities;

	[SystemInterface("PELTELOR.ElreVia.RecipeManObject.EventListener")]
	[TypeGuid("{98F4DE1E-6348-4B1B-A593-B044264B5809}")]
	class EventListener : ISystemInstanceRequiresInitialization
	{
		#region ISystemInstanceRequiresInitialization Members

		/// <summary>
		/// Subscribing here means the handlers attach only after the object manager and the other
		/// system instances are available; no code here unsubscribes them.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectMgr_ObjectRemoved);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectMgr_ObjectAdded);
		}

		private void OnObjectMgr_ObjectRemoved(Object sender, ObjectRemovedEventArgs e)
		{
			// For a removed recipe definition, the language model is refreshed only while the
			// parent still exists, so deleting the parent or the whole project triggers no update.
			if (e.MetaObject.Object is IRecipeDefinitionObject)
			{
				// unload if the project or the device section containing it was deleted
				if (APEnvironment.ObjectMgr.ExistsObject(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid))
				{
					((IEngine2)APEnvironment.Engine).UpdateLanguageModel(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
				}
			}
			else if (e.MetaObject.Object is IRecipeManObject
				&& e.MetaObject.ParentObjectGuid != Guid.Empty)
			{
				// if the object was deleted and it is the recipe management, check if there is another one,
				//  load the other one if there is and unload the respective library
				Guid guidAppLib = Common.GetApplicationLibMan(e.MetaObject.ProjectHandle,
					e.MetaObject.ParentObjectGuid);
				// An empty Guid means no library manager was found for the parent application, so
				// there is nothing to unload.
				if (guidAppLib != Guid.Empty)
				{
					ILibManItem iliLib = Common.FindRecipeManagementLibraryInLibMan(e.MetaObject.ProjectHandle,
						guidAppLib);
					if (iliLib != null)
						// unload the library, if there was one
						((ILibraryLoader)APEnvironment.LibraryLoader).UnloadSystemLibrary(iliLib.Name, e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
				}//libmangiud != empty
			}
		}

		private void OnObjectMgr_ObjectAdded(Object sender, ObjectEventArgs e)
		{
			// The stub is fetched before any type test, so every added object costs one lookup;
			// only recipe manager types lead to further work below.
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			if (typeof(IRecipeDefinitionObject).IsAssignableFrom(mos.ObjectType)
				|| typeof(IRecipeManObject).IsAssignableFrom(mos.ObjectType))
			{
				if (typeof(IRecipeManObject).IsAssignableFrom(mos.ObjectType))
				{
					// Insertion defaults to true, but a recipe manager with an empty parent Guid
					// never reaches the insertion step.
					Boolean bInsertLib = true;
					if (mos.ParentObjectGuid != Guid.Empty)
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
						if (mo != null)
						{
							IRecipeManObject3 rm = mo.Object as IRecipeManObject3;
							// If the object can be read, its own RecipesInPlc flag decides. An
							// object that is not IRecipeManObject3 disables insertion, while an
							// unreadable one keeps the default.
							bInsertLib = rm != null && rm.RecipesInPlc;
						}
						IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
						// Under a device application, insertion is skipped whatever the flag said.
						// The flag is also cleared on a modifiable copy, which is written back
						// with this listener as the sender.
						if (typeof(IDeviceApplication).IsAssignableFrom(mosParent.ObjectType))
						{
							bInsertLib = false;
							IMetaObject motomodify = APEnvironment.ObjectMgr.GetObjectToModify(mo);
							IRecipeManObject3 rm = motomodify.Object as IRecipeManObject3;
							if (rm != null)
							{
								rm.RecipesInPlc = false;
							}
							APEnvironment.ObjectMgr.SetObject(motomodify, true, this);
						}
						if (bInsertLib)
						{
							// Project handle and Guid come from the event, not from the stub.
							Common.TryToInsertRecipeLibrary(e.ProjectHandle, e.ObjectGuid);
						}
					}
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Wraps the target settings of the device that contains an object. The properties read their
	/// values through LocalTargetSettings, and access rights come from the RecipeManager section.
	/// </summary>
	internal class RecipeManagerTargetsettings
	{
		private const String PATH_BASE = "RecipeManager\\";
		private const String KEY_STORAGE_TYPE = "StorageType";
		private const String KEY_FILE_EXTENSION = "FileExtension";
		private const String KEY_FILE_PATH = "FilePath";
		private const String KEY_TOKEN_SEPARATOR = "TokenSeparator";
		private const String KEY_COLUMN_LIST = "SelectedColumns";
		private const String KEY_AUTO_SAVE_RECIPES = "AutoSaveRecipes";
		private const String KEY_RECIPES_IN_PLC = "RecipesInPlc";

		/// <summary>
		/// Set once by the constructor; GetAccessByKey treats a null value as no settings and
		/// returns its default.
		/// </summary>
		ITargetSettings _ts;

		public RecipeManagerTargetsettings(IObject obj)
		{
			if(obj == null)
				throw new ArgumentNullException("obj");

			IDeviceObject dev = Common.GetParentDevice(obj);
			if(dev == null)
				throw new ArgumentException("Unexpected location of object", "obj");

			// Devices offering IDeviceObject5 are looked up by DeviceIdentificationNoSimulation;
			// all other devices are looked up by DeviceIdentification.
			IDeviceObject5 id5 = dev as IDeviceObject5;
			if(id5 != null)
			{
				_ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(
					id5.DeviceIdentificationNoSimulation);
			}
			else
			{
				_ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(
					dev.DeviceIdentification);
			}
		}

		public UInt32 StorageType
		{
			get
			{
				return (UInt32)LocalTargetSettings.StorageType.GetIntValue(_ts);
			}
		}

		public String TokenSeparator
		{
			get
			{
				return LocalTargetSettings.TokenSeparator.GetStringValue(_ts);
			}
		}

		public bool AutoSaveRecipes
		{
			get
			{
				return LocalTargetSettings.AutoSaveRecipes.GetBoolValue(_ts);
			}
		}

		public String ColumnList
		{
			get
			{
				return LocalTargetSettings.SelectedColumns.GetStringValue(_ts);
			}
		}

		public String FilePath
		{
			get
			{
				return LocalTargetSettings.FilePath.GetStringValue(_ts);
			}
		}

		public String FileExtension
		{
			get
			{
				return LocalTargetSettings.FileExtension.GetStringValue(_ts);
			}
		}

		public bool RecipesInPlc
		{
			get
			{
				return LocalTargetSettings.RecipesInPlc.GetBoolValue(_ts);
			}
		}

		public TargetSettingAccess RecipesInPlcAccess
		{
			get
			{
				return GetAccessByKey(KEY_RECIPES_IN_PLC, default(TargetSettingAccess));
			}
		}

		#region implementation

		/// <summary>
		/// Returns defaultVal when there are no settings, no RecipeManager section or no entry for
		/// the key. For example, RecipesInPlcAccess falls back to default(TargetSettingAccess) if
		/// the section lacks RecipesInPlc.
		/// </summary>
		private TargetSettingAccess GetAccessByKey(String stKey, TargetSettingAccess defaultVal)
		{
			System.Diagnostics.Debug.Assert(stKey != null);

			if (_ts == null || _ts.Sections[PATH_BASE] == null)
				return defaultVal;

			ITargetSection sec = _ts.Sections[PATH_BASE];
			if (sec.Settings[stKey] == null)
				return defaultVal;
			else
				return sec.Settings[stKey].Access;
		}

		/// <summary>
		/// Joins the section path and the key, so StorageType becomes RecipeManager\StorageType.
		/// </summary>
		private String GetTargetsupportKey(String stKey)
		{
			System.Diagnostics.Debug.Assert(stKey != null);
			return String.Format("{0}{1}", PATH_BASE, stKey);
		}

		#endregion
	}

}
