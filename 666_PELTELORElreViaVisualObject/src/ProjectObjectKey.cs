/*
 * Keeps the lookup helpers for visualization instantiation: a composite key of project handle and
 * object Guid, a two-way map between library ids and project handles, a singleton cache of the
 * libraries each application references, and two helpers that build or order client references.
 * The cache fills on demand through the library loader. It empties whenever a library-manager
 * object is added, changed or removed, or a project loads. The available-clients helper walks a
 * visualization manager's sub-objects and returns one reference for all clients that need the
 * downloaded visualization, followed by one reference per client that does not.
 */
namespace PELTELOR.ElreVia.VisualObject
{
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

/// <summary>
/// Value-type style key: two instances are equal exactly when both the project handle and the
/// object Guid match, so it can serve as a dictionary key.
/// </summary>
internal class ProjectObjectKey
	{
	private int _nProjectHandle;
	private Guid _gd;

	public ProjectObjectKey (int nProjectHandle,Guid gd)
		{
		this._nProjectHandle = nProjectHandle;
		this._gd = gd;
		}

	public int ProjectHandle
		{
		get { return _nProjectHandle; }
		}
	public Guid ObjectGuid
		{
		get { return _gd; }
		}

	public override int GetHashCode ()
		{
		// XOR of the two hashes; equal keys always produce equal hashes, which Equals below relies
		// on.
		return _nProjectHandle.GetHashCode() ^ _gd.GetHashCode();
		}
	public override bool Equals (object obj)
		{
		// The as-cast yields null for null or for any other type, so those compare unequal instead
		// of throwing.
		ProjectObjectKey other = obj as ProjectObjectKey;
		if (other == null)
			return false;

		return (other._gd == this._gd) && (other._nProjectHandle == this._nProjectHandle);
		}
	}

	/// <summary>
	/// Resolves library ids to project handles at the manager level (application scope)
	/// </summary>
	internal class LibraryIdProjectHandleTable
		{
		/// <summary>
		/// Library ids are matched ordinal and case-insensitive; the reverse map is keyed by the
		/// exact handle.
		/// </summary>
		Dictionary <string,int> _dictProjectId2Handle  = new Dictionary<string,int> (StringComparer.OrdinalIgnoreCase);
		Dictionary <int,string> _dictProjectHandle2Id  = new Dictionary<int,string> ();

		/// <summary>
		/// Takes a snapshot of the projects open at construction time; projects opened later are
		/// not in the table.
		/// </summary>
		public LibraryIdProjectHandleTable ()
			{
			// Initialize library-id table
			foreach (IProject prj in APEnvironment.Engine.Projects.Projects)
				{
				if (prj.Library)
					{
					// If two library ids differ only in case, the later project overwrites the id
					// entry, while both handles stay in the reverse map.
					_dictProjectId2Handle[prj.Id] = prj.Handle;
					_dictProjectHandle2Id[prj.Handle] = prj.Id;
					}
				else if (prj.Primary)
					{
					// The primary project is stored under String.Empty, so
					// TryGetHandle(String.Empty) resolves to it and TryGetId on its handle returns
					// String.Empty.
					_dictProjectId2Handle[String.Empty] = prj.Handle;
					_dictProjectHandle2Id[prj.Handle] = String.Empty;
					}
				}
			}

		public bool TryGetHandle(string stLibId, out int hProject)
			{
			// Returns false with hProject set to 0 for an unknown id; a null id makes the
			// Dictionary throw ArgumentNullException.
			return _dictProjectId2Handle.TryGetValue(stLibId,out hProject);
			}

		public bool TryGetId(int hProject, out string stLibId)
			{
			return _dictProjectHandle2Id.TryGetValue(hProject, out stLibId);
			}
		}

	/// <summary>
	/// A lazy fallback cache that can be used when no global reference cache is present.
	/// </summary>
	[TypeGuid("{8DD10C92-3DAB-4d26-98B6-B9152B8E43E9}")]
	[SystemInterface("PELTELOR.ElreVia.VisualObject.LibraryReferencesCache")]
	public class LibraryReferencesCacheFallback: ISystemInstanceRequiresInitialization
		{
		private static LibraryReferencesCacheFallback s_singleton;
		/// <summary>
		/// Cached library lists keyed only by application Guid; they are valid only for the handle
		/// in _nProjectHandleCached.
		/// </summary>
		readonly Dictionary<Guid,string[]> _dictApp2LibReferences = new Dictionary<Guid, string[]>();

		/// <summary>
		/// Handle whose results are in the dictionary; -1 until the first GetReferencedLibraries
		/// call.
		/// </summary>
		int _nProjectHandleCached = -1;

		public LibraryReferencesCacheFallback ()
			{
			// The static field is never reset, so a second construction always throws.
			if (s_singleton != null)
				throw new InvalidOperationException ("There must be only one instance of the LibraryReferencesCache");
			s_singleton = this;
			}

		public void OnAllSystemInstancesAvailable()
			{
			// Invalidation starts only once this runs; lookups made before it are not cleared by
			// object or project events.
			APEnvironment.ObjectMgr.ProjectLoaded += new PELTELOR.ElreVia.Core.Objects.ProjectLoadedEventHandler(OnProjectLoaded);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			}

		private void OnObjectAdded(object sender, ObjectEventArgs e)
			{
			// Decides from the stub's declared type, so the added object does not have to be
			// loaded.
			IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle,e.ObjectGuid);
			if (typeof(ILibManObject).IsAssignableFrom (mo.ObjectType))
				Invalidate();
			}

		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
			{
			// The removed object is only available through the event's meta object, so its
			// instance is tested directly.
			if (e.MetaObject.Object is ILibManObject)
				Invalidate();
			}

		private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
			{
			IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle,e.ObjectGuid);
			if (typeof(ILibManObject).IsAssignableFrom (mo.ObjectType))
				Invalidate();
			}

		private void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
			{
			Invalidate();
			}
		
		/// <summary>
		/// Gets the instance of the cache.
		/// </summary>
		/// <value>The singleton instance of the cache.</value>
		public static LibraryReferencesCacheFallback Singleton
			{
			get { return s_singleton; }
			}

		/// <summary>
		/// Gets the list of referenced libraries of a specified application.
		/// </summary>
		/// <returns>An array of library display names. </returns>
		public string[] GetReferencedLibraries(int nProjectHandle,Guid gdApp)
			{
			// Because the dictionary is keyed by application Guid alone, a handle change drops
			// every entry; for example, alternating calls for handles 3 and 5 reload from the
			// library loader each time.
			if (nProjectHandle != _nProjectHandleCached)
				Invalidate();

			_nProjectHandleCached = nProjectHandle;

			string[] result;
			if (!_dictApp2LibReferences.TryGetValue (gdApp, out result))
				{
				// The loader's array is stored and handed out as-is, so later callers receive the
				// same instance.
				result = APEnvironment.LibraryLoader.GetReferencedLibraries(nProjectHandle, gdApp,null,null,true,true);
				_dictApp2LibReferences.Add (gdApp, result);
				}

			return result;
			}
		
		/// <summary>
		/// Invalidates all cached values.
		/// </summary>
		private void Invalidate()
			{
			_dictApp2LibReferences.Clear();
			}
		}

	internal static class InstantiationUtils
		{
		/// <summary>
		/// Only concrete VisualizationClientsReference items are kept; other implementations are
		/// silently skipped. Items are ordered by checksum so the result does not depend on set
		/// order.
		/// </summary>
		public static ICollection<VisualizationClientsReference> GetSortedClientsList (ICollection<IVisualizationClientsReference> clients)
			{
			if (clients == null)
				throw new ArgumentNullException ("clients");

			List<VisualizationClientsReference> sorted = new List<VisualizationClientsReference>();
			foreach (IVisualizationClientsReference client in clients)
				{
				VisualizationClientsReference vcr = client as VisualizationClientsReference;
				if (vcr != null)
					{
					sorted.Add (vcr);
					}
				}

			sorted.Sort(
				delegate(VisualizationClientsReference clientLeft,
					VisualizationClientsReference clientRight)
				{
				// Checksums are cast to int before comparing, and List.Sort is unstable, so
				// references with equal checksums have no guaranteed relative order.
				return ((int)clientLeft.CalculateChecksum()).CompareTo((int)clientRight.CalculateChecksum());
				});

			return sorted;
			}
		}

	// Common part of available-visu calculation
	internal static class AvailableClientsHelper
		{
		public static List<IVisualizationClientsReference> GetCurrentlyAvailableClients
			(IMetaObjectStub mosVisuManager,out IVisualizationClientsReference targetClients)
			{
			List<IVisualizationClientsReference> result = new List<IVisualizationClientsReference>();
			// Clients
			List<IVisualizationClientObject> dependantClients = new List<IVisualizationClientObject> ();
			List<IVisualizationClientObject> independantClients = new List<IVisualizationClientObject> ();
			foreach(Guid gdClient in mosVisuManager.SubObjectGuids)
				{
				// Unknown client objects are reported and skipped. A sub-object that is neither
				// unknown nor a client makes cl null and is skipped.
				IMetaObject moClient = APEnvironment.ObjectMgr.GetObjectToRead(mosVisuManager.ProjectHandle, gdClient);
				if (moClient.Object is IUnknownObject)
					{
					// One error message is reported for each unknown sub-object, and processing
					// continues with the next.
					APEnvironment.MessageService.Error(PELTELOR.ElreVia.VisualObject.Strings.VisualObject_UnknownClient,"VisualObject_UnknownClient");
					continue;
					}

				IVisualizationClientObject cl = moClient.Object as IVisualizationClientObject;
				if (cl == null)
					continue;
				// Clients that need the downloaded visualization are grouped together; all others
				// are handled one by one below.
				if (cl.RequiresDownloadedVisualization)
					dependantClients.Add (cl);
				else
					independantClients.Add (cl);
				}
			
			List<Guid> dependantGuids = new List<Guid> ();
			foreach (IVisualizationClientObject cl in dependantClients)
				{
				dependantGuids.Add (cl.MetaObject.ObjectGuid);
				}

			// All dependent clients go into a single main-application reference. It is always
			// added first, even with an empty Guid array, and targetClients is that same element.
			targetClients = new VisualizationMainApplicationDownloadClientsReference(dependantGuids.ToArray ());
			result.Add (targetClients);
				
			// Independantly visualized objects
			foreach (IVisualizationClientObject cl in independantClients)
				{
				// Each independent client gets its own reference, in sub-object order, after the
				// main-application one.
				result.Add (new VisualizationClientsReference (cl.MetaObject.ObjectGuid));
				}
			return result;
			}
		}
	}
