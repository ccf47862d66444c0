using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.NavigatorControl
{
  #region IProjectModel3
  /// <summary>
  /// NodeComparer exposes the comparer the model sorts with, so the control can switch sort
  /// settings on it directly.
  /// </summary>
  [ReleasedInterface]
  public interface IProjectModel3 : IProjectModel2 {
    /// <summary>
    /// Gets the comparator used for sorting
    /// </summary>
    IProjectModelNodeComparer NodeComparer { get; }
  }
  #endregion IProjectModel3
}
