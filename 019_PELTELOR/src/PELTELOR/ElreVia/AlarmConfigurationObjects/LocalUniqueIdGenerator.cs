/*
 * Implements IUniqueIdGenerator explicitly by forwarding its explicit interface members unchanged
 * to the inherited DefaultUniqueIdGenerator, so callers going through the interface get the base
 * class's reset, id allocation, usage tracking and string persistence.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal sealed class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
        public LocalUniqueIdGenerator()
        {
        }

        #region IUniqueIdGenerator Members
        void IUniqueIdGenerator.Reset()
        {
            base.Reset();
        }
        /// <summary>
        /// bMarkAsUsed is passed straight through, so whether the returned id is also recorded as
        /// used is decided by the base implementation.
        /// </summary>
        long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
        {
            return base.GetNext(bMarkAsUsed);
        }
        void IUniqueIdGenerator.Use(long nId)
        {
            base.Use(nId);
        }
        bool IUniqueIdGenerator.IsUsed(long nId)
        {
            return base.IsUsed(nId);
        }
        void IUniqueIdGenerator.RestoreFromString(string st)
        {
            base.RestoreFromString(st);
        }
        string IUniqueIdGenerator.StoreToString()
        {
            return base.StoreToString();
        }
        #endregion
    }
}
