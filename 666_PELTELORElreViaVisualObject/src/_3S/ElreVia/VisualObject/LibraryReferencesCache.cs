namespace PELTELOR.ElreVia.VisualObject
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.AP;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LibManObject;

	/// <summary>
	/// This class retrieves (@ssm, after full compile) the mapping of app guids to array of library guids which are referenced by the app directly or indirectly.
	/// </summary>
	[TypeGuidAttribute("{8DD10C92-3DAB-4d26-98B6-B9152B8E43E9}")]
	[PELTELOR.ElreVia.Core.Components.SystemInterface("PELTELOR.ElreVia.VisualObject.LibraryReferencesCache")]
	public class LibraryReferencesCache : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Map from app guid to array of library guids which are referenced by the app directly or indirectly 
		/// </summary>
		private Dictionary<Guid, String[]> _dictApp2LibReferences = new Dictionary<Guid, string[]>();

		/// <summary>
		/// The project handle for which the <see cref="_dictApp2LibReferences"/> is valid.
		/// </summary>
		private int _nProjectHandleCached = -1;

		/// <summary>
		/// Set by the first constructor call; every later construction throws.
		/// </summary>
		static LibraryReferencesCache s_singleton;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public LibraryReferencesCache()
		{
			if (LibraryReferencesCache.s_singleton != null)
			{
				throw new InvalidOperationException("There must be only one instance of the LibraryReferencesCache");
			}
			LibraryReferencesCache.s_singleton = this;
		}


		/// <summary>
		/// Called automatically (because it is ISystemInstanceRequiresInitialization).
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			// Handlers are attached once here and never detached.
			APEnvironment.ObjectMgr.ProjectLoaded += OnProjectLoaded;
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
		}

		void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			// Only changes to library-manager objects can alter library references, so other
			// object kinds leave the cache as it is.
			if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
				Invalidate();
		}

		void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			// The object is already gone, so its type is read from the event's meta object instead
			// of through a stub lookup.
			if (e.MetaObject.Object is ILibManObject)
				Invalidate();
		}

		void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
				Invalidate();
		}

		void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Gets the singleton for the <see cref="LibraryReferencesCache"/>
		/// </summary>
		public static LibraryReferencesCache Singleton
		{
			get { return LibraryReferencesCache.s_singleton; }
		}


		/// <summary>
		/// Gets the (@ssm) mapping of app guids to array of library guids which are referenced by the app directly or indirectly.
		/// </summary>
		/// <param name="nProjectHandle">
		/// Parameter to identify the corresponding project handle. The calculation will be done (or retrieved from cache) for this project, all other projects
		/// are ignored at this time. If you change the project handle, cached values will be ignored!
		/// </param>
		/// <param name="gdApp">Guid of the application to query the libraries from.</param>
		/// <returns>
		/// An array with guids to the libraries.
		/// </returns>
		public string[] GetReferencedLibraries(int nProjectHandle, Guid gdApp)
		{
			// The cache holds data for one project only; asking for another project clears it.
			if (nProjectHandle != _nProjectHandleCached)
			{
				Invalidate();
			}
			_nProjectHandleCached = nProjectHandle;

			String[] apLibs;

			if (!_dictApp2LibReferences.TryGetValue(gdApp, out apLibs))
			{
				// Stores the result even when it is null, so the later lookups return the cached
				// null without asking again.
				apLibs = APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApp, null/*Guid*/, null/* Name */, true /* include sub */, true /* exclude implicit (from device) libs*/);
				_dictApp2LibReferences.Add(gdApp, apLibs);
			}
			return apLibs;
		}

		private void Invalidate()
		{
			_dictApp2LibReferences.Clear();
		}
	}
}
