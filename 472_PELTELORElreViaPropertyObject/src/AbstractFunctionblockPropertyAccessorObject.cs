/*
 * Makes abstract function block property accessors return the get or set accessor factory that
 * matches their direction, looked up by type guid in the object manager's factory manager;
 * everything else is inherited from the interface property accessor.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PropertyObject
{
    [TypeGuid("{1804C174-C13B-4DA4-AF35-7BAE0F2085D7}")]
    [StorageVersion("3.5.13.0")]
    public class AbstractFunctionblockPropertyAccessorObject : InterfacePropertyAccessorObject, IAbstractFunctionblockPropertyAccessorObject
    {
        public override IObjectFactory ObjectFactory
        {
            get
            {
                Guid typegGuid = TypeGuidAttribute.FromType(_bGet ? typeof(AbstractFunctionblockPropertyGetAccessorFactory) : typeof(AbstractFunctionblockPropertySetAccessorFactory)).Guid;
                return APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(typegGuid);
            }
        }
    }
}
