/*
 * Static helpers for the unit conversion object. They load the interface library into an
 * application, find the first application object in a project, and read the VisuElemBase library
 * version from the active visual profile.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.VisualElemRepository.Profiles;

	static class Utilities
	{
		/// <summary>
		/// Loads the library by its name pattern into the given project and application;
		/// UnitConversionObjectFactory.ObjectCreated calls this with the new object's parent.
		/// </summary>
		internal static void LoadUnitConversionInterfaceLibrary(int nProjectHandle, Guid appGuid)
		{
			string stLibrary = "Unit Conversion Interfaces, * (Intern)";
			APEnvironment.LibraryLoader.LoadLibrary(stLibrary, nProjectHandle, appGuid, false);
		}

		/// <summary>
		/// Returns the first object, in GetAllObjects order, whose type is assignable to
		/// IApplicationObject, or Guid.Empty if the project has none.
		/// </summary>
		private static Guid FindApplicationGuid(int nProjectHandle)
		{
			foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
				if (typeof(IApplicationObject).IsAssignableFrom(metaStub.ObjectType))
					return guidObject;
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Returns null when there is no active profile or no library matches. Company "System" and
		/// title "VisuElemBase" are compared ignoring case, and the first matching library wins.
		/// </summary>
		public static Version GetCurrentVisuElemBaseVersion()
		{
			IVisualizationProfile profile = APEnvironment.VisualProfileMgr.ActiveProfile;
			if (profile == null)
				return null;

			foreach (IVisualizationLibrary library in profile.Libraries)
			{
				if (library.Company.Equals("System", StringComparison.OrdinalIgnoreCase) && library.Title.Equals("VisuElemBase", StringComparison.OrdinalIgnoreCase))
					return library.Version;
			}
			return null;
		}
	}
}
