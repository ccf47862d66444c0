/*
 * Holds one remote adapter's device and connection list, and presents one EtherNet/IP connection
 * as a root row of the connections tree table. GetValue maps each column index to a connection
 * property, and the RPI cell is the only editable one. SetValue clamps a new RPI into the
 * connection's allowed range and then asks the owning ConnectionsTreeModel to raise a change
 * event.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Scanner
{
	public class NORemoteAdapter
	{
		public EthernetIPDevice Device { get; set; }
		public System.Collections.ArrayList Connections { get; set; }
		/// <summary>
		/// ConnectionsTreeModel.Save writes only an adapter with this flag set, and clears the flag
		/// after writing.
		/// </summary>
		public bool Changed { get; set; }

		public NORemoteAdapter()
		{
		}
	}


	public class NOConnectionNode : ITreeTableNode2
	{

		#region Properties
		public EthernetIpConnection Connection { get; set; }
		public EthernetIPDevice Adapter => _adapter;

		public const int COLIDX_CONNECTIONNAME = 0;
		public const int COLIDX_RPI = 1;
		public const int COLIDX_CONNECTIONPATH = 2;
		public const int COLIDX_CONNECTIONTYPE = 3;
		public const int COLIDX_ADAPTER = 4;
		protected List<ITreeTableNode> _children = new List<ITreeTableNode>();
		protected int _childCount = 0;

		readonly ConnectionsTreeModel _model;
		readonly EthernetIPDevice _adapter;


		#endregion

		public NOConnectionNode(ConnectionsTreeModel connectionsTreeModel, EthernetIpConnection connection, EthernetIPDevice adapter)
		{

			Connection = connection;
			_adapter = adapter;
			_model = connectionsTreeModel;
		}

		public void AddChild(ITreeTableNode node)
		{
			_children.Add(node);
			_childCount++;
		}

		public int ChildCount => _childCount;

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == COLIDX_CONNECTIONNAME)
				return Connection.ConnectionName;
			if (nColumnIndex == COLIDX_RPI)
				return Connection.Rpi;
			if (nColumnIndex == COLIDX_CONNECTIONPATH)
				return Connection.ConnectionPath;
			if (nColumnIndex == COLIDX_CONNECTIONTYPE)
				return Connection.ToNetworkConnectionParameters.ConnectionType;
			if (nColumnIndex == COLIDX_ADAPTER)
				return _adapter.GetProductname();

			return string.Empty;
		}

		public bool IsEditable(int nColumnIndex)
		{
			// An RPI of 0 keeps the cell read-only, so that connection's interval cannot be
			// changed here.
			return ((nColumnIndex == COLIDX_RPI) && (Connection.Rpi != 0));
		}

		public ITreeTableNode Parent => null;

		public bool HasChildren => _childCount > 0;

		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == COLIDX_RPI)
			{
				uint rpi;
				// If parsing fails, rpi stays 0, and the clamp below then stores MinRpi whenever
				// MinRpi is above 0. For example, with MinRpi 2000 and MaxRpi 10000, input 50000
				// stores 10000 and input 500 stores 2000.
				uint.TryParse(value.ToString(), out rpi);
				if (rpi > Connection.MaxRpi)
					Connection.Rpi = Connection.MaxRpi;
				else if (rpi < Connection.MinRpi)
					Connection.Rpi = Connection.MinRpi;
				else
					Connection.Rpi = rpi;

				// The event is raised after every RPI edit, including one that was clamped, so
				// listeners see the value that was actually stored.
				_model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		public string GetToolTipText(int nColumnIndex)
		{
			// The connection path uses ?. so a null path appends nothing instead of throwing. The
			// other properties are read directly.
			return Strings.TreetableColumnConnectionName + ": \t" + Connection.ConnectionName +
					"\n" + Strings.TreetableColumnInputSize + ": \t" + Connection.ToSize.ToString() +
					"\n" + Strings.TreetableColumnOutputSize + ": \t" + Connection.OtSize.ToString() +
					"\n" + Strings.TreetableColumnConfig1Size + ": \t" + Connection.ProxyConfigSize.ToString() +
					"\n" + Strings.TreetableColumnConfig2Size + ": \t" + Connection.TargetConfigSize.ToString() +
					"\n" + Strings.TreetableColumnTransportType + ": \t\t" + Connection.ApplicationType.ToString() +
					"\n" + Strings.TooltipOTConnectiontype+": \t" + Connection.ToNetworkConnectionParameters.ConnectionType.ToString() +
					 "\n" + Strings.TooltipTOConnectiontype + ": \t" + Connection.OtNetworkConnectionParameters.ConnectionType.ToString() +
					 "\n" + Strings.ConnectionPath+ ": \t\t" + Connection.ConnectionPath?.ToString();
		}
	}
}
