using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.MotionNode;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System;
using System.Collections.Generic;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MotionAxisSelection
{
	/// <summary>
	/// The 'AxisConnectionViewNode' class contains the data of the view list.
	/// Implements the ITreeTableNode interface.
	/// </summary>
	internal class AxisConnectionViewNode : ITreeTableNode
	{
		private readonly AxisConnectionViewModel model;

		private Guid plcNode = Guid.Empty;

		/// <summary>
		/// Shown in the Functions column and used as the sort key for columns 0 and the index
		/// mapping.
		/// </summary>
		public string Axis   // could be a structure as part of the element
		{
			get;set;
		}

		/// <summary>
		/// Connected slave
		/// </summary>
		public AxisConnectionHelper.SlaveEntry ConnectedSlave   // could be a structure as part of the element
		{
			get;set;
		}

		public string ConnectedSlaveOnline // could be a structure as part of the element
		{
			get;set;
		}

		public string ControlledBy // could be a structure as part of the element
		{
			get;set;
		}



		public long ParamId // could be a structure as part of the element
		{
			get;set;
		}

		/// <summary>
		/// Chooses whether the dropdown lists encoders or drive slaves; fixed for the life of the
		/// row.
		/// </summary>
		public bool IsEncoder
		{
			get;
		}

		/// <summary>
		/// Axis name of the line
		/// </summary>
		public string Line
		{
			get
			{
				return Axis;
			}
		}

		/// <summary>
		/// Provides the index of the node in the tree.
		/// </summary>
		private int Index
		{
			get
			{
				// Unused here; it walks the sentinel's children on every read.
				return model.Sentinel.GetIndex(this);
			}
		}

		/// <summary>
		/// Is this node empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				// Needs ConnectedSlave to be non-null, which the constructor enforces but the
				// setters do not.
				return (string.IsNullOrEmpty(this.Axis) && string.IsNullOrEmpty(this.ConnectedSlave.ToString()));
			}
		}


		public AxisConnectionViewNode(AxisConnectionViewModel model, string stAxis, AxisConnectionHelper.SlaveEntry stConnectedSlave, string stconnectedSlaveOnline, string stControlledBy, long ParamId, bool IsEncoder)
		{

			// Null arguments are rejected here, except the axis name, which may be null and then
			// counts toward IsEmpty.
			this.model = model ?? throw new ArgumentNullException("model");
			this.Axis = stAxis;
			this.ConnectedSlave = stConnectedSlave ?? throw new ArgumentNullException("stConnectedSlave");
			this.ConnectedSlaveOnline = stconnectedSlaveOnline ?? throw new ArgumentNullException("stconnectedSlaveOnline");
			this.ControlledBy = stControlledBy ?? throw new ArgumentNullException("stControlledBy");
			this.ParamId = ParamId;
			this.IsEncoder = IsEncoder;
			// Captured once; a later Load with another PLC does not update rows built earlier.
			this.plcNode = model.plcNode;
		}
		/// <summary>
		/// Changes the Selected Value.
		/// </summary>
		/// <param name="Connection">New connection value.</param>
		public void ChangeDefaultConnection(AxisConnectionHelper.SlaveEntry Connection)
		{
			this.ConnectedSlave = Connection;
			// Reported as an update only, so SelectionUpdated is not raised for this programmatic
			// change.
			this.RaiseValueUpdated(this);
		}

		/// <summary>
		/// Triggers a refresh event
		/// </summary>
		public void RefreshSelectionList()
		{
			this.RaiseValueUpdated(this);
		}


		/// <summary>
		/// Creates an object of treetable model event args.
		/// </summary>
		/// <param name="oldNode">Node object.</param>
		/// 
		/// <returns>
		/// Event arguments of the tree table model.
		/// </returns>
		private TreeTableModelEventArgs CreateEventArgs(ITreeTableNode oldNode)
		{
			// oldNode is ignored; every event carries this node with column -1, meaning the whole
			// row.
			return new TreeTableModelEventArgs(null, -1, this);
		}

		/// <summary>
		/// Raises the treetable model event to indicate a value change.
		/// </summary>
		/// <param name="oldNode">Node object.</param>
		private void RaiseValueChanged(ITreeTableNode oldNode)
		{
			model.RaiseValueChanged(this.CreateEventArgs(oldNode));
		}

		/// <summary>
		/// Raises the treetable model event to indicate a value update.
		/// </summary>
		/// <param name="oldNode">Node object.</param>
		private void RaiseValueUpdated(ITreeTableNode oldNode)
		{
			model.RaiseValueUpdated(this.CreateEventArgs(oldNode));
		}

		#region ITreeTableNode Members

		/// <summary>
		/// Is true if node has childnodes, else false.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the number of children.
		/// </summary>
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns the parent node of this node, null if this node has no parent.
		/// </summary>
		public ITreeTableNode Parent
		{
			get
			{
				// Every row is a root row, so its parent is always the model's sentinel.
				return this.model.Sentinel;
			}
		}

		/// <summary>
		/// Returns the child node at the given index.
		/// </summary>
		/// <param name="nIndex">Node index.</param>
		/// 
		/// <returns>
		/// Returns null.
		/// </returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		/// <summary>
		/// Returns the index of the node among this node's children.
		/// </summary>
		/// <param name="node">Node object.</param>
		/// 
		/// <returns>
		/// Returns -1.
		/// </returns>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Gets the value of the node in the given column.
		/// </summary>
		/// <param name="nColumnIndex">Column index of the node.</param>
		/// 
		/// <returns>
		/// The current value of the node. A string is a representation 
		/// of value without explicit editor, object passed implements 
		/// the <see cref="FixedChoiceCellTreeTableViewCellData"/>
		/// interface use the dropdown list editor.
		/// </returns>
		public object GetValue(int nColumnIndex)
		{
			switch ((AxisConnectionViewModel.ColTypeIndex)nColumnIndex)
			{
				case AxisConnectionViewModel.ColTypeIndex.Functions:
					return this.Axis;

				case AxisConnectionViewModel.ColTypeIndex.Online:
					return this.ConnectedSlaveOnline;

				case AxisConnectionViewModel.ColTypeIndex.IsUsedAs:
					return this.ControlledBy;

				case AxisConnectionViewModel.ColTypeIndex.Default:

					// The free slave list is fetched again on every call, so each repaint or edit
					// queries the helper.
					var stSlaveList = AxisConnectionHelper.Instance.GetUnconnectedSlaves(this.plcNode, this.ConnectedSlave, this.IsEncoder);
					var list = new List<string>();
					int chosen = 0;
					// Entry 0 is always blank and means no connection; real slaves start at index
					// 1.
					list.Add(string.Empty);
					if (stSlaveList != null && stSlaveList.Count > 0)
					{
						for (var i = 0; i < stSlaveList.Count; i++)
						{
							var slaveEntry = stSlaveList[i];
							list.Add(slaveEntry.ToString());
							// Matched by display text; if the current slave is not among the free
							// entries, chosen stays 0 and the blank entry shows.
							if (this.ConnectedSlave.ToString() == slaveEntry.ToString())
							{
								// For example, a match at i = 2 selects item 3, since the blank
								// entry sits in front.
								chosen = i + 1;                     // the current connection might be outdated -> noting will be selected
							}
						}
					}

					return new FixedChoiceCellTreeTableViewCellData(chosen, list);

				default:
					return "";
			}
		}

		/// <summary>
		/// Indicates if cell in column is editable.
		/// </summary>
		/// <param name="nColumnIndex">Column index of the cell.</param>
		/// 
		/// <returns>
		/// Returns true if editable, else false.
		/// </returns>
		public bool IsEditable(int nColumnIndex)
		{
			// Only the Default column can be edited, and only while the editor is offline.
			return ((AxisConnectionViewModel.ColTypeIndex)nColumnIndex == AxisConnectionViewModel.ColTypeIndex.Default) && !this.model.DisableCellEdit;
		}

		/// <summary>
		/// Sets the value of the node in the given column.
		/// </summary>
		/// <param name="nColumnIndex">Column index of the node.</param>
		/// <param name="value">Modified value of the node.
		///  The value passed could implement the
		///  <see cref="FixedChoiceCellTreeTableViewCellData"/> interface
		/// </param>
		public void SetValue(int nColumnIndex, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(("value"));
			}

			switch ((AxisConnectionViewModel.ColTypeIndex)nColumnIndex)
			{
				case AxisConnectionViewModel.ColTypeIndex.Functions:
					this.Axis = (string)value;
					this.RaiseValueUpdated(this);
					break;


				case AxisConnectionViewModel.ColTypeIndex.Online:
					this.ConnectedSlaveOnline = (string)value;
					this.RaiseValueUpdated(this);
					break;

				case AxisConnectionViewModel.ColTypeIndex.IsUsedAs:
					this.ControlledBy = (string)value;
					this.RaiseValueUpdated(this);
					break;

				case AxisConnectionViewModel.ColTypeIndex.Default:
					var chosenEntry = value as FixedChoiceCellTreeTableViewCellData;
					if (chosenEntry == null)
					{
						throw new ArgumentException("value");
					}
					AxisConnectionHelper.SlaveEntry slave;
					// Selection 0 (the blank entry) or any out-of-range index clears the
					// connection to an empty entry with id 0.
					if (chosenEntry.Selection <= 0 || chosenEntry.Selection >= chosenEntry.Items.Count)
					{
						slave = new AxisConnectionHelper.SlaveEntry(string.Empty, 0);
					}
					else
					{
						var slaveString = (string)(chosenEntry.Items[chosenEntry.Selection]);
						// The text is turned back into an entry through the helper, so it has to
						// match the text GetValue put in the list.
						slave = AxisConnectionHelper.Instance.GetSlaveEntry(this.plcNode, slaveString, this.IsEncoder);
					}
					// Compared by text so picking the same slave again raises no event and leaves
					// the stored entry as it is.
					if (this.ConnectedSlave.ToString() != slave.ToString())
					{
						this.ConnectedSlave = slave;
						// Unlike the other columns this raises a value change, which also fires
						// SelectionUpdated.
						this.RaiseValueChanged(this);
					}
					break;

			}
		}

		/// <summary>
		/// Swaps the position of the nodes inside the tree.
		/// </summary>
		/// <param name="nIndex1">Index of the first node.</param>
		/// <param name="nIndex2">Index of the second node which should swap the position.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// this method is not used here
		}
		#endregion
	}
}
