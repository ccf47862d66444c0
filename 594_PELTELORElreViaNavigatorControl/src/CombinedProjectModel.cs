/*
 * Wraps the project structure for one project handle as an IProjectModel, wrapping its nodes in a
 * new CombinedProjectModelNode on each request. The constructor subscribes to the structure's
 * transaction notifications (when it supports them) and to the object manager's object-loaded
 * notifications. Dispose removes both handlers and clears the structure reference, after which the
 * public members return null, an empty set or nothing. Completed transactions become the node
 * events: adds cover a whole subtree with parents first, removes cover it with children first, and
 * moves, renames and modifications cover only the affected node. Copy, paste and remove map model
 * nodes back to structure nodes by their object GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public class CombinedProjectModel : IProjectModel, IDisposable
    {
        /// <summary>
        /// Both subscriptions keep this instance referenced by their event sources until Dispose
        /// removes them, so every instance created here needs a matching Dispose.
        /// </summary>
        public CombinedProjectModel(int projectHandle)
        {
            _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(projectHandle);

            // Transaction notifications exist only on IProjectStructure2; without it, NodeAdded,
            // NodeRemoved, NodeMoved, NodeRenamed and NodeModified are never raised here, and only
            // NodeLoaded can fire.
            var psWithEvents = _projectStructure as IProjectStructure2;
            if (psWithEvents != null)
            {
                psWithEvents.TransactionCompleted += OnTransactionCompleted;
            }
            ((IObjectManager)APEnvironment.ObjectMgr).ObjectLoaded += OnObjectLoaded;
        }

        public void Dispose()
        {
            var psWithEvents = _projectStructure as IProjectStructure2;
            if (psWithEvents != null)
            {
                psWithEvents.TransactionCompleted -= OnTransactionCompleted;
            }
            ((IObjectManager)APEnvironment.ObjectMgr).ObjectLoaded -= OnObjectLoaded;

            // With the reference cleared, each public member takes its early-return path.
            _projectStructure = null;
        }

        #region IProjectModel Members

        public IProjectModelNode GetNode(Guid objectGuid)
        {
            // Returns null after Dispose or when the structure has no node with this GUID.
            var psNode = _projectStructure?.FindNode(objectGuid, true);
            if (psNode == null)
            {
                return null;
            }
            // Each call builds a new wrapper, so two calls for the same GUID give distinct
            // instances; ObjectGuid is what identifies a node.
            return new CombinedProjectModelNode(psNode);
        }

        public IEnumerable<IProjectModelNode> GetNodes()
        {
            if (_projectStructure != null)
            {
                // FindNodes runs now, but Select is lazy, so the wrappers are built only as the
                // caller enumerates.
                return _projectStructure.GetNodes().Select(psNode => new CombinedProjectModelNode(psNode));
            }

            return new CombinedProjectModelNode[0];
        }
        
        public void CopyToStream(IProjectModelNode[] nodes, Stream stream, bool drag, bool recursive)
        {
            if (_projectStructure == null)
            {
                return;
            }

            // Each model node is resolved back to its structure node by ObjectGuid; recursive is
            // handed to the structure unchanged.
            var psNodes = nodes
                .Select(pmNode => _projectStructure.FindNode(pmNode.ObjectGuid, true))
                .ToArray();
            _projectStructure.CopyToStream(psNodes, stream, recursive);
        }

        public void PasteFromStream(IProjectModelNode destinationNode, Stream stream, bool drop, out bool objectsWereSkipped)
        {
            // Set before the null check so the out parameter is assigned on the early return too.
            objectsWereSkipped = false;
            if (_projectStructure == null)
            {
                return;
            }

            // C# lambdas cannot capture an out parameter, so the skip callback sets this local,
            // and its value is copied to the out parameter once the paste call returns.
            var objectsWereSkippedLocal = false;
            // Structures implementing IProjectStructure8 get the overload that also takes
            // PasteFolderHandling.FolderIgnoreAlways. Both overloads get the same archive reader
            // GUID and skip callback.
            var psWithPasteSkip = _projectStructure as IProjectStructure8;
            if (psWithPasteSkip == null)
                _projectStructure.PasteFromStream(stream, GUID_BINARYARCHIVEREADER, null, null, (sender, e) => objectsWereSkippedLocal = true);
            else
                psWithPasteSkip.PasteFromStream(stream, GUID_BINARYARCHIVEREADER, null, null, (sender, e) => objectsWereSkippedLocal = true, PasteFolderHandling.FolderIgnoreAlways);
            // Reflects only skip callbacks that ran before PasteFromStream returned.
            objectsWereSkipped = objectsWereSkippedLocal;
        }
        
        public void Remove(IProjectModelNode[] nodes)
        {
            if (_projectStructure == null)
            {
                return;
            }

            // A null or empty selection returns before any lookup or removal.
            if (nodes == null || nodes.Length == 0)
            {
                return;
            }

            var psNodes = nodes
                .Select(pmNode => _projectStructure.FindNode(pmNode.ObjectGuid, true))
                .ToArray();
            _projectStructure.RemoveNodes(psNodes);
        }

        #endregion

        #region Events

        /// <summary>
        /// Changes are handled in order, and each event fires only if it has subscribers when its
        /// change is reached; other change actions are ignored. Example: a TreeAdd of folder R with
        /// children A and B raises NodeAdded for R, A, B, and a TreeRemove of R raises NodeRemoved
        /// for B, A, R.
        /// </summary>
        private void OnTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            foreach (var change in e.Changes)
            {
                switch (change.Action)
                {
                    case PSChangeAction.TreeAdd:
                        if (NodeAdded != null)
                        {
                            // Parents come first, so a subscriber has already seen a node's parent
                            // added when the node arrives.
                            foreach (var eventArgs in CreateProjectModelNodeEventArgsRecursivelyTopDown(change.AffectedNode))
                            {
#pragma warning disable S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                                NodeAdded(this, eventArgs);
#pragma warning restore S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                            }
                        }
                        break;

                    case PSChangeAction.TreeRemove:
                        if (NodeRemoved != null)
                        {
                            // The reversed order reports each child removed before its parent.
                            foreach (var eventArgs in CreateProjectModelNodeEventArgsRecursivelyBottomUp(change.AffectedNode))
                            {
#pragma warning disable S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                                NodeRemoved(this, eventArgs);
#pragma warning restore S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                            }
                        }
                        break;

                    case PSChangeAction.NodeMove:
                        if (NodeMoved != null)
                        {
                            // A move is reported for the moved node only; its descendants get no
                            // event.
                            var eventArgs = CreateProjectModelNodeEventArgs(change.AffectedNode);
#pragma warning disable S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                            NodeMoved(this, eventArgs);
#pragma warning restore S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                        }
                        break;

                    case PSChangeAction.DataName:
                        if (NodeRenamed != null)
                        {
                            var eventArgs = CreateProjectModelNodeEventArgs(change.AffectedNode);
#pragma warning disable S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                            NodeRenamed(this, eventArgs);
#pragma warning restore S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                        }
                        break;

                    case PSChangeAction.DataModify:
                        if (NodeModified != null)
                        {
                            var eventArgs = CreateProjectModelNodeEventArgs(change.AffectedNode);
#pragma warning disable S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                            NodeModified(this, eventArgs);
#pragma warning restore S3884 // Change this call to one of the supported "EventHandler.Invoke" overloads.
                        }
                        break;
                }
            }
        }

        private void OnObjectLoaded(object sender, ObjectEventArgs e)
        {
            // Skips the work when nobody listens or the model has been disposed.
            if (NodeLoaded != null && _projectStructure != null)
            {
                // If the loaded object is not in this structure, psNode is null and the object
                // is ignored.
                var psNode = _projectStructure.FindNode(e.ObjectGuid, true);
                if (psNode == null)
                {
                    return;
                }
                var eventArgs = CreateProjectModelNodeEventArgs(psNode);
                NodeLoaded(this, eventArgs);
            }
        }

        #endregion

        #region EventHandling

        public event EventHandler<ProjectModelNodeEventArgs> NodeAdded;
        public event EventHandler<ProjectModelNodeEventArgs> NodeRemoved;
        public event EventHandler<ProjectModelNodeEventArgs> NodeLoaded;
        public event EventHandler<ProjectModelNodeEventArgs> NodeModified;
        public event EventHandler<ProjectModelNodeEventArgs> NodeMoved;
        public event EventHandler<ProjectModelNodeEventArgs> NodeRenamed;

        #endregion
        
        #region private Methods

        private ProjectModelNodeEventArgs CreateProjectModelNodeEventArgs(IPSNode psNode)
        {
            return new ProjectModelNodeEventArgs(new CombinedProjectModelNode(psNode));
        }

        /// <summary>
        /// Breadth-first: a node's children are queued before the node is yielded, so nodes come
        /// out level by level. Example: root R with children A and B, and A with child C, yields R,
        /// A, B, C. A null start node yields nothing. The iterator is lazy, so the tree is read
        /// while the caller enumerates.
        /// </summary>
        private IEnumerable<ProjectModelNodeEventArgs> CreateProjectModelNodeEventArgsRecursivelyTopDown(IPSNode psNode)
        {
            var queue = new Queue<IPSNode>();
            if (psNode != null)
            {
                queue.Enqueue(psNode);
            }

            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                foreach (var childNode in node.GetNodes())
                {
                    queue.Enqueue(childNode);
                }

                yield return CreateProjectModelNodeEventArgs(node);
            }
        }

        private IEnumerable<ProjectModelNodeEventArgs> CreateProjectModelNodeEventArgsRecursivelyBottomUp(IPSNode psNode)
        {
            // Reverse buffers the whole top-down sequence before yielding, so every argument
            // object exists before the first NodeRemoved; R, A, B, C becomes C, B, A, R.
            return CreateProjectModelNodeEventArgsRecursivelyTopDown(psNode).Reverse();
        }

        #endregion

        #region fields

        private IProjectStructure _projectStructure;
        /// <summary>
        /// Reader identifier passed to both PasteFromStream overloads.
        /// </summary>
        private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

        #endregion
    }
}
