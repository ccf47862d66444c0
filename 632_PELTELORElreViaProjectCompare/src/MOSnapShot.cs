/*
 * Ties the generic snapshot source to meta-object stubs. Each object guid of the source project
 * becomes a MetaObjectSnapShotNode, which the base class creates once and which loads its stub
 * lazily through the object manager.
 */
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    using ElreVia.Core.Objects;

    /// <summary>
    /// SnapShot of a current project.
    /// </summary>
    internal class MOSnapShot : SnapShotProjectSource<MOSnapShot, IMetaObjectStub>
    {
        public MOSnapShot(int sourceHandle, ProjectSourceFlags flags, params Guid[] attributes) 
            : base(sourceHandle, flags, attributes)
        {
        }

        protected override SnapShotNode<MOSnapShot, IMetaObjectStub> CreateNode(Guid guid)
        {
            return new MetaObjectSnapShotNode(this, guid);
        }
    }
}
