/*
 * Snapshot source over project-structure nodes. Each guid becomes a ProjectStructureSnapShotNode,
 * which looks itself up in the project structure held here.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// SnapShot of a current project.
    /// </summary>
    internal class PSSnapShot : SnapShotProjectSource<PSSnapShot, IPSNode>
    {
        private IProjectStructure _projectStructureInternal;

        public PSSnapShot(int sourceHandle, ProjectSourceFlags flags, params Guid[] attributes)
            : base(sourceHandle, flags, attributes)
        {
        }

        /// <summary>
        /// Fetched from the object manager on first access and then cached, so every node of this
        /// snapshot shares one structure.
        /// </summary>
        internal IProjectStructure ProjectStructure
        {
            get
            {
                if (_projectStructureInternal == null)
                    _projectStructureInternal = APEnvironment.ObjectMgr.GetProjectStructure(SourceHandle);
                return _projectStructureInternal;
            }
        }

        protected override SnapShotNode<PSSnapShot, IPSNode> CreateNode(Guid guid)
        {
            return new ProjectStructureSnapShotNode(this, guid);
        }
    }
}
