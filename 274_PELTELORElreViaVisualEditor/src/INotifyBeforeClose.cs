using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region INotifyBeforeClose

  /// <summary>
  /// Receives a notification before being closed.
  /// </summary>
  [ReleasedInterface]
  public interface INotifyBeforeClose
  {
    /// <summary>
    /// Called before closing.
    /// </summary>
    void BeforeClose();
  }

  #endregion
}
