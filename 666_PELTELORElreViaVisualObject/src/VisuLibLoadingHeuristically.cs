/*
 * A singleton system instance that generates language models of library visualizations lazily, in
 * short time slices while the UI is idle. Once all system instances exist, it subscribes to
 * compile, clear, login, project-load and project-switch events; all of these except the load
 * events stop loading. Reading LazyLoadActive creates a loader for the current primary project.
 * That loader raises Start once both the project and the lazy libraries have loaded, which hooks
 * Application.Idle. Library visualizations are registered by name, referenced names are enqueued,
 * and each idle tick pushes models for matching objects until its time budget runs out.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Online;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
	[TypeGuid("{05A13D09-C683-4E32-A14C-22FABB4770BB}")]
	[SystemInterface("PELTELOR.ElreVia.VisualObject.VisuLibLoadingHeuristically")]
	public class VisuLibLoadingHeuristically : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// A second construction throws; the first instance stays in the static field read through
		/// Singleton.
		/// </summary>
		public VisuLibLoadingHeuristically()
		{
			if (s_Singleton != null)
				throw new InvalidOperationException("There must be only one instance of VisuLibLoadingHeuristically");

			s_Singleton = this;
		}

		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.LanguageModelMgr.AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
			if (APEnvironment.LanguageModelMgr is ILanguageModelManagerClearAndOutputEvents lmmEvents)
				lmmEvents.BeforeClearAll += OnBeforeClearAll;
			APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;

			APEnvironment.OnlineMgr.BeforeApplicationLogin += OnlineMgr_BeforeApplicationLogin;

			APEnvironment.ObjectMgr.ProjectLoadFinished += OnProjectLoadFinished;
			APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnBeforePrimaryProjectSwitched;
		}

		/// <summary>
		/// Stopping marks the loader finished, and CheckForStart never raises Start for a finished
		/// loader. Only a new loader, created in LazyLoadActive when the primary project handle
		/// changes, loads again.
		/// </summary>
		void OnlineMgr_BeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
		{
			StopLoading();
		}

		internal static VisuLibLoadingHeuristically Singleton
		{
			get { return s_Singleton; }
		}

		#region instance methods
		internal void EnqueueReferences(IEnumerable<string> references)
		{
			if (_loader != null)
			{
				_loader.EnqueueReferences(references);
			}
		}

		internal void NotifyOfLibVisu(IVisualObject caller)
		{
			if (_loader != null)
			{
				_loader.NotifyOfLibVisu(caller);
			}
		}

		/// <summary>
		/// True only while a language model push is running inside LoadTick.
		/// </summary>
		internal bool FullLanguageModel
		{
			get { return _loader != null && _loader.FullLanguageModel; }
		}

		/// <summary>
		/// Has the side effect of creating the loader. When the primary project changes, the old
		/// loader is stopped and unsubscribed before a new one is made. A freshly created loader
		/// counts as active even before it has started.
		/// </summary>
		internal bool LazyLoadActive
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project == null) return false;

				if (!CodeGeneration.CompilerVersions.GE_V35_4)
					return false;

				if (_loader == null || project.Handle != _loader.ProjectHandle)
				{
					StopLoading();
					if (_loader != null)
					{
						_loader.Start -= OnLoaderStart;
					}
					_loader = new VisuLazyLoader(project.Handle);
					_loader.Start += OnLoaderStart;
				}

				return _loader != null && !_loader.Finished;
			}
		}
		#endregion

		#region Implementation

		/// <summary>
		/// _ticking keeps Idle from being subscribed twice when Start is raised more than once.
		/// </summary>
		private void OnLoaderStart(object sender, EventArgs e)
		{
			if (_ticking)
				return;
			_ticking = true;
			Application.Idle += OnIdle;
		}

		/// <summary>
		/// The Idle handler is removed only if it was added, keeping subscription and removal
		/// balanced.
		/// </summary>
		private void StopLoading()
		{
			if (_loader != null)
			{
				_loader.Stop();
			}
			if (_ticking)
				Application.Idle -= OnIdle;
			_ticking = false;
		}

		private void OnIdle(object sender, EventArgs e)
		{
			Debug.Assert(_loader != null, "_loader != null");
			_loader.LoadTick();
			if (_loader.Finished)
			{
				StopLoading();
			}
		}

		/// <summary>
		/// Keeps the text after the last dot: "A.B.Visu" gives "Visu". A name without a dot is
		/// returned whole, since LastIndexOf gives -1. Null or empty gives an empty string.
		/// </summary>
		private static string Unqualify(string reference)
		{
			if (string.IsNullOrEmpty(reference))
				return string.Empty;
			else
				return reference.Substring(reference.LastIndexOf('.') + 1);
		}

		/// <summary>
		/// Stops only when the project being left is the one the loader belongs to.
		/// </summary>
		private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (_loader != null && oldProject != null && oldProject.Handle == _loader.ProjectHandle)
				StopLoading();
		}

		private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
		{
			if (_loader != null)
			{
				_loader.ProjectLoadFinished(e.ProjectHandle);
			}
		}

		#region clear callbacks
		private void OnBeforeCompile(object sender, CompileEventArgs e)
		{
			StopLoading();
		}

		private void OnBeforeClearAll(object sender, EventArgs e)
		{
			StopLoading();
		}
		#endregion

		private void OnAfterLazyLibraryLoad(object sender, EventArgs e)
		{
			if (_loader != null)
			{
				_loader.AfterLazyLibraryLoad();
			}
		}

		#region VisuLazyLoader
		/// <summary>
		/// Per-project loading state: registered library visualizations, referenced names still to
		/// resolve, and the queue of objects waiting for a language model.
		/// </summary>
		private class VisuLazyLoader
		{
			private readonly ObjectName2ObjectsTable _libVisusTable = new ObjectName2ObjectsTable();
			private readonly LazyLoadingTable _lazyLoadingVisus = new LazyLoadingTable();
			private bool _finished;
			private readonly Queue<ProjectObjectKey> _loadQueue =
				new Queue<ProjectObjectKey>();
			private readonly int _projectHandle;

			private bool _projectLoaded;
			private bool _librariesLoaded;

			private bool _pushFullLanguageModel;

			internal VisuLazyLoader(int projectHandle)
			{
				_projectHandle = projectHandle;
			}

			/// <summary>
			/// The budget is compared in DateTime ticks of 100 ns, so MaxTimeInTick of 500000
			/// allows about 50 ms per idle event.
			/// </summary>
			internal void LoadTick()
			{
				DateTime time = DateTime.UtcNow;

				EnqueueObjects();

				// An empty queue after resolving all pending names marks the loader finished;
				// OnIdle then unhooks itself.
				if (_loadQueue.Count == 0)
				{
					Stop();
					return;
				}

				while (DateTime.UtcNow.Ticks - time.Ticks < MaxTimeInTick && _loadQueue.Count > 0)
				{
					LazyPushLanguageModel(_loadQueue.Dequeue());
				}
			}

			internal void Stop()
			{
				_finished = true;
			}

			internal void AfterLazyLibraryLoad()
			{
				_librariesLoaded = true;

				CheckForStart();
			}

			internal void ProjectLoadFinished(int handle)
			{
				if (handle == _projectHandle)
					_projectLoaded = true;

				CheckForStart();
			}

			internal void EnqueueReferences(IEnumerable<string> references)
			{
				Debug.Assert(references != null, "references != null");
				foreach (string reference in references)
				{
					_lazyLoadingVisus.EnqueueReference(Unqualify(reference));
				}
			}

			internal void NotifyOfLibVisu(IVisualObject caller)
			{
				Debug.Assert(caller != null, "caller != null");
				_libVisusTable.Add(caller.MetaObject);
			}

			internal event EventHandler Start;

			internal bool FullLanguageModel
			{
				get { return _pushFullLanguageModel; }
			}

			/// <summary>
			/// The flag is visible through FullLanguageModel during the push; finally clears it
			/// even when the push throws.
			/// </summary>
			private void LazyPushLanguageModel(ProjectObjectKey obj)
			{
				try
				{
					_pushFullLanguageModel = true;
					DoPushLanguageModel(obj);
				}
				finally
				{
					_pushFullLanguageModel = false;
				}
			}

			/// <summary>
			/// Objects deleted since registration are skipped. A failing push is reported through
			/// the message service instead of thrown, so the rest of the queue keeps loading.
			/// </summary>
			private static void DoPushLanguageModel(ProjectObjectKey obj)
			{
				if (APEnvironment.ObjectMgr.ExistsObject(obj.ProjectHandle, obj.ObjectGuid))
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(obj.ProjectHandle, obj.ObjectGuid);
					try
					{
						((ILanguageModelManager21)APEnvironment.LanguageModelMgr).PutLanguageModel((ILanguageModelProvider)mo.Object, false);
					}
					catch
					{
						APEnvironment.MessageService.Error(string.Format("Internal error during lazy generation of languagemodel for {0}",
							mo.Name), "VisualObject_InternalLazyLanguagemodel_Error");
					}
				}
			}

			/// <summary>
			/// Resolves every pending name; a name with no registered library visualization adds
			/// nothing to the queue.
			/// </summary>
			private void EnqueueObjects()
			{
				while (!_lazyLoadingVisus.Empty)
				{
					foreach (ProjectObjectKey key in _libVisusTable.EntriesForName(_lazyLoadingVisus.Pop()))
					{
						_loadQueue.Enqueue(key);
					}
				}
			}

			/// <summary>
			/// Requires both load flags, a subscriber and an unfinished loader. It can fire again
			/// on later load events; OnLoaderStart ignores repeats.
			/// </summary>
			private void CheckForStart()
			{
				if (_projectLoaded && _librariesLoaded && Start != null && !_finished)
					Start(this, EventArgs.Empty);
			}

			internal int ProjectHandle
			{
				get { return _projectHandle; }
			}

			internal bool Finished
			{
				get { return _finished; }
			}
		}
		#endregion

		#region ObjectName2ObjectsTable
		/// <summary>
		/// Several objects can share one name, so each name maps to a set of project/object keys.
		/// Adding the same object twice keeps one key. Names are compared with the default
		/// case-sensitive comparer.
		/// </summary>
		private class ObjectName2ObjectsTable
		{
			private readonly Dictionary<string, HashSet<ProjectObjectKey>> _name2objects =
				new Dictionary<string, HashSet<ProjectObjectKey>>();
			internal void Add(IMetaObject mo)
			{
				Debug.Assert(mo != null, "mo != null");
				HashSet<ProjectObjectKey> values;
				if (!_name2objects.TryGetValue(mo.Name, out values))
				{
					values = new HashSet<ProjectObjectKey>();
					_name2objects.Add(mo.Name, values);
				}
				values.Add(new ProjectObjectKey(mo.ProjectHandle, mo.ObjectGuid));
			}

			[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
			internal IEnumerable<ProjectObjectKey> EntriesForName(string name)
			{
				Debug.Assert(name != null, "name != null");
				HashSet<ProjectObjectKey> values;

				if (_name2objects.TryGetValue(name, out values))
				{
					return values;
				}
				else
				{
					// Unknown names yield an empty sequence instead of null, so callers can
					// enumerate without checking.
					return new ProjectObjectKey[0];
				}
			}
		}
		#endregion

		#region LazyLoadingTable
		/// <summary>
		/// A name is accepted once per loader: after it has been popped, enqueuing it again is
		/// ignored, because _handledVisus is never cleared.
		/// </summary>
		private class LazyLoadingTable
		{
			private readonly Queue<string> _visuNamesToLoad = new Queue<string>();
			private readonly HashSet<string> _handledVisus = new HashSet<string>();

			internal void EnqueueReference(string unqualifiedName)
			{
				Debug.Assert(unqualifiedName != null, "unqualifiedName != null");
				if (_handledVisus.Contains(unqualifiedName))
					return;

				_handledVisus.Add(unqualifiedName);
				_visuNamesToLoad.Enqueue(unqualifiedName);
			}

			internal bool Empty
			{
				get { return _visuNamesToLoad.Count == 0; }
			}

			internal string Pop()
			{
				Debug.Assert(_visuNamesToLoad.Count > 0, "_visuNamesToLoad.Count > 0");
				return _visuNamesToLoad.Dequeue();
			}
		}
		#endregion

		private static VisuLibLoadingHeuristically s_Singleton;
		private const long MaxTimeInTick = 500000; // 500 000 ticks = 1/20 s
		private VisuLazyLoader _loader;
		private bool _ticking;
		#endregion
	}
}
