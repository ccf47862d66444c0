using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Collections;

namespace PELTELOR.ElreVia.TaskEditor
{
    #region ********** ProfilerManager **********

    [TypeGuid("{7F3B4A31-CC8E-4e2d-8B7D-C7A0635900A4}")]
    [SystemInterface("PELTELOR.ElreVia.TaskConfig.IProfilerManager")]
    public class ProfilerManager : IProfilerManager, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Keyed by application guid and project handle, so each application in each open project
        /// has its own profiler.
        /// </summary>
        private Hashtable _htProfiler = new Hashtable();

        /// <summary>
        /// register for the engine ready event
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Object events are hooked only once the UI is ready, because the object manager may
            // not be usable earlier.
            APEnvironment.Engine.UIReady += new EngineStateHandler(OnEngineReady);
        }

        private void OnEngineReady()
        {
            APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);
            APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
        }

        /// <summary>
        /// a removed task deactivates the profilers that use it
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Only task removals matter; the count check skips iterating when there are no
            // profilers.
            if (e.MetaObject.Object is ITaskObject && _htProfiler.Count > 0)
            {
                foreach (Profiler profiler in _htProfiler.Values)
                {
                    if (profiler.CurrentTaskGuid == e.MetaObject.ObjectGuid)
                    {
                        profiler.DeactivateAll();
                        // Clearing the guid stops the profiler from referring to the removed task.
                        profiler.CurrentTaskGuid = Guid.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// closing the primary project cleans up all profilers
        /// </summary>
        private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
            // Closing any other project leaves the profilers alone.
            if (primary == null || e.ProjectHandle != primary.Handle)
                return;

            if (_htProfiler.Count > 0)
            {
                foreach (object profiler in _htProfiler.Values)
                    ((Profiler)profiler).CleanUp();
                _htProfiler.Clear();
            }
        }

        /// <summary>
        /// get the profiler for an application, create it if necessary
        /// </summary>
        /// <param name="appGuid">application guid</param>
        /// <param name="projectHandle">project handle</param>
        public IProfiler GetProfiler(Guid appGuid, int projectHandle)
        {
            // For example an application guid with handle 3 gives the key "guid--3"; the same pair
            // always returns the same profiler.
            string key = appGuid.ToString() + "--" + projectHandle.ToString();
            IProfiler profiler = null;
            // A missing key reads as null in Hashtable, which triggers lazy creation.
            if (_htProfiler[key] == null)
            {
                profiler = new Profiler(appGuid, projectHandle);
                _htProfiler[key] = profiler;
            }
            else
                profiler = _htProfiler[key] as IProfiler;
            return profiler;
        }
    }

    #endregion

    #region ********** ProfilerVarRef **********

    /// <summary>
    /// Links one online watch to its info node and to the instance and word index of the coverage
    /// array it reads.
    /// </summary>
    public class	ProfilerVarRef
    {
        private	IOnlineVarRef _ovr;
        private	ProfilingInfoNode _node;
        private	int _wordIndex;
        private	int	_instanceIndex;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ovr">onlinevarref</param>
        /// <param name="node">profilinginfonode</param>
        /// <param name="instanceIndex">index of the pous instance</param>
        /// <param name="wordIndex">index in the wordarray</param>
        public	ProfilerVarRef(IOnlineVarRef ovr, ProfilingInfoNode node, int instanceIndex, int wordIndex)
        {
            _ovr = ovr;
            _node = node;
			_instanceIndex = instanceIndex;
			_wordIndex = wordIndex;
        }

        /// <summary>
        /// get the onlinevarref
        /// </summary>
        public	IOnlineVarRef VarRef
        {
            get { return _ovr; }
        }

        /// <summary>
        /// get the profilinginfonode
        /// </summary>
        public	ProfilingInfoNode Node
        {
            get { return _node; }
        }
        
		/// <summary>
		/// get the wordarray index
		/// </summary>
		public	int	Index
		{
			get { return _wordIndex; }
		}

		/// <summary>
		/// get the instance index
		/// </summary>
		public	int	Instance
		{
			get { return _instanceIndex; }
		}

	}

    #endregion

    #region ********** NodeDictionary **********

	/// <summary>
	/// Maps object guids to info nodes; a missing guid reads as null instead of throwing.
	/// </summary>
	public class NodeDictionary :
        ICollection
	{
		private	Hashtable	_htInternal = new Hashtable();

		#region	indexer

		/// <summary>
		/// indexer get member for dictionary
		/// </summary>
        public	ProfilingInfoNode this[Guid guid]
		{
			get
			{
				return (_htInternal[guid] as ProfilingInfoNode);
			}
			set
			{
				_htInternal[guid] = value;
			}
		}
		#endregion

		#region	ICollection Members
		/// <summary>
		/// copy the values to an array
		/// </summary>
		public	void CopyTo(Array array, int index)
		{
			_htInternal.Values.CopyTo(array, index);
		}

		/// <summary>
		/// get the number of entries
		/// </summary>
		public	int Count
		{
			get { return _htInternal.Count; }
		}

		/// <summary>
		/// stub
		/// </summary>
		public	bool IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// stub
		/// </summary>
		public	object SyncRoot
		{
			get 
			{ 
				return _htInternal.SyncRoot;
			}
		}

		#endregion
		#region IEnumerable Members

		/// <summary>
		/// get the enumerator of the values
		/// </summary>
		public	IEnumerator GetEnumerator()
		{
			return _htInternal.Values.GetEnumerator();
		}

		#endregion

		public bool ContainsKey(Guid key)
		{
			return _htInternal.ContainsKey(key);
		}

		public ICollection Keys
		{
			get
			{
				return _htInternal.Keys;
			}
		}
		public void Clear()
		{
			_htInternal.Clear();
		}
		public ICollection Values
		{
			get
			{
				return _htInternal.Values;
			}
		}

		public void Remove(Guid key)
		{
            _htInternal.Remove(key);
		}

	}

    #endregion

    #region ********** OnlineVarDictionary **********

    /// <summary>
    /// Keyed by expression object, so lookups depend on the equality of the expression instances
    /// used as keys.
    /// </summary>
    public class	OnlineVarDictionary :
        ICollection
    {
        private	Hashtable	_htInternal = new Hashtable();

        #region	indexer

		/// <summary>
		/// indexer get member for dictionary
		/// </summary>
		public	ProfilerVarRef this[IExpression expr]
		{
			get
			{
				return (_htInternal[expr] as ProfilerVarRef);
			}
			set
			{
				_htInternal[expr] = value;
			}
		}
        #endregion

        #region	ICollection Members
        /// <summary>
        /// copy the values to an array
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            _htInternal.Values.CopyTo(array, index);
        }

        /// <summary>
        /// get the number of entries
        /// </summary>
        public	int Count
        {
            get { return _htInternal.Count; }
        }

        /// <summary>
        /// stub
        /// </summary>
        public	bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// stub
        /// </summary>
        public object SyncRoot
        {
            get 
            { 
                return _htInternal.SyncRoot;
            }
        }

        #endregion

        #region IEnumerable Members
        /// <summary>
        /// get the enumerator of the values
        /// </summary>
        public	IEnumerator GetEnumerator()
        {
            return _htInternal.Values.GetEnumerator();
        }

        #endregion

		public bool ContainsKey(object key)
		{
			return _htInternal.ContainsKey(key);
		}
		public void Clear()
		{
			_htInternal.Clear();
		}
		public ICollection Values
		{
			get
			{
				return _htInternal.Values;
			}
		}
	}
    #endregion

    #region ********** OnlineCtrlVarDictionary **********

	///  <summary>
	/// dictionary as controlvariable for a variable
	/// </summary>
	public	class	OnlineCtrlVarDictionary : ICollection
	{
		private	Hashtable	_htInternal = new Hashtable();

		#region	indexer
		/// <summary>
		/// indexer get member for dictionary
		/// </summary>
		public	IOnlineVarRef this[string expr]
		{
			get
			{
                return (_htInternal[expr] as IOnlineVarRef);
			}
			set
			{
				_htInternal[expr] = value;
			}
		}
        #endregion

        #region ICollection Member

		public void CopyTo(Array array, int index)
		{
			_htInternal.Values.CopyTo(array, index);
		}

		public int Count
		{
			get { return _htInternal.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get 
			{ 
				return _htInternal.SyncRoot;
			}
		}

		#endregion
		#region	IEnumerable Members
		/// <summary>
		/// get the enumerator of the values
		/// </summary>
		public	IEnumerator GetEnumerator()
		{
			return _htInternal.Values.GetEnumerator();
		}

		#endregion
		public bool ContainsKey(object key)
		{
			return _htInternal.ContainsKey(key);
		}
		public void Clear()
		{
			_htInternal.Clear();
		}
		public ICollection Values
		{
			get
			{
				return _htInternal.Values;
			}
		}

	}
    #endregion


}
