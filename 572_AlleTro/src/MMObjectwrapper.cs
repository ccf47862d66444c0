/*
 * Wraps a meta object stub and builds a machine module instance list from it at construction. The
 * internal members then expose that list's count and indexed instances, along with the object's
 * name and the stub itself.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace AlleTro
{
    public class MMObjectWrapper
    {
        IMetaObjectStub _mmObject;

        MachineModuleInstanceList _mmil;

        public MMObjectWrapper(IMetaObjectStub mmObject)
        {
            // A null object throws before the instance list is built.
            if (mmObject == null)
            {
                throw new ArgumentNullException("mmObject == null");
            }
            _mmObject = mmObject;

            _mmil = new MachineModuleInstanceList(_mmObject);
        }

        internal int InstanceCount
        {
            get { return _mmil.InstanceCount; }
        }

        internal MM_Instance GetChild(int nIndex)
        {
            return _mmil.GetInstance(nIndex);
        }

        internal string Name
        {
            get { return _mmObject.Name; }
        }

        internal IMetaObjectStub PRGObject
        {
            get { return _mmObject; }
        }
    }

}
