/*
 * Caches, per key of root project handle, application Guid and the all-library-managers flag, a
 * list of ApplicationLibrariesInfo. Each ApplicationLibrariesInfo is built from one library
 * manager object. The indexer returns the stored list unless the entry is missing or one of its
 * infos reports Valid as false; in that case it rebuilds the list from GetAllLibraryManagers. That
 * enumerator yields stubs lazily: the searched application's library manager first, then those of
 * enclosing applications, then the remaining library managers of the project. Clear empties both
 * this cache and the shared project-id cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.VisualObject
{
	internal class LibraryInfoCache
	{
		/// <summary>
		/// Value-equal key: two instances with the same three fields find the same dictionary
		/// entry.
		/// </summary>
		private class AppLibMansKey
		{
			private int _projectHandle;
			private Guid _app;
			private bool _returnAllProjectLibMans;
			internal AppLibMansKey(int projectHandle, Guid app, bool returnAllProjectLibMans)
			{
				this._projectHandle = projectHandle;
				this._app = app;
				this._returnAllProjectLibMans = returnAllProjectLibMans;
			}
			public override bool Equals(object obj)
			{
				LibraryInfoCache.AppLibMansKey appLibMansKey = obj as LibraryInfoCache.AppLibMansKey;
				return appLibMansKey != null && (this._projectHandle == appLibMansKey._projectHandle && this._app == appLibMansKey._app) && this._returnAllProjectLibMans == appLibMansKey._returnAllProjectLibMans;
			}
			public override int GetHashCode()
			{
				// The XOR of the three field hashes keeps equal keys at equal hashes, which
				// matches Equals.
				return this._projectHandle.GetHashCode() ^ this._app.GetHashCode() ^ this._returnAllProjectLibMans.GetHashCode();
			}
		}
		private Dictionary<LibraryInfoCache.AppLibMansKey, List<ApplicationLibrariesInfo>> _cache = new Dictionary<LibraryInfoCache.AppLibMansKey, List<ApplicationLibrariesInfo>>();
		private ProjectIdCache _projectIds = new ProjectIdCache();
		internal void Clear()
		{
			this._projectIds.Clear();
			this._cache.Clear();
		}
		internal IEnumerable<ApplicationLibrariesInfo> this[int rootProjectHandle, Guid searchApp, bool returnAllProjectLibMans]
		{
			get
			{
				LibraryInfoCache.AppLibMansKey key = new LibraryInfoCache.AppLibMansKey(rootProjectHandle, searchApp, returnAllProjectLibMans);
				List<ApplicationLibrariesInfo> list;
				// The entry is rebuilt when no list is stored yet, or when the search for an info
				// whose Valid is false finds one. A single stale info discards the whole list.
				if (!this._cache.TryGetValue(key, out list) || Fun.Find<ApplicationLibrariesInfo>((ApplicationLibrariesInfo info) => !info.Valid, list) != null)
				{
					list = new List<ApplicationLibrariesInfo>();
					foreach (IMetaObjectStub current in LibraryInfoCache.GetAllLibraryManagers(rootProjectHandle, searchApp, returnAllProjectLibMans))
					{
						IMetaObject objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(current.ProjectHandle, current.ObjectGuid);
						ILibManObject6 libManObject = objectToRead.Object as ILibManObject6;
						// Stubs whose object is not an ILibManObject6 are skipped, so the list can
						// be shorter than the stub sequence.
						if (libManObject != null)
						{
							list.Add(new ApplicationLibrariesInfo(libManObject));
						}
					}
					this._cache[key] = list;
				}
				return list;
			}
		}
		internal ProjectIdCache ProjectIds
		{
			get
			{
				return this._projectIds;
			}
		}
		private static IEnumerable<IMetaObjectStub> GetAllLibraryManagers(int projectHandle, Guid optApp, bool returnAllProjectLibMans)
		{
			// Holds the Guids already yielded, so the project-wide scan below does not return the
			// application's own library managers a second time.
			HashSet<Guid> alreadyReturnedLibMans = new HashSet<Guid>();
			if (optApp != Guid.Empty)
			{
				IMetaObjectStub appLibMan = Utilities.FindFirstChildObjectStub<ILibManObject>(projectHandle, optApp);
				if (appLibMan != null)
				{
					alreadyReturnedLibMans.Add(appLibMan.ObjectGuid);
					yield return appLibMan;
				}
				if (CodeGeneration.CompilerVersions.GE_V35_9)
				{
					IMetaObjectStub appMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, optApp);
					// Walks up the parent chain and stops at an empty parent Guid or at the first
					// ancestor that is not an application object. Each enclosing application's
					// library manager is yielded, nearest first.
					while (appMos.ParentObjectGuid != Guid.Empty)
					{
						appMos = APEnvironment.ObjectMgr.GetMetaObjectStub(appMos.ProjectHandle, appMos.ParentObjectGuid);
						if (!typeof(IApplicationObject).IsAssignableFrom(appMos.ObjectType))
						{
							break;
						}
						appLibMan = Utilities.FindFirstChildObjectStub<ILibManObject>(projectHandle, appMos.ObjectGuid);
						if (appLibMan != null)
						{
							alreadyReturnedLibMans.Add(appLibMan.ObjectGuid);
							yield return appLibMan;
						}
					}
				}
			}
			Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
			Guid[] array = allObjects;
			for (int i = 0; i < array.Length; i++)
			{
				Guid projObj = array[i];
				IMetaObjectStub projMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, projObj);
				// Library managers the application walk has already returned are excluded here.
				if (typeof(ILibManObject).IsAssignableFrom(projMos.ObjectType) && !alreadyReturnedLibMans.Contains(projObj))
				{
					// Without the flag, only top-level library managers (those with no parent) are
					// added. For example, a library manager under another application is left out,
					// while the searched application's own one was already yielded above.
					if (returnAllProjectLibMans || projMos.ParentObjectGuid == Guid.Empty)
					{
						yield return projMos;
					}
				}
			}
			yield break;
		}
	}
}
