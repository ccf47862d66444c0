using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.CompilerInterface;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;


namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MotionAxisSelection
{
	/// <summary>
	/// View model for the axis connection editor.
	/// </summary>
	internal class AxisConnectionViewModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Order must match the AddColumn calls in the constructor, because GetValue, SetValue and
		/// IsEditable cast the raw column index to this enum.
		/// </summary>
		public enum ColTypeIndex
		{
			Functions,
			Default,
			Online,
			IsUsedAs
		}

		/// <summary>
		/// The event is raised, when the selection of a node has changed.
		/// </summary>
		public event EventHandler SelectionUpdated;

		internal class AxisConnectionEntryNode
		{
			public AxisConnectionEntryNode(
				string AxisName,
				AxisConnectionHelper.SlaveEntry ConnectedSlave,
				long ParamId,
				bool IsEncoder)
			{
				this.AxisName = AxisName;
				this.ConnectedSlave = ConnectedSlave;
				this.ParamId = ParamId;
				this.IsEncoder = IsEncoder;
			}

			public string AxisName { get; }

			public AxisConnectionHelper.SlaveEntry ConnectedSlave { get; }

			public long ParamId { get; }

			public bool IsEncoder { get; }

		}

		public Guid plcNode = Guid.Empty;
		/// <summary>
		/// Read by every node's IsEditable; while true no cell of the table can be edited.
		/// </summary>
		public bool DisableCellEdit = false;


		/// <summary>
		/// The column index of the last used sort column.
		/// </summary>
		private int lastSortedColumn = -1;

		/// <summary>
		/// The sort order of the last used sort column.
		/// </summary>
		private bool lastSortedAscending;

		/// <summary>
		/// Count of nested update calls of begin / end update
		/// </summary>
		private int updateCount;

		/// <summary>
		/// Initializes a new instance of the <see cref="AxisConnectionViewModel"/> class.
		/// </summary>
		public AxisConnectionViewModel()
		{
			// Columns are added in ColTypeIndex order; moving one here without reordering the enum
			// shows the wrong data in that column.
			this.UnderlyingModel.AddColumn(Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties.Resources.OverviewConnRow_Functions, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			// Only this column gets the slave dropdown editor and is flagged editable, matching
			// AxisConnectionViewNode.IsEditable.
			this.UnderlyingModel.AddColumn(Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties.Resources.OverviewConnRow_Default, HorizontalAlignment.Left,
				GenericCellTreeTableViewRenderer.Generic, SlaveSelectionTreeTableViewEditor.SelEdit, true);
			this.UnderlyingModel.AddColumn(Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties.Resources.OverviewConnRow_Online, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties.Resources.OverviewConnRow_UsedBy, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

		}

		/// <summary>
		/// Changes the editor behavior to online
		/// </summary>
		public void ChangeToOnline()
		{
			// Takes effect on the next IsEditable query; an editor that is already open is not
			// closed here.
			this.DisableCellEdit = true;
		}

		/// <summary>
		/// Changes the editor behavior to offline
		/// </summary>
		public void ChangeToOffline()
		{
			this.DisableCellEdit = false;
		}

		/// <summary>
		/// Inserts a new AxisConnectionViewNode at the given index of the model
		/// </summary>
		/// <param name="index">the new <see cref="AxisConnectionViewModel"/></param>
		/// <param name="stAxis">the new string <see cref="AxisConnectionViewModel"/></param>
		/// <param name="stConnectedSlave">the <see cref="AxisConnectionViewModel"/> connection</param>
		/// <param name="stConnectedSlaveOnline">the <see cref="AxisConnectionViewModel"/> online information</param>
		/// <param name="stControlledBy">the <see cref="AxisConnectionViewModel"/> controlled by information</param>
		/// 
		/// <returns> The new <see cref="AxisConnectionViewModel"/>Object. </returns>
		public AxisConnectionViewNode Insert(int index, string stAxis, AxisConnectionHelper.SlaveEntry stConnectedSlave, string stConnectedSlaveOnline, string stControlledBy, long ParamId, bool IsEncoder)
		{
			// The node copies plcNode from the model when it is built, so plcNode has to be set
			// before inserting.
			var node = new AxisConnectionViewNode(this, stAxis, stConnectedSlave, stConnectedSlaveOnline, stControlledBy, ParamId, IsEncoder);
			this.UnderlyingModel.InsertRootNode(index, node);
			return node;
		}

		/// <summary>
		/// Removes an AxisConnectionViewNode 
		/// </summary>
		/// <param name="nIndex"> A <see cref="AxisConnectionViewModel"/>index. </param>
		public void Remove(int nIndex)
		{
			this.UnderlyingModel.RemoveRootNode(nIndex);
		}

		/// <summary>
		///  clears and loads the model
		/// </summary>
		/// <param name="PLCObjectGuid">PLC object guid</param>
		/// <param name="ConnectionList">connection list</param>
		/// 
		/// <returns>
		/// the loaded viewnodes
		/// </returns>
		public List<AxisConnectionViewNode> Load(Guid PLCObjectGuid, List<AxisConnectionEntryNode> ConnectionList)
		{
			var ReturnList = new List<AxisConnectionViewNode>();
			// Set before the nodes are built, because each node copies this Guid to look up its
			// free slaves.
			this.plcNode = PLCObjectGuid;
			try
			{
				this.BeginUpdate();
				// A null list leaves the current rows in place, while an empty list clears the
				// table.
				if (ConnectionList != null)
				{
					this.UnderlyingModel.ClearRootNodes();

					foreach (var entry in ConnectionList)
					{
						// Inserting at ChildCount appends, so rows keep the order of
						// ConnectionList.
						var viewNode = this.Insert(this.Sentinel.ChildCount, entry.AxisName, entry.ConnectedSlave, string.Empty, string.Empty, entry.ParamId, entry.IsEncoder);
						ReturnList.Add(viewNode);
					}
				}
			}
			finally
			{
				// In finally so the nesting count goes back down even if building a node throws.
				this.EndUpdate();
			}

			return ReturnList;
		}


		/// <summary>
		/// Enters a update block where for all data changes only a reset event is raised at the EndUpdate call
		/// Block can be nested called
		/// </summary>
		public void BeginUpdate()
		{
			// While the count is above zero, OnSelectionUpdated stays silent.
			this.updateCount++;
		}

		/// <summary>
		/// Leaves the update block.
		/// </summary>
		public void EndUpdate()
		{
			// Clamped at zero so an extra EndUpdate cannot push the count negative and block later
			// SelectionUpdated events.
			this.updateCount = Math.Max(0, this.updateCount - 1);
			if (this.updateCount == 0)
			{
				this.OnAllValuesChanged(EventArgs.Empty);
			}
		}


		/// <summary>
		/// Sorts the list of viewnodes by the selected column ID.
		/// </summary>
		/// <param name="iColumnIndex">Index of the column to sort on.</param>
		public void SortByColumn(int iColumnIndex)
		{
			// A negative index leaves the order and the remembered sort state unchanged.
			if (iColumnIndex >= 0)
			{
				if (this.lastSortedColumn == iColumnIndex)
				{
					// Clicking the same column again flips the direction.
					this.lastSortedAscending = !this.lastSortedAscending;
				}
				else if (this.lastSortedColumn == -1)
				{
					// The very first sort of the model starts descending.
					this.lastSortedAscending = false;
				}
				else
				{
					// Switching to another column starts ascending.
					this.lastSortedAscending = true;
				}

				// Use the viewnodes to define a sort order.
				this.UnderlyingModel.Sort(this.UnderlyingModel.Sentinel, false, new TextListColumnComparer(iColumnIndex, this.lastSortedAscending));
				this.lastSortedColumn = iColumnIndex;
			}
		}

		/// <summary>
		/// Sorts the list of variables by the range in the g variable list
		/// </summary>
		/// <param name="idToIndexMapping">Index of the column to sort on.</param>
		public void SortByIndexMapping(Dictionary<string, int> idToIndexMapping)
		{
			// Rows are ordered by their mapped index; rows missing from the mapping follow,
			// ordered by the case-folded axis name.
			this.UnderlyingModel.Sort(this.UnderlyingModel.Sentinel, false, new TextListComparerIndexMapping(idToIndexMapping));
		}

		/// <summary>
		/// Raises Itable changed
		/// </summary>
		/// <param name="e">wurscht</param>
		public void RaiseValueChanged(TreeTableModelEventArgs e)
		{
			// Only value changes, not plain updates, notify SelectionUpdated subscribers, and they
			// do so before the table change is raised.
			this.OnSelectionUpdated(e);
			this.RaiseChanged(e);
		}

		/// <summary>
		/// Raises ITable Data changed
		/// </summary>
		/// <param name="e">wurscht</param>
		public void RaiseValueUpdated(TreeTableModelEventArgs e)
		{
			this.RaiseChanged(e);
		}

		/// <summary>
		/// refresh event 
		/// </summary>
		/// <param name="e">wurscht</param>
		public void OnAllValuesChanged(EventArgs e)
		{
		}

		protected void OnSelectionUpdated(EventArgs e)
		{
			// Suppressed inside a BeginUpdate/EndUpdate block.
			if (this.updateCount == 0)
			{
				if (this.SelectionUpdated != null)
				{
					this.SelectionUpdated(this, e);
				}
			}
		}


		/// <summary>
		/// Provides the comparer for the sorting by index mapping
		/// </summary>
		private class TextListComparerIndexMapping : IComparer
		{
			private Dictionary<string, int> idToIndexMapping;

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="idToIndexMapping">Index of the column to sort on.</param>
			public TextListComparerIndexMapping(Dictionary<string, int> idToIndexMapping)
			{
				this.idToIndexMapping = idToIndexMapping;
			}

			/// <summary>
			/// Checks if one of the variable list nodes is a empty dummy node
			/// </summary>
			/// <param name="tln1">Node 1.</param>
			/// <param name="tln2">Node 2.</param>
			/// <param name="nResult">The return value of the empty variable list node comparison.</param>
			/// 
			/// <returns>
			/// One of the variale list nodes is a dummy node.
			/// </returns>
			private bool IsEmptyNode(AxisConnectionViewNode tln1, AxisConnectionViewNode tln2, out int nResult)
			{
				bool bFoundEntry = false;

				// Sort variablelist nodes with empty dummy nodes at the end of the list.
				if (tln1.IsEmpty && !tln2.IsEmpty)
				{
					bFoundEntry = true;
					nResult = 1;
				}
				else if (!tln1.IsEmpty && tln2.IsEmpty)
				{
					bFoundEntry = true;
					nResult = -1;
				}
				else
				{
					nResult = 0;
				}

				return bFoundEntry;
			}


			/// <summary>
			/// Compares two objects. 
			/// </summary>
			/// <param name="o1">First object to compare.</param>
			/// <param name="o2">Second object to compare.</param>
			/// 
			/// <returns>
			/// A negative integer, zero, or a positive integer as the first object
			/// is less than, equal to, or greater than the other object.
			/// </returns>
			public int Compare(object o1, object o2)
			{
				AxisConnectionViewNode tln1 = (AxisConnectionViewNode)o1;
				AxisConnectionViewNode tln2 = (AxisConnectionViewNode)o2;

				int i1 = 0, i2 = 0;
				bool b1 = this.idToIndexMapping != null && this.idToIndexMapping.TryGetValue(tln1.Axis, out i1);
				bool b2 = this.idToIndexMapping != null && this.idToIndexMapping.TryGetValue(tln2.Axis, out i2);
				if (b1 && b2)
				{
					return i1.CompareTo(i2);
				}
				if (b1 != b2)
				{
					return b1 ? -1 : 1;
				}

				// ToLower uses the current culture, so the order can depend on the user's locale.
				return String.Compare(tln1.Axis.ToLower(), tln2.Axis.ToLower());

			}
		}

		/// <summary>
		/// Provides the comparer for the sorting by column
		/// </summary>
		private class TextListColumnComparer : IComparer
		{
			/// <summary>
			/// The column index for the comparison.
			/// </summary>
			private int _iColumn = -1;

			/// <summary>
			/// The sorting direction for the comparison.
			/// </summary>
			private bool _bAscending = true;

			/// <summary>
			/// Initializes a new instance of the 
			/// <see cref="TextListColumnComparer"/> class.
			/// </summary>
			/// <param name="iColumnIndex">Column to sort.</param>
			/// <param name="bAscending">Sort ascending order if true, otherwise sort in descending order.</param>
			public TextListColumnComparer(int iColumnIndex, bool bAscending)
			{
				this._iColumn = iColumnIndex;
				this._bAscending = bAscending;
			}

			private bool IsStringANumber(string st)
			{
				if (string.IsNullOrEmpty(st))
				{
					return false;
				}

				for (int i = 0; i < st.Length; i++)
				{
					if ((st[i] < '0') || st[i] > '9')
					{
						if (st[i] != '-')
						{
							return false;
						}
					}
				}

				return true;
			}

			/// <summary>
			/// Checks if one of the variable list nodes is a empty dummy node
			/// </summary>
			/// <param name="tln1">Node 1.</param>
			/// <param name="tln2">Node 2.</param>
			/// <param name="nResult">The return value of the empty variable list node comparison.</param>
			/// 
			/// <returns>
			/// One of the variale list nodes is a dummy node.
			/// </returns>
			private bool IsEmptyNode(AxisConnectionViewNode tln1, AxisConnectionViewNode tln2, out int nResult)
			{
				bool bFoundEntry = false;

				// Sort variablelist nodes with empty dummy nodes at the end of the list.
				if (tln1.IsEmpty && !tln2.IsEmpty)
				{
					bFoundEntry = true;
					nResult = 1;
				}
				else if (!tln1.IsEmpty && tln2.IsEmpty)
				{
					bFoundEntry = true;
					nResult = -1;
				}
				else
				{
					nResult = 0;
				}

				return bFoundEntry;
			}

			/// <summary>
			/// Compares two objects. 
			/// </summary>
			/// <param name="o1">First object to compare.</param>
			/// <param name="o2">Second object to compare.</param>
			/// 
			/// <returns>
			/// A negative integer, zero, or a positive integer as the first object
			/// is less than, equal to, or greater than the other object.
			/// </returns>
			public int Compare(object o1, object o2)
			{
				AxisConnectionViewNode tln1 = (AxisConnectionViewNode)o1;
				AxisConnectionViewNode tln2 = (AxisConnectionViewNode)o2;

				// Check the empty dummy nodes
				int nResult = 0;
				// Empty rows sort last whatever the direction, because this result is returned
				// before the descending inversion.
				if (IsEmptyNode(tln1, tln2, out nResult))
				{
					return nResult;
				}

				// Compare the cells with different types.
				switch (this._iColumn)
				{
					// column of type string
					case 0:
						// Ordinal-style CompareTo on the raw name is case and culture sensitive,
						// unlike the index mapping comparer.
						nResult = tln1.Axis.CompareTo(tln2.Axis);
						break;

					// column of type ComboBox
					case 1:
						// Compared by display text, so two entries with the same text count as
						// equal.
						nResult = tln1.ConnectedSlave.ToString().CompareTo(tln2.ConnectedSlave.ToString());
						break;
				}

				// Node content are equal.
				if (nResult == 0)
				{
					// Equal rows return zero in both directions.
					return nResult;
				}

				// Invert result for descending sorting Order
				if ((_bAscending == false) && (nResult < 0))
				{
					nResult = 1;
				}
				else if ((_bAscending == false) && (nResult > 0))
				{
					nResult = -1;
				}

				return nResult;
			}
		}
	}
}
