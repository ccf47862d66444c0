using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region INotifyOnLogout

  /// <summary>
  /// Receives a notification on logout.
  /// </summary>
  [ReleasedInterface]
  public interface INotifyOnLogout
  {
    /// <summary>
    /// Called on logout.
    /// </summary>
    void Logout();
  }

  #endregion
}
