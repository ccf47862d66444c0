// Written from its callers (in no part): the visual manager's instantiation storage (UpdateEntries), the visual manager's
// target visualization instantiation (VisualManagerObject.Instantiation) and the target visualization light's program
// (TargetVisuLightHelper). It names the visualizations a visual manager can instantiate (those of its application, the
// project's pool and the libraries the application references), the clients below the manager, and which visualizations
// are active for a client, by the explicitly configured entries of the storage or else by each entry's default.
namespace PELTELOR.ElreVia.VisualObject
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.VisualObject.Instantiation;

	/// <summary>
	/// Holds only a project handle and the visual manager's guid. Every query looks up the
	/// manager's stub again through VisualManagerStub, so each result reflects the project at the
	/// time of the call, not at initialization.
	/// </summary>
	[TypeGuid("{5D2C8A41-7E6B-4F93-B0A8-3C1E9F4D6A27}")]
	public class VisualizationInstantiation : IVisualizationClientInstantiation2
		{
		/// <summary>
		/// -1 marks the instance as not initialized. VisualManagerStub throws while the handle is
		/// negative, so an instance made by the parameterless constructor needs Initialize before
		/// any query.
		/// </summary>
		private int _nProjectHandle = -1;
		private Guid _gdVisualManager;

		/// <summary>
		/// Leaves the handle at -1, so every Get method throws InvalidOperationException until
		/// Initialize is called.
		/// </summary>
		public VisualizationInstantiation ()
			{
			}

		public VisualizationInstantiation (int nProjectHandle,Guid gdVisualManager)
			{
			Initialize (nProjectHandle,gdVisualManager);
			}

		/// <summary>
		/// May be called again to point the instance at another manager. A negative handle puts it
		/// back into the uninitialized state.
		/// </summary>
		public void Initialize (int nProjectHandle,Guid gdVisualManager)
			{
			_nProjectHandle = nProjectHandle;
			_gdVisualManager = gdVisualManager;
			}

		/// <summary>
		/// The target clients reference from the helper is discarded here; only the client list is
		/// returned.
		/// </summary>
		public ICollection<IVisualizationClientsReference> GetCurrentlyAvailableClients ()
			{
			IVisualizationClientsReference targetClients;
			return AvailableClientsHelper.GetCurrentlyAvailableClients (VisualManagerStub,out targetClients);
			}

		/// <summary>
		/// Clients and entries come from the same helper call, so each entry's target clients
		/// reference matches the returned client list. Every call scans all visualizations and
		/// their elements again, so the result is a snapshot.
		/// </summary>
		public IVisualizationInstantiationAvailableObjects GetCurrentlyAvailableObjects ()
			{
			IVisualizationClientsReference targetClients;
			List<IVisualizationClientsReference> clients
				= AvailableClientsHelper.GetCurrentlyAvailableClients (VisualManagerStub,out targetClients);
			return new AvailableObjects (CollectAvailableEntries (targetClients),clients);
			}

		/// <summary>
		/// The storage may be null; InstantiationInformation then ignores explicit entries and uses
		/// each entry's default for every client.
		/// </summary>
		public IVisualizationClientInstantiationInformation GetInstantiationInformation (IVisualizationClientInstantiationStorage explictlyConfiguredInformation)
			{
			return new InstantiationInformation (GetCurrentlyAvailableObjects (),explictlyConfiguredInformation);
			}

		/// <summary>
		/// Read on each access rather than cached. Throws while the handle is still -1.
		/// </summary>
		private IMetaObjectStub VisualManagerStub
			{
			get
				{
				if (_nProjectHandle < 0)
					throw new InvalidOperationException ("The visualization instantiation is not initialized");
				return APEnvironment.ObjectMgr.GetMetaObjectStub (_nProjectHandle,_gdVisualManager);
				}
			}

		/// <summary>
		/// The visualizations of the manager's application and of the project's pool (top level), then those of each
		/// library the application references; each once.
		/// </summary>
		private List<IVisualizationClientInstantiationAvailableEntry> CollectAvailableEntries (IVisualizationClientsReference targetClients)
			{
			IMetaObjectStub mosManager = VisualManagerStub;
			// The manager's parent guid scopes the first search below; library projects are
			// searched without it.
			Guid gdApp = mosManager.ParentObjectGuid;
			List<IVisualizationClientInstantiationAvailableEntry> result = new List<IVisualizationClientInstantiationAvailableEntry> ();
			// Used as a set keyed by project handle and object guid. A visualization reached twice
			// with the same key is added once, with the library flag of its first occurrence.
			Dictionary<ProjectObjectKey,object> seen = new Dictionary<ProjectObjectKey,object> ();

			foreach (IMetaObjectStub mos in Utilities.FindObjectsByType (_nProjectHandle,typeof(IVisualObject),gdApp))
				AddEntry (result,seen,mos,false,targetClients);

			// The cache singleton's list is used when one exists, otherwise the library loader is
			// asked directly. A null list means no library entries at all.
			string[] libraries = LibraryReferencesCacheFallback.Singleton != null
				? LibraryReferencesCacheFallback.Singleton.GetReferencedLibraries (_nProjectHandle,gdApp)
				: APEnvironment.LibraryLoader.GetReferencedLibraries (_nProjectHandle,gdApp,null,null,true,true);
			if (libraries != null)
				{
				foreach (string stLibrary in libraries)
					{
					// A library whose project cannot be found by display name is skipped without
					// error.
					IProject project = ObjectUtils.FindProjectByLibraryDisplayName (stLibrary);
					if (project == null)
						continue;
					foreach (IMetaObjectStub mos in Utilities.FindObjectsByType (project.Handle,typeof(IVisualObject)))
						AddEntry (result,seen,mos,true,targetClients);
					}
				}
			return result;
			}

		/// <summary>
		/// Marks the key as seen before the internal check, so an internal visualization is
		/// examined once and then ignored on any later occurrence.
		/// </summary>
		private static void AddEntry (List<IVisualizationClientInstantiationAvailableEntry> entries,Dictionary<ProjectObjectKey,object> seen,
			IMetaObjectStub mos,bool bFromLibrary,IVisualizationClientsReference targetClients)
			{
			ProjectObjectKey key = new ProjectObjectKey (mos.ProjectHandle,mos.ObjectGuid);
			if (seen.ContainsKey (key))
				return;
			seen.Add (key,null);

			// Without a VisualProperty the object counts as a plain visualization that is not
			// internal.
			VisualProperty vp = mos.GetProperty (VisualProperty.Guid) as VisualProperty;
			if (vp != null && vp.Internal)
				return;
			VisualUsageType usage = vp != null ? vp.UsageType : VisualUsageType.Visualization;

			bool bStdDialogs;
			bool bUserMgmtDialogs;
			// Reads the visualization object to scan it, so collecting entries costs one object
			// read per added visualization.
			ScanReferencedDialogs (mos,out bStdDialogs,out bUserMgmtDialogs);
			// Active by default only for a visualization from the first search that is not a
			// dialog. A plain application visualization gives true; a dialog of the application,
			// or any visualization from a library, gives false.
			entries.Add (new AvailableEntry (new VisualObjectIdentification (mos,true),mos.ProjectHandle,mos.ObjectGuid,
				!bFromLibrary && usage != VisualUsageType.Dialog,targetClients,bStdDialogs,bUserMgmtDialogs));
			}

		/// <summary>
		/// Whether an element of the visualization is of a type that references the standard input dialogs (the
		/// repository's RefStandardInputDialogs attribute) or opens one of them by an input action, and whether an input
		/// action opens a user management dialog.
		/// </summary>
		private static void ScanReferencedDialogs (IMetaObjectStub mos,out bool bStdDialogs,out bool bUserMgmtDialogs)
			{
			// Both flags stay false when the object cannot be read as a visual object or has no
			// element list.
			bStdDialogs = false;
			bUserMgmtDialogs = false;
			IVisualObject vo = APEnvironment.ObjectMgr.GetObjectToRead (mos.ProjectHandle,mos.ObjectGuid).Object as IVisualObject;
			if (vo == null || vo.VisualElemList == null)
				return;

			// The loop never stops early, so every element of the flattened list is checked, even
			// after both flags are set.
			foreach (IVisualElem elem in new FlatVisualElementList (vo.VisualElemList).FlatElements)
				{
				// An element type that is not installed, or that lacks the fifth identification
				// interface, simply does not count for the attribute check.
				IVisualElementIdentification5 ident = APEnvironment.VisualElementRepository.FindInstalledElement (elem.TypeName) as IVisualElementIdentification5;
				if (ident != null && ident.HasAttribute ("RefStandardInputDialogs"))
					bStdDialogs = true;

				IVisualElem8 elem8 = elem as IVisualElem8;
				// The element's own InputEvents are used when it implements IVisualElem8;
				// otherwise the events of its input configuration. With neither, the element
				// contributes only the attribute check.
				IInputEvent[] events = elem8 != null ? elem8.InputEvents : (elem.InputConfiguration != null ? elem.InputConfiguration.InputEvents : null);
				if (events == null)
					continue;
				foreach (IInputEvent inputEvent in events)
					{
					foreach (IInputAction action in inputEvent.Actions)
						{
						if (action is IInputActionVisuUserMgmt)
							bUserMgmtDialogs = true;
						IInputActionReferencesVisualizations referencing = action as IInputActionReferencesVisualizations;
						if (referencing != null && referencing.ReferencedVisuNames != null)
							{
							foreach (string stVisu in referencing.ReferencedVisuNames)
								{
								// Case-insensitive prefix test: "VisuDialogs.Login" lowercases to
								// "visudialogs.login" and sets the flag. Null names are skipped.
								if (stVisu != null && stVisu.ToLowerInvariant ().StartsWith ("visudialogs"))
									bStdDialogs = true;
								}
							}
						}
					}
				}
			}

		/// <summary>
		/// Keeps the two collections it is given, without copying them, and hands them out
		/// unchanged.
		/// </summary>
		private class AvailableObjects : IVisualizationInstantiationAvailableObjects
			{
			private readonly ICollection<IVisualizationClientInstantiationAvailableEntry> _entries;
			private readonly ICollection<IVisualizationClientsReference> _clients;

			internal AvailableObjects (ICollection<IVisualizationClientInstantiationAvailableEntry> entries,ICollection<IVisualizationClientsReference> clients)
				{
				_entries = entries;
				_clients = clients;
				}

			public ICollection<IVisualizationClientInstantiationAvailableEntry> AvailableEntries
				{
				get { return _entries; }
				}

			public ICollection<IVisualizationClientsReference> CurrentlyAvailableClients
				{
				get { return _clients; }
				}
			}

		/// <summary>
		/// A visualization that can be instantiated. By default the visualizations of the application and the pool
		/// (not the dialogs, nor those of libraries) are active for the clients that use the downloaded main
		/// application; for the other clients each visualization is active unless it is a library's.
		/// </summary>
		private class AvailableEntry : GenericObject2,IVisualizationClientInstantiationAvailableEntry3
			{
			private readonly IVisualObjectIdentification _visualization;
			private readonly bool _bActiveByDefault;
			private readonly IVisualizationClientsReference _targetClients;
			private readonly bool _bStdDialogs;
			private readonly bool _bUserMgmtDialogs;
			/// <summary>
			/// Per-entry behaviours kept apart from the storage. InstantiationInformation does not
			/// read them; it uses the storage's explicit entries and GetDefaultBehaviourForClient.
			/// </summary>
			private readonly VisualizationInstantiationClientBehaviour _behaviour = new VisualizationInstantiationClientBehaviour ();

			internal AvailableEntry (IVisualObjectIdentification visualization,int nProjectHandle,Guid gdObject,bool bActiveByDefault,
				IVisualizationClientsReference targetClients,bool bStdDialogs,bool bUserMgmtDialogs)
				{
				_visualization = visualization;
				ProjectHandle = nProjectHandle;
				ObjectGuid = gdObject;
				_bActiveByDefault = bActiveByDefault;
				_targetClients = targetClients;
				_bStdDialogs = bStdDialogs;
				_bUserMgmtDialogs = bUserMgmtDialogs;
				}

			internal int ProjectHandle { get; private set; }
			internal Guid ObjectGuid { get; private set; }

			public IVisualObjectIdentification Visualization
				{
				get { return _visualization; }
				}

			public bool ReferencesStandardInputDialogs
				{
				get { return _bStdDialogs; }
				}

			public bool ReferencesUserMgmtDialogs
				{
				get { return _bUserMgmtDialogs; }
				}

			/// <summary>
			/// An entry that is active by default returns Activated for every client. Otherwise it
			/// is Activated only for a client unequal to the target clients whose visualization has
			/// an empty LibraryDisplayName. So a dialog of the application is active for the other
			/// clients, and a library visualization stays deactivated for all of them.
			/// </summary>
			public VisualizationClientInstantiationBehaviour GetDefaultBehaviourForClient (IVisualizationClientsReference client)
				{
				if (_bActiveByDefault)
					return VisualizationClientInstantiationBehaviour.Activated;
				// Reached only when the entry is not active by default; client must not be null
				// here.
				if (!client.Equals (_targetClients) && _visualization.LibraryDisplayName == string.Empty)
					return VisualizationClientInstantiationBehaviour.Activated;
				return VisualizationClientInstantiationBehaviour.Deactivated;
				}

			public VisualizationClientInstantiationBehaviour GetBehaviourForClient (IVisualizationClientsReference client)
				{
				return _behaviour.GetBehaviour (client);
				}

			public void SetBehaviourForClient (IVisualizationClientsReference client,VisualizationClientInstantiationBehaviour behaviour)
				{
				_behaviour.SetBehaviour (client,behaviour);
				}
			}

		/// <summary>
		/// The active visualizations of a client: for the reference that holds the client (the main application's
		/// download clients or the independent client itself), the explicit entry's behaviour where the storage has one
		/// and the client does not take the default behaviour, else the entry's default.
		/// </summary>
		private class InstantiationInformation : IVisualizationClientInstantiationInformation5
			{
			private readonly IVisualizationInstantiationAvailableObjects _available;
			private readonly IVisualizationClientInstantiationStorage _storage;

			internal InstantiationInformation (IVisualizationInstantiationAvailableObjects available,IVisualizationClientInstantiationStorage storage)
				{
				_available = available;
				_storage = storage;
				}

			/// <summary>
			/// Returns the first available reference whose ClientObjectGuids contain the guid. A
			/// reference not derived from VisualizationClientsReferenceBase never matches, and an
			/// unknown guid gives null.
			/// </summary>
			private IVisualizationClientsReference FindReference (Guid gdVisualizationClient)
				{
				foreach (IVisualizationClientsReference client in _available.CurrentlyAvailableClients)
					{
					VisualizationClientsReferenceBase reference = client as VisualizationClientsReferenceBase;
					if (reference != null && Array.IndexOf (reference.ClientObjectGuids,gdVisualizationClient) >= 0)
						return client;
					}
				return null;
				}

			/// <summary>
			/// A lazy iterator: each public query runs FindReference again and evaluates every
			/// entry anew. An unknown client yields nothing, so the queries return empty results or
			/// false.
			/// </summary>
			private IEnumerable<KeyValuePair<AvailableEntry,IVisualizationClientInstantiationExplicitEntry>> ActiveEntries (Guid gdVisualizationClient)
				{
				IVisualizationClientsReference client = FindReference (gdVisualizationClient);
				if (client == null)
					yield break;
				bool bUseDefault = _storage == null || _storage.UseDefaultBehaviourForClient (client);
				foreach (AvailableEntry entry in _available.AvailableEntries)
					{
					IVisualizationClientInstantiationExplicitEntry explicitEntry = null;
					VisualizationClientInstantiationBehaviour behaviour = VisualizationClientInstantiationBehaviour.UseDefault;
					// TryGetEntry runs before the bUseDefault test, so explicitEntry is set even
					// when its behaviour is ignored. For example, if the storage says Deactivated
					// but the client takes defaults, the entry's default decides, and the pair
					// still carries the explicit entry for its instance count and scaling.
					if (_storage != null && _storage.TryGetEntry (entry.Visualization,out explicitEntry) && !bUseDefault)
						behaviour = explicitEntry.GetBehaviourForClient (client);
					// An explicit entry with no setting for this client also gives UseDefault and
					// falls through to the entry's default.
					if (behaviour == VisualizationClientInstantiationBehaviour.UseDefault)
						behaviour = entry.GetDefaultBehaviourForClient (client);
					if (behaviour == VisualizationClientInstantiationBehaviour.Activated)
						yield return new KeyValuePair<AvailableEntry,IVisualizationClientInstantiationExplicitEntry> (entry,explicitEntry);
					}
				}

			/// <summary>
			/// nProjectHandle is not used; the client is found by its guid alone, as in the other
			/// queries.
			/// </summary>
			public ICollection<IVisualObjectId> GetActiveVisualizationsForClient (int nProjectHandle,Guid gdVisualizationClient)
				{
				List<IVisualObjectId> result = new List<IVisualObjectId> ();
				foreach (KeyValuePair<AvailableEntry,IVisualizationClientInstantiationExplicitEntry> kvp in ActiveEntries (gdVisualizationClient))
					result.Add (new VisualObjectId (kvp.Key.ProjectHandle,kvp.Key.ObjectGuid));
				return result;
				}

			/// <summary>
			/// Stops at the first active entry that references the standard input dialogs.
			/// </summary>
			public bool StandardInputDialogsReferenced (int nProjectHandle,Guid gdVisualizationClient)
				{
				foreach (KeyValuePair<AvailableEntry,IVisualizationClientInstantiationExplicitEntry> kvp in ActiveEntries (gdVisualizationClient))
					{
					if (kvp.Key.ReferencesStandardInputDialogs)
						return true;
					}
				return false;
				}

			public bool UserManagementDialogsReferenced (int nProjectHandle,Guid gdVisualizationClient)
				{
				foreach (KeyValuePair<AvailableEntry,IVisualizationClientInstantiationExplicitEntry> kvp in ActiveEntries (gdVisualizationClient))
					{
					if (kvp.Key.ReferencesUserMgmtDialogs)
						return true;
					}
				return false;
				}

			/// <summary>
			/// Only active entries whose explicit entry implements the third interface get a key. A
			/// visualization active only by default has no explicit entry, so it is missing from
			/// the dictionary.
			/// </summary>
			public Dictionary<IVisualObjectId,int> GetNumbersOfInstances (int nProjectHandle,Guid gdVisualizationClient)
				{
				Dictionary<IVisualObjectId,int> result = new Dictionary<IVisualObjectId,int> ();
				foreach (KeyValuePair<AvailableEntry,IVisualizationClientInstantiationExplicitEntry> kvp in ActiveEntries (gdVisualizationClient))
					{
					IVisualizationClientInstantiationExplicitEntry3 entry3 = kvp.Value as IVisualizationClientInstantiationExplicitEntry3;
					if (entry3 != null)
						result[new VisualObjectId (kvp.Key.ProjectHandle,kvp.Key.ObjectGuid)] = entry3.NumberOfInstances;
					}
				return result;
				}

			/// <summary>
			/// Built the same way as the instance counts: entries without an explicit third-version
			/// entry are absent.
			/// </summary>
			public Dictionary<IVisualObjectId,int> GetScalingFactors (int nProjectHandle,Guid gdVisualizationClient)
				{
				Dictionary<IVisualObjectId,int> result = new Dictionary<IVisualObjectId,int> ();
				foreach (KeyValuePair<AvailableEntry,IVisualizationClientInstantiationExplicitEntry> kvp in ActiveEntries (gdVisualizationClient))
					{
					IVisualizationClientInstantiationExplicitEntry3 entry3 = kvp.Value as IVisualizationClientInstantiationExplicitEntry3;
					if (entry3 != null)
						result[new VisualObjectId (kvp.Key.ProjectHandle,kvp.Key.ObjectGuid)] = entry3.ScalingFactor;
					}
				return result;
				}
			}

		/// <summary>A visualization by project and object, equal by both (the dictionaries above are keyed by it).</summary>
		internal class VisualObjectId : IVisualObjectId
			{
			internal VisualObjectId (int nProjectHandle,Guid gdObject)
				{
				ProjectHandle = nProjectHandle;
				VisualObject = gdObject;
				}

			public int ProjectHandle { get; private set; }
			public Guid VisualObject { get; private set; }

			/// <summary>
			/// Equal to any IVisualObjectId with the same project handle and guid, not only to
			/// instances of this class.
			/// </summary>
			public override bool Equals (object obj)
				{
				IVisualObjectId other = obj as IVisualObjectId;
				return other != null && other.ProjectHandle == ProjectHandle && other.VisualObject == VisualObject;
				}

			public override int GetHashCode ()
				{
				// Combines the same two values Equals compares, so equal ids hash alike.
				return ProjectHandle.GetHashCode () ^ VisualObject.GetHashCode ();
				}
			}
		}
	}
