/*
 * Tracks which libraries the objects of each application require, grouped under the guid of that
 * application's lib-manager object. It forwards every newly needed or no-longer-needed library to
 * the lib-manager facade. Project load rebuilds the whole table. Object-added and object-removed
 * events update it incrementally, using the consumer list passed in with each call. Removal is
 * two-phase: OnObjectRemoving snapshots a filtering consumer's libraries for the object while it
 * still exists, and OnObjectRemoved consumes that snapshot. So for a given object the first call
 * must come before the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.LibManObject
{
    public class RequiredLibraryProvider : IRequiredLibraryProvider
    {
		/// <summary>
		/// Replaced at every public entry point except OnObjectRemoving. That method works with
		/// whatever list an earlier call stored.
		/// </summary>
		private IEnumerable<IRequiredLibraryConsumer> _requiredLibraryConsumers;
        
		/// <summary>
		/// Maps a lib-manager object's guid to the set of libraries required by objects in the same
		/// application.
		/// </summary>
		private readonly Dictionary<Guid, RequiredLibraries> _htRequiredLibraries;

		/// <summary>
		/// Per-object snapshot taken in OnObjectRemoving. IsRelevantObjectRemoved reads it and
		/// deletes it again.
		/// </summary>
		private readonly Dictionary<Guid, IEnumerable<IRequiredLibrary>> _htRequiredLibrariesOfRemovedObject;

		private readonly ILibManObjectFacade _libManObjectFacade;

		private readonly IObjectMgrFacade _objectMgrFacade;
        
		public RequiredLibraryProvider(ILibManObjectFacade libManObjectFacade, IObjectMgrFacade objectMgrFacade)
		{
			_htRequiredLibraries = new Dictionary<Guid, RequiredLibraries>();
			
			_htRequiredLibrariesOfRemovedObject = new Dictionary<Guid, IEnumerable<IRequiredLibrary>>();

			_libManObjectFacade = libManObjectFacade;
			
			_objectMgrFacade = objectMgrFacade;
		}
		
		/// <summary>
		/// Clears everything first, so the table reflects only the lib-manager objects that exist
		/// after this load.
		/// </summary>
		public void OnProjectLoadFinished(int iProjectHandle, IEnumerable<IRequiredLibraryConsumer> requiredLibraryConsumers)
		{
			_requiredLibraryConsumers = requiredLibraryConsumers;

			_htRequiredLibraries.Clear();

			// when loading the project 
			// add all RequiredLibraries of all - actually - existing LibManObjects   

			CollectRequiredLibraries(iProjectHandle);
		}

		/// <summary>
		/// An added lib-manager gets a full collection for its application. Any other object is
		/// checked against each consumer's managed type.
		/// </summary>
		public void OnObjectAdded(ObjectEventArgs e, IEnumerable<IRequiredLibraryConsumer> requiredLibraryConsumers)
		{
			_requiredLibraryConsumers = requiredLibraryConsumers;
			
			// when a LibManObject gets added -> collect RequiredLibraries
			if (HandleAddLibManObject(e))
			{
				return;
			}

			// when a "RequiredLibraryConsumerManagedObject" gets added -> collect RequiredLibraries of added object  
			HandleAddLibraryRequiringObject(e);
		}

		/// <summary>
		/// The consumers argument is not used here. The stored list from an earlier call decides
		/// which filtering consumers are asked.
		/// </summary>
		public void OnObjectRemoving(ObjectCancelEventArgs e, IEnumerable<IRequiredLibraryConsumer> requiredLibraryConsumers)
		{
			// remember removed object's RequiredLibraries (not yet possible/reliably at OnObjectRemoved)
			HandleRemovingLibraryRequiringObject(e.ProjectHandle, e.ObjectGuid);
		}

		public void OnObjectRemoved(ObjectRemovedEventArgs e, IEnumerable<IRequiredLibraryConsumer> requiredLibraryConsumers)
		{
			_requiredLibraryConsumers = requiredLibraryConsumers;

			// When the removed object was itself a lib-manager, only its entry is dropped.
			// RemoveLibrary is not called for its libraries.
			if (HandleRemoveLibManObject(e.MetaObject.ObjectGuid))
			{
				return;
			}

			HandleRemoveLibraryRequiringObject(e.MetaObject);
		}

		/// <summary>
		/// Ignored when the lib-manager has no entry yet.
		/// </summary>
		public void MarkAsPinned(string stPlaceholderName, Guid gdLibManObject)
		{
			if (_htRequiredLibraries.TryGetValue(gdLibManObject, out var requiredLibraries))
			{
				requiredLibraries.MarkAsPinned(stPlaceholderName);
			}
		}

		private bool HandleAddLibManObject(ObjectEventArgs e)
		{
			var metaObjectStub = _objectMgrFacade.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

			// Both the stub's declared type and the readable object must be ILibManObject.
			// Otherwise false is returned and the caller handles the object as a library-requiring
			// object.
			if (metaObjectStub != null && typeof (ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				if (_objectMgrFacade.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object is ILibManObject libManObject)
				{
					CollectRequiredLibraries(e.ProjectHandle, libManObject);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// For every consumer whose managed type matches the added object, each of its libraries
		/// gets the object's guid as a reference. A library reaches the facade only when
		/// AddRequiredLibrary reports true. The lib-manager is looked up once, on the first library
		/// of the first relevant consumer. If none is found, requiredLibraries stays null and
		/// nothing is registered or forwarded.
		/// </summary>
		private void HandleAddLibraryRequiringObject(ObjectEventArgs e)
		{
			// assert: IMetaObjectStub.ObjectType is of interface LibraryRequiringInterface
			RequiredLibraries requiredLibraries = null;
			ILibManObject libManObject = null;
			IMetaObjectStub metaLibManObject = null;
			foreach (var requiredLibraryConsumer in _requiredLibraryConsumers)
			{
				if (IsRelevantObjectAdded(e.ProjectHandle, e.ObjectGuid, requiredLibraryConsumer, out var requiredLibs))
				{
					// Reset per consumer. The lookup itself still runs only while no set has been
					// found.
					var lookupApplication = true;
					foreach (var requiredLib in requiredLibs)
					{
						if (lookupApplication)
						{
							if (requiredLibraries == null)
							{
								metaLibManObject = DetermineLibManObject(e.ProjectHandle, e.ObjectGuid);
								if (metaLibManObject != null)
								{
									requiredLibraries = GetRequiredLibrariesOrCreateNewOne(metaLibManObject.ObjectGuid);
									libManObject = _objectMgrFacade.GetObjectToRead(e.ProjectHandle, metaLibManObject.ObjectGuid)?.Object as ILibManObject;
								}
							}
							lookupApplication = false;
						}
						// Reads the lib-manager again when the earlier read gave nothing or an
						// object without a MetaObject.
						if (libManObject?.MetaObject == null && metaLibManObject != null)
						{ 
							libManObject = _objectMgrFacade.GetObjectToRead(e.ProjectHandle, metaLibManObject.ObjectGuid)?.Object as ILibManObject;
						}

						RequiredLibrary requiredLibrary = ConvertToRequiredLibrary(requiredLibraryConsumer, requiredLib);
						requiredLibrary.AddReference(e.ObjectGuid);
						if (requiredLibraries != null && requiredLibraries.AddRequiredLibrary(requiredLibrary))
						{
							_libManObjectFacade.AddLibrary(requiredLibrary, libManObject);

							// The as-casts give null for whichever interface the library does not
							// implement.
							if (requiredLibrary.Pinned)
							{
								requiredLibraries.MarkAsPinned(requiredLibrary as IRequiredPlaceholderLibrary);
								requiredLibraries.MarkAsPinned(requiredLibrary as IRequiredInterfaceLibrary);
							}
						}
					}
				}
			}
		}
		
		private bool HandleRemoveLibManObject(Guid gdRemovedObject)
		{
			if (_htRequiredLibraries.ContainsKey(gdRemovedObject))
			{
				_htRequiredLibraries.Remove(gdRemovedObject);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Runs while the object still exists. Only consumers that support filtering are asked
		/// about this single object, and the result is stored only when non-empty, replacing any
		/// earlier snapshot.
		/// </summary>
		private void HandleRemovingLibraryRequiringObject(int iProjectHandle, Guid objectGuid)
		{
			if (_objectMgrFacade.ExistsObject(iProjectHandle, objectGuid) == false)
			{
				return;
			}

			var removedObject = _objectMgrFacade.GetMetaObjectStub(iProjectHandle, objectGuid);
			if (removedObject == null)
			{
				return;
			}

			var requiredLibs = new List<IRequiredLibrary>();
			foreach (var requiredLibraryConsumer in _requiredLibraryConsumers.OfType<IRequiredLibraryConsumerSupportsFiltering>())
			{
				IEnumerable<IRequiredLibrary> requiredLibraries = requiredLibraryConsumer.GetRequiredLibraries(new[] { removedObject }).Select(rl => rl.RequiredLibrary);
				requiredLibs.AddRange(requiredLibraries);
			}
			if (requiredLibs.Count > 0)
			{
				_htRequiredLibrariesOfRemovedObject[objectGuid] = requiredLibs;
			}
		}
		
		/// <summary>
		/// Mirror of the add handler. The lib-manager is found through existing references rather
		/// than through the owning application. RemoveLibrary is called only when
		/// RemoveRequiredLibrary reports true.
		/// </summary>
		private void HandleRemoveLibraryRequiringObject(IMetaObject removedObject)
		{
			// assert: IMetaObjectStub.ObjectType is of interface LibraryRequiringInterface
			RequiredLibraries requiredLibraries = null;
			ILibManObject libManObject = null;
			IMetaObjectStub metaLibManObject = null;
			foreach (var requiredLibraryConsumer in _requiredLibraryConsumers)
			{
				if (IsRelevantObjectRemoved(removedObject, requiredLibraryConsumer, out var requiredLibs))
				{
					var lookupApplication = true;
					foreach (var requiredLib in requiredLibs)
					{
						if (lookupApplication)
						{
							if (requiredLibraries == null)
							{
								metaLibManObject = DetermineLibManObjectForDelete(removedObject.ProjectHandle, removedObject.ObjectGuid);
								if (metaLibManObject != null)
								{
									requiredLibraries = GetRequiredLibrariesOrCreateNewOne(metaLibManObject.ObjectGuid);
									libManObject = _objectMgrFacade.GetObjectToRead(removedObject.ProjectHandle, metaLibManObject.ObjectGuid)?.Object as ILibManObject;
								}
							}
							lookupApplication = false;
						}

						if (libManObject?.MetaObject == null && metaLibManObject != null)
						{ 
							libManObject = _objectMgrFacade.GetObjectToRead(removedObject.ProjectHandle, metaLibManObject.ObjectGuid)?.Object as ILibManObject;
						}

						RequiredLibrary requiredLibrary = ConvertToRequiredLibrary(requiredLibraryConsumer, requiredLib);
						requiredLibrary.AddReference(removedObject.ObjectGuid);
						if (requiredLibraries != null && requiredLibraries.RemoveRequiredLibrary(requiredLibrary))
						{
							_libManObjectFacade.RemoveLibrary(requiredLibrary, libManObject);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the first lib-manager that still exists and whose set references the object.
		/// Entries whose lib-manager no longer exists are noted along the way. They are purged only
		/// when no live match is found, because an early return skips the cleanup.
		/// </summary>
		private IMetaObjectStub DetermineLibManObjectForDelete(int iProjectHandle, Guid objectGuid)
		{
			var deadGuids = new List<Guid>();
			foreach (var kvp in _htRequiredLibraries)
			{
				if (kvp.Value.ContainsReference(objectGuid))
				{
					if (_objectMgrFacade.ExistsObject(iProjectHandle, kvp.Key) == false)
					{
						deadGuids.Add(kvp.Key);
					}
					else
					{
						return _objectMgrFacade.GetMetaObjectStub(iProjectHandle, kvp.Key);
					}
				}
			}

			// Done after the loop, since removing from a Dictionary while enumerating it throws
			// InvalidOperationException.
			foreach (var deadGuid in deadGuids)
			{
				// remove unused entries
				_htRequiredLibraries.Remove(deadGuid);
			}
			return null;
		}

		/// <summary>
		/// Inside an application, a lib-manager is used only if exactly one sits directly under it.
		/// With zero or two, the result is null. Without an owning application, the first
		/// lib-manager whose parent guid is Guid.Empty is used instead.
		/// </summary>
		private IMetaObjectStub DetermineLibManObject(int iProjectHandle, Guid objectGuid)
		{
			IMetaObjectStub libManObject = null;
			var application = _objectMgrFacade.FindOwningObject(iProjectHandle, objectGuid, typeof(IApplicationObject));
			if (application == null)
			{
				// object was constructed yet without AP as parent: no problem: new placeholders get resolved if application has a libmanager
				var libManObject4 = _objectMgrFacade.GetAllObjects(iProjectHandle, typeof(ILibManObject)).FirstOrDefault(obj => Guid.Empty == obj.MetaObject.ParentObjectGuid);
				if (libManObject4 != null)
				{
					return _objectMgrFacade.GetMetaObjectStub(libManObject4.MetaObject.ProjectHandle, libManObject4.MetaObject.ObjectGuid);
				}
			}
			else
			{
				var lstLibManObjects = _objectMgrFacade.GetAllMetaObjectStubs(iProjectHandle, typeof(ILibManObject), application.ObjectGuid);
				if (1 == lstLibManObjects.Count)
				{
					libManObject = lstLibManObjects[0];
				}
			}
			return libManObject;
		}	
        
		private RequiredLibraries GetRequiredLibrariesOrCreateNewOne(Guid gdLibMaObject)
		{
			if (!_htRequiredLibraries.TryGetValue(gdLibMaObject, out var requiredLibraries))
			{
				requiredLibraries = new RequiredLibraries();
				_htRequiredLibraries.Add(gdLibMaObject, requiredLibraries);
			}
			return requiredLibraries;
		}
		
		/// <summary>
		/// Consumers must return RequiredLibrary instances, because references are attached through
		/// that class's methods.
		/// </summary>
		private RequiredLibrary ConvertToRequiredLibrary(IRequiredLibraryConsumer requiredLibraryConsumer, IRequiredLibrary requiredLib)
		{
			if (!(requiredLib is RequiredLibrary requiredLibrary) )
			{
				throw new InvalidOperationException($"IRequiredLibraryConsumer.GetRequiredLibraries ({requiredLibraryConsumer.Consumer}) must not return used defined implementations of interface IRequiredLibrary");
			}

			return requiredLibrary;
		}

		/// <summary>
		/// Keeps only objects of the consumer's managed type whose owning application is
		/// gdApplication. Objects with no owning application are excluded.
		/// </summary>
		private List<IMetaObjectStub> DetermineAllManagedObjects(int iProjectHandle, Guid gdApplication, IRequiredLibraryConsumer requiredLibraryConsumer)
		{
			var allObjects = _objectMgrFacade.GetAllObjects(iProjectHandle, requiredLibraryConsumer.ManagedObjectType);
			var managedObjects = new List<IMetaObjectStub>();

			foreach (var obj in allObjects)
			{
				var owningApp = _objectMgrFacade.FindOwningObject(iProjectHandle, obj.MetaObject.ObjectGuid, typeof(IApplicationObject));
				if ((owningApp != null) && (owningApp.ObjectGuid == gdApplication))
				{
					managedObjects.Add(_objectMgrFacade.GetMetaObjectStub(iProjectHandle, obj.MetaObject.ObjectGuid));
				}
			}
			return managedObjects;
		}

		/// <summary>
		/// An iterator, so nothing runs until the result is enumerated. A filtering consumer yields
		/// each library with its own referencing objects. For any other consumer, every library it
		/// lists is referenced by all managed objects. For example, 3 managed objects and 2
		/// libraries give each library those 3 guids.
		/// </summary>
		private IEnumerable<IRequiredLibrary> CollectRequiredLibraries(int iProjectHandle, Guid gdApplication, IRequiredLibraryConsumer requiredLibraryConsumer)
		{
			var managedObjects = DetermineAllManagedObjects(iProjectHandle, gdApplication, requiredLibraryConsumer);
			if (managedObjects.Count == 0)
			{
				yield break;
			}

			if (requiredLibraryConsumer is IRequiredLibraryConsumerSupportsFiltering requiredLibraryConsumerSupportsFiltering)
			{
				// The query result is materialised first, then the returned library instances are
				// given their references in place.
				var requiredLibrariesWithReferences = requiredLibraryConsumerSupportsFiltering.GetRequiredLibraries(managedObjects).ToArray();
				foreach (var requiredLibraryWithReference in requiredLibrariesWithReferences)
				{
					ConvertToRequiredLibrary(requiredLibraryConsumer, requiredLibraryWithReference.RequiredLibrary).AddReferences(requiredLibraryWithReference.References);
					yield return requiredLibraryWithReference.RequiredLibrary;
				}
			}
			else
			{
				var requiredLibraries = requiredLibraryConsumer.RequiredLibraries;

				foreach (var requiredLibrary in requiredLibraries)
				{
					var cast = ConvertToRequiredLibrary(requiredLibraryConsumer, requiredLibrary);
					var managedObjectGuids = managedObjects.Select(mos => mos.ObjectGuid);
					cast.AddReferences(managedObjectGuids);
					yield return requiredLibrary;
				}
			}
		}

		/// <summary>
		/// Called only from OnProjectLoadFinished, right after the table was cleared.
		/// </summary>
		private void CollectRequiredLibraries(int iProjectHandle)
		{
			// collect RequiredLibraries for all program objects in project  (objects in different applications)
			var objectsRequiringLibs = _objectMgrFacade.GetAllObjects(iProjectHandle, typeof(ILibManObject));
			foreach (var obj in objectsRequiringLibs)
			{
				var objRequiringLibs = obj as ILibManObject;
				if (objRequiringLibs != null)
				{
					CollectRequiredLibraries(iProjectHandle, objRequiringLibs);
				}
			}
		}
		
		/// <summary>
		/// A lib-manager outside any application gets no entry. Otherwise its set is filled from
		/// every consumer, and the facade is asked to ensure the whole set is loaded.
		/// </summary>
		private void CollectRequiredLibraries(int iProjectHandle, ILibManObject libManObject)
		{
			var metaObject = _objectMgrFacade.FindOwningObject(iProjectHandle, libManObject.MetaObject.ObjectGuid, typeof(IApplicationObject));
			if (metaObject != null)
			{
				var requiredLibraries = GetRequiredLibrariesOrCreateNewOne(libManObject.MetaObject.ObjectGuid);

				foreach (var requiredLibraryConsumer in _requiredLibraryConsumers)
				{
					var collectedRequiredLibraries = CollectRequiredLibraries(iProjectHandle, metaObject.ObjectGuid, requiredLibraryConsumer);
					foreach (var collectedRequiredLibrary in collectedRequiredLibraries)
					{
						var pch = ConvertToRequiredLibrary(requiredLibraryConsumer, collectedRequiredLibrary);
						requiredLibraries.AddRequiredLibrary(pch);
					}
				}
				_libManObjectFacade.EnsureLibrariesLoaded(requiredLibraries.RequiredLibs, libManObject);
			}
		}
		
		/// <summary>
		/// Same collection as above, so the table is filled as a side effect. The set is then
		/// handed to the facade's too-old placeholder check instead of being loaded. The result is
		/// empty when there is no owning application.
		/// </summary>
		private IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(int iProjectHandle, ILibManObject libManObject)
		{
			var metaObject = _objectMgrFacade.FindOwningObject(iProjectHandle, libManObject.MetaObject.ObjectGuid, typeof(IApplicationObject));
			if (metaObject != null)
			{
				var requiredLibraries = GetRequiredLibrariesOrCreateNewOne(libManObject.MetaObject.ObjectGuid);

				foreach (var requiredLibraryConsumer in _requiredLibraryConsumers)
				{
					var collectedRequiredLibraries = CollectRequiredLibraries(iProjectHandle, metaObject.ObjectGuid, requiredLibraryConsumer);
					foreach (var collectedRequiredLibrary in collectedRequiredLibraries)
					{
						var pch = ConvertToRequiredLibrary(requiredLibraryConsumer, collectedRequiredLibrary);
						requiredLibraries.AddRequiredLibrary(pch);
					}
				}
				
			    return _libManObjectFacade.CollectTooOldPlaceholderResolutions(requiredLibraries.RequiredLibs, libManObject);
			}
			
			return Array.Empty<ITooOldPlaceholderResolution>();
		}

		/// <summary>
		/// Relevant only if the object exists and its stub type is assignable to the consumer's
		/// managed type. If not relevant, the out value is an empty array.
		/// </summary>
		private bool IsRelevantObjectAdded(int nProjectHandle, Guid objectGuid, IRequiredLibraryConsumer requiredLibraryConsumer, out IEnumerable<IRequiredLibrary> requiredLibraries)
		{
			var bIsRelevant = false;

			IMetaObjectStub metaObjectStub = null;
			if (_objectMgrFacade.ExistsObject(nProjectHandle, objectGuid))
			{
				metaObjectStub = _objectMgrFacade.GetMetaObjectStub(nProjectHandle, objectGuid);

				bIsRelevant = requiredLibraryConsumer.ManagedObjectType.IsAssignableFrom(metaObjectStub.ObjectType);
			}

			if (bIsRelevant)
			{
				if (requiredLibraryConsumer is IRequiredLibraryConsumerSupportsFiltering requiredLibraryConsumerSupportsFiltering)
				{
					requiredLibraries = requiredLibraryConsumerSupportsFiltering.GetRequiredLibraries(new[] {metaObjectStub}).Select(rl => rl.RequiredLibrary);
				}
				else
				{
					requiredLibraries = requiredLibraryConsumer.RequiredLibraries;
				}
			}
			else
			{
				requiredLibraries = Array.Empty<IRequiredPlaceholderLibrary>();
			}

			return bIsRelevant;
		}

		/// <summary>
		/// Relevance uses the runtime type of the removed object's Object, so a null object is
		/// never relevant. A stored snapshot wins and is deleted on use. So only the first relevant
		/// consumer receives it, and later consumers fall back to their full RequiredLibraries
		/// list.
		/// </summary>
		private bool IsRelevantObjectRemoved(IMetaObject removedObject, IRequiredLibraryConsumer requiredLibraryConsumer, out IEnumerable<IRequiredLibrary> requiredLibraries)
		{
			var bIsRelevant = requiredLibraryConsumer.ManagedObjectType.IsInstanceOfType(removedObject.Object);
			if (bIsRelevant)
			{
				if (_htRequiredLibrariesOfRemovedObject.TryGetValue(removedObject.ObjectGuid, out requiredLibraries))
				{
					_htRequiredLibrariesOfRemovedObject.Remove(removedObject.ObjectGuid);
					return bIsRelevant;
				}
				
				requiredLibraries = requiredLibraryConsumer.RequiredLibraries;
				return bIsRelevant;
			}
			requiredLibraries = Array.Empty<IRequiredPlaceholderLibrary>();
			return bIsRelevant;
		}

		/// <summary>
		/// Stores the consumers, then concatenates the results for every lib-manager object in the
		/// project.
		/// </summary>
		public IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(int iProjectHandle, IEnumerable<IRequiredLibraryConsumer> requiredLibraryConsumers)
		{
			_requiredLibraryConsumers = requiredLibraryConsumers;

			var resolutions = new List<ITooOldPlaceholderResolution>();
			
			// collect RequiredLibraries for all program objects in project  (objects in different applications)
			var objectsRequiringLibs = _objectMgrFacade.GetAllObjects(iProjectHandle, typeof(ILibManObject));
			foreach (var obj in objectsRequiringLibs)
			{
				var objRequiringLibs = obj as ILibManObject;
				if (objRequiringLibs != null)
				{
					resolutions.AddRange(CollectTooOldPlaceholderResolutions(iProjectHandle, objRequiringLibs));
				}
			}
			
			return resolutions;
		}
		
    }
}
