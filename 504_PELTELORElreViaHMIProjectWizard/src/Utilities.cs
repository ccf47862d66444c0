using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.HMIProjectWizard
{
    /// <summary>
    /// Helper lookups over the project's object tree, addressed by project handle and object Guid.
    /// </summary>
    class Utilities
    {
        /// <summary>
        /// Gets the first child object of an object that is derived from <typeparamref name="T"/>.
        /// </summary>
        /// <param name="nProjectHandle">Handle of the project.</param>
        /// <param name="gdParent">The <see cref="Guid"/> of the parent object.</param>
        public static IMetaObjectStub FindFirstChildObjectStub<T>(Int32 nProjectHandle, Guid gdParent)
        {
            // Children are visited in the order SubObjectGuids lists them, so when several match,
            // the earliest listed one wins.
            foreach (Guid gdChild in APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdParent).SubObjectGuids)
            {
                IMetaObjectStub loMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdChild);
                // IsAssignableFrom also accepts types derived from or implementing T, not only T
                // itself.
                if (typeof(T).IsAssignableFrom(loMetaObject.ObjectType))
                {
                    return loMetaObject;
                }
            }

            // Null means no direct child matches; grandchildren are never searched.
            return null;
        }
    }
}
