/*
 * Represents one row of the diff tree-table, holding the left and right source nodes, a diff state
 * fixed at construction, a changeable accept state, its parent and its ordered children. The model
 * builds rows top-down and appends children through AddChildNode, which also records each child's
 * index. GetValue turns the diff and accept states into text, colour and font data for the two
 * columns. The model's navigation and accept queries walk the rows through ChildCount, GetChild,
 * Parent and IndexInParent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.ProjectCompare
{
	internal class GenericDiffViewNode: ITreeTableNode2
	{
		#region " private fields "

		readonly GenericDiffViewModel _model;
		readonly GenericDiffViewNode _parent;
		readonly IDiffGenericNode _leftNode;
		readonly IDiffGenericNode _rightNode;
		/// <summary>
		/// The order here is display order; each child's stored index must equal its position in
		/// this list.
		/// </summary>
		readonly LList<GenericDiffViewNode> _childNodes = new LList<GenericDiffViewNode>();
		readonly DiffState _diffState;
		/// <summary>
		/// Not readonly, because AddChildNode and SwapChildren set it after construction.
		/// </summary>
		int _nIndexInParent;
		AcceptState _acceptState;
		#endregion

		#region " constructor "

		internal GenericDiffViewNode(GenericDiffViewModel model, GenericDiffViewNode parent, IDiffGenericNode leftNode, IDiffGenericNode rightNode, DiffState diffState, int nIndexInParent)
		{
			Debug.Assert(model != null, "model != null");
			_model = model;
			_parent = parent;
			_leftNode = leftNode;
			_rightNode = rightNode;
			_diffState = diffState;
			_nIndexInParent = nIndexInParent;
		}
		#endregion

		#region " internal properties "

		internal IDiffGenericNode LeftNode
		{
			get
			{
				return _leftNode;
			}
		}

		internal IDiffGenericNode RightNode
		{
			get
			{
				return _rightNode;
			}
		}

		internal IEnumerable<GenericDiffViewNode> ChildNodes
		{
			get { return _childNodes; }
		}

		internal DiffState DiffState
		{
			get
			{
				return _diffState;
			}
		}

		internal AcceptState AcceptState
		{
			get
			{
				return _acceptState;
			}
			set
			{
				// Every assignment, even of the same value, raises a change event for this row.
				_acceptState = value;
				_model.RaiseChanged(new TreeTableModelEventArgs(_parent, _nIndexInParent, this));
			}
		}

		#region properties needed for diff merge
		internal int IndexInParent
		{
			get
			{
				return _nIndexInParent;
			}
		}
		#endregion

		#region " ITreeTableNode, ITreeTableNode2 members "
		public int ChildCount
		{
			get
			{
				return _childNodes.Count;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		/// <summary>
		/// Returns the child's stored index without searching; nodes of other types give -1.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (node is GenericDiffViewNode child)
			{
				return child._nIndexInParent;
			}
			return -1;
		}

		private static readonly Color ACCEPT_COLOR = Color.Gold;

		/// <summary>
		/// Column 0 shows the left side and column 1 the right. Non-equal rows get a light gray
		/// background until accepted and gold afterwards. For example, an accepted added row shows
		/// no node in the left column, in blue over gold, and accepted replaced or changed rows
		/// show the right node in the left column.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:	// left node
					if (Common.IsEqual(_diffState))
					{
						return new GenericDiffViewNodeData(_leftNode, Color.Black, Color.White, FontStyle.Regular);
					}
					else if (Common.IsAdded(_diffState))
					{
						if (Common.IsAnythingAccepted(AcceptState))
						{
							return new GenericDiffViewNodeData(null, Color.Blue, ACCEPT_COLOR, FontStyle.Bold);
						}
						return new GenericDiffViewNodeData(_leftNode, Color.Green, Color.LightGray, FontStyle.Bold);
					}
					else if (Common.IsDeleted(_diffState))
					{
						if (Common.IsAnythingAccepted(AcceptState))
						{
							return new GenericDiffViewNodeData(_rightNode, Color.Blue, ACCEPT_COLOR, FontStyle.Bold);
						}
						return new GenericDiffViewNodeData(null, Color.Blue, Color.LightGray, FontStyle.Bold);
					}
					else if (Common.IsReplaced(_diffState))
					{
						if (Common.IsAnythingAccepted(this.AcceptState))
						{
							return new GenericDiffViewNodeData(_rightNode, Color.Red, ACCEPT_COLOR, FontStyle.Bold);
						}
						return new GenericDiffViewNodeData(_leftNode, Color.Red, Color.LightGray, FontStyle.Bold);
					}

					// Common.IsContentDifferent(_diffState)
					if (Common.IsAnythingAccepted(AcceptState))
					{
						return new GenericDiffViewNodeData(_rightNode, Color.Red, ACCEPT_COLOR, FontStyle.Bold);
					}
					return new GenericDiffViewNodeData(_leftNode, Color.Red, Color.LightGray, FontStyle.Bold);

				case 1:	// right node
					if (Common.IsEqual(_diffState))
					{
						return new GenericDiffViewNodeData(_rightNode, Color.Black, Color.White, FontStyle.Regular);
					}
					else if (Common.IsAdded(_diffState))
					{
						Color realRightContentColor = Common.IsAnythingAccepted(AcceptState) ? ACCEPT_COLOR : Color.LightGray;
						return new GenericDiffViewNodeData(null, Color.Green, realRightContentColor, FontStyle.Bold);
					}
					else if (Common.IsDeleted(_diffState))
					{
						Color realRightContentColor = Common.IsAnythingAccepted(this.AcceptState) ? ACCEPT_COLOR : Color.LightGray;
						return new GenericDiffViewNodeData(_rightNode, Color.Blue, realRightContentColor, FontStyle.Bold);
					}
					// Common.IsContentDifferent(_diffState)
					Color realRightContentColor2 = Common.IsAnythingAccepted(this.AcceptState) ? ACCEPT_COLOR : Color.LightGray;
					// Column 1 has no separate replaced branch, so replaced rows also end here and
					// show the right node in red.
					return new GenericDiffViewNodeData(_rightNode, Color.Red, realRightContentColor2, FontStyle.Bold);

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				return (_childNodes.Count > 0);
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

		public string GetToolTipText(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:	// left node
					// Returns an empty text when that side is null, as with added or deleted rows.
					return _leftNode?.GetString() ?? string.Empty;
				case 1:	// right node
					return _rightNode?.GetString() ?? string.Empty;
				default:
					return string.Empty;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			GenericDiffViewNode tmpNode = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = tmpNode;
			// Stored indices must follow the swap so that GetIndex and sibling navigation stay
			// correct.
			_childNodes[nIndex1]._nIndexInParent = nIndex1;
			_childNodes[nIndex2]._nIndexInParent = nIndex2;
		}
		#endregion

		internal void AddChildNode(GenericDiffViewNode childNode)
		{
			if (childNode == null)
			{
				throw new ArgumentNullException("childNode");
			}

			_childNodes.Add(childNode);
			// The index is the position just appended to.
			childNode._nIndexInParent = _childNodes.Count - 1;
		}

		internal bool IsEverythingAccepted()
		{
			// Equal rows need no acceptance, but their children are still checked.
			if (_diffState != DiffState.Equal)
			{
				if (_acceptState == AcceptState.None)
				{
					return false;
				}
			}
			foreach (GenericDiffViewNode child in _childNodes)
			{
				if (!child.IsEverythingAccepted())
				{
					return false;
				}
			}
			return true;
		}

		internal int GetAcceptedDiffStateCount(DiffState state)
		{
			int nAccepted = 0;
			// DiffState is used as flags: the row counts when its state and the requested one
			// share a flag and the row has been accepted.
			if ((DiffState & state) != DiffState.Equal && AcceptState != AcceptState.None)
			{
				nAccepted++;
			}
			foreach (GenericDiffViewNode child in _childNodes)
			{
				nAccepted += child.GetAcceptedDiffStateCount(state);
			}
			return nAccepted;
		}
		#endregion
	}
}
