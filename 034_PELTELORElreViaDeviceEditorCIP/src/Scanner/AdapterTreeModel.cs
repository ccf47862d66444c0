/*
 * Shows the remote adapters of a network overview in a two-column tree table (name and IP address)
 * and writes edited IP addresses back into device connectors. Load keeps the connector and
 * rebuilds the root nodes from the owning NetworkOverviewModel's RemoteAdapters list, so that list
 * has to be filled before Load runs; NetworkOverviewModel.LoadData calls FillAdapterList first for
 * this reason. Each NOAdapterNode calls RaiseChanged after an edit. Save reads the node at a given
 * root position and copies its IPAddress into host parameter 256 when the two differ.
 */
using System;

using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.MultiLanguage;
using PELTELOR.ElreVia.Core.Log;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Scanner
{
    public class AdapterTreeModel : AbstractTreeTableModel
    {
        #region private fields

        /// <summary>
        /// Owning overview model; its RemoteAdapters list is the source of the nodes each time
        /// AdapterRefill runs.
        /// </summary>
        private readonly NetworkOverviewModel Model;

        #endregion

        #region public Properties

        public IConnector Connector { get; internal set; }

        #endregion

        #region ctors

        public AdapterTreeModel(IConnector con, NetworkOverviewModel model)
        {
            Model = model;
            Connector = con;
            Initialize();
           
        }

        #endregion

        #region private methods

        private void Initialize()
        {
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // The IP column gets an IP-address cell editor; NOAdapterNode.IsEditable reports only
            // this column (index 1) as editable.
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnIPAddress, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, new IPAddressCellEditor(), true);
        }

        public void AddAdapter(NOAdapterNode item)
        {
            try
            {
                // An exception while adding is swallowed, so the adapter is just missing from the
                // tree.
                this.UnderlyingModel.AddRootNode(item);
            } 
            catch{}
            
        }

        public void RaiseChanged(NOAdapterNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // NOAdapterNode.Parent always returns null, so for adapter nodes the index is looked
            // up among the sentinel's root children.
            int idx = node.Parent != null ? node.Parent.GetIndex(node) : this.UnderlyingModel.Sentinel.GetIndex(node);

            base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, idx, node));
        }
        #endregion

        public void AdapterRefill()
        {
            try
            {
                // Clearing first stops repeated loads from duplicating rows; an exception part way
                // through leaves only the adapters added so far.
                this.UnderlyingModel.ClearRootNodes();
                foreach (NORemoteAdapter adapter in Model.RemoteAdapters)
                {
                    // Root order follows RemoteAdapters order, which Save depends on when it looks
                    // a node up by index.
                    NOAdapterNode newNode = new NOAdapterNode(this, adapter.Device);
                    AddAdapter(newNode);
                }
            }
            catch
            { }
        }

        public void Load(IConnector con)
        {
            this.Connector = con;
            AdapterRefill();
        }

        public bool Save(IConnector con, int index)
        {
             //fill Hostconfigurations with AdapterModel ( Input must be IConnector = Configuration Connector )
            //stack Ip, Subnetmask, Gateway, DnsServer->if EnableDhcp==false : ip,subnet,gateway
            if (con != null)
            {
                // Only connectors that carry parameter 256 are updated; for any other connector
                // Save returns false.
                if (con.HostParameterSet.Contains(256)) //con=IConnectorConfiguration
                {
                    // index is a root-node position; SaveData passes a counter that advances once
                    // per child of the scanner connector.
                    NOAdapterNode item = base.Sentinel.GetChild(index) as NOAdapterNode;

                    var ipParam = (IDataElement)con.HostParameterSet.GetParameter(256);

                    if (ipParam.Value != item.IPAddress)
                    {
                        ipParam.Value = item.IPAddress;
                        return true;
                    }
                }
            }
            // False when con is null, parameter 256 is absent, or the value already matches.
            return false;
        }

    }
}
