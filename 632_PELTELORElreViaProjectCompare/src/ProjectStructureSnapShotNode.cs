using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// content node of the PSSnapShot, snapshot of the project structure
    /// </summary>
    internal class ProjectStructureSnapShotNode : SnapShotNode<PSSnapShot, IPSNode>
    {
        public ProjectStructureSnapShotNode(PSSnapShot projectSource, Guid guid)
            : base(projectSource, guid)
        {
        }

        internal override IPSNode CreateBaseNode()
        {
            // The node is loaded from the source project each time the base node is created.
            return ((IProjectStructure4)APEnvironment.ObjectMgr.GetProjectStructure(_projectSource.SourceHandle)).GetNode(this._guid, true);
        }

        /// <summary>
        /// Has no root check, so for a node without a parent this throws.
        /// </summary>
        public override IProjectSourceNode Parent { get { return _projectSource[BaseNode.Parent.Guid]; } }

        public override Type ObjectType { get { return BaseNode.Type; } }

        public override string Name { get { return BaseNode.Name; } }

        public override IEnumerable<IVirtualPSNode> ChildNodes
        {
            get
            {
                foreach (IPSNode node in BaseNode.SubNodes)
                {
                    // Lazy: each child is looked up, and checked as not yet taken, only as the
                    // sequence is enumerated.
                    yield return _projectSource[node.Guid];
                }
            }
        }

        public override IObjectProperty[] GetProperties()
        {
            return BaseNode.Properties;
        }

        /// <summary>
        /// Structure nodes have no embedded types.
        /// </summary>
        public override Type[] EmbeddedObjectTypes { get { return new Type[0]; } }

        internal override bool IsRootNode
        {
            get
            {
                IProjectStructure6 ps = _projectSource.ProjectStructure as IProjectStructure6;
                int nRoots;
                // Fetches the root list again on every call.
                Guid[] roots = ps.GetRootObjects(out nRoots);
                return Array.IndexOf<Guid>(roots, this._guid) != -1;
            }
        }
    }
}
