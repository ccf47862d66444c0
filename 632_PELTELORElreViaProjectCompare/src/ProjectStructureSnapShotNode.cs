using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    #region ProjectStructureSnapShotNodeKlasse
    /// <summary>
    /// Snapshot of a node in the project structure
    /// </summary>
    internal class ProjectStructureSnapShotNode : SnapShotNode<PSSnapShot, IPSNode>
    {
        #region ctor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectStructureSnapShotNode"/> class.
        /// </summary>
        /// <param name="projectSource">The project source.</param>
        /// <param name="guid">The GUID.</param>
        public ProjectStructureSnapShotNode(PSSnapShot projectSource, Guid guid) : base(projectSource, guid) { }
        #endregion ctor(s)

        #region public overrides


        ///<inheritdoc cref="SnapShotNode{TSnapShot,TNode}.CreateBaseNode"/>
        internal override IPSNode CreateBaseNode()
        {
            // The node is looked up by GUID in the snapshot's project structure.
            return _projectSource.ProjectStructure.FindNode(_guid, true);
        }

        ///<inheritdoc cref="IProjectSourceNode.Parent"/>
        public override IProjectSourceNode Parent
        {
            get
            {
                // The root has no parent node, so null is returned instead of dereferencing
                // ParentNode.
                if (IsRootNode == true)
                {
                    return null;
                }
                else
                {
                    // Parents are resolved through the snapshot indexer by GUID, so the caller
                    // gets the same wrapper instance the snapshot hands out for that node.
                    return _projectSource[BaseNode.ParentNode.ObjectGuid];
                }
            }
        }

        ///<inheritdoc cref="IProjectSourceNode.ObjectType"/>
        public override Type ObjectType
        {
            get { return BaseNode.ObjectType; }
        }

        ///<inheritdoc cref="IProjectSourceNode.Name"/>
        public override string Name
        {
            get { return BaseNode.GetName(false); }
        }

        ///<inheritdoc cref="IProjectSourceNode.ChildNodes"/>
        public override IEnumerable<IVirtualPSNode> ChildNodes
        {
            // Children are mapped lazily to snapshot wrappers; each enumeration re-reads the base
            // node's children.
            get { return BaseNode.GetNodes().Select(cn => _projectSource[cn.ObjectGuid]); }
        }

        ///<inheritdoc cref="IProjectSourceNode.GetProperties"/>
        public override IObjectProperty[] GetProperties()
        {
            // The folders property is filtered out of the property list, so folder placement never
            // appears as a property difference; the stub is read from the snapshot's source
            // handle, not the live project.
            return APEnvironment.ObjectMgr.GetMetaObjectStub(this.SourceHandle, _guid).Properties.Where(p => !(p is ISVFoldersProperty)).ToArray();
        }

        /// <inheritdoc cref="IProjectSourceNode.EmbeddedObjectTypes"/>
        public override Type[] EmbeddedObjectTypes
        {
            get { return BaseNode.EmbeddedObjectTypes; }
        }
        #endregion public overrides

        /// <summary>
        /// Determines whether [is root node].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is root node]; otherwise, <c>false</c>.
        /// </returns>
        internal override bool IsRootNode
        {
            get
            {
                // A node without a parent node counts as the root.
                return BaseNode.ParentNode == null;
            }
        }
    }
    #endregion ProjectStructureSnapShotNodeKlasse
}
