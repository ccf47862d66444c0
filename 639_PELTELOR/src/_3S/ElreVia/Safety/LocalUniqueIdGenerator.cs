/*
 * Makes the inherited unique ID generation of DefaultUniqueIdGenerator available through
 * IUniqueIdGenerator, with every interface member forwarding unchanged to the matching base
 * method.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Implementation of an unique ID generator for use in source refrences.
    /// </summary>
    public class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
        #region IUniqueIdGenerator Members

        /// <summary>
        /// These are explicit implementations, so callers reach them only through an
        /// IUniqueIdGenerator reference, and each calls base to get the inherited behaviour.
        /// </summary>
        void IUniqueIdGenerator.Reset()
        {
            base.Reset();
        }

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
