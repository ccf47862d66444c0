/*
 * Static helpers for two jobs: option storage and navigation through the object manager. The
 * motion version is kept as a string under a project-scoped sub key, and the profile directory is
 * kept under a machine-scoped one. Getters open the key and return null when the key or value is
 * missing. Setters delete the value when given null, and otherwise create the key and write to it.
 * The object helpers move through meta object stubs by project handle and GUID: up through parent
 * GUIDs and down through sub object GUIDs. They use this to find library managers, the owning
 * device and motion applications.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using Options=PELTELOR.ElreVia.Core.Options;

using PELTELOR.ElreVia.Controls;
using Utilities = PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
	static class OptionHelper
	{
		/// <summary>
		/// SUB_KEY is the project-scoped sub key and SUB_KEY2 the machine-scoped one. Each
		/// Get/Create pair must use the same constant, or reads and writes would land in different
		/// places.
		/// </summary>
		private static readonly string SUB_KEY = "{c98bc3b9-f325-4015-b4fe-9fa701de9948}";
		private static readonly string SUB_KEY2 = "{da46954c-f164-491f-a73e-93bd1c2c95bd}";
		private static readonly string VERSION_KEY = "LanrovelMotionVersion";
		private static readonly string PROFDIR_KEY = "LanrovelMotionProfiles";
		
		public static Version GetLanrovelMotionVersion()
		{			
            IOptionKey projectK = OptionHelper.GetProjectOptionKey();
            if (projectK !=null && projectK.HasValue(OptionHelper.VERSION_KEY, typeof(string)))
            {
                String tmp = (string)projectK[OptionHelper.VERSION_KEY];

                Version v;
                // A stored string that cannot be parsed also gives null, so callers cannot tell it
                // apart from a missing value.
                if (Version.TryParse(tmp,out v))
                    return v;
                else
                    return null;
            }
            else
                return null;
        }


        public static string GetProfileDirectory()
        {
            IOptionKey machineK = OptionHelper.GetMachineOptionKey();
            if (machineK != null && machineK.HasValue(OptionHelper.PROFDIR_KEY, typeof(string)))
                return (string)machineK[OptionHelper.PROFDIR_KEY];
            else
                return null;
        }


        public static void SetLanrovelMotionVersion(Version v)
        {
            // Null removes the stored value instead of writing an empty string; the sub key itself
            // stays.
            if (v == null)
            {
                IOptionKey projectK = OptionHelper.GetProjectOptionKey();
                if (projectK !=null && projectK.HasValue(OptionHelper.VERSION_KEY, typeof(string)))
                {
					projectK.DeleteValue(VERSION_KEY);
                }
            }
            else
            {
            	// Version.ToString writes a form such as "2.1.0" that Version.TryParse in
            	// GetLanrovelMotionVersion reads back to the same version.
            	OptionHelper.CreateProjectOptionKey()[OptionHelper.VERSION_KEY] = v.ToString();
            }
        }


        public static void SetProfileDirectory(String path)
        {
            if (path == null)
            {
                IOptionKey machineK = OptionHelper.GetMachineOptionKey();
                if (machineK != null && machineK.HasValue(OptionHelper.PROFDIR_KEY, typeof(string)))
                    machineK.DeleteValue(OptionHelper.PROFDIR_KEY);
            }
            else
            {
                OptionHelper.CreateMachineOptionKey()[OptionHelper.PROFDIR_KEY] = path;
            }                        
        }


        /// <summary>
        /// Open only; the getters treat a null result as nothing stored. Writing needs the Create
        /// variants.
        /// </summary>
        static IOptionKey GetProjectOptionKey()
        {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).OpenSubKey(OptionHelper.SUB_KEY);
        }

      
        static IOptionKey GetMachineOptionKey()
        {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).OpenSubKey(OptionHelper.SUB_KEY2);
        }

                
        static IOptionKey CreateProjectOptionKey()
        {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(OptionHelper.SUB_KEY);
        }

        
        static IOptionKey CreateMachineOptionKey()
        {
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(OptionHelper.SUB_KEY2);
        }


		//object manager
		public static IEnumerable<IMetaObjectStub> AllObjectStubs(Int32 nProj)
		{
			return PELTELOR.ElreVia.Utilities.Fun.Map(gd=>GetStub(nProj,gd), APEnvironment.ObjectMgr.GetAllObjects(nProj));
		}

        public static bool HasType<T>(IMetaObjectStub mos)
        {
            return PELTELOR.ElreVia.Utilities.ReflectionHelper.CheckImplementsInterface(mos.ObjectType, typeof(T).FullName);  
        }

        public static IEnumerable<IMetaObjectStub> SubObjectStubs(IMetaObjectStub mos)
        {
        	Int32 nProj = mos.ProjectHandle;
        	// Pre-order walk: the stub itself comes first, then each child's whole subtree in
        	// SubObjectGuids order. For example, A with children B (which has child C) and D gives
        	// A, B, C, D.
        	return PELTELOR.ElreVia.Utilities.Fun.Join
        	(
        		PELTELOR.ElreVia.Utilities.Fun.Tuple(mos),
        		PELTELOR.ElreVia.Utilities.Fun.Join(PELTELOR.ElreVia.Utilities.Fun.Map(gd=>SubObjectStubs(GetStub(nProj,gd)), mos.SubObjectGuids))
        	);        	
        }

        public static IEnumerable<IMetaObjectStub> SubObjectStubs(Int32 nProj, Guid gdObj)
        {
            // An empty GUID gives an empty sequence without any stub lookup.
            if (gdObj == Guid.Empty) return new IMetaObjectStub[0];
            return SubObjectStubs(GetStub(nProj,gdObj));
        }

        public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos)
        {
            return EnumFromGuids(mos.ProjectHandle, mos.SubObjectGuids);
        }

        public static IEnumerable<IMetaObjectStub> EnumFromGuids(Int32 nProj, IEnumerable<Guid> gds)
        {
            // Bind1st fixes the project handle as GetStub's first argument, so each GUID maps to
            // GetStub(nProj, guid). Through EnumChildren this yields only direct children, not the
            // deeper levels SubObjectStubs reaches.
            return PELTELOR.ElreVia.Utilities.Fun.Map(PELTELOR.ElreVia.Utilities.Fun.Bind1st<Int32, Guid, IMetaObjectStub>(GetStub,nProj), gds);
        }

        public static IMetaObjectStub GetStub(Int32 nProj, Guid gd)
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd); 
        }
        
        /// <summary>
        /// Checks the stub itself and then each ancestor. Example: for a stub whose parent is P and
        /// whose grandparent is the application G, this returns true on the second step up. It
        /// returns false at a root with an empty parent GUID, or when a stub lookup gives null.
        /// </summary>
        public static Boolean VerifyRelated(IMetaObjectStub mos, Guid ancestor)
        {
        	for(;;)
        	{
	        	if (mos == null)
	        		return false;
	        	
	        	if (mos.ObjectGuid == ancestor)
	        		return true;
	        		
	        	if (mos.ParentObjectGuid == Guid.Empty)
	        		return false;
	        	
	        	mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
	        	
	        	if (mos == null)
	        		return false;
        	}
        }
        
        public static ILibManObject11 GetLibManObject(Int32 nProj, Guid guidapplication)
		{
			// Looks for library manager objects in the primary project's handle. The first one
			// that is the given application or sits under it is read and returned.
			var libManObjectMos = APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs
			(
				APEnvironment.Engine.Projects.PrimaryProject.Handle,
				typeof(ILibManObject)
			);

			foreach(var mos in libManObjectMos)
			{
				if (VerifyRelated(mos, guidapplication))
				{
					var om = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
	
					// If that object does not implement ILibManObject11, the cast gives null and
					// the method returns null without checking the remaining stubs.
					return om.Object as ILibManObject11;
				}
			}
			
			return null;
		}
		

		public static ILibManItem[] GetLibManItems(Int32 nProj, Guid ancestor)
		{
			var libManObject = GetLibManObject(nProj, ancestor);
			
			// Null means no library manager was found; the false argument is passed straight to
			// GetAllLibraries.
			return libManObject != null ? libManObject.GetAllLibraries(false) : null;
		}
		
		
		//composition search
		public static IMetaObjectStub GetParentDevice(IMetaObjectStub mos)
		{
			// The search starts at mos itself, so a device stub returns itself. The walk ends with
			// parent set to null when the root is reached without finding a device, so the final
			// return then yields null.
			IMetaObjectStub parent = mos;
			
			while(parent != null)
			{
				if (typeof(IDeviceObject).IsAssignableFrom(parent.ObjectType))
					return parent;
				
				if (parent.ParentObjectGuid != Guid.Empty)
				{
					parent = GetStub(parent.ProjectHandle, parent.ParentObjectGuid);
				}
				else
				{
					parent = null;
				}
			}
			
			return parent;
		}
		
		
		public static IMetaObjectStub GetParentDevice(Int32 nProj, Guid objguid)
		{
			return GetParentDevice(APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, objguid));
		}

		public static Boolean IsMotionDevice(IMetaObjectStub mos)
		{
			// Thanks to short-circuiting, the object is only loaded for reading when the stub is
			// non-null and its type is a device.
			return mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) &&
				IsMotionDevice(APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject);
		}
		
		
		public static Boolean IsMotionDevice(IDeviceObject devObj)
		{
			IDeviceObject5 tmp = devObj as IDeviceObject5;
			
			// When the device supports IDeviceObject5, its identification without simulation is
			// used in preference to the plain one.
			return IsMotionDevice(tmp != null ? tmp.DeviceIdentificationNoSimulation : devObj.DeviceIdentification);
		}
		
		
		public static Boolean IsMotionDevice(PELTELOR.ElreVia.Core.Device.IDeviceIdentification id)
		{
			// Only the type field of the identification is compared; id must not be null.
			return id.Type == 4096;
		}
		
		
		public static Boolean IsMotionApp(Int32 nProj, Guid gdApp)
		{
			// Checking existence first keeps GetStub from being called for an unknown GUID. The
			// result is true only when the object is an application and the nearest device at or
			// above it is a motion device.
			if (gdApp != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProj, gdApp))
			{
				IMetaObjectStub tmp = GetStub(nProj, gdApp);
				
				return typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(tmp.ObjectType) && OptionHelper.IsMotionDevice(GetParentDevice(tmp));
			}
			
			return false;
		}

        /// <summary>
        /// Items are added to whatever the box already holds. An optional item built from a null
        /// header comes first, then one item per available profile version. Index 0 is selected
        /// whenever the box is non-empty, and BeginUpdate/EndUpdate group the changes into one
        /// redraw.
        /// </summary>
        public static void GenerateItems(ComboBox comboBox, Func<FASTProfileHeader, Object> createItem, Boolean emptyOnTop)
        {
            comboBox.BeginUpdate();

            if (emptyOnTop)
                comboBox.Items.Add(createItem(null));
            foreach (FASTProfileHeader ph in LanrovelMotionProfiles.Singleton.AvailableVersions)
                comboBox.Items.Add(createItem(ph));

            if (comboBox.Items.Count > 0)
                comboBox.SelectedIndex = 0;

            comboBox.EndUpdate();
        }
	}
}
