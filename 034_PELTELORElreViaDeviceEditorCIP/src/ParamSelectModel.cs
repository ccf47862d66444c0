/*
 * Fills a read-only tree table with CIP parameters, either as single root rows or grouped under a
 * parameter-group row, and reads back which parameter rows the user has selected. Node creation
 * runs inside View.BeginUpdate and View.EndUpdate. Selection queries are recomputed from the view
 * on each call and ignore group rows.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	internal class ParamSelectModel : AbstractTreeTableModel
	{
		public ParamSelectNode AddParameterNode(CIPParameter item){
			ParamSelectNode node = null;

			try{
				View.BeginUpdate();

				node = new ParamSelectNode(item, this, null);
				UnderlyingModel.AddRootNode(node);
			}finally{
				View.EndUpdate();
			}

			return node;
		}

		public ParamSelectNode AddParameterGroup(CIPParameterGroup Group, List<CIPParameter> ParamList){
			ParamSelectNode node = null;
			try{
				View.BeginUpdate();
				node = new ParamSelectNode(Group, this);
				foreach(var param in ParamList)	{
					// Parameters whose data type has no string form are left out of the group.
					// Each kept node joins the group's child list inside the ParamSelectNode
					// constructor, so no separate add call is needed.
					if(param.Datatype.ToDataTypeString() != string.Empty)
						new ParamSelectNode(param, this, node);
				}
				UnderlyingModel.AddRootNode(node);
			}finally{
				View.EndUpdate();
			}
			return node;
		}

		public TreeTableView View{get;}

		public ParamSelectModel(TreeTableView view)
		{
			View = view;
			// These nine columns must stay in the order of ParamSelectNode's COLUMN_ constants,
			// from name at 0 through unit string at 8.
			UnderlyingModel.AddColumn(Strings.TreetableColumnName,System.Windows.Forms.HorizontalAlignment.Left,ParamSelectRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnClass,System.Windows.Forms.HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnInstance,System.Windows.Forms.HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnAttribute,System.Windows.Forms.HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnType,System.Windows.Forms.HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnMinimum,System.Windows.Forms.HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnMaximum,System.Windows.Forms.HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnDefault,System.Windows.Forms.HorizontalAlignment.Right,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnUnitString,System.Windows.Forms.HorizontalAlignment.Left,LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,false);
		}

		public List<CIPParameter> GetSelectedParameters() {   
			// Selected view nodes are mapped back to model nodes, and nulls and group rows drop
			// out. Parameters are returned in the order SelectedNodes lists them.
			return View.SelectedNodes.Select(node => View.GetModelNode(node) as ParamSelectNode).Where(node => node?.IsParameter ?? false).Select(node => node.ParamData).ToList();
		}

		public CIPParameter GetSelectedParamNode(int iIndex){
			var selectedParameters = GetSelectedParameters();
			// An index at or past the count returns null. A negative index reaches the list
			// indexer, which throws ArgumentOutOfRangeException.
			if(iIndex < selectedParameters.Count){
				return selectedParameters[iIndex];
			}
			return null;
		}

		/// <summary>
		/// The count is recomputed from the view on every read, so it follows the current
		/// selection.
		/// </summary>
		public int SelectedParamNodes => GetSelectedParameters().Count;
	}
}
