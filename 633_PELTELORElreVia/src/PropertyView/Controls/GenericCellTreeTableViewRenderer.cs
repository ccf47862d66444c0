using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  /// <summary>
  /// Shows any GenericCellTreeTableViewCellData as its ToString text; every other value shows as
  /// empty.
  /// </summary>
  public class GenericCellTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    private static ITreeTableViewRenderer s_generic = new GenericCellTreeTableViewRenderer();

    public static ITreeTableViewRenderer Generic { get { return s_generic; } }

    public GenericCellTreeTableViewRenderer() : base(false)
    {
    }

    protected override string ConvertToString(object value)
    {
      GenericCellTreeTableViewCellData gctCellData = value as GenericCellTreeTableViewCellData;
      if (gctCellData != null) {
        return gctCellData.ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Get the minimal width the cell needs for a drawing that does not clip the contents.
    /// </summary>
    /// <param name="node">The node</param>
    /// <param name="nColumnIndex">The column the cell is in</param>
    public override int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
    {
      int nWidth = base.GetPreferredWidth(node, nColumnIndex, g);
      if (node.CellValues[nColumnIndex] is GenericCellTreeTableViewCellData)
      {
        // Adds room for a scroll-bar-wide control beside the text when the cell holds generic
        // data.
        nWidth += System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
      }
      return nWidth;
    }
  }

}
