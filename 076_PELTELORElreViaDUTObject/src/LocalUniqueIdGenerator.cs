/*
 * Exposes the inherited default unique id generator through the core objects IUniqueIdGenerator
 * interface. Each explicit member forwards straight to the base method of the same name and adds
 * no state or checks.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DUTObject
{
    /// <summary>
    /// Calls made through the interface reach the explicit members below, which call the inherited
    /// methods.
    /// </summary>
    internal class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator
    {
        #region IUniqueIdGenerator Members

        void IUniqueIdGenerator.Reset()
        {
            Reset();
        }

        long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
        {
            return GetNext(bMarkAsUsed);
        }

        void IUniqueIdGenerator.Use(long nId)
        {
            Use(nId);
        }

        bool IUniqueIdGenerator.IsUsed(long nId)
        {
            return IsUsed(nId);
        }

        void IUniqueIdGenerator.RestoreFromString(string st)
        {
            RestoreFromString(st);
        }

        string IUniqueIdGenerator.StoreToString()
        {
            return StoreToString();
        }

        #endregion
    }
}
