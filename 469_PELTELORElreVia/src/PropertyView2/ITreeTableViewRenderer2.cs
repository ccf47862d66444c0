using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
  /// <summary>
  /// this interface is implemented by renderers that displays the columns of the tree table view rows;
  /// it has some additional functions to the base interface ITreeTableViewRenderer
  /// </summary>
  [ReleasedInterface]
  public interface ITreeTableViewRenderer2: ITreeTableViewRenderer
  {
    /// <summary>
    /// Does the specified node/column need a tool tip?
    /// </summary>
    /// <param name="node">The view node</param>
    /// <param name="nColumnIndex">The index of the column</param>
    /// <returns>bool</returns>
    bool NeedsTooltip(ITreeTableViewNode node, int nColumnIndex);
  }
}
