/*
 * Tree-table model whose root rows are target groups. It has three columns: column 0 holds a
 * single-line ID, and columns 1 and 2 hold multiline texts. Insert creates a node bound to this
 * model at a root position. After an edit, the node calls RaiseValueChanged, which passes the
 * event on to the base class's RaiseChanged.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
  internal class LemTargetGroupModel : AbstractTreeTableModel
  {
    public event EventHandler TextValueChanged;

    public LemTargetGroupModel()
    {
      UnderlyingModel.AddColumn(Properties.Resources.LemTargetGroupCol1Title, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
          TextBoxTreeTableViewEditor.TextBox, false);
      UnderlyingModel.AddColumn(Properties.Resources.LemTargetGroupCol2Title, HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString,
          MultiLineTextBoxTreeTableViewEditor.TextBox, true);
      UnderlyingModel.AddColumn(Properties.Resources.LemTargetGroupCol3Title, HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString,
          MultiLineTextBoxTreeTableViewEditor.TextBox, true); 
    }

    /// <summary>
    /// The node keeps the caller's list instance, so later cell edits write straight into that same
    /// list. The list needs at least two entries, or reading column 2 throws.
    /// </summary>
    public LemTargetGroupNode Insert(int index, string stId, List<string> languageTexts)
    {
      LemTargetGroupNode nd = new LemTargetGroupNode(this, stId, languageTexts);
      UnderlyingModel.InsertRootNode(index, nd);
      return nd;
    }

    /// <summary>
    /// Raises the TreeTableModelChanged event. Gets called by TreeTableNode when a value changes.
    /// </summary>
    /// <param name="e"></param>
    public void RaiseValueChanged(TreeTableModelEventArgs e)
    {
      RaiseChanged(e);
    }
  }
}
