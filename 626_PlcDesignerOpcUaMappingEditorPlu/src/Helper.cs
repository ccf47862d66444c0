using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn
{
    /// <summary>
    /// Object tree lookups of the plug-in.
    /// </summary>
    internal abstract class Helper
    {
        /// <summary>
        /// Whether the object lies below the object with the given guid, at any depth.
        /// </summary>
        public static bool IsChildOfObject(Guid guidParent, IMetaObjectStub metaObjectStub)
        {
            for (Guid guid = metaObjectStub.ParentObjectGuid; guid != Guid.Empty;
                 guid = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectStub.ProjectHandle, guid).ParentObjectGuid)
            {
                if (guid == guidParent)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
