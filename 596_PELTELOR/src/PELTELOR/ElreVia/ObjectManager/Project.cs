using ELREVIA.ProjectFormat;
using PELTELOR.ElreVia.ObjectManager.V3ProjectFormat;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class Project : IProjectFacadeForStorage
	{
		// ************************ Members ************************

		/// <summary>
		/// Stores the current list of all metaobjects.
		///		Metaobjects of objects that are subobjects of an object that has both child and ordered children
		///		are stored under the child's folder.
		/// </summary>
		private readonly MetaObjectsCollection _metaObjects = new MetaObjectsCollection();
		/// <summary>
		/// Stores the mapping between metaobjects and modifiable metaobjects.
		/// Normally, the project handler has to provide readonly metaobjects.
		/// For every modified metaobject, a readonly copy has to be made.
		/// After a modification, this modifiable metaobject has to be replaced again by the corresponding readonly object.
		/// The information to keep correspondence is stored here
		/// </summary>
		private readonly LDictionary<Guid, MetaObject> _modifiableMetaObjects = new LDictionary<Guid, MetaObject>();
		/// <summary>
		/// Stores the relationships of metaobjects
		/// </summary>
		private readonly Relationships _relationships = new Relationships();
		/// <summary>
		/// Stores all structured views
		/// </summary>
		private readonly LDictionary<Guid, StructuredView> _structuredViews = new LDictionary<Guid, StructuredView>();
		/// <summary>
		/// Stores the last change of the project
		/// </summary>
		private readonly LastChange _lastChange = new LastChange();
		/// <summary>
		/// Stores the modification counters
		/// </summary>
		private readonly ModificationCounters _modificationCounters = new ModificationCounters();

		private sealed class KnownEntry
		{
			public KnownEntry(string name, EntryTypes entryType)
			{
				Name = name;
				EntryType = entryType;
			}

			public string Name { get; }
			public EntryTypes EntryType { get; }
		}

		private enum EntryTypes
		{
			ZipArchiveEntry,
			ProjectRecovery
		}

		/// <summary>
		/// Stores the unique handle of the project
		/// </summary>
		private readonly int _nProjectHandle;
		/// <summary>
		/// Stores the project's working folder
		/// </summary>
		private readonly string _stWorkingFolder;

		private readonly IProjectFormat _projectFormat;

		private readonly UndoManager _undoMgr;

		private bool _bOldDirty;

		private bool _bSuppressIdle;

		private bool _bObjectModificationRecording;

		private UndoSetObjectNotificationHandler _undoSetObjectNotificationHandler;

		// if non-null, pending objects to save
		private LDictionary<Guid, object> _pendingObjectsToSave;

		private ProjectStructure _projectStructure;

		// just meta-stuff
		private Guid _raiseUnknownDataWarningForObjectGuid = Guid.Empty;

		private IProjectSource2 _projectSource;

		internal TransactionContext TransactionContext { get; set; }

		// ************************ Properties ************************

		/// <summary>
		/// Returns the unique handle of the project
		/// </summary>
		public int Handle => _nProjectHandle;

		/// <summary>
		/// Returns the project's working folder
		/// </summary>
		public string WorkingFolder => _stWorkingFolder;

		/// <summary>
		/// Returns the project's undo manager
		/// </summary>
		public IUndoManager UndoManager => _undoMgr;

		/// <summary>
		/// Returns the project's last change
		/// </summary>
		/// <returns>the requested last change</returns>
		public DateTime GetLastChange()
		{
			return _lastChange.Time;
		}

		internal int GetModCount()
		{
			return _lastChange.ModCount;
		}

		/// <summary>
		/// Returns the total number of available objects.
		/// </summary>
		public int ObjectCount => _metaObjects.Count;

		public IMetaObjectsCollection MetaObjects => _metaObjects;

		/// <summary>
		/// Loads the project.
		/// </summary>
		/// <remarks>This should be called after all Project.LoadObject-methods were called, plus after the appropriate object manager events for all these objects have been raised.</remarks>
		public void Load()
			=> LoadFromProjectSource();

		/// <summary>
		/// Returns the project source, if any
		/// </summary>
		public IProjectSource Source => _projectSource;

		/// <summary>
		/// Returns an API-wrapper to access project format features
		/// </summary>
		public IProjectFormat Format => _projectFormat;

		/// <summary>
		/// Returns an API-wrapper to access v3-format-specific project format features
		/// </summary>
		public IV3ProjectFormat V3Format => _projectFormat as IV3ProjectFormat;

		public IProjectFormatProfileSupport ProfileSupport => _projectFormat as IProjectFormatProfileSupport;

		// because some implementations need a storage format instance without
		// creating a full-blown project, we expose it as an optional property here
		// (I'm not too deeply pleased with this design but can live with it)
		internal ISharedDataStorage SharedDataStorage => V3Format?.SharedDataStorage;

		// ************************ Construction ************************

		/// <summary>
		/// Creates a project
		/// </summary>
		/// <param name="projectFormat">V2/Compmgr project implementer</param>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="stWorkingFolder">project's working folder</param>
		public Project(IProjectFormat projectFormat, int nProjectHandle, string stWorkingFolder)
		: this(projectFormat, nProjectHandle, stWorkingFolder, new ProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile))
		{
		}

		public Project(IProjectFormat projectFormat, int nProjectHandle, string stWorkingFolder, ProfileInformation profileInformation)
		{
			_projectFormat = projectFormat;
			_nProjectHandle = nProjectHandle;
			_stWorkingFolder = stWorkingFolder ?? throw new ArgumentNullException(nameof(stWorkingFolder));
			_undoMgr = new UndoManager(this);

			Application.Idle += OnIdle;

			if (ProfileSupport != null)
			{
				// The ?? only guards the result of ToCompMgr. A null profileInformation throws
				// NullReferenceException here instead.
				ProfileSupport.ProfileInformation = profileInformation.ToCompMgr() ?? throw new ArgumentNullException(nameof(profileInformation));
			}
		}

		public Project(IProjectFormat projectFormat, int nProjectHandle, string stWorkingFolder, ProfileInformation profileInformation, IProjectSource projectSource)
		: this(projectFormat, nProjectHandle, stWorkingFolder, profileInformation)
		{
			if (projectSource == null)
				throw new ArgumentNullException(nameof(projectSource));

			// A source cannot be both temporary (read again each time) and persistent (copied into
			// storage), so this combination is rejected.
			if ((projectSource.Flags.HasFlag(ProjectSourceFlags.Temporary)) && (projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent)))
				throw new ArgumentException("Cannot combine ProjectSourceFlags Temporary and Persistent", nameof(projectSource));

			_projectSource = (IProjectSource2)projectSource;

			_projectSource.ObjectTakeOverRequired += ProjectSourceObjectTakeOverRequired;
		}

		internal void LoadFromProjectSource()
		{
			Debug.Assert(_projectSource != null);

			IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
			try
			{
				NotifyNextTask(
					callback,
					APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "LoadingObjects"),
					-1,
					APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));

				LQueue<Tuple<IProjectSourceNode, Guid>> nodequeue = new LQueue<Tuple<IProjectSourceNode, Guid>>();
				foreach(IProjectSourceNode rootnode in _projectSource.RootObjects)
				{
					Guid guidStructuredView = APEnvironment.StructuredViewDeterminator.GetStructuredViewGuidForRootObjectType(rootnode.ObjectType);
					nodequeue.Enqueue(Tuple.Create(rootnode, guidStructuredView));
				}
				LoadObjectsFromProjectSource(callback, nodequeue);
				// Recovery data is applied after the source objects, so it can override them,
				// before relationships are built.
				_projectFormat.LoadObjectsFromRecovery();

				FinishLoadProject(callback);
			}
			finally
			{
				if (callback != null)
					callback.Finish();
			}
		}

		private void LoadObjectsFromProjectSource(IProgressCallback callback, LQueue<Tuple<IProjectSourceNode, Guid>> nodequeue)
		{
			while(nodequeue.Count > 0)
			{
				Tuple<IProjectSourceNode, Guid> nodevalue = nodequeue.Dequeue();
				IProjectSourceNode sourcenode = nodevalue.Item1;
				Guid guidStructuredView = nodevalue.Item2;

				// Objects deleted in the recovery data are skipped. Their children are never
				// enqueued, so whole subtrees vanish.
				if ((_projectFormat.Recovery != null) && (_projectFormat.Recovery.IsDeletedObject(sourcenode.ObjectGuid)))
					continue;

				MetaObject metaobject = new MetaObject(_nProjectHandle, sourcenode, guidStructuredView);
				// For lazy sources the object is queued for idle loading. Otherwise it is loaded
				// on first access.
				_metaObjects.Add(metaobject, _projectSource.Flags.HasFlag(ProjectSourceFlags.Lazy));

				// Traversal is breadth-first, and every descendant inherits the structured view
				// chosen for its root.
				foreach (IProjectSourceNode childnode in sourcenode.ChildNodes.OfType<IProjectSourceNode>())
					nodequeue.Enqueue(Tuple.Create(childnode, guidStructuredView));

				NotifyTaskProgress(callback, metaobject.Name);
			}
		}

		public void FinishLoadProject(IProgressCallback callback)
		{
			callback?.NotifyNextTask(
				APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "BuildingRelationshipTable"),
				_metaObjects.Count,
				APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"),
				true);

			BuildRelationshipTable();
			// Objects whose parent never loaded, for example a parent deleted in recovery, are
			// dropped. Their source nodes are marked as taken so the idle push does not bring them
			// back.
			RemoveObjectsWithNonExistingParent(true);
		}

		/// <summary>
		/// Walk through the metaobjects list and build the relationship table.
		/// </summary>
		private void BuildRelationshipTable()
		{
			foreach (MetaObject mo in _metaObjects)
			{
				_relationships.Add(mo);
			}
		}

		/// <summary>
		/// Remove all objects whose parent does not exist (which indicates a serious internal error).
		/// </summary>
		/// <param name="bMarkAsTaken">Only used when opening from project source.</param>
		private void RemoveObjectsWithNonExistingParent(bool bMarkAsTaken)
		{
			LList<Guid> objectsToDelete = new LList<Guid>();
			foreach (IMetaObject mo in _metaObjects)
			{
				if (mo.ParentObjectGuid != Guid.Empty)
					if (!_metaObjects.Contains(mo.ParentObjectGuid))
						objectsToDelete.Add(mo.ObjectGuid);
			}
			foreach (Guid guidDeletingObject in objectsToDelete)
			{
				RemoveObject(guidDeletingObject, false, false);
				if (bMarkAsTaken && (_projectSource != null))
					_projectSource[guidDeletingObject].MarkAsTaken();
			}
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		private void ProjectSourceObjectTakeOverRequired(object sender, ObjectTakeOverRequiredEventArgs e)
		{
			IProjectSourceNode srcnode = e.Node;

			// get from our internal structure or from recovery
			if (_metaObjects.TryGet(srcnode.ObjectGuid, out MetaObject metaobject))
			{
				// The take-over is ignored if the object is already loaded. Nodes unknown both
				// here and in recovery are left untaken.
				if (metaobject.CurrentObjectReference == null)
				{
					// object not yet opened
					IObject @object = srcnode.GetObject();
					metaobject.SetObject(@object, false, -1);

					if ((_projectSource != null) && (_projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent)))
					{
						// object is already read -> save to storage format
						this.SaveMetaObject(metaobject, true, metaobject.TimeStamp, out _);
					}

					srcnode.MarkAsTaken();
				}
			}
			else if ((_projectFormat.Recovery != null) && (_projectFormat.Recovery.IsDeletedObject(srcnode.ObjectGuid)))
			{
				srcnode.MarkAsTaken();
			}
		}

		public void Import(IProjectConverter converter, Stream stream, string stStreamName)
		{
			if (converter == null)
				throw new ArgumentNullException(nameof(converter));
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));
			if (stStreamName == null)
				throw new ArgumentNullException(nameof(stStreamName));

			ProjectConversionResult result = ProjectConversionResult.Failed;
			try
			{
				result = converter.Import(this.Handle, stream, stStreamName);
			}
			catch(Exception ex)
			{
				throw new ProjectConversionFailedException(ex);
			}

			if (result != ProjectConversionResult.Successful)
				throw new ProjectConversionFailedException(result == ProjectConversionResult.Unknown);
		}

		/// <summary>
		/// Lazy-load all remaining objects
		/// </summary>
		public void FinishLoad()
		{
			// Lazy loading cannot be aborted here, because half-loaded projects must not remain.
			if (_metaObjects.LazyLoadingCount > 0)
			{
				// disallow to abort lazy-loading process
				IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();
				callback.Abortable = false;
				try
				{
					NotifyNextTask(callback,
						APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "FinishLoadingObjects"),
						_metaObjects.LazyLoadingCount,
						APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects"));

					while (_metaObjects.LazyLoadingCount > 0)
					{
						string stObjectName = LazyLoadNextObject();
						NotifyTaskProgress(callback, stObjectName);
					}
				}
				finally
				{
					callback.Finish();
				}
			}
		}

		public bool IsLoadFinished(out int nObjectsRemaining)
		{
			nObjectsRemaining = _metaObjects.LazyLoadingCount;
			return nObjectsRemaining == 0;
		}

		public bool IsObjectLoaded(Guid objectGuid)
		{
			return _metaObjects[objectGuid].IsObjectLoaded;
		}

		/// <summary>
		/// Closes the project.
		/// </summary>
		/// <remarks>
		/// This method should be called by K if all references to the ProjectHandler are cleared.
		/// This may cause crashes otherwise.
		/// </remarks>
		public void Close()
		{
			// Unhooking the idle handler first stops idle loads from touching objects that are
			// about to be disposed.
			Application.Idle -= OnIdle;

			foreach (MetaObject mo in _metaObjects.AllMetaObjects.ToLList())
			{
				try
				{
					// Dispose errors are ignored so that closing always reaches the end, including
					// the deletion of the working folder.
					mo.Dispose();
				}
				catch
				{
				}
			}

			_structuredViews.Clear();
			_metaObjects.Clear();
			_undoMgr.Clear();
			_projectFormat.Close();

			_projectSource?.Dispose();

			// delete working folder
			Directory.Delete(_stWorkingFolder, true);
		}

		public Guid[] GetAllObjects()
		{
			return _metaObjects.ObjectGuids;
		}

		public Guid[] GetAllObjects(string stName)
		{
			if (stName == null)
				throw new ArgumentNullException(nameof(stName));

			LList<Guid> matchingObjectGuids = new LList<Guid>();
			foreach (MetaObject mo in _metaObjects)
			{
				if (string.Compare(mo.Name, stName, StringComparison.OrdinalIgnoreCase) == 0)
					matchingObjectGuids.Add(mo.ObjectGuid);
			}
			return matchingObjectGuids.ToArray();
		}

		public Guid[] GetAllObjects(string[] namePath)
		{
			if (namePath == null)
				throw new ArgumentNullException(nameof(namePath));

			if (namePath.Length == 0)
				return GetAllObjects();

			return _metaObjects.AllMetaObjects.Where(x => IsNamePathMatch(x, namePath)).Select(x => x.ObjectGuid).ToArray();
		}

		private bool IsNamePathMatch(MetaObject metaObject, string[] namePath)
		{
			MetaObject temp = metaObject;
			// Names are matched from the leaf upwards. A match also requires the topmost name to
			// belong to a root object, so only full paths from the root match.
			for(int i = namePath.Length - 1; i >= 0; --i)
			{
				if (string.Compare(temp.Name, namePath[i], StringComparison.OrdinalIgnoreCase) != 0)
					return false;

				if (i > 0)
				{
					if (temp.ParentObjectGuid == Guid.Empty)
						return false;
					if (!_metaObjects.TryGet(temp.ParentObjectGuid, out temp))
						return false;
				}
			}
			return temp.ParentObjectGuid == Guid.Empty;
		}

		public string[] GetObjectNamePath(Guid objectGuid)
		{
			IMetaObject mo = GetByGuid(objectGuid);
			Debug.Assert(mo != null);
			LList<string> namepath = new LList<string>() { mo.Name };
			while (mo.ParentObjectGuid != Guid.Empty)
			{
				mo = GetByGuid(mo.ParentObjectGuid);
				Debug.Assert(mo != null);
				namepath.Add(mo.Name);
			}
			// Names are collected leaf-first and then reversed, giving for example ["Root",
			// "Child", "Leaf"].
			namepath.Reverse();
			return namepath.ToArray();
		}

		public bool ExistsObject(Guid objectGuid)
		{
			return _metaObjects.Contains(objectGuid);
		}

		public IMetaObject GetObjectToRead(Guid objectGuid)
		{
			return GetByGuid(objectGuid);
		}

		public IMetaObject GetObjectToRead(int nIndex)
		{
			Guid objectGuid = GetAllObjects()[nIndex];
			return GetObjectToRead(objectGuid);
		}

		/// <summary>
		/// Get an object for editing.
		/// </summary>
		/// <param name="objectGuid">the object guid</param>
		/// <returns>the object</returns>
		/// <exception cref="ObjectAlreadyInUseException">This exception is thrown when an object is to be modified which already is to be modified.</exception>
		public IMetaObject GetObjectToModify(Guid objectGuid)
		{
			// At most one modifiable copy exists per object. A second request throws until
			// SetObject or PrepareSetObject releases it.
			if (_modifiableMetaObjects.ContainsKey(objectGuid))
			{
				string stFullName = Common.SafeGetFullName(this.Handle, objectGuid);
				throw new ObjectAlreadyInUseException(this.Handle, objectGuid, stFullName);
			}
			else
			{
				MetaObject metaobject = GetByGuid(objectGuid);
				Debug.Assert(metaobject != null);

				// ensure the object is loaded - may trigger a load error
				metaobject.EnsureObjectLoaded();

				// make a copy
				MetaObject copy = (MetaObject)metaobject.Clone();
				Debug.Assert(copy != null);

				// keep track of it
				_modifiableMetaObjects[objectGuid] = copy;

				return copy;
			}
		}

		public IMetaObject GetObjectToModify(IMetaObject metaObject)
		{
			if (metaObject == null)
				throw new ArgumentNullException(nameof(metaObject));
			if (metaObject.ProjectHandle != this.Handle)
				throw new ArgumentException("The specified meta-object does not belong to this project.");

			if (this.IsObjectToModify(metaObject))
			{
				return metaObject;
			}
			else
			{
				return this.GetObjectToModify(metaObject.ObjectGuid);
			}
		}

		public bool IsObjectToModify(IMetaObject metaObject)
		{
			if (metaObject == null)
				throw new ArgumentNullException(nameof(metaObject));

			_modifiableMetaObjects.TryGetValue(metaObject.ObjectGuid, out MetaObject metaobject);
			// This is a reference comparison, so only the exact copy handed out by
			// GetObjectToModify counts as modifiable. An equal-valued instance does not.
			return metaobject == metaObject;
		}

		public IMetaObjectStub GetMetaObjectStub(Guid objectGuid)
		{
			MetaObject metaobject = GetByGuid(objectGuid);
			Debug.Assert(metaobject != null);
			return metaobject;
		}

		public IMetaObjectStub GetMetaObjectStub(int nIndex)
		{
			Guid objectGuid = GetAllObjects()[nIndex];
			return GetMetaObjectStub(objectGuid);
		}

		/// <summary>
		/// Unlock a metaobject and its object, no copy.
		/// </summary>
		/// <param name="metaObject">the metaobject to unlock</param>
		/// <exception cref="ObjectReadOnlyException">if metaobject to unlock does not match the locked metaobject</exception>
		public void PrepareSetObject(IMetaObject metaObject)
		{
			if (metaObject == null)
				throw new ArgumentNullException(nameof(metaObject));

			_modifiableMetaObjects.TryGetValue(metaObject.ObjectGuid, out MetaObject metaobject);

			if (metaObject == metaobject)
			{
				_modifiableMetaObjects.Remove(metaObject.ObjectGuid);
			}
			else
			{
				string stFullName = Common.SafeGetFullName(this.Handle, metaObject.ObjectGuid);
				throw new ObjectReadOnlyException(this.Handle, metaObject.ObjectGuid, stFullName);
			}
		}

		public void SetObject(IMetaObject metaObject, bool bCommit, long nNewTimestamp, out bool bUndone)
		{
			if (metaObject == null)
				throw new ArgumentNullException(nameof(metaObject));

			_modifiableMetaObjects.TryGetValue(metaObject.ObjectGuid, out MetaObject metaobject);

			// Only the current modifiable copy may be committed. Anything else, including a stale
			// earlier copy, is rejected as read-only.
			if (metaObject == metaobject)
				SaveMetaObject(metaObject, bCommit, nNewTimestamp, out bUndone);
			else
			{
				string stFullName = Common.SafeGetFullName(this.Handle, metaObject.ObjectGuid);
				throw new ObjectReadOnlyException(this.Handle, metaObject.ObjectGuid, stFullName);
			}
		}

		public string GetUniqueName(Guid parentObjectGuid, Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
		{
			if (stBaseName == null)
				throw new ArgumentNullException(nameof(stBaseName));

			conflictingObjectGuid = Guid.Empty;

			// An empty namespace disables name uniqueness, so the base name is returned unchanged
			// and no checker is asked.
			if (namespaceGuid == Guid.Empty)
			{
				return stBaseName;
			}

			// base name may change: for example for a step the base name has to be Step<n> instead of <previousname>
			// therefore we have to call the name checker for every incremented name.
			// here, we also call the name checker for the original base name,
			// in order to make implementations written earlier than v3.3.4 work
			ChangeBaseNameUsingCheckers(parentObjectGuid, namespaceGuid, ref stBaseName);
			// Names are compared case-insensitively, matching CheckNameConflict. "Step" and "step"
			// count as the same name.
			LDictionary<string, Guid> nameCollectionDictionary = new LDictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
			foreach (IMetaObject mo in _metaObjects)
			{
				if (mo.ParentObjectGuid == parentObjectGuid)
				{
					if (mo.Namespace == namespaceGuid)
					{
						nameCollectionDictionary[mo.Name] = mo.ObjectGuid;
					}
				}
			}

			Guid conflictingObjectGuidByChecker = Guid.Empty;
			if (
				(!(nameCollectionDictionary.TryGetValue(stBaseName, out conflictingObjectGuid)))
				&& (CheckNameConflictUsingCheckers(parentObjectGuid, namespaceGuid, null, stBaseName, out string _, out conflictingObjectGuidByChecker))
			)
			{
				// this is the proper name
				return stBaseName;
			}
			else
			{
				SetConflictingObjectGuidByChecker(ref conflictingObjectGuid, conflictingObjectGuidByChecker);

				// the base name could be used - append a number
				int i = 1;
				string stName;
				// Suffixes start at 1. With siblings "Step" and "Step_1" present, the result is
				// "Step_2". The loop ends only when no sibling and no checker rejects the name, so
				// it relies on some suffix eventually being free.
				do
				{
					stName = string.Format("{0}_{1}", stBaseName, i);
					i++;
				} while (nameCollectionDictionary.ContainsKey(stName) || (!CheckNameConflictUsingCheckers(parentObjectGuid, namespaceGuid, null, stName, out string _, out conflictingObjectGuidByChecker)));

				// The reported conflict is the last non-empty guid returned by a checker, or
				// otherwise the sibling found under the base name.
				SetConflictingObjectGuidByChecker(ref conflictingObjectGuid, conflictingObjectGuidByChecker);

				return stName;
			}
		}

		private bool CheckNameConflictUsingCheckers(Guid parentObjectGuid, Guid namespaceGuid, IObject obj, string name, out string errorMessage, out Guid conflictingObjectGuid)
		{
			foreach (IObjectNameConflictChecker checker in APEnvironment.ObjectNameConflictCheckers)
			{
				if (checker is IObjectNameConflictChecker2 checker2)
				{
					// Checkers run in order and the first veto wins. Later checkers are not asked.
					if (!checker2.CheckNameConflict(this.Handle, parentObjectGuid, namespaceGuid, obj, name, out errorMessage, out conflictingObjectGuid))
						return false;
				}
				else
				{
					// Older checkers cannot name the conflicting object, so an empty guid is
					// reported for them.
					conflictingObjectGuid = Guid.Empty;
					if (!checker.CheckNameConflict(this.Handle, parentObjectGuid, namespaceGuid, obj, name, out errorMessage))
						return false;
				}
			}
			errorMessage = null;
			conflictingObjectGuid = Guid.Empty;
			return true;
		}

		private void SetConflictingObjectGuidByChecker(ref Guid conflictingObjectGuidGlobal, Guid byChecker)
		{
			if (byChecker != Guid.Empty)
				conflictingObjectGuidGlobal = byChecker;
		}

		private void ChangeBaseNameUsingCheckers(Guid parentObjectGuid, Guid namespaceGuid, ref string baseName)
		{
			foreach (IObjectNameConflictChecker checker in APEnvironment.ObjectNameConflictCheckers)
			{
				checker.ChangeBaseName(parentObjectGuid, namespaceGuid, ref baseName);
			}
		}

		public void ExportObject(Guid objectGuid, Stream metaObjectStream, Stream objectStream, Guid archiveWriterGuid)
		{
			IMetaObject metaObject = GetByGuid(objectGuid);

			IArchiveWriter archiveWriterMo = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			IArchiveWriter archiveWriterObj = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			Debug.Assert(archiveWriterMo != null);
			Debug.Assert(archiveWriterObj != null);

			// "UTF8" because we are want to call it textual representation and add it to a higher level file
			// -> automatic endian conversion
			archiveWriterMo.Initialize(metaObjectStream, System.Text.Encoding.UTF8);
			archiveWriterObj.Initialize(objectStream, System.Text.Encoding.UTF8);

			archiveWriterMo.Save((IArchivable)metaObject);
			// Unknown objects export only their metaobject. The object stream stays empty.
			if (!(metaObject.Object is IUnknownObject))
				archiveWriterObj.Save((IArchivable)metaObject.Object);
		}

		internal void ExportObject(Guid objectGuid, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, IArchiveReporter reporter)
		{
			IMetaObject metaObject = GetByGuid(objectGuid);

			IArchiveWriter archiveWriter = APEnvironment.CreateArchiveWriter(archiveWriterGuid);
			Debug.Assert(archiveWriter != null);

			archiveWriter.Initialize(stream, System.Text.Encoding.UTF8);

			VersionedExportObject @object = new VersionedExportObject(metaObject, new ProfileInformation(stProfileName, profile));
			if (archiveWriter is IArchiveWriter2 writer2)
			{
				writer2.Save(@object, profile, reporter);
			}
			else
			{
				archiveWriter.Save(@object);
			}
		}

		public void ExportObject(Guid objectGuid, out byte[] metaObjectData, out byte[] objectData)
		{
			using (var s1 = new ChunkedMemoryStream())
			using (var s2 = new ChunkedMemoryStream())
			{
				ExportObject(objectGuid, s1, s2, APEnvironment.BinaryArchiveWriterTypeGuid);
				metaObjectData = s1.ToArray();
				objectData = s2.ToArray();
			}
		}

		public (Guid addedObjectGuid, Guid mergeTargetGuid, IObject mergeTargetOriginal) AddObject(Guid parentObjectGuid, Guid newObjectGuid, IObject obj, string stName, int nIndex, bool bNoChecks, IObjectProperty[] properties)
		{
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));

			if (parentObjectGuid != Guid.Empty)
			{
				IMetaObjectStub metaObjectParent = GetMetaObjectStub(parentObjectGuid);
				Debug.Assert(metaObjectParent != null);

				// Check consistency
				if ((nIndex != -1) && !Typeof.IOrderedSubObjects.IsAssignableFrom(metaObjectParent.ObjectType))
					throw new ArgumentException("If you add an object which does not implement IOrderedSubObjects, nIndex must be -1");
			}

			// The object is cloned on add, so later changes by the caller to obj do not reach the
			// project.
			MetaObject metaobject = new MetaObject(_nProjectHandle, newObjectGuid, (IObject)obj.Clone(), stName);

			if (!bNoChecks)
			{
				CheckNameConflict(parentObjectGuid, newObjectGuid, obj.Namespace, metaobject.Object, stName);
			}

			// A duplicate guid is reported as a non-unique name. The check runs after the name
			// check, so a name conflict is reported first.
			if (_metaObjects.Contains(newObjectGuid))
				throw new ObjectNameNotUniqueException(this.Handle, newObjectGuid, stName);

			// without properties, the undo won't work
			if (properties != null)
			{
				foreach (IObjectProperty property in properties.Where(x => x != null))
					metaobject.AddProperty(property, false);
			}

			try
			{
				// MoveObject will determine the relationship in which the object is to be added.
				// Existing objects may be merged into the target
				(Guid mergeTargetGuid, IObject mergeTargetOriginal) = MoveObject(metaobject, parentObjectGuid, nIndex, bNoChecks, true);

				if (mergeTargetGuid != Guid.Empty)
				{
					// object was merged into a sibling, the metaobject is irrelevant
					// return the guid of the merge target
					return (mergeTargetGuid, mergeTargetGuid, mergeTargetOriginal);
				}

				// no merging occurred, add MetaObject to list
				_metaObjects.Add(metaobject, false);

				// so far so good.
				// DON'T handle sub objects here.
				// The major reason is that sub object retrieval could trigger IObject.IdentifyInstance(),
				// which would descend into the object tree, which may contain objects that aren't
				// added to the IProject yet (bubble study). This leads to exceptions and beyond.

				return (metaobject.ObjectGuid, Guid.Empty, null);
			}
			catch (MoveObjectConstraintException)
			{
				// A constraint failure during add is reported as an add failure naming the
				// intended parent, not as a move failure.
				throw new AddObjectConstraintException(_nProjectHandle, stName, parentObjectGuid, Common.SafeGetFullName(_nProjectHandle, parentObjectGuid));
			}
		}

		private (IObjectMerger merger, Guid mergeTarget) CheckMoveObject(IObject obj, string stName, Guid objectGuid, Guid oldParentObjectGuid, Guid newParentObjectGuid, int nNewIndex, (bool bNoChecks, bool bAddingObject) flags)
		{
			// Checks run only on a real parent change or on an add. Reordering within the same
			// parent skips name, cycle and relationship checks.
			if ((oldParentObjectGuid != newParentObjectGuid) || (flags.bAddingObject))
			{
				if (!flags.bNoChecks)
				{
					CheckNameConflict(newParentObjectGuid, objectGuid, obj.Namespace, obj, stName);
					CheckForCycle(objectGuid, newParentObjectGuid);
				}

				// Is that ok?
				bool isCorrectRelationship = CheckRelationshipConstraints(objectGuid, obj, newParentObjectGuid, nNewIndex, oldParentObjectGuid);
				// A relationship that fails is not an error yet. The first mergeable sibling that
				// creates a merger takes the object instead, even when bNoChecks is set.
				if (!isCorrectRelationship && TryToMergeWithSibling(objectGuid, obj, newParentObjectGuid, out IObjectMerger merger, out Guid mergeTarget))
				{
					return (merger, mergeTarget);
				}

				// With bNoChecks an invalid relationship is accepted silently, unless a merge
				// already happened.
				if (!isCorrectRelationship && !flags.bNoChecks)
				{
					throw new MoveObjectConstraintException(_nProjectHandle, objectGuid, oldParentObjectGuid, newParentObjectGuid, Common.SafeGetFullName(_nProjectHandle, objectGuid), Common.SafeGetFullName(_nProjectHandle, oldParentObjectGuid), Common.SafeGetFullName(_nProjectHandle, newParentObjectGuid));
				}
			}

			return (null, Guid.Empty);
		}

		private void CheckForCycle(Guid objectGuid, Guid newParentObjectGuid)
		{
			if (newParentObjectGuid != Guid.Empty)
			{
				IMetaObject parent = GetByGuid(newParentObjectGuid);
				Debug.Assert(parent != null);
				// The walk starts at the new parent's parent, so it finds the object only among
				// the new parent's ancestors. A new parent equal to the object itself is not
				// detected here.
				while (parent.ParentObjectGuid != Guid.Empty)
				{
					if (parent.ParentObjectGuid == objectGuid)
					{
						throw new ChildObjectIsAncestorException(_nProjectHandle, objectGuid, Common.SafeGetFullName(_nProjectHandle, objectGuid));
					}
					else
					{
						parent = GetByGuid(parent.ParentObjectGuid);
						Debug.Assert(parent != null);
					}
				}
			}
		}

		private bool CheckRelationshipConstraints(Guid objectGuid, IObject obj, Guid newParentObjectGuid, int nNewIndex, Guid oldParentObjectGuid)
		{
			// If newParent exists, ask the IObjectRelationshipChecker if the new relationship is valid
			bool isCorrectRelationship = CheckRelationshipConstraintsForNewParent(obj, newParentObjectGuid, nNewIndex);
			if (isCorrectRelationship)
			{
				isCorrectRelationship = CheckRelationshipConstraintsForOldParent(objectGuid, oldParentObjectGuid, out IMetaObject _);
			}

			return isCorrectRelationship;
		}

		private bool CheckRelationshipConstraintsForNewParent(IObject obj, Guid newParentObjectGuid, int nNewIndex)
		{
			if (newParentObjectGuid != Guid.Empty)
			{
				MetaObject mo = GetByGuid(newParentObjectGuid);
				Debug.Assert(mo != null);
				Type newChildType = obj.GetType();
				Type[] emb = null;
				if (obj.EmbeddedObjects != null)
				{
					emb = Array.ConvertAll(obj.EmbeddedObjects, eo => eo.GetType());
				}
				if (mo.OrderedSubObjects)
				{
					if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(this.Handle, (IOrderedSubObjects)mo.Object, newChildType, emb, nNewIndex))
						return false;
				}
				else
				{
					if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(this.Handle, mo.Object, newChildType, emb))
						return false;
				}

				if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(this.Handle, obj, mo.Object))
					return false;
			}
			else
			{
				if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(this.Handle, obj, null))
					return false;
			}

			return true;
		}

		private bool CheckRelationshipConstraintsForOldParent(Guid objectGuid, Guid oldParentObjectGuid, out IMetaObject oldParentMetaObject)
		{
			if (oldParentObjectGuid == Guid.Empty)
			{
				oldParentMetaObject = null;
				return true;
			}
			else
			{
				// remove from old parent
				oldParentMetaObject = GetByGuid(oldParentObjectGuid);
				Debug.Assert(oldParentMetaObject != null);
				// The old parent is validated as if the object had already left, so removing a
				// required child blocks the move.
				IObject[] subObjectsWithoutMovedObject = oldParentMetaObject.SubObjectGuids
					.Where(og => og != objectGuid)
					.Select(og => GetByGuid(og).Object)
					.ToArray();

				IObject oldParentParent = null;
				if (oldParentMetaObject.ParentObjectGuid != Guid.Empty)
				{
					oldParentParent = GetByGuid(oldParentMetaObject.ParentObjectGuid).Object;
				}

				if (APEnvironment.ObjectMgr.ObjectRelationshipChecker.CheckRelationships(oldParentMetaObject.Object, oldParentParent, subObjectsWithoutMovedObject) != 0)
				{
					return false;
				}
			}

			return true;
		}

		private bool TryToMergeWithSibling(Guid objectGuid, IObject obj, Guid newParentObjectGuid, out IObjectMerger merger, out Guid mergeTarget)
		{
			// With no new parent, the siblings are all root objects except the moved object
			// itself.
			IEnumerable<Guid> siblingGuids = newParentObjectGuid == Guid.Empty
				? GetAllObjects().Where(og => og != objectGuid && GetMetaObjectStub(og).ParentObjectGuid == Guid.Empty)
				: GetMetaObjectStub(newParentObjectGuid).SubObjectGuids.Where(og => og != objectGuid);

			(IObjectMerger, Guid) result = siblingGuids
				.Select(GetMetaObjectStub)
				.Where(mos => Typeof.IMergeableObject.IsAssignableFrom(mos.ObjectType))
				.Select(mos => GetObjectToRead(mos.ObjectGuid))
				.Select(mo => (((IMergeableObject)mo.Object).CreateMerger(obj), mo.ObjectGuid))
				.FirstOrDefault(x => x.Item1 != null);

			merger = result.Item1;
			mergeTarget = result.Item2;
			return merger != null;
		}

		/// <summary>
		/// Move an object from on parent to a new parent.
		/// </summary>
		/// <param name="objectGuid">The object to move.</param>
		/// <param name="newParentObjectGuid">The new parent for the object.</param>
		/// <param name="nNewIndex">The index in which the object shall be inserted.</param>
		/// <param name="mergeTarget">Indicated to which other object the object was merged into (Guid.Empty if no merging was done).</param>
		public void MoveObject(Guid objectGuid, Guid newParentObjectGuid, int nNewIndex, bool bNoChecks, bool bAddingObject, out Guid mergeTarget, out IObject mergeTargetOriginal)
		{
			MetaObject sourceMetaObject = GetByGuid(objectGuid);
			Debug.Assert(sourceMetaObject != null);

			(mergeTarget, mergeTargetOriginal) = MoveObject(sourceMetaObject, newParentObjectGuid, nNewIndex, bNoChecks, bAddingObject);
		}

		private (Guid mergeTarget, IObject mergeTargetOriginal) MoveObject(IMetaObject metaObject, Guid newParentObjectGuid, int nNewIndex, bool bNoChecks, bool bAddingObject)
		{
			Debug.Assert(metaObject != null);
			(IObjectMerger merger, Guid mergeTargetGuid) = CheckMoveObject(metaObject.Object, metaObject.Name, metaObject.ObjectGuid, metaObject.ParentObjectGuid, newParentObjectGuid, nNewIndex, (bNoChecks, bAddingObject));

			if (merger != null)
			{
				MetaObject targetMetaObject = GetByGuid(mergeTargetGuid);
				Debug.Assert(targetMetaObject != null);
				// The target's object is cloned before merging, so the caller can restore the
				// pre-merge state. The merged source object is not added or moved.
				IObject mergeTargetOriginalObject = (IObject)targetMetaObject.Object.Clone();
				merger.Merge(metaObject.Object, _nProjectHandle, mergeTargetGuid);
				return (mergeTargetGuid, mergeTargetOriginalObject);
			}
			else
			{
				// update the relationship table
				_relationships.Remove(metaObject);
				_relationships.Add(metaObject.ObjectGuid, newParentObjectGuid, nNewIndex);

				((MetaObject)metaObject).ParentObjectGuid = newParentObjectGuid;

				SaveMetaObject(metaObject, true, -1, out _);
				return (Guid.Empty, null);
			}
		}

		/// <summary>
		/// Renames an object, the new name given by stName.
		/// </summary>
		/// <param name="objectGuid">the object</param>
		/// <param name="stNewName">the optional new name</param>
		/// <exception cref="ObjectNameNotUniqueException">This exception is thrown if a rename shall be done to a name of an existing object.</exception>
		public void RenameObject(Guid objectGuid, string stNewName)
		{
			MetaObject metaObject = GetByGuid(objectGuid);
			Debug.Assert(metaObject != null);
			if (stNewName == null)
				throw new ArgumentNullException(nameof(stNewName));

			// rename not required
			if (stNewName == metaObject.Name)
				return;

			if (!metaObject.Object.CheckName(stNewName))
				throw new ObjectNameInvalidException(this.Handle, objectGuid, stNewName);

			CheckNameConflict(metaObject.ParentObjectGuid, objectGuid, metaObject.Namespace, metaObject.Object, stNewName);

			// rename
			metaObject.Name = stNewName;
			SaveMetaObject(metaObject, true, -1, out _);
		}

		public void RemoveObject(Guid objectGuid, bool bCheckRelationships, bool bSimulate)
		{
			MetaObject metaObject = GetByGuid(objectGuid);
			Debug.Assert(metaObject != null);
			// does removing create a violation in the relationship model?
			if (bCheckRelationships && (metaObject.ParentObjectGuid != Guid.Empty))
			{
				MetaObject metaParent = GetByGuid(metaObject.ParentObjectGuid);
				Debug.Assert(metaParent != null);
				// determine the object after removing the object itself
				Guid[] subObjectGuids = metaParent.SubObjectGuids;
				// The array holds one slot fewer than the children, assuming the removed object is
				// among its parent's children.
				IObject[] subObjectsWithoutRemoved = new IObject[subObjectGuids.Length - 1];
				int nIndex = 0;
				foreach (Guid og in subObjectGuids)
				{
					if (og != objectGuid)
						subObjectsWithoutRemoved[nIndex++] = GetByGuid(og).Object;
				}
				IObject parentOfParent = null;
				if (metaParent.ParentObjectGuid != Guid.Empty)
				{
					parentOfParent = GetByGuid(metaParent.ParentObjectGuid).Object;
				}

				if (APEnvironment.ObjectMgr.ObjectRelationshipChecker.CheckRelationships(metaParent.Object, parentOfParent, subObjectsWithoutRemoved) != 0)
				{
					throw new DeleteObjectConstraintException(_nProjectHandle, objectGuid, metaObject.Name, Common.SafeGetFullName(_nProjectHandle, metaParent.ObjectGuid));
				}
			}

			// A simulated remove stops after the relationship check, so callers can test
			// deletability without side effects.
			if (bSimulate)
				return;

			_relationships.Remove(metaObject);
			// The relationship entry goes first, then the object is disposed, then it is removed
			// from the collection and the storage format. The last-change time is updated without
			// a timestamp or modification counter.
			metaObject.Dispose();
			_metaObjects.Remove(metaObject.ObjectGuid);
			((IProjectFormat)_projectFormat).Remove(metaObject.ObjectGuid);
			_lastChange.Update();
		}

		public string[] GetAuxiliaryFileEntries()
		{
			return _projectFormat.GetAuxiliaries().ToArray();
		}

		public bool ExistsAuxiliaryFileEntry(string stName)
		{
			return _projectFormat.ExistsAuxiliary(stName);
		}

		public void GetAuxiliaryFileEntry(string stName, Stream writableStream)
		{
			_projectFormat.GetAuxiliary(stName, writableStream);
		}

		public void PutAuxiliaryFileEntry(string stName, Stream readableStream)
		{
			_projectFormat.PutAuxiliary(stName, readableStream);
		}

		/// <summary>
		/// Gets the array of valid structured view guids
		/// </summary>
		public Guid[] StructuredViews
		{
			get
			{
				var result = new Guid[_structuredViews.Count];
				_structuredViews.Keys.CopyTo(result, 0);
				return result;
			}
		}

		/// <summary>
		/// Gets a specific structured view.
		/// </summary>
		/// <param name="structuredViewGuid">the structured view guid</param>
		/// <returns>the requested structured view</returns>
		public IStructuredView GetStructuredView(Guid structuredViewGuid)
		{
			_structuredViews.TryGetValue(structuredViewGuid, out StructuredView result);
			if (result == null)
			{
				// rebuild structured view on demand
				result = new StructuredView(structuredViewGuid, _nProjectHandle);
				// Views are built on first request and cached. Views never requested do not
				// receive the event fan-outs below.
				result.Rebuild();
				_structuredViews[structuredViewGuid] = result;
			}
			return result;
		}

		internal Exception RaiseObjectPropertyModifying(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			if (ExistsObject(objectGuid))
			{
				return APEnvironment.ObjectMgr.RaiseObjectPropertyModifying(nProjectHandle, objectGuid, oldProperty, newProperty);
			}
			return null;
		}

		internal void RaiseObjectPropertyModified(int nProjectHandle, Guid objectGuid, IObjectProperty oldProperty, IObjectProperty newProperty)
		{
			if (ExistsObject(objectGuid))
			{
				APEnvironment.ObjectMgr.RaiseObjectPropertyModified(nProjectHandle, objectGuid, oldProperty, newProperty);
			}
		}

		private MetaObject GetByGuid(Guid objectGuid)
		{
			if (_metaObjects.TryGet(objectGuid, out MetaObject metaObject))
				return metaObject;

			throw new InvalidObjectGuidException(this.Handle, objectGuid);
		}

		private void SaveMetaObject(IMetaObject iMetaObject, bool bCommit, long nNewTimestamp, out bool bUndone)
		{
			Debug.Assert(iMetaObject != null);
			bUndone = false;

			// A non-commit simply discards the modifiable copy, and nothing is written.
			if (!bCommit)
			{
				_modifiableMetaObjects.Remove(iMetaObject.ObjectGuid);
				return;
			}

			// Unknown objects could not be deserialized and are never written back, so unreadable
			// data in storage is not overwritten.
			if (iMetaObject.Object is IUnknownObject)
				return;

			try
			{
				_lastChange.Update();

				MetaObject metaObject = (MetaObject)iMetaObject;
				// -1 means "now". The example value 638000000000000000 would be DateTime.Now.Ticks
				// in 100 ns units since year 1.
				if (nNewTimestamp == -1)
					nNewTimestamp = DateTime.Now.Ticks;
				metaObject.TimeStamp = nNewTimestamp;
				_modificationCounters.Increment(iMetaObject.ObjectGuid);

				DeferOrSaveMetaObject(iMetaObject, ref bCommit, ref bUndone);

				// update in construct mode, if version has been changed
				if (ExistsObject(iMetaObject.ObjectGuid))
				{
					MetaObject mo = GetByGuid(iMetaObject.ObjectGuid);
					Debug.Assert(mo != null);
					if (bCommit)
					{
						// The caller may have passed the registered metaobject itself, as
						// MoveObject and RenameObject do. In that case copying into itself is
						// skipped.
						if (mo != iMetaObject)
						{
							mo.SetObject(iMetaObject.Object, true, nNewTimestamp);
							mo.CopyPropertiesFrom(iMetaObject);
						}
					}
					else if (bUndone)
					{
						_projectFormat.FillMetaObject(iMetaObject);
					}
				}

				// The modifiable copy is released here, which ends the GetObjectToModify lock.
				// This also happens when the save was refused.
				_modifiableMetaObjects.Remove(iMetaObject.ObjectGuid);
			}
			catch (Exception ex)
			{
				string stFullName = Common.SafeGetFullName(this.Handle, iMetaObject.ObjectGuid);
				throw new ObjectSaveException(this.Handle, iMetaObject.ObjectGuid, ex.Message, stFullName);
			}
		}

		private void DeferOrSaveMetaObject(IMetaObject metaObject, ref bool bCommit, ref bool bUndone)
		{
			// don't save transient objects
			if (!(metaObject.Object is ITransientObject))
			{
				// While an undo step, redo or compound action runs, the save is only recorded by
				// guid and is done later by ProcessPendingObjectsToSave, which runs after the
				// action ends, is undone or is redone. Saving immediately here could disturb the
				// undo machinery while its event list is being processed.
				if ((_undoMgr != null) && (_undoMgr.InCompoundAction || _undoMgr.InUndo || _undoMgr.InRedo))
				{
					if (_pendingObjectsToSave == null)
						_pendingObjectsToSave = new LDictionary<Guid, object>();
					_pendingObjectsToSave[metaObject.ObjectGuid] = null;
					// save this later - because of the object monitoring having events like
					// OnObjectModified etc. in the list, we might destabilize the inner workings
					// during idle detection
				}
				else
				{
					if (_projectFormat.SaveMetaObject(metaObject, true))
						return;

					// object could not be saved into storage format -
					// mark the outer saving process as undone by setting the appropriate flags
					bCommit = false;
					bUndone = true;
				}
			}

			// This line is reached for transient objects, for deferred saves and for failed saves.
			// It is not reached after a successful immediate save, which returns early.
			_projectFormat.UnmarkMetaObjectAsDeleted(metaObject);
		}

		/// <summary>
		/// Get the subobject guids for a metaobject
		/// </summary>
		/// <param name="objectGuid">The metaobject/object guid.</param>
		/// <returns>All subobject guids of an object. A non-structured object has an empty array as its subobject guids.</returns>
		internal Guid[] GetSubObjectGuids(Guid objectGuid)
		{
			return _relationships.GetChildren(objectGuid).ToArray();
		}

		/// <summary>
		/// Get the index of a a metaobject within the ordered collection
		/// </summary>
		/// <param name="objectGuid">The metaobject/object guid.</param>
		/// <returns>Index >=0 if the object is an ordered sub object. It's -1 if not.</returns>
		internal int GetIndex(Guid objectGuid)
		{
			IMetaObjectStub metaObject = GetMetaObjectStub(objectGuid);
			Debug.Assert(metaObject != null);
			Guid parentOfObject = metaObject.ParentObjectGuid;
			if (parentOfObject == Guid.Empty)
			{
				return -1;
			}
			else
			{
				if (!this.ExistsObject(parentOfObject))
				{
					return -1;
				}

				if (!this.GetOrderedSubObjects(parentOfObject))
				{
					return -1;
				}

				MetaObject metaParent = GetByGuid(parentOfObject);
				Debug.Assert(metaParent != null);
				// Type info from the stub said ordered, but the loaded object may still differ.
				// This check guards the cast.
				if (!(metaParent.Object is IOrderedSubObjects orderedObject))
				{
					return -1;
				}
				else
				{
					return orderedObject.GetChildIndex(objectGuid);
				}
			}
		}

		private bool GetOrderedSubObjects(Guid objectGuid)
		{
			IMetaObjectStub metaObject = GetMetaObjectStub(objectGuid);
			Debug.Assert(metaObject != null);
			return Typeof.IOrderedSubObjects.IsAssignableFrom(metaObject.ObjectType);
		}

		/// <summary>
		/// Loads object information of a meta object.
		/// </summary>
		/// <param name="metaObject"></param>
		/// <param name="bRemember"></param>
		internal void LoadObject(MetaObject metaObject, out bool bRemember)
		{
			if (metaObject == null)
				throw new ArgumentNullException(nameof(metaObject));

			bRemember = true;
			bool bRaiseLoadEvents = true;
			bool bSaveObject = false;

			if (!APEnvironment.ObjectMgr.ExistsProject(metaObject.ProjectHandle))
			{
				// project handle may be released already,
				// e. g. if a newly added object cannot be stored in storage format
				return;
			}

			// disable idle stuff
			bool bOldSuppressIdle = _bSuppressIdle;
			_bSuppressIdle = true;

			try
			{
				MetaObject mo = GetByGuid(metaObject.ObjectGuid);
				Debug.Assert(mo != null);
				// Loading only happens for the registered metaobject and only if no object
				// reference is set yet. A caller passing a modifiable copy gets the already loaded
				// object copied over below, and the object is never loaded twice.
				if ((mo == metaObject) && (mo.CurrentObjectReference == null))
				{
					IObject obj;
					bool bUnknown;
					IIncompleteDeserializationInfo incompleteDeserializationInfo;

					try
					{
						// The storage format comes first. The project source is asked only when
						// the object is not in storage yet.
						if (!_projectFormat.TryLoadObject(metaObject.ObjectGuid, out obj, out incompleteDeserializationInfo))
							obj = LoadObjectFromProjectSource(metaObject.ObjectGuid, ref bRemember, ref bRaiseLoadEvents, ref bSaveObject);

						bUnknown = false;
					}
					catch (Exception ex)
					{
						// A load failure does not propagate. The object becomes an UnknownObject
						// wrapping the exception, and the warning is shown on the next idle event.
						obj = new UnknownObject(ex);
						bUnknown = true;
						incompleteDeserializationInfo = null;
					}

					if ((incompleteDeserializationInfo != null) || (obj is UnknownObject))
					{
						_raiseUnknownDataWarningForObjectGuid = metaObject.ObjectGuid;
						mo.IncompleteDeserializationInfo = incompleteDeserializationInfo ?? IncompleteDeserializationInfo.Unknown();
					}

					mo.SetObject(obj, bUnknown, -1);
				}

				// deal with stuff that we don't want to invoke more than once...
				if (metaObject != mo)
				{
					metaObject.SetObject(mo.Object, false, -1);
					metaObject.IncompleteDeserializationInfo = mo.IncompleteDeserializationInfo;
				}

				// compmgr: check whether some of the objects have to be saved because of versioning
				if (bSaveObject)
					SaveMetaObject(metaObject, true, metaObject.TimeStamp, out _);

				if (bRaiseLoadEvents)
					APEnvironment.ObjectMgr.RaiseObjectLoaded(metaObject.ProjectHandle, metaObject.ObjectGuid);
			}
			finally
			{
				_bSuppressIdle = bOldSuppressIdle;
			}
		}

		private IObject LoadObjectFromProjectSource(Guid objectGuid, ref bool bRemember, ref bool bRaiseLoadEvents, ref bool bSaveObject)
		{
			Debug.Assert(_projectSource != null, "projectsource null on LoadObject");

			IProjectSourceNode node = _projectSource[objectGuid];

			// Load events are suppressed when the node was already accessed or the source is not
			// lazy. In both cases the object was already announced.
			if ((node.Accessed) || (!(_projectSource.Flags.HasFlag(ProjectSourceFlags.Lazy))))
				bRaiseLoadEvents = false;

			IObject obj = node.GetObject();

			// Temporary sources are never marked as taken, and bRemember is cleared. This makes
			// the object get read from the source again next time.
			if (_projectSource.Flags.HasFlag(ProjectSourceFlags.Temporary))
			{
				bRemember = false;
			}
			else
			{
				node.MarkAsTaken();
				if (_projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent))
					bSaveObject = true;
			}

			return obj;
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		private void OnIdle(object sender, EventArgs e)
		{
			// Because of better handling, avoid idle-invoked object loading etc. while
			// showing any 'confirm exception' dialog
			if (_bSuppressIdle)
				return;

			// don't disturb lengthy operation
			if (APEnvironment.Engine.LengthyOperationIsActive)
				return;

			try
			{
				// assume even lengthy operations if a modal dialog is open
				if ((Form.ActiveForm != null) && (Form.ActiveForm.Modal))
					return;
			}
			catch { }

			// MaybeRaiseUnknownDataWarning returns false when the warning handler closed this
			// project. Nothing after this point may touch project state in that case.
			if (!MaybeRaiseUnknownDataWarning())
			{
				// if the UnknownDataWarning has closed the project (by opening
				// a new storage format location...), quit this idle enumeration
				return;
			}

			DateTime now = DateTime.Now;

			LazyLoadSeveralNextObjects(now);
			LazyLoadSeveralNextObjectsFromProjectSource(now);

			_undoMgr?.OptimizeMemoryOneStep();
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		private bool MaybeRaiseUnknownDataWarning()
		{
			if (_raiseUnknownDataWarningForObjectGuid != Guid.Empty)
			{
				var e = new UnknownDataWarningEventArgs(this.Handle, _raiseUnknownDataWarningForObjectGuid);
				// The field is cleared before raising the event, so the warning is raised once
				// even if the handler reenters OnIdle. Only the most recent object is kept,
				// because LoadObject overwrites the field.
				_raiseUnknownDataWarningForObjectGuid = Guid.Empty;
				APEnvironment.ObjectMgr.RaiseUnknownDataWarning(e);
				return APEnvironment.ObjectMgr.ExistsProject(this.Handle);
			}

			return true;
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		private void LazyLoadSeveralNextObjects(DateTime startTime)
		{
			// 1,000,000 ticks is 100 ms, so each idle event spends at most about a tenth of a
			// second on lazy loading and keeps the UI responsive. One load that starts just before
			// the limit can run past it.
			while (((DateTime.Now.Ticks) - startTime.Ticks) <= 1000000)
			{
				if (LazyLoadNextObject() == null)
					break;
			}
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		private void LazyLoadSeveralNextObjectsFromProjectSource(DateTime startTime)
		{
			if (_projectSource == null)
				return;

			bool more = _projectSource.HasUntakenObjects;
			if (_projectSource.Flags.HasFlag(ProjectSourceFlags.Persistent))
			{
				// This uses the same 100 ms budget as lazy loading, measured from the same start
				// time, so both steps together can take up to about 200 ms per idle event. Pushing
				// untaken objects only happens for persistent sources.
				while ((more) && (((DateTime.Now.Ticks) - startTime.Ticks) <= 1000000))
				{
					more = _projectSource.PushOneUntakenObject();
				}
			}
			// Once no untaken objects remain, the source is no longer needed. It is disposed and
			// set to null, and later idle calls return at the null check.
			if (more)
				return;

			_projectSource.Dispose();
			_projectSource = null;
		}

		internal IEnumerable<MissingTypeInformation2> GetMissingTypes()
		{
			return this.V3Format?.GetMissingTypes() ?? Array.Empty<MissingTypeInformation2>();
		}

		private void ProcessPendingObjectsToSave(bool bHandleStorageFormatIssues)
		{
			if (_pendingObjectsToSave == null)
				return;

			IProgressCallback callback = null;
			long nStartOperationTicks = DateTime.Now.Ticks;
			try
			{
				bool bAddedFormatException = false;

				foreach (var x in _pendingObjectsToSave.Keys)
				{
					// make progress indication only if the operation takes more than half a second
					SetCallbackIfTimeHasPassed(ref callback, nStartOperationTicks);

					Guid objectGuid = x;
					if (ExistsObject(objectGuid))
					{
						MetaObject metaObject = GetByGuid(objectGuid);
						Debug.Assert(metaObject != null);

						if (callback != null)
							callback.TaskProgress(metaObject.Name);

						try
						{
							if (!_projectFormat.SaveMetaObject(metaObject, bHandleStorageFormatIssues))
							{
								bAddedFormatException = true;
							}
						}
						catch(Exception ex)
						{
							string fullName = Common.SafeGetFullName(Handle, objectGuid);
							throw new ObjectSaveException(this.Handle, objectGuid, ex.Message, fullName);
						}
					}
					else
					{
						if (callback != null)
							callback.TaskProgress(string.Empty);
					}
				}
				// At least one deferred save was refused by the storage format. The last undo step
				// is rolled back, metaobjects are refilled from storage, and the undo history is
				// dropped, because it no longer matches the stored state.
				if (bAddedFormatException)
				{
					LDictionary<Guid, object> tempList = _pendingObjectsToSave;
					try
					{
						// The pending dictionary is detached during Undo, so the Undo's own events
						// call ProcessPendingObjectsToSave, see null and return without recursing.
						// It is restored afterwards so the refill loop below can still walk it.
						_pendingObjectsToSave = null;

						// this triggers the HandleUndoMgrActionUndone events for all
						// format specifics. this is deliberate!
						_undoMgr.Undo();
					}
					catch
					{
					}
					finally
					{
						_pendingObjectsToSave = tempList;
					}

					foreach (var x in _pendingObjectsToSave.Keys)
					{
						Guid objectGuid = x;
						if (_metaObjects.TryGet(objectGuid, out MetaObject metaObject))
						{
							_projectFormat.FillMetaObject(metaObject);
						}
					}

					_undoMgr.Clear();

					foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
						editor.Reload();
				}

				// The dictionary is reset on success and after the rollback. It is not reset when
				// a save throws, so those entries stay pending until the next successful run.
				_pendingObjectsToSave = null;
			}
			finally
			{
				if (callback != null)
				{
					callback.Finish();
				}
			}
		}

		private void SetCallbackIfTimeHasPassed(ref IProgressCallback callback, long nStartOperationTicks)
		{
			if (callback == null)
			{
				// The progress indication starts only after 5,000,000 ticks, which is 0.5 seconds
				// at 100 ns per tick. Short commits show no dialog.
				if ((DateTime.Now.Ticks) - nStartOperationTicks > 5000000)
				{
					callback = APEnvironment.Engine.StartLengthyOperation();
					if (callback != null)
					{
						string stTask = APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "CommittingObjects");
						string stUnit = APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "UnitObjects");

						callback.NextTask(stTask, _pendingObjectsToSave.Count, stUnit);
					}
				}
			}
		}

		private void TrackDirtyFlag()
		{
			// The dirty-changed event fires only on a real transition of the undo manager's dirty
			// flag.
			if (_undoMgr.Dirty != _bOldDirty)
			{
				_bOldDirty = _undoMgr.Dirty;
				APEnvironment.ObjectMgr.RaiseProjectDirtyChanged(_nProjectHandle);
			}
		}

		private string LazyLoadNextObject()
		{
			if (!_metaObjects.TryDequeueNextLazyLoadingObject(out MetaObject metaObject))
				return null;
			try
			{
				if (!metaObject.IsObjectLoaded)
				{
					bool bRemember;
					LoadObject(metaObject, out bRemember);
				}
				return metaObject.Name;
			}
			catch
			{
			}
			finally
			{
				// This check runs in finally, so the load-finished event also fires when the last
				// lazy load threw, whose exception the empty catch swallows. It also does not fire
				// if the project was closed meanwhile.
				if ((_metaObjects.LazyLoadingCount == 0) && (APEnvironment.ObjectMgr.ExistsProject(this.Handle)))
				{
					APEnvironment.ObjectMgr.RaiseProjectLoadFinished(this.Handle);
					Format.OnAfterProjectLoadFinished();
				}
			}
			// A null return means either that the queue was empty or that the load failed. Either
			// way LazyLoadSeveralNextObjects stops, and FinishLoad keeps looping while the count
			// is above zero.
			return null;
		}

		private void NotifyNextTask(IProgressCallback callback, string stTask, int nItemsTotal, string stItemsUnit)
		{
			if (callback != null)
			{
				callback.NextTask(stTask, nItemsTotal, stItemsUnit);
				if (callback.Abortable)
					if (callback.Aborting)
						throw new CancelledByUserException();
			}
		}

		private void NotifyTaskProgress(IProgressCallback callback, string stItem)
		{
			if (callback != null)
			{
				callback.TaskProgress(stItem);
				if (callback.Abortable)
					if (callback.Aborting)
						throw new CancelledByUserException();
			}
		}

		private void CheckNameConflict(Guid parentObjectGuid, Guid objectGuid, Guid namespaceGuid, IObject obj, string stName)
		{
			if (namespaceGuid == Guid.Empty)
			{
				return;
			}

			// list all objects in parent
			foreach (Guid guid in _relationships.GetChildren(parentObjectGuid))
			{
				MetaObject mo = GetByGuid(guid);
				Debug.Assert(mo != null);
				if (mo.Namespace == namespaceGuid)
				{
					if (string.Compare(mo.Name, stName, StringComparison.OrdinalIgnoreCase) == 0)
					{
						if (guid != objectGuid)
						{
							throw new ObjectNameNotUniqueException2(this.Handle, objectGuid, guid, stName);
						}
					}
				}
			}

			// Give other object name conflict checkers the chance to veto
			if (!CheckNameConflictUsingCheckers(parentObjectGuid, namespaceGuid, obj, stName, out string errorMessage, out Guid _))
			{
				if (errorMessage != null)
					throw new ObjectNameInvalidException(this.Handle, objectGuid, stName, errorMessage);
				else
					throw new ObjectNameInvalidException(this.Handle, objectGuid, stName);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectAdded
		internal void ForeachStructuredViewRaiseObjectAdded(ObjectEventArgs e)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectAdded(e);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectLoaded
		internal void ForeachStructuredViewRaiseObjectLoaded(ObjectEventArgs e)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectLoaded(e);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectModified
		internal void ForeachStructuredViewRaiseObjectModified(ObjectModifiedEventArgs e)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectModified(e);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectMoved
		internal void ForeachStructuredViewRaiseObjectMoved(ObjectMovedEventArgs e)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectMoved(e);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectPropertyModified
		internal void ForeachStructuredViewRaiseObjectPropertyModified(ObjectPropertyModifiedEventArgs e)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectPropertyModified(e);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectRemoved
		internal void ForeachStructuredViewRaiseObjectRemoved(ObjectRemovedEventArgs e)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectRemoved(e);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectRenamed
		internal void ForeachStructuredViewRaiseObjectRenamed(ObjectRenamedEventArgs e)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectRenamed(e);
			}
		}

		// loops all IStructuredView implementation instances of this project and calls OnObjectAdding
		internal void ForeachStructuredViewRaiseObjectAdding(ObjectAddingEventArgs e, IParentInfo parentInfo)
		{
			foreach (StructuredView viewIter in _structuredViews.Values)
			{
				viewIter.HandleObjectAdding(e, parentInfo);
			}
		}

		internal bool ObjectModificationRecording => _bObjectModificationRecording;

		internal UndoSetObjectNotificationHandler UndoSetObjectNotificationHandler => _undoSetObjectNotificationHandler;

		internal void SetObjectModificationRecording(bool bRecording, UndoSetObjectNotificationHandler undoNotificationHandler)
		{
			_bObjectModificationRecording = bRecording;
			_undoSetObjectNotificationHandler = undoNotificationHandler;
		}

		internal bool GetProfile(out Profile profile, out string stProfileName)
		{
			IProfileInformation profileInformation = this.ProfileSupport?.ProfileInformation;
			if (profileInformation != null)
			{
				profile = profileInformation.Profile;
				stProfileName = profileInformation.ProfileName;
				return true;
			}
			else
			{
				profile = null;
				stProfileName = null;
				return false;
			}
		}

		/// <summary>
		/// Created on first use, so undo events arriving before any other access still get a
		/// structure.
		/// </summary>
		internal ProjectStructure ProjectStructure => _projectStructure ?? (_projectStructure = new ProjectStructure(this));

		internal int GetModificationCounter(Guid objectGuid)
		{
			return _modificationCounters[objectGuid];
		}

		internal void HandleUndoMgrActionPerformed(UndoEventArgs e)
		{
			TrackDirtyFlag();
		}

		internal void HandleUndoMgrActionUndone(UndoEventArgs e)
		{
			TrackDirtyFlag();
			ProcessPendingObjectsToSave(false);
			this.ProjectStructure.HandleUndoMgrActionUndone(e);
		}

		internal void HandleUndoMgrActionRedone(UndoEventArgs e)
		{
			TrackDirtyFlag();
			ProcessPendingObjectsToSave(false);
			this.ProjectStructure.HandleUndoMgrActionRedone(e);
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		internal void HandleUndoMgrBeforeActionUndo(UndoEventArgs e) { }
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		internal void HandleUndoMgrBeforeActionRedo(UndoEventArgs e) { }
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		internal void HandleUndoMgrBeforeBeginCompoundAction(EventArgs e) { }

		internal void HandleUndoMgrAfterEndCompoundAction(EventArgs e)
		{
			this.ProjectStructure.HandleUndoMgrAfterEndCompoundAction(e);
		}

		internal void HandleUndoMgrAfterEndCompoundAction2(EventArgs e)
		{
			this.ProcessPendingObjectsToSave(true);
			this.ProjectStructure.HandleUndoMgrAfterEndCompoundAction2(e);
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		internal void HandleUndoMgrActionUndoFailed(UndoEventArgs2 e) { }
		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		internal void HandleUndoMgrActionRedoFailed(UndoEventArgs2 ex) { }

		internal ITransactionObjectData CreateTransactionObjectData()
		{
			return _projectFormat.CreateTransactionObjectData();
		}

		// it's CompMgr specific - not v3-generic
		internal void ForceUpgradeStorageProfile()
		{
			if (this.ProfileSupport != null)
			{
				this.ProfileSupport.ProfileInformation = new CmpMgrProfileInformation(APEnvironment.ProfileName, APEnvironment.Profile);
			}
		}

		public IParentInfo CreateParentInfo(Guid objectGuid)
		{
			IMetaObjectStub mo = GetMetaObjectStub(objectGuid);
			Debug.Assert(mo != null);
			ParentInfo info = new ParentInfo(mo.ParentObjectGuid);
			Guid[] guids = this.StructuredViews;
			foreach (Guid svGuid in guids)
			{
				IStructuredView stv = GetStructuredView(svGuid);
				Debug.Assert(stv != null);
				ISVNode svnode = stv.GetNode(objectGuid);
				// Only folder parents are recorded per view. A view whose node parent is an object
				// adds no entry.
				if ((svnode != null) && (svnode.Parent != null) && (svnode.Parent.IsFolder))
					info.SetFolderObjectGuid(svGuid, svnode.Parent.ObjectGuid);
			}
			return info;
		}

		public IEnumerable<Guid> GetUnserializableTypes(Profile profile)
		{
			return this.V3Format?.GetUnserializableTypes(profile) ?? Array.Empty<Guid>();
		}
	}
}
