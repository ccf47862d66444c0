/*
 * Exposes DefaultUniqueIdGenerator through IUniqueIdGenerator with explicit interface members,
 * each forwarding its call and arguments unchanged to the inherited method.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// These explicit members are reachable only through an IUniqueIdGenerator reference. Each
    /// base.X call binds straight to the inherited member and adds no logic of its own.
    /// </summary>
    internal sealed class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
        #region IUniqueIdGenerator Members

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
