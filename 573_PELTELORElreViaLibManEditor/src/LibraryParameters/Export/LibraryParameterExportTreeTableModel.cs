/*
 * Export dialog model with two columns: the name, shown as an icon label, and a three-state
 * checkbox for choosing what to export. The controller adds the roots through AddNode.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export
{
	public class LibraryParameterExportTreeTableModel : AbstractTreeTableModel
	{
		internal LibraryParameterExportTreeTableModel() : base()
		{
			base.UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			base.UnderlyingModel.AddColumn(Strings.ColumnExport, HorizontalAlignment.Center, ThreeCheckedStatesTreeTableViewRenderer.CheckBox, ThreeCheckStatesEditor.Checkbox, true);
		}

		internal void AddNode(AbstractTreeTableNode node)
		{
			base.UnderlyingModel.AddRootNode(node);
		}
	}
}
