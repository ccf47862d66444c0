using System;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Value-returning callback declared in this namespace, separate from System.Func.
    /// </summary>
    internal delegate T Func<T>();

	#region ObjectManager

    #region ITransactionObjectData
    /// <summary>
    /// Records object state so changes can later be kept or every recorded object restored.
    /// </summary>
    internal interface ITransactionObjectData
    {
        void Store(Guid objectGuid);
        void RestoreAll();
        void CommitAll();
    }
    #endregion
    #endregion
}
