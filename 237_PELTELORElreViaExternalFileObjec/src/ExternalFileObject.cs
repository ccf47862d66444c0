/*
 * Represents a project object that stands for an external file, holding either a pending creation
 * request or the id of a file reference kept by the engine's file reference manager. A new object
 * carries an ExternalFileObjectInitializer until a MetaObject is set. InitFileReference then asks
 * the manager to create the reference, applies the embedded, frozen and auto-update settings,
 * records the file id and drops the initializer, while a loaded object rebuilds its reference from
 * the stored file id. Path, ReferenceMode and AutoUpdateMode read the initializer first and the
 * live reference second. A static handler, shared by all instances, watches the primary project's
 * structure and releases the file references of deleted objects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.ShellInteraction;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ExternalFileObject
{
    [TypeGuid("{A56744FF-693F-4597-95F9-0E1C529FFFC2}")]
    [StorageVersion("3.3.0.0")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Big object, can't easily be decoupled")]
    public class ExternalFileObject : GenericObject2, IExternalFileObject5, IExternalFileObject4, IExternalFileObject3
    {
        /// <summary>
        /// Id of the file reference in the engine; it is set from the reference once that is
        /// created and is used after loading to recreate it.
        /// </summary>
        [DefaultSerialization("FileId")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.NewId)]
        private string _stFileId;

        /// <summary>
        /// Pending creation settings, non-null after Initialize or a clone until InitFileReference
        /// succeeds, after which they are cleared.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CopyById)]
        private ExternalFileObjectInitializer _initializer;

        /// <summary>
        /// Setting this through MetaObject triggers creation of the file reference, since the
        /// project handle and object guid come from it.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// Created lazily by InitFileReference; it has no serialization attribute and is rebuilt
        /// from _stFileId.
        /// </summary>
        private IFileReference4 _fileReference;

        /// <summary>
        /// May be null, for instance for an object made with the public constructor;
        /// InitializeConfiguration fills it only in that case.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.CopyById)]
        [DefaultSerialization("Configuration")]
        [StorageVersion("3.5.18.0")]
        [StorageDefaultValue(null)]
        private IExternalFileConfiguration _configuration;

        /// <summary>
        /// Leaves every field null, which is the first scenario listed in InitFileReference, until
        /// Initialize or loading supplies state.
        /// </summary>
        public ExternalFileObject()
        {
        }

        /// <summary>
        /// Builds the state a clone needs so that it creates its own file reference instead of
        /// sharing the original's. The configuration object is shared by reference, not copied.
        /// </summary>
        private ExternalFileObject(ExternalFileObject original)
        {
            _stFileId = original.FileId;
            _configuration = original._configuration;

            // This call may itself complete the original's pending creation and clear its
            // initializer, so the checks below see the state after that attempt; any error is
            // ignored.
            IFileReference fileRef = original.TryGetFileReference(out _);

            if (original._initializer != null)
            {
                // A still-pending initializer is copied field by field when no reference exists or
                // its mode is not Local; a Local initializer with a live reference falls through
                // to the rebuild below.
                if (fileRef == null || original._initializer.ReferenceMode != ReferenceMode.Local)
                {
                    _initializer = new ExternalFileObjectInitializer
                    {
                        ReferenceMode = original._initializer.ReferenceMode,
                        AutoUpdateMode = original._initializer.AutoUpdateMode,
                        Path = original._initializer.Path,
                        EmbeddedData = original._initializer.EmbeddedData
                    };

                    return;
                }
            }

            // Keep data!
            byte[] newData = null;

            // For embedded modes the current bytes are read from the reference so that the clone
            // can create an embedded reference from them; a Local clone gets only the path.
            if (fileRef != null && original.ReferenceMode != ReferenceMode.Local)
            {
                newData = fileRef.GetPhysicalData();
            }

            _initializer = new ExternalFileObjectInitializer
            {
                ReferenceMode = original.ReferenceMode,
                AutoUpdateMode = original.AutoUpdateMode,
                Path = original.Path,
                EmbeddedData = newData
            };
        }

        /// <summary>
        /// Without a live reference the base duplication is enough. With one, the copy constructor
        /// makes the clone start with an initializer so that it later gets a reference of its own.
        /// </summary>
        public override object Clone()
        {
            if (_fileReference == null)
            {
                return base.Clone();
            }

            var clone = new ExternalFileObject(this);

            clone.AfterClone();

            return clone;
        }

        /// <summary>
        /// The file reference is not created here; InitFileReference creates it once a MetaObject
        /// is set.
        /// </summary>
        public void Initialize(string stPath, ReferenceMode referenceMode, AutoUpdateMode autoUpdateMode)
        {
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            _initializer = new ExternalFileObjectInitializer
            {
                Path = stPath,
                ReferenceMode = referenceMode,
                AutoUpdateMode = autoUpdateMode
            };

            InitializeConfiguration();
        }

        /// <summary>
        /// Example: an object with a null configuration gets one with Download true and an empty
        /// DefinedTargetPath, while an existing configuration is never overwritten.
        /// </summary>
        public void InitializeConfiguration()
        {
            if (_configuration != null)
                return;

            _configuration = ExternalFileObjectFactory.CreateNewFileConfig();
            _configuration.Download = true;
            _configuration.DefinedTargetPath = string.Empty;
        }

        /// <summary>
        /// Returns -1 when a parent is given that is neither an application object nor a top-level
        /// device object (empty ParentObjectGuid) that allows direct communication; returns 1 when
        /// any child is given, and 0 otherwise. Example: a device object nested under another
        /// object gives -1, while a null parent with two children gives 1.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject != null &&
                !(parentObject.MetaObject.ParentObjectGuid == Guid.Empty &&
                typeof(IDeviceObject).IsAssignableFrom(parentObject.GetType()) && ((IDeviceObject)parentObject).AllowsDirectCommunication) &&
                !typeof(IApplicationObject).IsAssignableFrom(parentObject.GetType()))
            {
                return -1;
            }

            if (childObjects != null && childObjects.Length > 0)
            {
                return 1;
            }

            return 0;
        }

        internal string FileId
        {
            get { return _stFileId; }
        }

        public bool CanRename { get { return true; } }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        public Guid Namespace
        {
            get { return NamespaceGuid; }
        }

        public static Guid NamespaceGuid
        {
            get { return Guid.Empty; }
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            // Setting the meta object is the point where a newly inserted or loaded object gets
            // its file reference. The returned exception is discarded, so a failure shows up only
            // through FileReference or TryGetFileReference, which retry while _fileReference is
            // still null.
            set
            {
                _metaObject = value;
                // intentionally eat any errors to make error report operation work
                InitFileReference(false);
            }
        }

        public bool CheckName(string stName)
        {
            return true;
        }

        public void HandleRenamed()
        {
        }

        public IEmbeddedObject[] EmbeddedObjects { get { return null; } }

        public IUniqueIdGenerator UniqueIdGenerator { get { return null; } }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent is accepted; otherwise the factory decides from the parent object.
            return parentObject == null || ExternalFileObjectFactory.SupportsSyncFiles(parentObject);
        }

        #region IExternalFileObject Members

        public IFileReference[] FileReferences
        {
            get
            {
                // intentionally eat exceptions - if initialization fails, we'll just return an empty array for now
                InitFileReference(false);
                return _fileReference == null ? new IFileReference[0] : new IFileReference[] { _fileReference };
            }
        }

        public IFileReference FileReference
        {
            get
            {
                // Passing true makes creation errors throw here; when no MetaObject is set yet,
                // nothing is thrown and the result stays null.
                InitFileReference(true);
                Debug.Assert(_fileReference != null);
                return _fileReference;
            }
        }

        public IFileReference TryGetFileReference(out Exception ex)
        {
            // Returns an already created reference without retrying; otherwise it attempts
            // creation and reports a failure through ex instead of throwing. A null result with a
            // null ex means there was nothing to create from, such as a missing MetaObject.
            ex = InitFileReference(false);
            return _fileReference;
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Cannot be lowered easily")]
        private Exception InitFileReference(bool bThrowOnError)
        {
            //
            // When we get here, the file reference has not been initialized yet.
            //
            // The following scenarios are possible:
            //  1. We're not yet in a project and the user just inserted a new object,
            //     _fileReference, _initializer and _stFileId are all null
            //  2. We're in a project and the user just inserted a new object,
            //     _fileReference is null, _initializer has been set and _stFileId is null
            //  3. We're in a project and we just loaded the object from disk,
            //     _fileReference is null, _initializer is null and _stFileId is not null
            //

            try
            {
                // Creation needs the project handle and object guid from the meta object, and a
                // reference, once made, is kept, so both cases are a no-op.
                if (_fileReference != null || _metaObject == null)
                    return null;

                // initializer exists for newly created objects.
                // once initialized the object is clean for subsequent access.

                if (_initializer != null)
                {
                    //
                    // initialize the new file reference
                    //
                    var frm3 = APEnvironment.Engine.FileReferenceManager as IFileReferenceManager3;

                    // Embedded bytes taken over from a cloned object are used only when the
                    // manager supports IFileReferenceManager3; otherwise the reference is created
                    // from the path alone.
                    if (frm3 != null &&
                        _initializer.EmbeddedData != null && _initializer.EmbeddedData.Length > 0)
                    {
                        // taking over data from existing file reference as embedded
                        _fileReference = frm3.CreateEmbeddedExternalFile(
                            Guid.Empty,
                            _initializer.Path,
                            this.MetaObject.ProjectHandle,
                            this.MetaObject.ObjectGuid,
                            new MemoryStream(_initializer.EmbeddedData)) as IFileReference4;
                    }
                    else
                    {
                        var frm2 = APEnvironment.Engine.FileReferenceManager as IFileReferenceManager2;

                        if (frm2 != null)
                        {
                            _fileReference = frm2.TryCreateExternalFile(
                                Guid.Empty,
                                _initializer.Path,
                                this.MetaObject.ProjectHandle,
                                this.MetaObject.ObjectGuid, false, Guid.Empty, null,
                                out var ex) as IFileReference4;
                            // The manager may return a reference that does not implement
                            // IFileReference4, which the as cast turns into null, and the
                            // synthetic exception makes that failure visible. The initializer is
                            // kept, so the next access retries.
                            if (_fileReference == null && ex == null)
                            {
                                ex = new InvalidCastException("At least IFileReference4 expected.");
                            }

                            if (ex != null)
                            {
                                if (bThrowOnError)
                                {
                                    throw ex;
                                }
                                else
                                {
                                    return ex;
                                }
                            }
                        }
                        else
                        {
                            // Managers without IFileReferenceManager2 offer only
                            // CreateExternalFile; a wrong result type raises InvalidCastException
                            // through the direct cast, and the outer catch handles it.
                            _fileReference = (IFileReference4)APEnvironment.Engine.FileReferenceManager.CreateExternalFile(
                                Guid.Empty,
                                _initializer.Path,
                                this.MetaObject.ProjectHandle,
                                this.MetaObject.ObjectGuid, false, Guid.Empty, null);
                        }
                    }

                    // Local references stay unembedded, EmbeddedAutoUpdate sets only Embedded, and
                    // EmbeddedFrozen also freezes, matching the mapping the ReferenceMode getter
                    // reads back.
                    if (_initializer.ReferenceMode != ReferenceMode.Local)
                    {
                        _fileReference.Embedded = true;

                        if (_initializer.ReferenceMode == ReferenceMode.EmbeddedFrozen)
                        {
                            _fileReference.Freeze();
                        }
                    }

                    _fileReference.AutoUpdateMode = _initializer.AutoUpdateMode;

                    // Storing the id lets later loads recreate the reference, and clearing the
                    // initializer makes Path, ReferenceMode and AutoUpdateMode read from the
                    // reference from now on.
                    _stFileId = _fileReference.FileId;

                    _initializer = null;
                }
                else if (_stFileId != null)
                {
                    // _fileReference may be null, even if _stFileId has been initialized
                    // For instance, this happens when the object has been freezed, because
                    // the underlying physical file has been deleted. In this case, project
                    // serialization may have failed, but since the problem has been resolved,
                    // the file id is no longer invalid.

                    if (APEnvironment.Engine.FileReferenceManager is IFileReferenceManager2)
                    {
                        Exception ex = null;
                        // Same pattern as for a new object, but keyed by the stored file id
                        // instead of a path.
                        _fileReference = (IFileReference4)((IFileReferenceManager2)APEnvironment.Engine.FileReferenceManager).TryCreateExternalFile(
                            _stFileId,
                            this.MetaObject.ProjectHandle,
                            this.MetaObject.ObjectGuid, false, Guid.Empty, null, out ex);
                        if (_fileReference == null && ex == null)
                        {
                            ex = new InvalidCastException("At least IFileReference4 expected.");
                        }

                        if (ex != null)
                        {
                            if (bThrowOnError)
                            {
                                throw ex;
                            }
                            else
                            {
                                return ex;
                            }
                        }
                    }
                    else
                    {
                        _fileReference = (IFileReference4)APEnvironment.Engine.FileReferenceManager.CreateExternalFile(
                        _stFileId,
                        this.MetaObject.ProjectHandle,
                        this.MetaObject.ObjectGuid, false, Guid.Empty, null);
                    }
                }

                // Also reached when neither an initializer nor a file id exists, the first
                // scenario above, in which case _fileReference stays null.
                return null;
            }
            catch (Exception ex)
            {
                // A bare throw rethrows with the original stack trace; in non-throwing mode the
                // exception is handed back to the caller.
                if (bThrowOnError)
                    throw;

                return ex;
            }
        }

        /// <summary>
        /// Pending settings win over the reference. None of these getters tries to create the
        /// reference, so a loaded object whose reference was never initialized throws here.
        /// </summary>
        public string Path
        {
            get
            {
                if (_initializer != null)
                {
                    return _initializer.Path;
                }

                if (_fileReference != null)
                {
                    return _fileReference.RelativePath;
                }

                throw new InvalidOperationException("This file reference has not been initialized yet.");
            }
        }

        public ReferenceMode ReferenceMode
        {
            get
            {
                if (_initializer != null)
                {
                    return _initializer.ReferenceMode;
                }

                if (_fileReference != null)
                {
                    // Frozen and Embedded together give EmbeddedFrozen and Embedded alone gives
                    // EmbeddedAutoUpdate; anything else, including frozen without embedded, gives
                    // Local.
                    if (_fileReference.Frozen && _fileReference.Embedded)
                    {
                        return ReferenceMode.EmbeddedFrozen;
                    }

                    return _fileReference.Embedded ? ReferenceMode.EmbeddedAutoUpdate : ReferenceMode.Local;
                }

                throw new InvalidOperationException("This file reference has not been initialized yet.");
            }
        }

        public AutoUpdateMode AutoUpdateMode
        {
            get
            {
                if (_initializer != null)
                {
                    return _initializer.AutoUpdateMode;
                }

                if (_fileReference != null)
                {
                    return _fileReference.AutoUpdateMode;
                }

                throw new InvalidOperationException("This file reference has not been initialized yet.");
            }
        }

        #endregion

        /// <summary>
        /// Runs once before the type is first used. It hooks the primary project present at that
        /// time and follows later switches, so one structure is watched for all instances.
        /// </summary>
        static ExternalFileObject()
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;

            if (project != null)
            {
                s_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(project.Handle);
                s_projectStructure.Changed += OnProjectStructureChanged;
            }

            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        /// <summary>
        /// Unsubscribing from the old structure before subscribing to the new one keeps a single
        /// handler attached; with no new project, nothing is watched.
        /// </summary>
        static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (s_projectStructure != null)
            {
                s_projectStructure.Changed -= OnProjectStructureChanged;
                s_projectStructure = null;
            }

            if (newProject != null)
            {
                s_projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                s_projectStructure.Changed += OnProjectStructureChanged;
            }
        }

        private static void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            // Only deletions matter, and of those only nodes that are external file objects
            // themselves or have children that may contain some.
            List<IPSNode> nodesRemoved = e.Changes
                .Where(change => change.Action == PSChangeAction.Delete)
                .Where(change => change.AffectedNode.ObjectType == typeof(ExternalFileObject) || change.AffectedNode.GetNodes().Length > 0)
                .Select(change => change.AffectedNode).ToList();

            List<IPSNode> allExternalFileObjectNodesRemoved = new List<IPSNode>();

            // Example: deleting a folder that holds two external file objects collects both
            // children, and the folder itself is not added because it is no ExternalFileObject.
            foreach (var father in nodesRemoved)
            {
                var childrenEfo = GetExternalFileObjectChildren(father);

                if (childrenEfo != null && childrenEfo.Count > 0)
                {
                    allExternalFileObjectNodesRemoved.AddRange(childrenEfo);
                }

                if (father.GetObject(false) is ExternalFileObject)
                {
                    allExternalFileObjectNodesRemoved.Add(father);
                }
            }

            // Notify deleted ExternalFileObjects that they might been deleted
            foreach (IPSNode node in allExternalFileObjectNodesRemoved)
            {
                // Each reference releases everything held for its node's object guid; a node whose
                // object is not an ExternalFileObject or has no reference is skipped.
                var efo = node.GetObject(false) as ExternalFileObject;
                var fileReference = efo?._fileReference;

                fileReference?.ReleaseAll(node.ObjectGuid);
            }
        }

        /// <summary>
        /// Depth-first search that returns the leaf nodes holding an ExternalFileObject, or an
        /// empty list for a null father.
        /// </summary>
        private static List<IPSNode> GetExternalFileObjectChildren(IPSNode father)
        {
            var res = new List<IPSNode>();

            if (father == null)
            {
                return res;
            }

            foreach (var node in father.GetNodes())
            {
                // Nodes with children are descended into without being tested themselves;
                // ExternalFileObject refuses child objects through AcceptsChildObject.
                if (node?.GetNodes() != null && node != null && node.GetNodes().Length > 0)
                {
                    List<IPSNode> temp = GetExternalFileObjectChildren(node);

                    if (temp != null && temp.Count > 0)
                    {
                        res.AddRange(temp);
                    }
                }
                else if (node?.GetObject(false) is ExternalFileObject)
                {
                    res.Add(node);
                }
            }

            return res;
        }

        public bool PreventImmediateEditing
        {
            get { return true; }
        }

        public IExternalFileConfiguration ExternalFileConfiguration
        {
            get
            {
                return _configuration;
            }

            // The factory converts the value; if it returns null, the current configuration is
            // kept and an InvalidOperationException is thrown.
            set
            {
                var config = ExternalFileObjectFactory.TryConvert(value);

                if (config != null)
                {
                    _configuration = config;
                    return;
                }

                throw new InvalidOperationException("The configuration is invalid.");
            }
        }

        [SuppressMessage("Major Code Smell", "S1168:Empty arrays and collections should be returned instead of null", Justification = "In this case, if null is returned this means, no physical data exists. There could be the case that physical data exists, but is empty.")]
        public byte[] GetPhysicalData()
        {
            // The ReferenceMode check sits outside the try, so its InvalidOperationException for
            // an uninitialized object reaches the caller; Local files have no embedded data.
            if (ReferenceMode == ReferenceMode.Local)
            {
                return null;
            }

            try
            {
                // Bytes waiting in a clone's initializer come first, then those of the live
                // reference; any failure while reading them turns into null.
                if (_initializer != null && _initializer.EmbeddedData != null)
                {
                    return _initializer.EmbeddedData;
                }

                if (_fileReference != null)
                {
                    return _fileReference.GetPhysicalData();
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Shared by every instance; null when no primary project exists.
        /// </summary>
        private static IProjectStructure s_projectStructure;
    }
}
