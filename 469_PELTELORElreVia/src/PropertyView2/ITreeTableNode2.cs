using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
  /// <summary>
  /// this is the public interface to other components for a tree table node
  /// </summary>
  [ReleasedInterface]
  public interface ITreeTableNode2 : ITreeTableNode
  {
    /// <summary>
    /// get the tooltip text
    /// </summary>
    /// <param name="nColumnIndex">index of the column where the mouse stayed</param>
    /// <returns>the text to be shown as tooltip</returns>
    string GetToolTipText(int nColumnIndex);
  }
}
