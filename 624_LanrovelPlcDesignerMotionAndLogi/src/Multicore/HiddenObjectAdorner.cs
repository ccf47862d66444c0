/*
 * Hides the multicore global variable list from the object tree. A stub is hidden only when its
 * object type implements IGVLObject and its name equals MultiCoreGvlHandler.NAME_MULTICORE_GVL.
 * The Guid overload looks up the stub and reuses that check, while the IObject overload never
 * hides anything.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using System;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    [TypeGuid("{C540CA41-1D3C-46BD-B7E7-48BE50B29653}")]
    public class HiddenObjectAdorner : IHiddenObjectAdorner
    {
        public bool ShouldBeHidden(IObject obj) { return false; }

        public bool ShouldBeHidden(IMetaObjectStub mos)
        {
            // The GlobalVariableList MultiCoreGlobalVariables has to be hidden in the object tree
            if(typeof(IGVLObject).IsAssignableFrom(mos.ObjectType) && mos.Name == MultiCoreGvlHandler.NAME_MULTICORE_GVL)
            {
                return true;
            }

            return false;
        }

        public bool ShouldBeHidden(int projectHandle, Guid objectGuid) { return ShouldBeHidden(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)); }
    }
}
