/*
 * Presents a live source project as a frozen snapshot. The constructor creates one node per source
 * object guid and creates a new project in a fresh temporary directory, with this instance as its
 * source. It then subscribes to object manager events. When the source is about to modify, remove,
 * rename or move an object, or is closing, the affected nodes are handed to ObjectTakeOverRequired
 * so a handler can take over their content, and are then marked as taken. Closing the snapshot
 * project disposes the instance and later removes the working directory.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.Core.Engine;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// SnapShot of a current project.
    /// </summary>
    internal abstract class SnapShotProjectSource<TDS, TNode> : ISnapshotProjectSource
        where TDS : SnapShotProjectSource<TDS, TNode> // CRTP
        where TNode : class
    {
        /// <summary>
        /// Fires if we are about to modify an node that hasn't been read by the application yet.
        /// </summary>
        public event EventHandler<ObjectTakeOverRequiredEventArgs> ObjectTakeOverRequired;

        /// <summary>
        /// Temporary folder that backs the snapshot project; deletion is attempted once that
        /// project has closed.
        /// </summary>
        private readonly string _wcDir;
        private int _sourceHandle;
        private int _snapshotHandle;
        /// <summary>
        /// Copy of the snapshot handle that survives Dispose, which sets _snapshotHandle to -1, so
        /// ProjectClosed can still recognise the snapshot project.
        /// </summary>
        private readonly int _snapshotProjectHandle;

        /// <summary>
        /// Holds every node created by FillNodes; the Dictionary.Add there throws if the object
        /// manager yields a guid twice.
        /// </summary>
        private readonly Dictionary<Guid, SnapShotNode<TDS, TNode>> _nodesByGuid = new Dictionary<Guid, SnapShotNode<TDS, TNode>>();
        private readonly List<IProjectSourceNode> _rootNodes = new List<IProjectSourceNode>();
        private readonly ProjectSourceFlags _flags;

        protected abstract SnapShotNode<TDS, TNode> CreateNode(Guid guid);

        protected SnapShotProjectSource(int sourceHandle, ProjectSourceFlags flags, params Guid[] attributes)
        {
            // Temporary and Persistent exclude each other; any other combination, including
            // neither flag, is accepted.
            if (flags.HasFlag(ProjectSourceFlags.Temporary) && flags.HasFlag(ProjectSourceFlags.Persistent))
                throw new ArgumentException("Cannot combine ProjectSourceFlags Temporary and Persistent", "flags");

            _flags = flags;
            _sourceHandle = sourceHandle;

            IProjects5 projects = APEnvironment.Engine.Projects as IProjects5;
            if (projects == null)
            {
                throw new InvalidOperationException(Properties.Resources.SnapshotRequiresNewerEngineAndObjectManager);
            }
            IProject sourceProject = projects.GetProjectByHandle(sourceHandle);

            // Nodes are built before CreateProject receives this instance as its source, so
            // RootObjects and the indexer are already filled by then.
            FillNodes();

            // create new project
            _wcDir = CreateWorkingDirectory();
            Profile profile;
            string profileName;
            // Uses the source project's profile when it has one; otherwise the environment's
            // current profile and profile name are used.
            APEnvironment.ObjectMgr.GetProfile(sourceHandle, out profile, out profileName);
            if (profile == null)
            {
                profile = APEnvironment.Profile;
                profileName = APEnvironment.ProfileName;
            }
            // The new project takes the file name of the source project's path but lives in the
            // working directory.
            IProject newProject = projects.CreateProject(_wcDir, Path.GetFileName(sourceProject.Path), profileName, profile, this, attributes);
            _snapshotHandle = newProject.Handle;
            _snapshotProjectHandle = _snapshotHandle;

            SubscribeToEvents();
        }

        public int SourceHandle
        {
            get
            {
                return _sourceHandle;
            }
        }

        public int SnapshotHandle
        {
            get
            {
                return _snapshotHandle;
            }
        }

        /// <summary>
        /// read all node info from context object manager
        /// </summary>
        private void FillNodes()
        {
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(_sourceHandle))
            {
                SnapShotNode<TDS, TNode> snapshotNode = CreateNode(guid);
                _nodesByGuid.Add(guid, snapshotNode);
                // IsRootNode reads BaseNode in both node types, so this check already loads every
                // node's base node during construction.
                if (snapshotNode.IsRootNode)
                {
                    _rootNodes.Add(snapshotNode);
                }
            }
        }

        
        private void SubscribeToEvents()
        {
            APEnvironment.ObjectMgr.ObjectModifying += ObjectMgr_ObjectModifying;
            APEnvironment.ObjectMgr.ObjectPropertyModifying += ObjectMgr_ObjectPropertyModifying;
            APEnvironment.ObjectMgr.ObjectRemoving += ObjectMgr_ObjectRemoving;
            APEnvironment.ObjectMgr.ObjectRenaming += ObjectMgr_ObjectRenaming;
            APEnvironment.ObjectMgr.ObjectMoving += ObjectMgr_ObjectMoving;
            APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
            APEnvironment.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
        }

        /// <summary>
        /// ProjectClosed is not removed here. So after a Dispose from elsewhere, the snapshot
        /// project's close is still seen and its folder is still cleaned up.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            APEnvironment.ObjectMgr.ObjectModifying -= ObjectMgr_ObjectModifying;
            APEnvironment.ObjectMgr.ObjectPropertyModifying -= ObjectMgr_ObjectPropertyModifying;
            APEnvironment.ObjectMgr.ObjectRemoving -= ObjectMgr_ObjectRemoving;
            APEnvironment.ObjectMgr.ObjectRenaming -= ObjectMgr_ObjectRenaming;
            APEnvironment.ObjectMgr.ObjectMoving -= ObjectMgr_ObjectMoving;
            APEnvironment.ObjectMgr.ProjectClosing -= ObjectMgr_ProjectClosing;
        }

        /// <summary>
        /// Closing the snapshot project ends this instance. Closing the source only sets its handle
        /// to -1, so no later event matches the source.
        /// </summary>
        private void ObjectMgr_ProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (e.ProjectHandle == _snapshotProjectHandle)
            {
                // The handler unsubscribes itself below, so it cannot match a second time.
                Dispose();
                APEnvironment.ObjectMgr.ProjectClosed -= ObjectMgr_ProjectClosed;
                // on application idle: try to delete the working directory
                Application.Idle += Application_Idle;
            }
            else if (e.ProjectHandle == _sourceHandle)
            {
                _sourceHandle = -1;
            }
        }

        /// <summary>
        /// Runs at the next idle moment of the UI thread, makes one deletion attempt and then
        /// removes itself.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // Any failure is swallowed, so a folder that cannot be removed is left behind.
                LongPathDirectory.DeleteStubbornly(_wcDir, true, true, true, false, 10);
            }
            catch
            {
            }
            Application.Idle -= Application_Idle;
        }

        private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // Before the source closes, every node not yet taken is handed over; RescueObject
            // skips those already taken.
            if (e.ProjectHandle == _sourceHandle)
            {
                foreach (SnapShotNode<TDS, TNode> node in _nodesByGuid.Values)
                {
                    RescueObject(node);
                }
            }
        }

        /// <summary>
        /// Each object event is filtered to the source project, and guids that are not in the map
        /// are ignored by RescueObject.
        /// </summary>
        private void ObjectMgr_ObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
            {
                RescueObject(e.ObjectGuid);
            }
        }

        private void ObjectMgr_ObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
            {
                RescueObject(e.ObjectGuid);
            }
        }

        private void ObjectMgr_ObjectModifying(object sender, ObjectEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
            {
                RescueObject(e.ObjectGuid);
            }
        }

        private void ObjectMgr_ObjectMoving(object sender, ObjectMovingEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
            {
                RescueObject(e.ObjectGuid);
            }
        }

        private void ObjectMgr_ObjectPropertyModifying(object sender, ObjectPropertyModifyingEventArgs e)
        {
            if (e.ProjectHandle == _sourceHandle)
            {
                RescueObject(e.ObjectGuid);
            }
        }

        private void RescueObject(Guid guid)
        {
            SnapShotNode<TDS, TNode> node;
            if (_nodesByGuid.TryGetValue(guid, out node))
            {
                RescueObject(node);
            }
        }

        /// <summary>
        /// Hands a node to the take-over handler at most once. With no subscriber it throws
        /// InvalidOperationException, which is not caught here, and the node stays untaken.
        /// </summary>
        private void RescueObject(SnapShotNode<TDS, TNode> node)
        {
            if (node.WasTaken)
            {
                return;
            }

            try
            {
                EventHandler<ObjectTakeOverRequiredEventArgs> eventHandler = ObjectTakeOverRequired;
                if (eventHandler == null)
                {
                    throw new InvalidOperationException("Cannot Push Object when no take over handler is present!");
                }
                eventHandler(this, new ObjectTakeOverRequiredEventArgs(node));
            }
            catch (InvalidObjectGuidException)
            {
                // node was already removed in source project, no need to rescue.
            }

            // Also reached when the source no longer knows the guid, so such a node is marked
            // taken without any copy being made.
            node.MarkAsTaken();
        }

        /// <summary>
        /// This will create a (empty) folder somewhere.
        /// The folder will be used as a working dir for the snapshot project
        /// </summary>
        private static string CreateWorkingDirectory()
        {
            // Picks a new guid-named folder under the temp path, retrying until the name is
            // unused, then creates it empty.
            string result;
            do
            {
                result = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            } while (Directory.Exists(result));

            Directory.CreateDirectory(result);
            return result;
        }


        #region ISourceProject Members ------------------------------------------------------------------------------------

        public ProjectSourceFlags Flags
        {
            get 
            {
                return _flags;
            }
        }

        #endregion

        #region IProjectSource Members  ----------------------------------------------------------------------------------

        /// <summary>
        /// Clears both maps and sets both handles to -1, the state that ToString reports as
        /// disposed. Afterwards RootObjects is empty and the indexer throws for any guid.
        /// </summary>
        public void Dispose()
        {
            _nodesByGuid.Clear();
            _rootNodes.Clear();

            UnsubscribeFromEvents();
            _sourceHandle = -1;
            _snapshotHandle = -1;
        }

        /// <summary>
        /// Return the top level source nodes
        /// </summary>
        public ICollection<IProjectSourceNode> RootObjects
        {
            get
            {
                return _rootNodes;
            }
        }

        /// <summary>
        /// Returns the node by guid
        /// </summary>
        /// <param name="guid">Guid of the node</param>
        /// <returns>IProjectSourceNode instance</returns>
        public IProjectSourceNode this[Guid guid]
        {
            get
            {
                // An unknown guid throws KeyNotFoundException from the dictionary, and a taken
                // node throws InvalidOperationException.
                var result = _nodesByGuid[guid];
                result.CheckForgotten();
                return result;
            }
        }

        #endregion

        #region ISnapshotProjectSource Members ----------------------------------------------------------------------------

        /// <summary>
        /// Unlike the indexer, this does not check whether the node was taken.
        /// </summary>
        internal SnapShotNode<TDS, TNode> ByGuid(Guid guid)
        {
            return _nodesByGuid[guid];
        }

        /// <summary>
        /// Rescues one untaken node, the first in the dictionary's enumeration order, and reports
        /// whether any untaken nodes remain. Callers can loop until it returns false to hand over
        /// everything.
        /// </summary>
        public bool PushOneUntakenObject()
        {
            SnapShotNode<TDS, TNode> node = _nodesByGuid.Values.FirstOrDefault(x => x.WasTaken == false);

            if(node != null)
            {
                RescueObject(node);
            }

            return HasUntakenObjects;
        }

        public bool HasUntakenObjects
        {
            get
            {
                return _nodesByGuid.Values.Any(x => x.WasTaken == false);
            }
        }

        #endregion

        /// <summary>
        /// Example: "MOSnapShot(3-&gt;7): 120 (4, 2)" means source handle 3, snapshot handle 7, 120
        /// nodes, 4 accessed and 2 taken.
        /// </summary>
        public override string ToString()
        {
            if (_sourceHandle == -1 && _snapshotHandle == -1 && _nodesByGuid.Count == 0)
                return string.Format("{0} (disposed)", this.GetType().Name);
            else
                return string.Format("{0}({1}->{2}): {3} ({4}, {5})", this.GetType().Name, _sourceHandle, _snapshotHandle, _nodesByGuid.Count,
                    _nodesByGuid.Values.Count(x => x.Accessed), _nodesByGuid.Values.Count(x => x.WasTaken));
        }
    }
}
