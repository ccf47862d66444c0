using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.Session;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.ObjectStorage;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using CmpLibraryManager;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Flags may be combined, e.g. SystemLibrary | LinkAllContent gives 0x03.
	/// </summary>
	[Flags]
	public enum ELoadLibraryParameters
	{
		None = 0,
		SystemLibrary = 0x01,
		/// <summary>
		/// A library is defined as library, that one can use from other libraries,
		/// but where no glue code to the native level gets linked.\n
		/// If we have an application that only contains this type of libraries,
		/// then there is no need to create code for accessing the native level.\n
		/// If we have at least one native-level library,
		/// then we per default search and link native glue code for all loaded libraries.\n
		/// Usually the compiler tries to link only glue code for those libraries,
		/// that are referenced by the application,
		/// other library content gets omitted to secure size requirements.
		/// </summary>
		LinkAllContent = 0x02,
		/// <summary>
		/// Is used when external libs are installed and also own project and gui libraries (for sql and xml libraries).
		/// </summary>
		CalledFromRequiredLibraryProvider = 0x04,
		/// <summary>
		/// The new reference is matched against the placeholders of the library manager when it is added.
		/// </summary>
		MatchPlaceholders = 0x08
	}

	/// <summary>
	/// Why a required library cannot be used; Undefined means no reason was set.
	/// </summary>
	internal enum EUnavailableReason
	{
		Undefined,
		NotInstalled,
		Incomplete,

		/// <summary>
		/// Placeholders are not resolved yet, may or may not be resolvable using the available package servers.
		/// If the project is offline, a download service is not available and the placeholder cannot be resolved.
		/// </summary>
		PlaceholderNotResolved,
	}

	/// <summary>
	/// Result of parsing a version string; Success is the only value that is not an error.
	/// </summary>
	public enum EAbstractVersionParseErrorReason
	{
		Success,
		ArgumentNull,
		MalformedInputString,
		TooFewComponents,
		TooManyComponents,
		OutOfRange,
		ComponentNoInteger,
		ComponentNegative,
	}

	internal static class WellknownLibraries
	{
		/// <summary>
		/// Reference string in the form "name, version (company)", with "*" as a newest-version
		/// pattern.
		/// </summary>
		public const string NotImplementedByDeviceLibrary = "NotImplementedByDevice, *(System)";
	}

	#region IObjectMgrFacade

	/// <summary>
	/// Read access to objects, addressed by project handle and object GUID.
	/// </summary>
	public interface IObjectMgrFacade
	{
		IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid);
		IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid);
		bool ExistsObject(int nProjectHandle, Guid objectGuid);
		IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind);
		List<IMetaObjectStub> GetAllMetaObjectStubs(int nProjectHandle, Type typeToFind, Guid guidObjectParent);
		List<IObject> GetAllObjects(int nProjectHandle, Type typeToFind);
	}
	#endregion IObjectMgrFacade

	#region ILibManObjectFacade

	/// <summary>
	/// Facility for external using - component interface
	/// </summary>
	public interface ILibManObjectFacade
	{
		#region operations

        /// <summary>
        /// Loads every given required library for the library manager object.
        /// </summary>
        void EnsureLibrariesLoaded(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject);
        void AddLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject);
        void RemoveLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject);
        /// <summary>
        /// Collects placeholder resolutions that are flagged as too old for the given required
        /// libraries.
        /// </summary>
        IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject);

        #endregion

    }
	#endregion ILibManObjectFacade
}
