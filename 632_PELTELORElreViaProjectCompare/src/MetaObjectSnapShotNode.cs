/*
 * Node of the meta-object snapshot whose members all forward to an IMetaObjectStub, which the base
 * class fetches from the object manager on first use. Parent and child links are guids turned back
 * into nodes of the same snapshot, so navigating never leaves the snapshot's node map. A node
 * counts as root when its stub has no parent guid.
 */
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// content node of the <see cref="MOSnapShot"/>, snapshot of MO-Tree
    /// </summary>
    internal class MetaObjectSnapShotNode : SnapShotNode<MOSnapShot, IMetaObjectStub>
    {
        public MetaObjectSnapShotNode(MOSnapShot projectSource, Guid guid)
            : base(projectSource, guid)
        {
        }

        internal override IMetaObjectStub CreateBaseNode()
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(_projectSource.SourceHandle, _guid);
        }

        public override IProjectSourceNode Parent
        {
            get 
            { 
                if (IsRootNode) 
                    return null; 
                // Goes through the snapshot's indexer, so this throws if the parent node has
                // already been taken or is not in the map.
                return _projectSource[BaseNode.ParentObjectGuid]; 
            }
        }

        public override Type ObjectType
        {
            get
            {
                return BaseNode.ObjectType;
            }
        }

        public override string Name
        {
            get
            {
                return BaseNode.Name;
            }
        }

        public override IEnumerable<IVirtualPSNode> ChildNodes
        {
            get
            {
                // Uses ByGuid, which skips the taken check, and Select defers every lookup until
                // the sequence is enumerated.
                return BaseNode.SubObjectGuids.Select(_projectSource.ByGuid);
            }
        }

        public override IObjectProperty[] GetProperties()
        {
            return BaseNode.Properties;
        }

        public override Type[] EmbeddedObjectTypes
        {
            get
            {
                return BaseNode.EmbeddedObjectTypes;
            }
        }

        internal override bool IsRootNode
        {
            get
            {
                return BaseNode.ParentObjectGuid == Guid.Empty;
            }
        }
    }
}
