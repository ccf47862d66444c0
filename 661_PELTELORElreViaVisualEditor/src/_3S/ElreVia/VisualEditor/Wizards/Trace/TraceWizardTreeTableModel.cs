namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	using System;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Controls.Controls;
	using System.Windows.Forms;
	using System.Drawing;
	using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

	/// <summary>
	/// Describes a node within the TreeTableModel
	/// </summary>
	internal sealed class TraceWizardTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owningModel">The model this node is within</param>
		/// <param name="bSelected">Information on wether the node is selected or not</param>
		/// <param name="traceAction">Information on the control variable of the node</param>
		/// <param name="stAction">The name of the variable</param>
		/// <param name="stVariable">The variables identifier</param>
		/// <param name="visuElement">Desired VisualElement</param>
		internal TraceWizardTreeTableNode(TraceWizardTreeTableModel owningModel, bool bSelected, TraceControlVariable traceAction, string stAction, string stVariable, VisualElementDescription visuElement, bool bRequiresBoolVariable)
		{
			// Holds the cell data of one row. The parent is set only through AddChild.
			_owningModel = owningModel;
			_bSelected = bSelected;
			_traceControlVariable = traceAction;
			_stAction = stAction;
			_stVariable = stVariable;
			_visuElement = visuElement;
			_bRequiresBoolVariable = bRequiresBoolVariable;
		}
		/// <summary>
		/// Adds a child-node to this node
		/// </summary>
		/// <param name="child">The node to add</param>
		internal void AddChild(TraceWizardTreeTableNode child)
		{
			if (_childs == null)
			{
				_childs = new List<TraceWizardTreeTableNode>();
			}
			_childs.Add(child);
			// Links the child back so that Parent returns this node.
			child._parent = this;
		}

		#region ITreeTableNode
		/// <summary>
		/// Gets the index of the passed node within the complete TreeTableModel
		/// </summary>
		/// <param name="node">The node to get the index for</param>
		/// <returns>Index of the node or -1 if the node is not within the TreeTableModel</returns>
		public int GetIndex(ITreeTableNode node)
		{
			// The index is always resolved through the model's sentinel, so the result is the same
			// whichever node this is called on.
			return this._owningModel.Sentinel.GetIndex(node);
		}
		/// <summary>
		/// Gets the value of a cell.
		/// </summary>
		/// <param name="nColumnIndex">Column index (0 based) of the value.</param>
		public object GetValue(int nColumnIndex)
		{
			// Column indexes outside 0..3 yield an empty string.
			object cellValue = string.Empty;

			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					cellValue = this._bSelected;
					break;

				case COLIDX_ACTION:
					cellValue = this._stAction;
					break;

				case COLIDX_VARIABLE:
					cellValue = this._stVariable;
					break;

				case COLIDX_VISU_ELEMENT:
					cellValue = this._visuElement;
					// Group rows have no element, so the cell shows an empty string instead of
					// null.
					if (cellValue == null)
					{
						cellValue = string.Empty;
					}
					break;
			}

			return cellValue;
		}

		/// <summary>
		/// Gets a value indicating whether a cell in a column is editable.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			bool bIsEditable = false;

			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					bIsEditable = true;
					break;

				case COLIDX_ACTION:
					bIsEditable = false;
					break;

				case COLIDX_VARIABLE:
				case COLIDX_VISU_ELEMENT:
					// Variable and element type can be edited only on a selected leaf row. Group
					// rows never allow it.
					bIsEditable = this._bSelected && !this.HasChildren;
					break;

			}

			return bIsEditable;
		}

		/// <summary>
		/// Sets the value of a cell.
		/// </summary>
		/// <param name="nColumnIndex">Column index (0 based) of the value.</param>
		public void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
				case COLIDX_SELECTED:
					// The casts throw InvalidCastException if the editor passes a value of a
					// different type. The fields are set before any notification goes out.
					this._bSelected = (bool)value;
					break;

				case COLIDX_ACTION:
					this._stAction = (string)value;
					break;

				case COLIDX_VARIABLE:
					this._stVariable = (string)value;
					break;

				case COLIDX_VISU_ELEMENT:
					this._visuElement = (VisualElementDescription)value;
					break;
			}
			// RaiseChanged repaints the row, then RaiseTraceWizardChanged lets the controller
			// re-evaluate OK. Both fire for every column index, including unknown ones.
			this._owningModel.RaiseChanged(this);
			this._owningModel.RaiseTraceWizardChanged();
		}
		/// <summary>
		/// Gets the amount of child-nodes of this node
		/// </summary>
		public int ChildCount
		{
			get
			{
				if (this._childs == null)
				{
					return 0;
				}
				return this._childs.Count;
			}
		}

		/// <summary>
		/// Gets a child of this node
		/// </summary>
		/// <param name="nIndex">Index of the child to retrieve</param>
		/// <returns>The child-node or null, if this node has no childs</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			if (this._childs == null)
			{
				return null;
			}
			// The index is not range-checked. An out-of-range index throws
			// ArgumentOutOfRangeException from the list.
			return this._childs[nIndex];
		}

		/// <summary>
		/// Determines whether this node has any childs
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return this.ChildCount != 0;
			}
		}

		/// <summary>
		/// Gets the parent of this node
		/// </summary>
		public ITreeTableNode Parent
		{
			get
			{
				return this._parent;
			}
		}

		/// <summary>
		/// Swapping child-nodes is not supported
		/// </summary>
		/// <param name="nIndex1">Index one</param>
		/// <param name="nIndex2">Index two</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		#endregion
		#region Fields
		/// <summary>
		/// References the model this node is within
		/// </summary>
		private TraceWizardTreeTableModel _owningModel = null;

		/// <summary>
		/// Childs of this node
		/// </summary>
		private List<TraceWizardTreeTableNode> _childs = null;

		/// <summary>
		/// Parent of this node
		/// </summary>
		private TraceWizardTreeTableNode _parent = null;
		#endregion
		#region Cell data
		/// <summary>
		/// Index of the column showing the selected state of the node
		/// </summary>
		internal const int COLIDX_SELECTED = 0;

		/// <summary>
		///  Index of the column showing the action for the passed variable
		/// </summary>
		private const int COLIDX_ACTION = 1;

		/// <summary>
		///  Index of the column showing the passed variable
		/// </summary>
		private const int COLIDX_VARIABLE = 2;

		/// <summary>
		/// Index of the column showing the desired visualization element for the control area
		/// </summary>
		private const int COLIDX_VISU_ELEMENT = 3;

		/// <summary>
		/// Selected state of the node
		/// </summary>
		private bool _bSelected = false;

		/// <summary>
		/// The assigned instruction to exectue on this node's variable
		/// </summary>
		private TraceControlVariable _traceControlVariable;

		/// <summary>
		/// The instruction to execute on this node's variable
		/// </summary>
		private string _stAction = string.Empty;

		/// <summary>
		/// The variable of this node
		/// </summary>
		private string _stVariable = string.Empty;

		/// <summary>
		/// Representation of the desired visualization element for the control area
		/// </summary>
		private VisualElementDescription _visuElement = null;

		/// <summary>
		/// Denotes, if this node requires a variable of type BOOL
		/// </summary>
		private bool _bRequiresBoolVariable = false;

		/// <summary>
		/// Information on the selected state of the node
		/// </summary>
		internal bool Selected
		{
			get
			{
				return this._bSelected;
			}
		}
		/// <summary>
		/// Denotes, what the trace manager shall do
		/// </summary>
		internal TraceControlVariable ControlVariable
		{
			get
			{
				return _traceControlVariable;
			}
		}

		/// <summary>
		/// Denotes the name of the variable used
		/// </summary>
		internal string Variable
		{
			get
			{
				return this._stVariable;
			}
		}

		/// <summary>
		/// Representation of the desired visualization element for the control area
		/// </summary>
		internal VisualElementDescription VisuElement
		{
			get
			{
				return this._visuElement;
			}
		}

		/// <summary>
		/// Denotes, what the node is expecting as variable
		/// </summary>
		internal bool RequiresBoolVariable
		{
			get
			{
				return this._bRequiresBoolVariable;
			}
		}
		#endregion
	}
	/// <summary>
	/// Provide a model for the trace wizard tabbale
	/// </summary>
	public sealed class TraceWizardTreeTableModel : AbstractTreeTableModel, IVisualElementDescriptionProvider
	{
        /// <summary>
        /// Creates a non-public constructor instance of <see cref="TraceWizardTreeTableModel"/>
        /// </summary>
        internal TraceWizardTreeTableModel(VisualElementDescription[] possibleElementsBool, VisualElementDescription[] possibleElementsForFilename)
        {
            // Both combo lists are built once here, and the same list instances are returned for
            // every row.
            this._lstBool = CreateIconComboBoxItemList(possibleElementsBool);
            this._lstFilename = CreateIconComboBoxItemList(possibleElementsForFilename);

            // Columns are added in the order of the COLIDX_ constants (0 check box, 1 action, 2
            // variable, 3 element type). GetValue, SetValue and the renderers rely on this order.
            base.UnderlyingModel.AddColumn(" ", HorizontalAlignment.Center, new LeafNodeCheckBoxTreeTableViewRenderer(), CheckBoxTreeTableViewEditor.CheckBox, true);
            // The action column is at least 110 pixels wide, and the variable and element columns
            // at least 170.
            base.UnderlyingModel.AddColumn(Strings.TraceWizardControlVariableColumn_Title, HorizontalAlignment.Left, new MinimumWidthLabelTreeTableViewRenderer(110), TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.TraceWizardVariableColumn_Title, HorizontalAlignment.Left, new MinimumWidthLabelTreeTableViewRenderer(170), TextBoxTreeTableViewEditor.TextBox, true);
            base.UnderlyingModel.AddColumn(Strings.TraceWizardTypeOfElementToInsertColumn_Title, HorizontalAlignment.Left, new IconSupportingDescriptionTreeTableViewRenderer(170, 0), new VisualElementDescriptionComboBoxTreeTableViewEditor(this), true);
        }

		/// <summary>
		/// Adds a top-level <see cref="ITreeTableNode"/> to the table
		/// </summary>
		/// <param name="node">The node to add</param>
		internal void AddNode(TraceWizardTreeTableNode node)
		{
			base.UnderlyingModel.AddRootNode(node);
		}

		/// <summary>
		/// Gets all editable nodes of this table. Editable nodes are leaf-nodes or top-level nodes without child-nodes
		/// </summary>
		internal TraceWizardTreeTableNode[] EditableNodes
		{
			get
			{
				List<TraceWizardTreeTableNode> editableNodes = new List<TraceWizardTreeTableNode>();
				// Walks only two levels, the root rows and their direct children. Nodes nested any
				// deeper would be ignored.
				int iRootNodeCount = base.UnderlyingModel.Sentinel.ChildCount;
				for (int i = 0; i < iRootNodeCount; ++i)
				{
					TraceWizardTreeTableNode rootNode = (TraceWizardTreeTableNode)base.UnderlyingModel.Sentinel.GetChild(i);

					if (rootNode.HasChildren)
					{
						int iChildCount = rootNode.ChildCount;
						for (int j = 0; j < iChildCount; ++j)
						{
							TraceWizardTreeTableNode childNode = (TraceWizardTreeTableNode)rootNode.GetChild(j);
							editableNodes.Add(childNode);
						}
					}
					else
					{
						editableNodes.Add(rootNode);
					}
				}
				return editableNodes.ToArray();
			}
		}

		/// <summary>
		/// Raise the changed event and notify all listeners about the fact that a node has changed
		/// </summary>
		/// <param name="node">The node which has been changed</param>
		internal void RaiseChanged(TraceWizardTreeTableNode node)
		{
			this.RaiseChanged(new TreeTableModelEventArgs(base.Sentinel, base.Sentinel.GetIndex(node), node));
		}
		internal delegate void TraceWizardEventHandler();
		internal event TraceWizardEventHandler TraceWizardChanged;
		internal void RaiseTraceWizardChanged()
		{
			// Raising the event with no subscriber does nothing.
			if (this.TraceWizardChanged != null)
			{
				this.TraceWizardChanged();
			}
		}
		#region ItemProvider<VisualElementListItem> Members
		public List<IconComboBoxItem> GetPossibleVisualElements(TreeTableViewNode node)
		{
			TraceWizardTreeTableNode theNode = node.View.GetModelNode(node) as TraceWizardTreeTableNode;
			// BOOL rows get _lstBool. Every other row gets _lstFilename.
			if (theNode.RequiresBoolVariable)
			{
				return this._lstBool;
			}
			else
			{
				return this._lstFilename;
			}
		}

		#endregion
		#region TraceWizard-specific renderers
		/// <summary>
		/// Renderer to add some feedback of the enabled/disabled state of the column.
		/// </summary>
		private sealed class MinimumWidthLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
		{
			private int _iMinWidth;
			internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth)
				: base(false)
			{
				this._iMinWidth = iMinWidth;
			}

			/// <summary>
			/// Gets the preferred width.
			/// </summary>
			public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
			{
				int iPreferredWidth = base.GetPreferredWidth(node, nColumnIndex, g);
				// Never narrower than the minimum. For example, a preferred width of 90 gives 110,
				// and 200 stays 200.
				return this._iMinWidth < iPreferredWidth ? iPreferredWidth : this._iMinWidth;
			}
			/// <summary>
			/// A subclass can override this to change the foreground color.
			/// </summary>
			protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
			{
				// Group rows keep the normal text colour. Leaf rows turn dark grey while
				// unselected, which relies on column 0 holding a bool for leaves.
				if (0 < node.GetNodeCount(true))
				{
					return base.GetForeColorBrush(node, nColumnIndex);
				}
				if ((bool)node.CellValues[TraceWizardTreeTableNode.COLIDX_SELECTED] == true)
				{
					return base.GetForeColorBrush(node, nColumnIndex);
				}
				else
				{
					return new SolidBrush(Color.DarkGray);
				}
			}
			/// <summary>
			/// A subclass can override this to change the background color.
			/// </summary>
			protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
			{
				// Group rows get a light grey background that sets them apart from leaf rows.
				if (0 < node.GetNodeCount(true))
				{
					return new SolidBrush(Color.LightGray);
				}
				else
				{
					return base.GetBackColorBrush(node, nColumnIndex);
				}
			}
		}
		/// <summary>
		/// Renderer which just displays check boxes when the node is a leave node
		/// </summary>
		internal sealed class LeafNodeCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
		{
			/// <summary>
			/// Paints the cell.
			/// </summary>
			public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
			{
				// Group rows show a grey fill instead of a check box. Only leaf rows show the box.
				if (0 < node.GetNodeCount(true))
				{
					Rectangle oCellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.LabelArea);
					using (Brush brush = new SolidBrush(Color.LightGray))
					{
						g.FillRectangle(brush, oCellBounds);
					}
				}
				else
				{
					base.DrawCell(node, nColumnIndex, g);
				}
			}
		}
		#endregion
		/// <summary>
		/// Holds the selectable elements for BOOL variables
		/// </summary>
		private List<IconComboBoxItem> _lstBool;
		/// <summary>
		/// Holds the selectable elements for filename variables
		/// </summary>
		private List<IconComboBoxItem> _lstFilename;

		private static List<IconComboBoxItem> CreateIconComboBoxItemList(VisualElementDescription[] possibleElements)
		{
			List<IconComboBoxItem> liceiToAdd = new List<IconComboBoxItem>();
			// One item per description, in the same order. An empty array gives an empty list.
			for (int iIndex = 0; iIndex < possibleElements.Length; ++iIndex)
			{
				liceiToAdd.Add(new IconComboBoxItem(possibleElements[iIndex].DisplayName, possibleElements[iIndex].Icon, possibleElements[iIndex]));
			}
			return liceiToAdd;
		}
	}
}
