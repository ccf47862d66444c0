using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView {

	/// <summary>
	/// Model class for the -CrossReferenceView-
	/// </summary>
	internal class CrossRefModel : DefaultTreeTableModel, IPrintableObject {
		// treeTableView
		private TreeTableView _treeTableView = null;
		// crossReferenceView for getting the first text selection
		private CrossReferenceView _crossRefView = null;

		// column by which the nodes are sorted at the moment
		private int _iLastSortedColumn = -1;
		// TRUE: last sort was ascending
		private bool _bLastSortedAscending = false;

		private string _stCaption = null;

		/// <summary>
		/// Default Konstruktor
		/// </summary>
		public CrossRefModel() { }

		/// <summary>
		/// Constructor
		/// </summary>
		public CrossRefModel(TreeTableView treeTableView, CrossReferenceView crossRefView) : base() {

			if(treeTableView == null) {
				throw new ArgumentNullException("treeTableView");
			}

			if(crossRefView == null) {
				throw new System.ArgumentNullException("CrossReferenceView");
			}

			_treeTableView = treeTableView;

			_crossRefView = crossRefView;

			// Order matters: CrossRefColumnComparer and CrossRefPainter address columns by these
			// indices, and the painter treats index 7 (Comment) specially.
			AddColumn(CrossReferenceView.I18N("POU"), HorizontalAlignment.Left, CrossRefIconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(CrossReferenceView.I18N("Variable"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(CrossReferenceView.I18N("Access"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(CrossReferenceView.I18N("Type"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(CrossReferenceView.I18N("Scope"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(CrossReferenceView.I18N("Address"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(CrossReferenceView.I18N("Location"), HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			AddColumn(CrossReferenceView.I18N("Comment"), HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString, TextBoxTreeTableViewEditor.TextBox, false);

		}

		/// <summary>
		/// Is the current node selected in the tree table view?
		/// </summary>
		public bool IsSelected(int iIndex) {
			// The index refers to root nodes, the direct children of the sentinel.
			return _treeTableView.GetViewNode(GetChild(iIndex)).Selected;
		}


		/// <summary>
		/// Setting the root node
		/// </summary>
		public void SetRootNodes(CrossRefNode [] arrNodes) {
			// Previous results are always cleared; a null array leaves the model empty.
			ClearRootNodes();

			if(arrNodes != null) {
				for(int i = 0; i < arrNodes.Length; i++) {
					CrossRefNode crossRefNode = arrNodes[i];
					base.AddRootNode(crossRefNode);
				}
			}
		}

		/// <summary>
		/// -Clear-
		/// </summary>
		public void Clear() {
			ClearRootNodes();
		}

		/// <summary>
		/// -ChildCount-
		/// </summary>
		public int ChildCount { get { return Sentinel.ChildCount; } }

		/// <summary>
		/// -get_Child-
		/// </summary>
		public CrossRefNode GetChild(int i) {
			return Sentinel.GetChild(i) as CrossRefNode;
		}

		/// <summary>
		/// -GetIndex-
		/// </summary>
		public int GetIndex(CrossRefNode crNode) {
			return Sentinel.GetIndex(crNode);
		}


		/// <summary>
		/// Sorting of rootnotes by column
		/// </summary>	
		public void SortByColumn(int iColumnIndex) {
			// The check below compares every root against the first; if all share a value, or
			// there are fewer than two roots, the order and direction stay unchanged.
			if(iColumnIndex < 0) {
				return;
			}

			// compare values of child nodes 
			// if they are equal, it is not necessary to sort
			string stValue = string.Empty;
			bool bFirstNode = true;
			bool bSortingNeeded = false;
			for(int i = 0; i < Sentinel.ChildCount; i++) {
				CrossRefNode curNode = (Sentinel.GetChild(i) as CrossRefNode);

				if(bFirstNode) {
					stValue = curNode.GetStringValue(iColumnIndex, true);
					bFirstNode = false;
				}
				else {
					if(curNode.GetStringValue(iColumnIndex, true) != stValue) {
						bSortingNeeded = true;
						break;
					}
				}
			}

			// nothing to sort
			if(!bSortingNeeded) { 
				return;
			}

			// set direction of sorting
			if(_iLastSortedColumn == iColumnIndex) {
				_bLastSortedAscending = !_bLastSortedAscending; // change sorting direction
			}
			else if(_iLastSortedColumn == -1) {
				_bLastSortedAscending = false;					// if this is the first sort, it should be desecending
			}
			else {
				_bLastSortedAscending = true;					// reset sorting to ascending (true)
			}

			// Passing false means child nodes are sorted too, not only the top level.
			base.Sort(
					Sentinel,													// TreeTableNode sentinel
					false,													// sort only top level: NO => all nodes are sorted
					new CrossRefColumnComparer(iColumnIndex, _bLastSortedAscending)	// Comparator for rootnode sort
					);
			_iLastSortedColumn = iColumnIndex;
		}


		/// <summary>
		/// Make this node activated, remove activation from all other nodes
		/// </summary>	
		public void  ActivateNode(CrossRefNode crNodeParam) {
			for(int i = 0; i < Sentinel.ChildCount; i++) {
				CrossRefNode crNode = (Sentinel.GetChild(i) as CrossRefNode);

				if(crNode == crNodeParam) {
					crNode.Activated = true;
				}
				else {
					crNode.Activated = false;
				}
			}
		}

		#region IPrintableObject

		/// <summary>
		/// Create the print painter
		/// </summary>
		/// <param name="bSelectionOnly"></param>
		/// <returns></returns>
		public IPrintPainter CreatePrintPainter(bool bSelectionOnly) {
			return new CrossRefPainter(this, _treeTableView.Font,
					new SolidBrush(Color.Black), bSelectionOnly);
		}

		/// <summary>
		/// The Caption of the document
		/// </summary>
		public string Caption {
			get { return _stCaption; }
		}

		/// <summary>
		/// Implementation of the -AllowSelection- Method
		/// </summary> 
		public bool AllowSelection() {
			return true;
		}

		/// <summary>
		/// Implementation of the -Print- Method
		/// </summary> 
		public void Print(string stName) {
			IPrintEngine printEngine = APEnvironment.CreatePrintEngine();
			// The caption is set only for the duration of the print call and emptied afterwards.
			_stCaption = CrossReferenceView.I18N("CrossReferences") ;
			_stCaption += ": " + stName;
			printEngine.Print(this);
			_stCaption = string.Empty;
		}

		#endregion
	}
}
