using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace PELTELOR.ElreVia.PropertyView2
{
  /// <summary>
  /// interface to TreeTable views
  /// </summary>
  [ReleasedInterface]
  public interface ITreeTableView : IWin32Window
  {
    /// <summary>
    /// The model whose nodes this view displays; GetModelNode maps view nodes back to it.
    /// </summary>
    ITreeTableModel Model {get; set;}

    /// <summary>
    /// find the model node which corresponds to a view node
    /// </summary>
    /// <param name="viewNode">the corresponding view node</param>
    /// <returns>the model node</returns>
    ITreeTableNode GetModelNode(ITreeTableViewNode viewNode);

    /// <summary>
    /// the column collection of this view
    /// </summary>
    IColumnHeaderCollection Columns2 {get;}
    /// <summary>
    /// Appearance and geometry of the view, read by renderers and editors when drawing or placing
    /// cells; ReadOnly can be switched at runtime.
    /// </summary>
    Font Font {get;}
    Color ForeColor {get;}
    Color BackColor {get;}
    Rectangle Bounds {get;}
    bool ReadOnly {get;set;}
  }
}
