using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProjectInfoObject;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
	public  abstract class Common
	{
		#region Constant Declaration

		public abstract class VisuLibProperties
		{
			public static readonly string	ProvidesVisuStructures		= "VisuStructural";
			public static readonly string	ProvidesElements			= "VisuElements";
			public static readonly string	Placeholder					= "Placeholder";
		}
		#endregion

		/// <summary>
		/// Packs major into the high 16 bits and minor into the low 16 bits, each cut to 16 bits
		/// first. Example: 3, 5 gives 0x00030005 = 196613. Versions compare correctly as unsigned
		/// numbers.
		/// </summary>
		public static uint LanguageModelVersion(int major, int minor)
		{
			uint version = (uint)((ushort)major << 16 | (ushort)minor);
			return version;
		}

		/// <summary>
		/// Returns 0 when no primary project is loaded or the active profile carries no language
		/// model version, so 0 sorts below every real version.
		/// </summary>
		public static uint CurrentLanguageModelVersionOr0
		{
			get
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					IVisualizationProfile profile = APEnvironment.VisualProfileMgr.ActiveProfile;

					IVisualizationProfile3 newProfile = profile as IVisualizationProfile3;
					IVersionInfo versionInfo = newProfile != null ? newProfile.ProfileInfo2.LanguageModelVersionInfo : null;

					if (versionInfo != null)
						return Common.LanguageModelVersion(versionInfo.MajorVersion, versionInfo.MinorVersion);
				}

				return 0;
			}
		}

		public static bool ProjectLoadFinishedForVisu
		{
			get
			{
				// We need to check the projectloading for all loaded projects, because 
				// sometimes the visuobject is stored within an another project ( F.e. 
				// in a library or equal ) and is automatically loaded and build to another project
				int nState = 0; 
				// One project that is still loading and provides visu structures or elements is
				// enough to report false.
				foreach (IProject project in APEnvironment.Engine.Projects.Projects)
				{
					if (APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, ref nState) == false && HaveToLoadProject(project.Handle) == true)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// cheks if the database is here to give access to the reflib
		/// </summary>
		static private bool HaveToLoadProject(int iProjHandle)
		{
			// Only a project with a project info object whose ProvidesVisuStructures or
			// ProvidesElements value is the bool true counts as needing to load; a value of any
			// other type is ignored.
			if (APEnvironment.ObjectMgr.ExistsObject(iProjHandle, Guids.ProjectInfoObject))
			{
				IMetaObject metaProjInfo = APEnvironment.ObjectMgr.GetObjectToRead(iProjHandle, Guids.ProjectInfoObject);
				Debug.Assert(metaProjInfo != null);
				IProjectInfoObject projInfo = (IProjectInfoObject)metaProjInfo.Object;
				Debug.Assert(projInfo != null);

				if (projInfo.ContainsValue(VisuLibProperties.ProvidesVisuStructures))
				{
					object value = projInfo.GetValue(VisuLibProperties.ProvidesVisuStructures);

					if (value.GetType() == typeof(bool))
						if ((bool)value == true)
							return true;
				}
				if (projInfo.ContainsValue(VisuLibProperties.ProvidesElements))
				{
					object value = projInfo.GetValue(VisuLibProperties.ProvidesElements);

					if (value.GetType() == typeof(bool))
						if ((bool)value == true)
							return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Compares a given value of correct type with the value of a specific property.
		/// </summary>
		/// <param name="projInfo">Which projectinfo object is this about</param>
		/// <param name="stProperty">Which property is to check</param>
		/// <param name="compareValue">Which value should be compared</param>
		/// <returns>True if everything has worked fine and value is the same else False</returns>
		public static bool CompareProjectInfoPropertyValue(IProjectInfoObject projInfo, string stProperty, object compareValue)
		{
			// Only bool and string values can ever match; differing runtime types, a missing
			// property or a null projInfo give false.
			if (projInfo != null)
			{
				if (projInfo.ContainsValue(stProperty))
				{
					object resultValue = projInfo.GetValue(stProperty);
					// compareValue must not be null, since GetType is called on it.
					if (resultValue.GetType() != compareValue.GetType())
						return false;
					if (resultValue is bool)
					{
						bool result = (bool)resultValue;
						if (result == (bool)compareValue)
							return true;
					}
					string str = resultValue as string;
					if (str != null)
						if (str == (string)compareValue)
							return true;
				}
			}
			return false;
		}

		
		/// <summary>
		/// Searches every loaded project, not just the primary one.
		/// </summary>
		public static bool ExistsObject(Guid objGuid)
		{
			// We need to check the projectloading for all loaded projects, because 
			// sometimes the visuobject is stored within an another project ( F.e. 
			// in a library or equal ) and is automatically loaded and build to another project
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(project.Handle, objGuid))
					return true;
			}
			return false;
		}

		
		/// <summary>
		/// Liefert die Guid des hoechstgelegenen Device-Objekts im Projektbaum zu einer gegebenen PouGuid im Projekt mit 
		/// der gegebenen Projektnummer. Das Device kann auch eine Etage hoeher liegen, wenn sich fuer POU und Device dazwischen eine 
		/// Application befindet. Das gefundene Device-Objekt ist kann auch das uebergebene objekt sein.
		/// </summary>
		/// <param name="nProjectHandle">Die Nummer des Projekts.</param>
		/// <param name="guid">Guid des Objekts wovon die Deviceguid bestimmt werden soll.</param>
		/// <param name="gdApplication">Guid des eventuell gefundenen Application Objekts.</param>
		/// <returns>Die DeviceGuid wenn ein eine passende Device gefunden wurde ansonsten Guid.Empty.</returns>
		/// <remarks>Wenn das uebergebene Objekt ein Device oder ein Object in Device ist, liefert die Methode eine leere ApplicationGuid.</remarks>
		public static Guid GetDeviceGuid(int nProjectHandle, Guid guid, out Guid gdApplication)
		{
			// gdApplication is cleared first so every early exit leaves it empty.
			gdApplication = Guid.Empty;
			if (nProjectHandle < 0 || guid == Guid.Empty || !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
				return Guid.Empty;

			//sicherstellen, daß auch meta objekte gefunden werden (STEP/TRANS).
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
			if (metaObject == null)
				return Guid.Empty;

			//wenn erst das Device gesetzt werden soll...
			if (metaObject.Object is IDeviceObject)
				return metaObject.ObjectGuid;
			// An application passed in directly is recorded, and the walk then goes on upward to
			// find its device.
			if (metaObject.Object is IApplicationObject)
				gdApplication = metaObject.ObjectGuid;

			//wenn erst objekt in device oder application soll.
			while (metaObject.ParentObjectGuid != Guid.Empty)
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(metaObject.ProjectHandle, metaObject.ParentObjectGuid))
					return Guid.Empty;
				metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
				if (metaObject == null)
					return Guid.Empty;

				if (gdApplication == Guid.Empty)
				{
					if (metaObject.Object is IApplicationObject)
						gdApplication = metaObject.ObjectGuid;
				}

				if (metaObject.Object is IDeviceObject)
					return metaObject.ObjectGuid;
			}
			return Guid.Empty;
		}
		
		/// <summary>
		/// When the user is not logged in, the VisualizationsInLibrariesList() function will cause a crash message to be 
		/// generated, so we need to determine elsewhere if we would like to get the visualizations.
		/// </summary>
		public static IInputAssistantCategory[] GetVisualizationCategoriesNoLogin()
		{
			// Index 0 holds the project category and index 1 the library category.
			IInputAssistantCategory[] result = new IInputAssistantCategory[2];

			IInputAssistantCategoryVisuInProjectSelect _vProjectCategory;
			IInputAssistantCategoryVisuInLibrarySelect _vLibraryCategory;

			VisualUsageType[] projectInputType = new VisualUsageType[] { VisualUsageType.Both };	
			
			// create visualization categories and select ALL within			
			_vProjectCategory = APEnvironment.CreateVisualizationsInProjectInputAssCategorySelect();
			// Both categories are filled with every visualization of usage type Both.
			_vProjectCategory.SetList(false, projectInputType);

			// create visualization categories and select ALL within			
			_vLibraryCategory = APEnvironment.CreateVisualizationsInLibrariesInputAssCategorySelect();
			_vLibraryCategory.SetList(false, projectInputType);

			result[0] = _vProjectCategory;
			result[1] = _vLibraryCategory;

			return result;
		}

		public static IVisualProperty GetVisualizationProperties(string stName, int projectHandle, Guid callingObject)
		{
			IVisualProperty result = null;
			IMetaObjectStub vis = FindVisualization(stName, projectHandle, callingObject);
			if (vis != null)
				result = vis.GetProperty(Utilities.VisualPropertyGuid) as IVisualProperty;

			return result;
		}


		/// <summary>
		/// Searches for a given Visualization in a given environment
		/// </summary>
		public static IMetaObjectStub FindVisualization(string stName, int projectHandle, Guid callingObject)
		{
			IVisualObjectSearchAlgorithms2 helper = APEnvironment.CreateVisualizationAlgorithmHelper();

			// The application guid is only derived when the handle matches the primary project, or
			// when no primary project is loaded; otherwise the search gets Guid.Empty.
			Guid appGuid = DeriveAppGuidFromObjectGuid(projectHandle, callingObject);
			IMetaObjectStub result = null;
			int projectHandleVisu;
			Guid objstubguid;
			if (helper.FindVisualization(stName, projectHandle, appGuid, out projectHandleVisu, out objstubguid))
				result = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandleVisu, objstubguid);
			return result;
		}

        /// <summary>
        /// Determines the applications guid of the application which contains the given object. 
        /// </summary>
        private static Guid DeriveAppGuidFromObjectGuid(int projectHandle, Guid objectGuid)
        {
            // get the project handle of the calling object. Currently the visu finder
            // doesn't support more than one project to be loaded at a time.
            if ((APEnvironment.Engine.Projects.PrimaryProject == null) || 
                (APEnvironment.Engine.Projects.PrimaryProject.Handle == projectHandle))
            {
                // The parent of the given object is returned as the application guid, without
                // checking that the parent really is an application.
                IMetaObjectStub applicationObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if (applicationObject != null)
                    return applicationObject.ParentObjectGuid;
            }

            return Guid.Empty;

        }
    }
}
