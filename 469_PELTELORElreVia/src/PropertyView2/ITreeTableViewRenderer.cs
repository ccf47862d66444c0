using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.PropertyView2
{
  /// <summary>
  /// interface to exchange the renderer of one tree table view
  /// </summary>
  [ReleasedInterface]
  public interface ITreeTableViewRenderer
  {
    /// <summary>
    /// draw the cell with this renderer
    /// </summary>
    /// <param name="node">the node to draw</param>
    /// <param name="nColumnIndex">the column index</param>
    /// <param name="g">the graphics object</param>
    void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g);

    /// <summary>
    /// get the rectangle where the editor is to be displayed if a cell shall be edited
    /// </summary>
    /// <param name="node">the concerned node</param>
    /// <param name="nColumnIndex">the column index</param>
    /// <param name="g">the graphics object</param>
    /// <returns>the rectangle where the cell is edited</returns>
    Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g);

    /// <summary>
    /// get a preferred width for the given node fitting on the given column;
    /// by using this function, there must be guaranteed that, after the column is
    /// set to this width, all rows allow enough space for editing by using the 
    /// rectangle returned by the function GetEditableArea
    /// </summary>
    /// <param name="node">the node</param>
    /// <param name="nColumnIndex">the column</param>
    /// <param name="g">the graphics object</param>
    /// <returns>the preferred width</returns>
    int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g);

    /// <summary>
    /// get a string that representes the cell value for any means
    /// </summary>
    /// <param name="node">the node</param>
    /// <param name="nColumnIndex">the column</param>
    /// <returns>the string representation</returns>
    string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex);
  }
}
