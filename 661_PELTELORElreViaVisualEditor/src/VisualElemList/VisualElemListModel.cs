using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Model for the <see cref="VisualElemListDialog"/>.
	/// </summary>
	public class VisualElemListModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Construtor.
		/// </summary>
		public VisualElemListModel()
		{
			string stElementType = VisualElemListStrings.ElementType;
			string stElementPositionX = VisualElemListStrings.ElementPositionX;
			string stElementPositionY = VisualElemListStrings.ElementPositionY;
			string stElementPositionWidth = VisualElemListStrings.ElementPositionWidth;
			string stElementPositionHeight = VisualElemListStrings.ElementPositionHeight;
            string stElementId = VisualElemListStrings.ElementId;
			string stElementName = VisualElemListStrings.ElementName;		
			string stElementAccessRights= VisualElemListStrings.ElementAccessRights;
			string stElementTabOrder = VisualElemListStrings.ElementTabOrder;

			//Column headers for the model must exactly match those in VisualElemListDialog.
			UnderlyingModel.AddColumn(stElementType, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(stElementPositionX, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(stElementPositionY, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(stElementPositionWidth, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(stElementPositionHeight, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(stElementId, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(stElementName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(stElementAccessRights, HorizontalAlignment.Center,SingleIconTreeTableViewRenderer.Padlock,IconTextBoxTreeTableViewEditor.TextBox, false);
			// Both the renderer and the editor of this column cast the cell value to
			// ConfigurableFontStyleLabelCellData, so every tab order cell must hold that type or
			// drawing and editing throw.
			UnderlyingModel.AddColumn(stElementTabOrder, HorizontalAlignment.Left, new ConfigurableFontStyleLabelTreeTableViewRenderer(), new ConfigurableFontStyleTreeTableViewEditor(), true);
		}

		/// <summary>
		/// Sorts for a specific column.
		/// </summary>
		/// <param name="iColumnIndex">The id of the column for which the sorting should be done.
		/// <see cref="VisualElemListStrings"/>Column Names.</param>
		public void SortByColumn(int iColumnIndex)
		{
			// A negative index leaves the remembered column and direction unchanged.
			if(iColumnIndex < 0)
			{
				return;
			}
			// Repeating the same column flips the direction. The very first sort is descending and
			// a switch to another column is ascending. Example: column 2 gives descending, column
			// 2 again gives ascending, then column 3 gives ascending.
			if(_iLastSortedColumn == iColumnIndex)
			{
				_bLastSortedAscending = !_bLastSortedAscending;
			}
			else if(_iLastSortedColumn == -1)
			{
				_bLastSortedAscending = false;
			}
			else
			{
				_bLastSortedAscending = true;
			}
			_iLastSortedColumn = iColumnIndex;
		}
		
		/// <summary>
		/// Gets or sets a value that indicates whether the cell editors should be read-only.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return(_bReadOnly);
			}
			set
			{
				_bReadOnly = value;
			}
		}

		/// <summary>
		/// Raises the InsertedEvent.
		/// </summary>
		public void RaiseInserted(ITreeTableNode node)
		{
			if(node == null)
			{
				throw new ArgumentNullException("node");
			}
			int child;
			if(node.Parent != null)
			{
				// The node must already be attached to its parent, because its position is looked
				// up there.
				child = node.Parent.GetIndex(node);
			}
			else
			{
				// Root nodes have no Parent, so their position is taken among the sentinel's
				// children.
				child = UnderlyingModel.Sentinel.GetIndex(node);
			}
			TreeTableModelEventArgs e = new TreeTableModelEventArgs(node.Parent, child, node);
			base.RaiseInserted(e);
		}
        
		/// <summary>
		/// Raises the ChangedEvent.
		/// </summary>
		/// <param name="node">The node that was changed.</param>
		public new void RaiseChanged(ITreeTableNode node)
		{
			if(node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Declared with new, so callers that hold the base type reach the base RaiseChanged
			// and not this overload.
			int iChild;
			if(node.Parent != null)
			{
				iChild = node.Parent.GetIndex(node);
			}
			else
			{
				iChild = UnderlyingModel.Sentinel.GetIndex(node);
			}
			TreeTableModelEventArgs eChanged = new TreeTableModelEventArgs(node.Parent, iChild, node);
			base.RaiseChanged(eChanged);
		}

		/// <summary>
		/// Increments the Update Counter.
		/// </summary>
		public void BeginUpdate()
		{
			_nUpdateCount++;
		}

		/// <summary>
		/// Decrements the Update Counter.
		/// </summary>
		public void EndUpdate()
		{
			// The counter is clamped at zero, so an extra EndUpdate never makes it negative.
			// Example: Begin, Begin, End leaves 1 and notifies nothing. The next End reaches 0 and
			// raises the all-values notification.
			_nUpdateCount = Math.Max(0, _nUpdateCount - 1);

			if(_nUpdateCount == 0)
			{				
				OnAllValuesChanged(EventArgs.Empty);				
			}
		}

		/// <summary>
		/// Called if all model values have changed.
		/// </summary>
		/// <param name="e">empty Eventarguments</param>
		public void OnAllValuesChanged(EventArgs e)
		{
		}

		/// <summary>
		/// Event if a value of the model changed.
		/// </summary>
		public event EventHandler ElementValueChanged;

		/// <summary>
		/// called if a value of the model changed, to notifiy the user or to update static views
		/// </summary>
		/// <param name="e">empty EventArgumets</param>
		public void OnElementValueChanged(EventArgs e)
		{
			// Suppressed while any BeginUpdate is open. Suppressed calls are not replayed;
			// EndUpdate reports through OnAllValuesChanged instead.
			if(_nUpdateCount == 0 && ElementValueChanged != null)
			{
				ElementValueChanged(this, e);
			}
		}

		/// <summary>
		/// Adds given node to a specific position in the model's list.
		/// </summary>
		/// <param name="index">The position index.</param>
		/// <param name="node">The node to add.</param>
		/// <returns>The added node.</returns>
		public IVisualElemListNode Insert(int index, IVisualElemListNode node)
		{
			// The back-reference to this model is set before the node is inserted or announced.
			if(node is VisualElemListNode)
			{
				((VisualElemListNode)node).Model = this;
			}
			// Root nodes are placed at index in the underlying model. Child nodes are expected to
			// be in their parent already, so only the insertion event is raised.
			if(node.ParentNode == null)
			{
				UnderlyingModel.InsertRootNode(index, (ITreeTableNode)node);
			}
			else
			{
				RaiseInserted((ITreeTableNode)node);
			}
			return node;	
		}

		/// <summary>
		/// Removes the root node at the given position from the model's list.
		/// </summary>
		/// <param name="nIndex">The position index.</param>
		public void Remove(int nIndex)
		{
			UnderlyingModel.RemoveRootNode(nIndex);
		}

		/// <summary>
		/// Removes the given node from the model's list.
		/// </summary>
		/// <param name="node">The node that should be removed.</param>
		public void Remove(VisualElemListNode node)
		{
			UnderlyingModel.RemoveRootNode((ITreeTableNode)node);
		}
		
        /// <summary>
        /// Gets the loaded node whose element has the given id.
        /// </summary>
        /// <param name="nId">The id of the element.</param>
        /// <returns>The node, or null if none has this id.</returns>
        public IVisualElemListNode GetNodeFromId(int nId)
        {
                        
            // A linear scan of the last loaded array. With duplicate ids the first match wins.
            // Returns null when nothing has been loaded.
            if (_nodes != null && _nodes.Length > 0)
            {
                for (int i = 0; i < _nodes.Length; i++)
                {
					if (_nodes[i].Item.Id == nId)
					{
						return _nodes[i];
					}

                }
            }

            return null;
        }

		/// <summary>
		/// Selects/Deselects nodes corresponding to the datamodel.
		/// (Datmodel is source for selections in the TreeTableView)
		/// </summary>
		/// <param name="treeTableView">The TreeTableView.</param>
		/// <param name="bSelect">Selects/Deselects ALL items in the treetableview.</param>
		/// /// <param name="iIndex">The index of the column that is selected.</param>
		public void UpdateSelection(TreeTableView treeTableView, bool bSelect, int iIndex)
		{
			if (_nodes == null)
			{
				return;
			}
			TreeTableViewNode firstnode = null;
			for(int i = 0; i < _nodes.Length; i++)
			{
				// Model nodes that have no view node are skipped.
				TreeTableViewNode node =
					treeTableView.GetViewNode((ITreeTableNode)_nodes[i]);

				if(node != null)
				{
					if (bSelect)
					{
						// Only nodes flagged Selected are selected. The others keep their current
						// view state and are not deselected in this branch.
						if (_nodes[i].Selected)
						{
							node.Selected = true;
							node.Focus(iIndex);
							if (firstnode == null)
							{
								firstnode = node;
							}
						}
					}
					else
					{
						node.Selected = false;
					}
				}

			}
			if (firstnode != null)
			{
   				// The first selected node is scrolled into view and focused again at the end. This
   				// leaves the focus on it and not on the last node visited in the loop.
   				firstnode.EnsureVisible(0);
				firstnode.Selected = true;
				firstnode.Focus(iIndex);
			}
		}

		/// <summary>
		/// Loads current nodelist and sets privat flag if whole list has to be reloaded.
		/// </summary>
		/// <param name="nodes">The array with nodes that should be loaded into the model.</param>
		/// <param name="treeTableView">The TreeTableView.</param>
		public void Load(IVisualElemListNode[] nodes, TreeTableView treeTableView)
		{
			try
			{
				// EndUpdate runs in finally, so the update counter stays balanced however the body
				// ends.
				BeginUpdate();
				//Is whole model reloaded?
				_bReloadAll = false;
				
				// The whole list is rebuilt when nothing was loaded before, when the length
				// differs, or when any id differs at the same position. Example: old ids 5,7 with
				// new ids 5,7 update in place; new ids 7,5 rebuild.
				if (_nodes != null)
				{
					if (_nodes.Length != nodes.Length)
					{
						_bReloadAll = true;
					}
					else
					{
						for(int i = 0; i < nodes.Length; i++)
						{
							if(_nodes[i].Item.Id != nodes[i].Item.Id)
							{
								_bReloadAll = true;
							}
						}						
					}
				}
				else
				{
					_bReloadAll = true;
				}
				
				
				if(_bReloadAll)
				{
					// The old rows are cleared before the new ones are appended, so none are left
					// behind.
					UnderlyingModel.ClearRootNodes();
				}
				if((nodes.Length) > 0)
				{
					if (nodes != null && nodes.Length > 0)
					{
						for(int i = 0; i < nodes.Length; i++)
						{
							if(_bReloadAll)
							{
								// Inserting at ChildCount appends, so the row order follows the
								// array order.
								Insert(Sentinel.ChildCount, nodes[i]);
							}
							else
							{
								//update existing values
							
								//select nodes depending on the selection in the VisualElements-tree
								_nodes[i].Selected = nodes[i].Selected;

								// The in-place path keeps the existing node objects and copies
								// only Selected and Item, so the view nodes survive.
								_nodes[i].Item = nodes[i].Item;
								
								RaiseChanged((ITreeTableNode)_nodes[i]);
							}
						}
					}
					
					if(_bReloadAll)
					{
						_nodes = nodes;
					}

				}
				else if(_bReloadAll)
				{
					// An empty array still replaces the old list after the rows are cleared.
					_nodes = nodes;
				}
			}
			catch (Exception)
			{
				// A failed load leaves the rows half updated, so the next load rebuilds them all.
				_nodes = null;
			}
			finally
			{
				EndUpdate();
			}

		}

		/// <summary>
		/// The currently loaded nodes.
		/// </summary>
		private IVisualElemListNode[] _nodes;

		/// <summary>
		/// used to count the BeginUpdate() calls
		/// </summary>
		private int _nUpdateCount = 0;


		/// <summary>
		/// P17638 flag whether whole list has to be reloaded or just updated
		/// </summary>
		private bool _bReloadAll = true;

		/// <summary>
		/// P17638 flag whether column could be edited (e.g. Opendialog for Visu was open)
		/// </summary>
		private bool _bReadOnly = false;

		/// <summary>
		/// Index of the column which was sorted last. '-1' if none yet.
		/// </summary>
		private int _iLastSortedColumn = -1;

		/// <summary>
		/// Indicates the direction of the last sorting. 
		/// False = descending, True = ascending.
		/// </summary>
		private bool _bLastSortedAscending = false;
	}
}
