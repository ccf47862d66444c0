/*
 * Tree-table model and row type behind the overview page. The model builds its columns from the
 * online and auto-configuration flags and keeps a map from view column index to fixed node column
 * ids, so rows answer GetValue, IsEditable and SetValue whichever columns exist. Rows hold display
 * strings set by the page and link themselves into their parent's child list on construction; the
 * model only announces additions and changes to the view.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	internal class EthercatMasterOverviewModel : AbstractTreeTableModel
	{
		public TreeTableView View { get; private set; }

		/// <summary>
		/// Offline without auto configuration the map is [0, 1]; online without it [0, 1, 3, 4], so
		/// view column 2 shows the state.
		/// </summary>
		private readonly List<int> _columnMap = new List<int>();
		public int MapColumn(int nColumnIndex)
		{
			return _columnMap[nColumnIndex];
		}

		public void AddNode(MasterOverviewNode node)
		{
			try
			{
				View.BeginUpdate();
				UnderlyingModel.AddRootNode(node);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.Message);
			}
			finally
			{
				View.EndUpdate();
			}
		}

		public void AddChildNode(MasterOverviewNode parent, MasterOverviewNode node)
		{
			try
			{
				View.BeginUpdate();
				// The node is already in the parent's list, so GetIndex gives its position;
				// ExpandAll keeps the tree open after each insertion.
				RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
				View.ExpandAll();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.Message);
			}
			finally
			{
				View.EndUpdate();
			}
		}

		public void RaiseChanged(MasterOverviewNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			int nIndex;
			if (node.Parent != null)
			{
				nIndex = node.Parent.GetIndex(node);
			}
			else
			{
				// Root nodes have no parent, so their index comes from the sentinel.
				nIndex = UnderlyingModel.Sentinel.GetIndex(node);
			}
			RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
		}

		public EthercatMasterOverviewModel(TreeTableView view, bool bIsOnline, bool bAutoConfig)
		{
			View = view;
			UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_columnMap.Add(MasterOverviewNode.COLUMN_IMAGENAME);
			UnderlyingModel.AddColumn(Strings.ColumnAddress, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			_columnMap.Add(MasterOverviewNode.COLUMN_ADDRESS);
			if (bAutoConfig)
			{
				// The last argument differs only for this column: it is true only offline.
				UnderlyingModel.AddColumn(Strings.ColumnIdentificationAddress, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, !bIsOnline);
				_columnMap.Add(MasterOverviewNode.COLUMN_IDENTIFICATIONADDRESS);
			}
			if (bIsOnline)
			{
				UnderlyingModel.AddColumn(Strings.ColumnState, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				_columnMap.Add(MasterOverviewNode.COLUMN_OP);
				UnderlyingModel.AddColumn(Strings.ColumnCRC, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
				_columnMap.Add(MasterOverviewNode.COLUMN_CRC);
			}
		}

		internal void AdjustColumnWidths()
		{
			for (int i = 0; i < View.Columns.Count; i++)
			{
				View.AdjustColumnWidth(i, true);
			}
		}

		public void ClearAll()
		{
			UnderlyingModel.ClearRootNodes();
		}
	}

	internal class MasterOverviewNode : ITreeTableNode
	{
		/// <summary>
		/// Column ids stored in _columnMap; GetValue switches on the same numbers.
		/// </summary>
		internal const int COLUMN_IMAGENAME = 0;
		internal const int COLUMN_ADDRESS = 1;
		internal const int COLUMN_IDENTIFICATIONADDRESS = 2;
		internal const int COLUMN_OP = 3;
		internal const int COLUMN_CRC = 4;

		private readonly LList<ITreeTableNode> _liChilds = new LList<ITreeTableNode>();
		private readonly MasterOverviewNode _parent;
		/// <summary>
		/// Ports expected to be linked, filled by the page while building: always 0, plus ports for
		/// children and chained siblings.
		/// </summary>
		private readonly LList<byte> _liRequiredPorts = new LList<byte>();

		internal IIoProvider Ioprovider { get; set; }
		internal LList<byte> RequiredPorts { get { return _liRequiredPorts; } }

		internal string Address { get; set; }
		internal string State { get; set; }
		internal string Crc { get; set; }
		internal string AliasAddress { get; set; }
		internal string IncrementAddress { get; set; }

		private readonly Image _image;
		private readonly String _stName;

		internal EthercatMasterOverviewModel Model { get; set; }

		public MasterOverviewNode(EthercatMasterOverviewModel model, MasterOverviewNode parent, IIoProvider ioprovider, Image image, String stName)
		{
			Model = model;
			State = String.Empty;
			Crc = String.Empty;
			Address = String.Empty;
			IncrementAddress = String.Empty;
			AliasAddress = string.Empty;
			_image = image;
			_stName = stName;
			Ioprovider = ioprovider;
			_parent = parent;
			if (_parent != null)
			{
				// Registering here lets parent.GetIndex find this node before the model raises the
				// insertion.
				_parent._liChilds.Add(this);
			}
		}

		public int ChildCount
		{
			get { return _liChilds.Count; }
		}

		public bool HasChildren
		{
			get { return (_liChilds.Count > 0); }
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _liChilds[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _liChilds.IndexOf(node);
		}

		public object GetValue(int nColumnIndex)
		{
			switch (Model.MapColumn(nColumnIndex))
			{
				case 0:
					return new IconLabelTreeTableViewCellData(_image, _stName);
				case 1:
					return Address;
				case 2:
					return AliasAddress;
				case 3:
					return State;
				case 4:
					return Crc;
				default:
					return String.Empty;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Only the identification address column is editable, and only when it already holds a
			// value.
			return Model.MapColumn(nColumnIndex) == 2 && !string.IsNullOrEmpty(AliasAddress);
		}

		public void SetValue(int nColumnIndex, object value)
		{
			ushort usAlias;
			// Input must parse as 0 to 65535, otherwise it is ignored; "0012" is stored as "12",
			// "70000" is rejected.
			if (Model.MapColumn(nColumnIndex) == 2 && ushort.TryParse(value.ToString(), out usAlias))
			{
				AliasAddress = usAlias.ToString();
				Model.RaiseChanged(this);
			}
		}

		/// <summary>
		/// Empty, so reordering has no effect.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{}
	}
}
