/*
 * Represents one object of a project structure by its project handle and object GUID, and leaves
 * names, parent and child GUIDs and storage operations to subclasses. Tree navigation is built on
 * those GUIDs: ParentNode, GetNodes and FindNode turn them back into nodes through the owning
 * ProjectStructure, so every lookup reflects the structure's current state. Identity, ordering and
 * hashing use only the project handle and the object GUID, so two node instances for the same
 * object in the same project count as equal.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Abstract base class for the nodes of the <see cref="ProjectStructure"/>
    /// </summary>
    abstract class AbstractPSNode : IPSNode3, IPSNode2, IPSNode, IComparable<IPSNode>, IComparable
    {
        /// <summary>
        /// The structure in which this node participates.
        /// </summary>
        protected ProjectStructure _projectStructure;

        /// <summary>
        /// The GUID of the object which is described by this node.
        /// Note that any project level might be represented by more than one node.
        /// </summary>
        private readonly Guid _objectGuid;


        #region IPSNode Members

        #region Properties

        /// <inheritdoc/>
        public abstract Type ObjectType { get; }

        /// <inheritdoc/>
        public abstract Type[] EmbeddedObjectTypes { get; }
        #endregion

        #region Methods

        /// <inheritdoc/>
        public abstract string GetName(bool bResolveLocalizedDisplayName);

        /// <inheritdoc/>
        public abstract string[] GetNamePath();

        /// <inheritdoc/>
        public abstract string GetFullName();

        /// <inheritdoc/>
        public abstract string GetDottedFullName();

        /// <inheritdoc/>
        public abstract void Rename(string stNewName);
        #endregion Methods

        /// <inheritdoc />
        public abstract bool OrderedSubObjects
        {
            get;
        }

        /// <inheritdoc />
        public abstract int Index
        {
            get;
        }

        /// <inheritdoc/>
        public abstract int GetLevel();

        /// <inheritdoc />
        public abstract bool IsFolder
        {
            get;
        }

        /// <summary>
        /// Gets the GUID of the parent node.
        /// </summary>
        internal abstract Guid ParentObjectGuid
        {
            get;
        }

        /// <summary>
        /// Gets the GUIDs of the children.
        /// </summary>
        internal abstract Guid[] ChildObjectGuids
        {
            get;
        }

        /// <inheritdoc/>
        public abstract IPSNode AddNode(Guid objectGuid, IObject obj, string stName, int nIndex);

        /// <inheritdoc/>
        public abstract IPSNode AddNodeUnchecked(Guid objectGuid, IObject obj, string stName, int nIndex);

        /// <inheritdoc/>
        public abstract IObject GetObject(bool bToModify);
        #endregion IPSNode Members

        #region AbstractPSNode Members

        /// <summary>
        /// Constructs the <b>AbstractPSNode</b>.
        /// </summary>
        /// <param name="projectStructure"></param>
        /// <param name="objectGuid">The GUID of the object which this node represent.</param>
        private protected AbstractPSNode(ProjectStructure projectStructure, Guid objectGuid)
        {
            // A node cannot exist without its structure, because every GUID-to-node lookup and the
            // ProjectHandle property go through it.
            if (projectStructure == null)
            {
                throw new ArgumentNullException("projectStructure");
            }
            _projectStructure = projectStructure;
            // The GUID is readonly and is the node's only fixed identity; everything else is read
            // from the structure when asked.
            _objectGuid = objectGuid;
        }

        #region Properties

        /// <inheritdoc/>
        public int ProjectHandle
        {
            get
            {
                // The handle is not stored on the node, so it always matches the structure the
                // node belongs to.
                return _projectStructure.ProjectHandle;
            }
        }

        /// <inheritdoc/>
        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }
        /// <summary>
        /// Gets the parent node.
        /// </summary>
        public IPSNode ParentNode
        {
            get
            {
                // Subclasses report Guid.Empty for a node without a parent, which this property
                // maps to null instead of asking the structure for an empty GUID.
                if (ParentObjectGuid != Guid.Empty)
                {
                    return _projectStructure.GetNode(ParentObjectGuid);
                }
                return null;
            }
        }

        #endregion Properties

        #region Methods

        /// <inheritdoc/>
        public abstract void Export(out byte[] metaObjectData, out byte[] objectData);

        /// <inheritdoc/>
        public abstract void Export(System.IO.Stream metaObjectStream, System.IO.Stream objectStream, Guid archiveWriterGuid);

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        /// <returns>An array of all child nodes.</returns>
        public IPSNode[] GetNodes()
        {
            // Each child GUID is resolved separately through the structure, so the result keeps
            // the order of ChildObjectGuids and has one entry per GUID.
            return Array.ConvertAll<Guid, IPSNode>(ChildObjectGuids, delegate (Guid objectGuid)
            {
                return _projectStructure.GetNode(objectGuid);
            });
        }

        /// <inheritdoc/>
        public abstract void Remove();

        /// <inheritdoc/>
        public abstract void RemoveWithoutParentCheck();

        /// <inheritdoc/>
        public IPSNode FindNode(Guid objectGuid, bool bRecursive)
        {
            // The GUID is looked up in the whole structure first, and the result is then checked
            // for a parent relation to this node, instead of searching only this node's subtree.
            AbstractPSNode childNode = _projectStructure.GetNode(objectGuid);
            if (childNode == null)
            {
                return null;
            }
            // A node the structure still knows but that reports itself removed is treated as not
            // found.
            if (childNode.IsRemoved)    // removed nodes are invisible
            {
                return null;
            }
            if (bRecursive)
            {
                // The search walks up from the found node's parent to the root and succeeds if any
                // ancestor has this node's GUID. For example, with R above A above B,
                // R.FindNode(B, true) visits A and then R and returns B. Because the walk starts
                // at the parent, a node never finds itself.
                for (AbstractPSNode psNode = childNode.ParentNode as AbstractPSNode; psNode != null; psNode = psNode.ParentNode as AbstractPSNode)
                {
                    if (psNode._objectGuid == _objectGuid)
                    {
                        return childNode;
                    }
                }
            }
            else if (childNode.ParentNode != null && childNode.ParentNode.ObjectGuid == _objectGuid)
            {
                return childNode;
            }
            return null;
        }

        /// <inheritdoc/>
        public abstract string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid);

        /// <inheritdoc/>
        public abstract void Move(IPSNode newParentNode, int nNewIndex);

        /// <inheritdoc/>
        public abstract bool CanPasteFromStream(System.IO.Stream stream);

        /// <inheritdoc/>
        public abstract bool CanPasteFromStream(System.IO.Stream stream, Guid archiveReaderGuid);

        /// <inheritdoc/>
        public abstract bool CanPasteFromStream(IPSObjectStream objectStream);

        /// <inheritdoc/>
        public abstract void PasteFromStream(System.IO.Stream stream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler);

        /// <inheritdoc/>
        public abstract void PasteFromStream(System.IO.Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler);

        /// <inheritdoc/>
        public abstract void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler);

        /// <summary>
        /// Gets whether this node has been removed.
        /// </summary>
        internal abstract bool IsRemoved { get; }

        /// <inheritdoc/>
        public abstract void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling pasteFolderHandling);

        /// <inheritdoc/>
        public abstract void PasteFromStream(System.IO.Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling pasteFolderHandling);
        #endregion Methods
        #endregion AbstractPSNode Members

        #region IComparable<IPSNode> Members
        /// <inheritdoc/>
        public int CompareTo(IPSNode other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Nodes are ordered by project handle first, and by object GUID only when the handles
            // are equal, so nodes of one project sort together.
            int num = ProjectHandle.CompareTo(other.ProjectHandle);
            if (num == 0)
            {
                num = ObjectGuid.CompareTo(other.ObjectGuid);
            }
            return num;
        }

        #endregion IComparable<IPSNode> Members

        #region IComparable Members

        /// <inheritdoc/>
        public int CompareTo(object obj)
        {
            // An argument that is not an IPSNode becomes null through the as cast and therefore
            // raises ArgumentNullException instead of returning a value.
            return CompareTo(obj as IPSNode);
        }

        #endregion

        #region Object Members

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            // Any IPSNode counts as equal when its handle and GUID match, whatever its concrete
            // class is.
            return obj is IPSNode && ProjectHandle == ((IPSNode)obj).ProjectHandle && ObjectGuid == ((IPSNode)obj).ObjectGuid;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash combines the same two values that Equals compares, so nodes that are equal
            // also hash the same.
            return ProjectHandle.GetHashCode() ^ ObjectGuid.GetHashCode();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // The text shown is the resolved display name, not the raw name.
            return GetName(true);
        }

        #endregion
    }
}
