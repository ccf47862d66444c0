/*
 * Fills a five-column tree table with one root row for each connection of the remote adapters held
 * by a NetworkOverviewModel, and writes edited connections back through a connector. Initialize
 * defines the columns when the model is constructed. Load stores the connector and calls
 * ConnectionRefill, which clears the rows and rebuilds them from all adapters or from only those
 * whose product name matches a given list. Save writes the connections of a changed adapter back
 * through the connector.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Scanner
{
	public class ConnectionsTreeModel : AbstractTreeTableModel
	{

		/// <summary>
		/// These column indexes follow the order of the AddColumn calls in Initialize and repeat
		/// the indexes NOConnectionNode uses in GetValue, so all three must change together.
		/// </summary>
		public const int COLIDX_CONNECTIONNAME = 0;
		public const int COLIDX_RPI = 1;
		public const int COLIDX_CONNECTIONPATH = 2;
		public const int COLIDX_CONNECTIONTYPE = 3;
		public const int COLIDX_ADAPTER = 4;
		#region Properties
		public IConnector Connector { get; internal set; }
		public ArrayList Connections { get; set; } = new ArrayList();

		readonly List<NORemoteAdapter> _remoteViewAdapters = new List<NORemoteAdapter>();
		private readonly NetworkOverviewModel Model;

		#endregion
		public ConnectionsTreeModel(IConnector con, NetworkOverviewModel model)
		{
			Model = model;
			Connector = con;
			Initialize();
		}

		public IConnectorEditor Editor { get; set; }

		private void Initialize()
		{
			UnderlyingModel.AddColumn(Strings.TreetableColumnConnectionName, HorizontalAlignment.Left, ParamSelectRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnRPI, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(Strings.TreetableColumnPath, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnConnectionType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnAdapter, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public void AddConnection(NOConnectionNode item)
		{
			try
			{
				UnderlyingModel.AddRootNode(item);
			}
			catch
			{
			}
		}

		public void ConnectionRefill(System.Collections.Generic.List<EthernetIPDevice> adapterlist = null)
		{

			try
			{
				UnderlyingModel.ClearRootNodes();
				_remoteViewAdapters.Clear();

				// A null or empty list shows every adapter. Otherwise each list entry takes the
				// first adapter with the same product name, so an entry with no match adds nothing
				// and a repeated name adds the same adapter twice.
				if (adapterlist == null || adapterlist.Count == 0)
				{
					_remoteViewAdapters.AddRange(Model.RemoteAdapters);
					
				}
				else
				{
					foreach (var adp in adapterlist)
					{
						foreach (var model in Model.RemoteAdapters)
						{
							if (model.Device.GetProductname() == adp.GetProductname())
							{
								// The copy shares the Device and the Connections list with the
								// model's adapter, so the rows edit the same connection objects.
								// Its Changed flag starts false.
								NORemoteAdapter newadapter = new NORemoteAdapter();
								newadapter.Device = model.Device;
								newadapter.Connections = model.Connections;
								_remoteViewAdapters.Add(newadapter);
								break;
							}
						}
					}
				}
				foreach (var adapter in _remoteViewAdapters)
				{
					AddConnectionFromAdapter(adapter);
				}


			}
			catch
			{
			}


		}

		public void AddConnectionFromAdapter(NORemoteAdapter adapter)
		{
			foreach (EthernetIpConnection connection in adapter.Connections)
			{
				NOConnectionNode item = new NOConnectionNode(this, connection, adapter.Device);
				AddConnection(item);
			}

		}

		public void Load(IConnector con)
		{
			Connector = con;
			ConnectionRefill();	
		}

		/// <summary>
		/// Returns true only when an adapter is found whose Changed flag is set and whose product
		/// name matches the device built from the connector. Only the first such adapter is
		/// written, and its flag is then cleared.
		/// </summary>
		internal bool Save(IConnector con)
		{
			var oPlcAdapter = new EthernetIPDevice(con);

			foreach (var model in Model.RemoteAdapters)
			{
				if (model.Device.GetProductname() == oPlcAdapter.GetProductname() && model.Changed)
				{
					oPlcAdapter.SaveAllConnectionsToConfig(con, model.Connections);
					model.Changed = false;
					return true;
				}
			}
			return false;
		}
	}

}
