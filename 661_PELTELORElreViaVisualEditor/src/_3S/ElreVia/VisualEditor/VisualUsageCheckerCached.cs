/*
 * Answers whether a visualization lies in the call tree of a named start visualization. The full
 * set of reachable visualizations is cached per query context. IsInCallTreeOfStartVisu builds a
 * ContextKey from the start name, the manager project handle, the application and the library
 * flag. AssureInCache either returns the stored ReferencedVisuInfo or has DeriveReferencedVisus
 * resolve the start name and collect its references, then stores the result. Repeated checks with
 * the same context are then only a hash-set lookup. Entries are never removed, so results reflect
 * the project as it was at the first query for each context.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// Implements IVisuUsageCheckerCached: Access Class for GetVisualizationUsers with cached algorithm 
	/// to find the references of visualizations
	/// </summary>
	[TypeGuid("{401EF2AD-CA9C-4E27-BE09-4645EAC17002}")]
	public class VisualUsageCheckerCached : IVisuUsageCheckerCached
	{
		/// <summary>
		/// Minimal IVisualObjectId, used to add the start visualization itself to the result list.
		/// </summary>
		private class LocalVisualObjectId : IVisualObjectId
		{
            private readonly int _projectHandle = -1;
            private readonly Guid _objectGuid = Guid.Empty;

			internal LocalVisualObjectId(int projectHandle, Guid objectGuid)
			{
                _projectHandle = projectHandle;
                _objectGuid = objectGuid;
			}
			#region IVisualObjectId Members

			public int ProjectHandle
			{
				get
				{
					return _projectHandle;
				}
			}

			public Guid VisualObject
			{
				get
				{
					return _objectGuid;
				}
			}

			#endregion
		}
		
		private class ReferencedVisuInfo
		{
			/// <summary>
			/// Set of project handle and guid pairs. Duplicates in the input collapse into one
			/// entry.
			/// </summary>
			private HashSet<HashKey> _visus = new HashSet<HashKey>();
			
			internal ReferencedVisuInfo(IEnumerable<IVisualObjectId> referencedVisus)
			{
				Debug.Assert(referencedVisus != null, "referencedVisus != null");

				foreach (IVisualObjectId visu in referencedVisus)
				{
					this._visus.Add(new HashKey(visu));
				}
				return;
			}

			internal bool IsReferenced(int projectHandle, Guid objectGuid)
			{
				// A temporary key is built so the lookup uses HashKey's value equality, not
				// reference equality.
				return this._visus.Contains(new HashKey(projectHandle, objectGuid));
			}

			private class HashKey
			{
				private readonly int _projectHandle;
				private readonly Guid _objectGuid;

				internal HashKey(int projectHandle, Guid objectGuid)
				{
					this._projectHandle = projectHandle;
					this._objectGuid = objectGuid;
					return;
				}

				internal HashKey(IVisualObjectId visu)
				{
					Debug.Assert(visu != null, "visu != null");

					this._projectHandle = visu.ProjectHandle;
					this._objectGuid = visu.VisualObject;
					return;
				}

				public override int GetHashCode()
				{
					// XOR of both parts. Equal keys always give equal hashes, which the set relies
					// on.
					return this._projectHandle.GetHashCode() ^ this._objectGuid.GetHashCode();
				}

				public override bool Equals(object obj)
				{
					// Keys are equal only when both the project handle and the guid match.
					HashKey other = obj as HashKey;
					if (other == null)
						return false;
					return (this._projectHandle == other._projectHandle && 
						this._objectGuid == other._objectGuid);
				}
			}
		}

		private class ContextKey
		{
			private readonly string _startVisu;
			private readonly int _projectHandleVisuMgr;
			private readonly Guid _gdApp;
            private readonly bool _ignoreLibraries;

			/// <summary>
			/// Lowercasing with the invariant culture maps "Main" and "MAIN" to one cache entry.
			/// The other three fields are stored as given.
			/// </summary>
			internal ContextKey(string startVisu, int projectHandleVisuMgr, Guid app, bool ignoreLibraries)
			{
				Debug.Assert(startVisu != null, "startVisu != null");

				// for easier human readability as we don't distinguish case sensitivity..
				this._startVisu = startVisu.ToLowerInvariant();
				this._projectHandleVisuMgr = projectHandleVisuMgr;
				this._gdApp = app;
                this._ignoreLibraries = ignoreLibraries;
			}

			public override int GetHashCode()
			{
                // All four fields take part in hash and equality, so a different project,
                // application or library flag gets its own cache entry.
                return this._startVisu.GetHashCode() ^ this._projectHandleVisuMgr.GetHashCode() ^
                    this._gdApp.GetHashCode() ^ this._ignoreLibraries.GetHashCode();
			}

            public override bool Equals(object obj)
			{
				ContextKey other = obj as ContextKey;
				if (other == null)
					return false;
				return (this._startVisu == other._startVisu && 
					this._projectHandleVisuMgr == other._projectHandleVisuMgr && 
					this._gdApp == other._gdApp &&
                    this._ignoreLibraries == other._ignoreLibraries);
			}
		}

		/// <summary>
		/// One entry per distinct context. Entries are added and never removed.
		/// </summary>
		readonly private Dictionary<ContextKey,ReferencedVisuInfo> _cache = new Dictionary<ContextKey,ReferencedVisuInfo>();
		private IVisualObjectSearchAlgorithms2 _searchHelper = null;

		#region IVisuUsageCheckerCached Members
		/// <see cref="IVisuUsageCheckerCached.IsInCallTreeOfStartVisu"/>
		public bool IsInCallTreeOfStartVisu(string stStartVisu, int nProjectHandleVisuManager, Guid gdAppl, Guid gdVisu, int nProjectHandleVisu, bool bIgnoreLibraries)
		{
			// A null start name is rejected here, because ContextKey would call ToLowerInvariant
			// on it.
			if (stStartVisu == null)
				throw new ArgumentNullException("stStartVisu");

			// The first call for a context runs the search. Later calls reuse the cached set.
			ReferencedVisuInfo result = this.AssureInCache(stStartVisu, nProjectHandleVisuManager, gdAppl, bIgnoreLibraries);
			Debug.Assert(result != null, "result != null");
			// The visualization is matched by its own project handle and guid, which may differ
			// from the manager's handle.
			return result.IsReferenced(nProjectHandleVisu, gdVisu);
		}
		#endregion
		/// <summary>Create a new instance of type VisualUsageCheckerCached.</summary>
		/// <param name="searchHelper">The searcher that does the actual searching.</param>
		internal VisualUsageCheckerCached(IVisualObjectSearchAlgorithms2 searchHelper)
		{
			Debug.Assert(searchHelper != null, "searchHelper != null");

			this._searchHelper = searchHelper;
		}
		/// <summary>Create a new instance of type VisualUsageCheckerCached.</summary>
		public VisualUsageCheckerCached() 
            : this((IVisualObjectSearchAlgorithms2)APEnvironment.CreateCachingVisualizationAlgorithmHelper())
		{
		}

		private ReferencedVisuInfo AssureInCache(string stStartVisu, int nProjectHandleVisuManager, Guid gdApp, bool ignoreLibraries)
		{
			ReferencedVisuInfo context;

			ContextKey key = new ContextKey(stStartVisu, nProjectHandleVisuManager, gdApp, ignoreLibraries);

			// The key is computed once and used for both the lookup and the insert.
			if (this._cache.TryGetValue(key, out context))
			{
				return context;
			}
			else
			{
				// A failed search still caches an empty set, so an unknown start name is not
				// searched again for that context.
				context = new ReferencedVisuInfo(this.DeriveReferencedVisus(stStartVisu, nProjectHandleVisuManager, gdApp, ignoreLibraries));
				this._cache.Add(key, context);
				return context;	
			}
		}

		private IEnumerable<IVisualObjectId> DeriveReferencedVisus(string stStartVisu, int nProjectHandleVisuManager, Guid gdApp, bool ignoreLibraries)
		{
			int projectHandleVisu;
			Guid visuGuid;
            List<IVisualObjectId> visus = new List<IVisualObjectId>();

			// If the start name cannot be resolved, the list stays empty and every check for this
			// context returns false.
			if (this._searchHelper.FindVisualization(stStartVisu, nProjectHandleVisuManager, gdApp, out projectHandleVisu, out visuGuid))
			{
				// The start visualization counts as part of its own call tree.
				visus.Add(new LocalVisualObjectId(projectHandleVisu, visuGuid));

				IVisualizationCollector collector = APEnvironment.CreateVisualizationCollector2();
				// The newer searcher interface is preferred because it takes the library flag. The
				// older one is called without it, so ignoreLibraries has no effect there. If the
				// collector implements neither, only the start visualization is returned.
				if (collector is IVisualizationReferenceSearcher)
				{
					IVisualObjectId[] referencedVisus = null;
					if (collector is IVisualizationReferenceSearcher2)
					{
						referencedVisus = ((IVisualizationReferenceSearcher2)collector).GetReferencedVisualizations(nProjectHandleVisuManager,
							gdApp, projectHandleVisu, visuGuid, ignoreLibraries);
					}
					else
					{
						referencedVisus = ((IVisualizationReferenceSearcher)collector).GetReferencedVisualizations(nProjectHandleVisuManager,
							gdApp, projectHandleVisu, visuGuid);
					}
					// References are appended after the start visualization. Duplicates do no
					// harm, because ReferencedVisuInfo stores them in a set.
					visus.AddRange(referencedVisus);
				}
			}

			return visus;
		}
	}
}
