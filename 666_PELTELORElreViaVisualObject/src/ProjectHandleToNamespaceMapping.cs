/*
 * A system-wide singleton that answers which namespace path a library project has when seen from
 * an application of the primary project. Answers are cached per application Guid and project
 * handle. They are computed by NamespacesSearcher when GE_V35_1 holds and by
 * NamespacesSearcher_Obsolete otherwise. Once all system instances exist, it listens to object
 * added, modified and removed events; whenever a library manager changes, it drops either one
 * application's answers or all of them. Callers can bracket a batch of lookups with
 * StartCachedNamespaceSearch and EndCachedNamespaceSearch to share one searcher and its loaded
 * library info.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.VisualObject
{
	[TypeGuid("{3B49EBA6-E53C-43d7-AD8D-10C6388382F2}")]
	[SystemInterface("PELTELOR.ElreVia.VisualObject.ProjectHandleToNamespaceMapping")]
	public class ProjectHandleToNamespaceMapping : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Two-level map from application Guid to project handle to namespace. Getting an
		/// application's map creates an empty one on first use, so callers add results straight
		/// into the returned dictionary.
		/// </summary>
		private class NamespaceCache
		{
			private System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<int, string>> _dictAppGuid2NamespaceCache = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<int, string>>();
			public System.Collections.Generic.Dictionary<int, string> GetProjectHandle2NamespaceDictionary(System.Guid gdApplication)
			{
				System.Collections.Generic.Dictionary<int, string> dictionary;
				if (this._dictAppGuid2NamespaceCache.TryGetValue(gdApplication, out dictionary))
				{
					return dictionary;
				}
				dictionary = new System.Collections.Generic.Dictionary<int, string>();
				this._dictAppGuid2NamespaceCache[gdApplication] = dictionary;
				return dictionary;
			}
			public void InvalidateApplication(System.Guid gdApp)
			{
				// The application's map is replaced with an empty one, so later lookups for it
				// start fresh.
				this._dictAppGuid2NamespaceCache[gdApp] = new System.Collections.Generic.Dictionary<int, string>();
			}
			public void InvalidateComplete()
			{
				this._dictAppGuid2NamespaceCache = new System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<int, string>>();
			}
		}
		private static ProjectHandleToNamespaceMapping s_singleton;
		private NamespaceCache _namespaceCache = new NamespaceCache();
		/// <summary>
		/// The primary project handle the cached answers belong to. When the primary project
		/// changes, all answers are cleared.
		/// </summary>
		private int _iProjectHandleForCache = -1;
		private NamespacesSearcher _cachedSearcher;
		private int _cachedSearchCount;
		public static ProjectHandleToNamespaceMapping Singleton
		{
			get
			{
				return ProjectHandleToNamespaceMapping.s_singleton;
			}
		}
		/// <summary>
		/// A second construction throws, so Singleton always refers to the first instance.
		/// </summary>
		public ProjectHandleToNamespaceMapping()
		{
			if (ProjectHandleToNamespaceMapping.s_singleton != null)
			{
				throw new InvalidOperationException("Only one instance of ProjectHandleToNamespaceMapping allowed");
			}
			ProjectHandleToNamespaceMapping.s_singleton = this;
		}
		public void OnAllSystemInstancesAvailable()
		{
			// Subscribing here rather than in the constructor waits until the object manager
			// instance is available.
			APEnvironment.ObjectMgr.ObjectRemoved += new PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventHandler(this.OnObjectRemoved);
			APEnvironment.ObjectMgr.ObjectAdded += new PELTELOR.ElreVia.Core.Objects.ObjectEventHandler(this.OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectModified += new PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventHandler(this.OnObjectModified);
		}
		/// <summary>
		/// Calls nest by count: only the outermost Start creates the shared searcher, and only the
		/// matching last End releases it, so Start and End must be paired.
		/// </summary>
		public void StartCachedNamespaceSearch()
		{
			if (this._cachedSearchCount == 0)
			{
				this._cachedSearcher = new NamespacesSearcher();
			}
			this._cachedSearchCount++;
		}
		public void EndCachedNamespaceSearch()
		{
			this._cachedSearchCount--;
			if (this._cachedSearchCount == 0)
			{
				this._cachedSearcher = null;
			}
		}
		internal NamespacesSearcher CachedSearcher
		{
			get
			{
				return this._cachedSearcher;
			}
		}
		private void OnObjectModified(object sender, PELTELOR.ElreVia.Core.Objects.ObjectModifiedEventArgs e)
		{
			Core.Objects.IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(LibManObject.ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				this.InvalidateByLibMan(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);
			}
		}
		private void InvalidateByLibMan(int projectHandle, Guid gdLibManParent)
		{
			// A library manager with no parent is project-wide, so it can affect every
			// application's answer.
			if (gdLibManParent == Guid.Empty)
			{
				this._namespaceCache.InvalidateComplete();
				return;
			}
			// Library managers are also gathered from enclosing applications, so a change next to
			// nested applications clears everything rather than one application.
			if (this.HasParentOrChildApplications(projectHandle, gdLibManParent))
			{
				this._namespaceCache.InvalidateComplete();
				return;
			}
			this._namespaceCache.InvalidateApplication(gdLibManParent);
		}
		/// <summary>
		/// True when the object exists and either its parent or one of its direct children is an
		/// application object. Returns false for an object that no longer exists.
		/// </summary>
		private bool HasParentOrChildApplications(int projectHandle, Guid gdApp)
		{
			if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, gdApp))
			{
				Core.Objects.IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gdApp);
				if (metaObjectStub.ParentObjectGuid != Guid.Empty)
				{
					Core.Objects.IMetaObjectStub metaObjectStub2 = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaObjectStub.ParentObjectGuid);
					if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(metaObjectStub2.ObjectType))
					{
						return true;
					}
				}
				Guid[] subObjectGuids = metaObjectStub.SubObjectGuids;
				for (int i = 0; i < subObjectGuids.Length; i++)
				{
					Guid gdObject = subObjectGuids[i];
					Core.Objects.IMetaObjectStub metaObjectStub3 = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gdObject);
					if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(metaObjectStub3.ObjectType))
					{
						return true;
					}
				}
			}
			return false;
		}
		private void OnObjectAdded(object sender, PELTELOR.ElreVia.Core.Objects.ObjectEventArgs e)
		{
			Core.Objects.IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(LibManObject.ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				this.InvalidateByLibMan(metaObjectStub.ProjectHandle, metaObjectStub.ParentObjectGuid);
			}
		}
		private void OnObjectRemoved(object sender, PELTELOR.ElreVia.Core.Objects.ObjectRemovedEventArgs e)
		{
			// The removed object is read from the event arguments rather than looked up in the
			// object manager.
			if (e.MetaObject.Object is LibManObject.ILibManObject)
			{
				this.InvalidateByLibMan(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
			}
		}
		public string GetProjectNamespace(int iProjectHandleToLookFor, Guid gdSearchingApplication)
		{
			Core.IProject projectByHandle = APEnvironment.Engine.Projects.GetProjectByHandle(iProjectHandleToLookFor);
			if (projectByHandle == null)
			{
				throw new Core.Objects.InvalidProjectHandleException(iProjectHandleToLookFor);
			}
			// An unknown handle is reported before a missing primary project.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				throw new InvalidOperationException("GetProjectNamespace only allowed if there is a primary project");
			}
			if (!projectByHandle.Library)
			{
				return string.Empty;
			}
			// A change of primary project makes every cached answer stale.
			if (APEnvironment.Engine.Projects.PrimaryProject.Handle != this._iProjectHandleForCache)
			{
				this._iProjectHandleForCache = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				this._namespaceCache.InvalidateComplete();
			}
			System.Collections.Generic.Dictionary<int, string> projectHandle2NamespaceDictionary = this._namespaceCache.GetProjectHandle2NamespaceDictionary(gdSearchingApplication);
			string text = null;
			// A null result is stored as well, so a project that was not found is not searched
			// again until the cache is invalidated.
			if (!projectHandle2NamespaceDictionary.TryGetValue(iProjectHandleToLookFor, out text))
			{
				if (CodeGeneration.CompilerVersions.GE_V35_1)
				{
					// Inside a Start/End bracket the shared searcher is reused. Otherwise a new
					// one is created, and its loaded library info is discarded after this call.
					NamespacesSearcher namespacesSearcher = this._cachedSearcher;
					if (namespacesSearcher == null)
					{
						namespacesSearcher = new NamespacesSearcher();
					}
					text = namespacesSearcher.GetNamespaceFromProject(this._iProjectHandleForCache, gdSearchingApplication, iProjectHandleToLookFor);
					projectHandle2NamespaceDictionary.Add(iProjectHandleToLookFor, text);
				}
				else
				{
					// The obsolete searcher always starts from the engine's primary project and
					// accepts only top-level or this application's library managers.
					NamespacesSearcher_Obsolete namespacesSearcher2 = new NamespacesSearcher_Obsolete();
					text = namespacesSearcher2.GetNamespaceFromProject(projectByHandle, gdSearchingApplication);
					projectHandle2NamespaceDictionary.Add(iProjectHandleToLookFor, text);
				}
			}
			return text;
		}
	}
}
