using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
  /// <summary>
  /// Unique ID generator used for text listes to create unique IDs for text list IDs.
  /// </summary>
  internal class LanrovelErrorListUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
  {
    #region Methods

    /// <summary>
    /// Each interface member forwards to the base implementation unchanged.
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
