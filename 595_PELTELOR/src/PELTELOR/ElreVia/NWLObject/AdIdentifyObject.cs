/*
 * Classifies an object through its runtime type and meta object: whether it is a transition, POU
 * method, property accessor or action, whether it is a function POU, and whether its parent is a
 * function block.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.NWLObject
{
    static class AdIdentifyObject
    {
        public static void GetObjectType(IObject owner, out string stObjectName, out bool bTransition, out bool bPouMethod,
            out bool bPropertyAccessor, out bool bIsAction)
        {
            // Every out parameter gets a default first, as C# requires before any return path.
            stObjectName = null;
            bTransition = false;
            bPouMethod = false;
            bPropertyAccessor = false;
            bIsAction = false;
            // Checked in debug builds only.
            System.Diagnostics.Debug.Assert(owner != null);
            stObjectName = owner.MetaObject.Name;
            // The action flag is set independently, while transition, POU method and property
            // accessor are exclusive: the first match returns, so at most one of those three ends
            // up true.
            bIsAction = typeof(IActionObject).IsAssignableFrom(owner.GetType());
            if (typeof(ITransitionObject).IsAssignableFrom(owner.GetType()))
            {
                bTransition = true;
                return;
            }
            if (typeof(IPOUMethodObject).IsAssignableFrom(owner.GetType()))
            {
                bPouMethod = true;
                return;
            }
            if (typeof(IPropertyAccessorObject).IsAssignableFrom(owner.GetType()))
            {
                bPropertyAccessor = true;
            }
        }

        public static bool IsPOUFunction(IObject owner)
        {
            System.Diagnostics.Debug.Assert(owner != null);
            return typeof (IPOUObject).IsAssignableFrom(owner.GetType()) &&
                   Common.IsKindOfPOU(KindOfPOU.Function, owner.MetaObject.ProjectHandle, owner.MetaObject.ObjectGuid);
        }

        public static bool IsMyParentAFunctionBlock(IObject owner)
        {
            System.Diagnostics.Debug.Assert(owner != null);
            // The parent is looked up by the owner's ParentObjectGuid in the same project, and the
            // stub's ObjectType is tested rather than a loaded object.
            IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(owner.MetaObject.ProjectHandle, owner.MetaObject.ParentObjectGuid);
            return typeof(IPOUObject).IsAssignableFrom(parent.ObjectType) && 
                   Common.IsKindOfPOU(KindOfPOU.FunctionBlock, parent.ProjectHandle, parent.ObjectGuid);
        }
    }
}
