/*
 * Keeps the assembly parameters as a flat list of ParamNNode rows under the tree table's root and
 * tells the attached view about every change. Additions run between View.BeginUpdate and
 * View.EndUpdate. Removal, swapping and invalidation first find a node's position and then raise
 * the matching event with it.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	public class ParamNModel : AbstractTreeTableModel
	{
		#region Constructor
		/// <summary>
		/// Adds five editable columns, and the order of these calls fixes each column's position.
		/// </summary>
		public ParamNModel(TreeTableView view) : base(){
			View=view;
			UnderlyingModel.AddColumn(Strings.TreetableColumnName,HorizontalAlignment.Left,ParamSelectRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,true);
			UnderlyingModel.AddColumn(Strings.TreetableColumnDataType,HorizontalAlignment.Left,GenericCellTreeTableViewRenderer.Generic,CIPParameterValueEditor.DataTypeEditor,true);
			UnderlyingModel.AddColumn(Strings.TreetableColumnBitLength,HorizontalAlignment.Left,ParamSelectRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,true);
			UnderlyingModel.AddColumn(Strings.TreetableColumnUnitString,HorizontalAlignment.Left,ParamSelectRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,true);
			UnderlyingModel.AddColumn(Strings.TreetableColumnHelpString,HorizontalAlignment.Left,ParamSelectRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox,true);
		}

		#endregion

		public void RaiseChanged(ParamNNode node){
			if(node == null){
				throw new System.ArgumentNullException("node");
			}
			// A parentless node is a root, so its position is looked up among the sentinel's
			// children.
			int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
		}

		public void RemoveNode(ParamNNode node){
			if(node == null)
				throw new System.ArgumentNullException(nameof(node));
			// The index is taken before removal, because a detached node can no longer be found.
			var nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			if(node.Parent != null){
				var p=(ParamNNode)node.Parent;
				p.RemoveChild(node);
				RaiseRemoved(new TreeTableModelEventArgs(p, nIndex, node));
			} else {
				UnderlyingModel.RemoveRootNode(nIndex);
			}
		}

		public void Invalidate(){
			// With no root nodes no event is raised; otherwise one structure change is reported
			// for the first root.
			if(UnderlyingModel.Sentinel.ChildCount > 0){
				var node = UnderlyingModel.Sentinel.GetChild(0);
				int nIndex = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
				RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
			}
		}

		public ParamNNode AddParameterNode(AssemblyParameter item){
			ParamNNode node;
			try{
				// The finally block ends the update even if creating or adding the node throws, so
				// the view is not left suspended.
				View.BeginUpdate();
				node = new ParamNNode(item, this);
				UnderlyingModel.AddRootNode(node);
			}finally{
				View.EndUpdate();
			}

			return node;
		}

		public void InsertParameterNode(int iIndex, AssemblyParameter item){
			try{
				View.BeginUpdate();
				var node = new ParamNNode(item,this);
				UnderlyingModel.InsertRootNode(iIndex, node);
			}finally{
				View.EndUpdate();
			}
		}

		public TreeTableView View{get;}

        public ITreeTableNode GetNode(int index){
			return UnderlyingModel.Sentinel.GetChild(index);
		}

		public void SwapNodes(int index1, int index2){
			UnderlyingModel.Sentinel.SwapChildren(index1, index2);
			// Events are raised after the swap, so swapping 0 and 2 reports the former third root
			// at 0 and the former first root at 2.
			UnderlyingModel.RaiseStructureChanged(new TreeTableModelEventArgs(null, index1, GetNode(index1)));
			UnderlyingModel.RaiseStructureChanged(new TreeTableModelEventArgs(null, index2, GetNode(index2)));
		}
	}
}
