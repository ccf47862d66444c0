/*
 * Builds the tree-table model behind the configuration parameter editor. The model has eight fixed
 * columns and is filled either per EtherNet/IP connection or from a single configuration assembly.
 * In connection mode each connection becomes a root group holding its path parameters and its
 * proxy and target configuration assemblies, and assembly parameters can be nested by their first
 * group. Refill rebuilds all rows from the current mode and the ShowParamGroups flag. RaiseChanged
 * and Invalidate let the hosting control push node-level or whole-tree refreshes to the view.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    internal class ConfigParameterUsrPrmTreeModel : AbstractTreeTableModel
    {
        /// <summary>
        /// These indices follow the order of the AddColumn calls in Initialize; reordering one
        /// requires changing the other.
        /// </summary>
        public const int COLIDX_PARAMETER = 0;
        public const int COLIDX_VALUE = 1;
        public const int COLIDX_UNITSTRING = 2;
        public const int COLIDX_DATATYPE = 3;
        public const int COLIDX_MINVALUE = 4;
        public const int COLIDX_MAXVALUE = 5;
        public const int COLIDX_DEFAULTVALUE = 6;
        public const int COLIDX_HELPSTRING = 7;

        public IConnectorEditor Editor;

        /// <summary>
        /// Non-null selects connection mode in Refill, which then ignores _cfgAssem.
        /// </summary>
        public List<EthernetIpConnection> _connections;
        private readonly CIPAssembly _cfgAssem;
        /// <summary>
        /// Rebuilt on every connection-mode refill. It records only path parameter nodes, not the
        /// nodes made from proxy or target assemblies.
        /// </summary>
        private Dictionary<EthernetIpConnection, List<UsrPrmNode>> _connectionParameterNodes;

        public ConfigParameterUsrPrmTreeModel(IConnectorEditor editor, List<EthernetIpConnection> connections, bool showRawValue, bool showParamGroups)
        {
            this._connections = connections;
            this.Editor = editor;
            // Set before Initialize because Initialize calls Refill, and CreateConfigParamNodes
            // reads this flag.
            this.ShowParamGroups = showParamGroups;
            Initialize(this.Editor, showRawValue);
        }

        public ConfigParameterUsrPrmTreeModel(IConnectorEditor editor, CIPAssembly CfgAssembly, bool showRawValue, bool showParamGroups)
        {
            this._cfgAssem = CfgAssembly;
            this.Editor = editor;
            this.ShowParamGroups = showParamGroups;
            Initialize(this.Editor, showRawValue);
        }

        private void Initialize(IConnectorEditor editor, bool showRawValue)
        {
            this.Editor = editor;
            ShowRawValues = showRawValue;
            UnderlyingModel.AddColumn(Strings.TreetableParameterColumn, HorizontalAlignment.Left, ParamSelectRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableValueColumn, HorizontalAlignment.Left, GenericCellTreeTableViewRenderer.Generic, Controls.CIPParameterValueEditor.ValueEditor, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnUnitString, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableDataTypeColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnMinimum, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnMaximum, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnDefault, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnHelpString, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // The container starts with two empty data images and takes the raw-value flag as it
            // is at this moment.
            UsrPrm = new UsrPrmContainer(new Dictionary<Int32, Byte[]>(), new Dictionary<Int32, Byte[]>(), this.ShowRawValues);

            Refill();
        }

        public void Refill()
        {
            this.UnderlyingModel.ClearRootNodes();
            if (_connections != null)
            {
                RefillConnectionConfigData();
                return;
            }
            // Assembly mode produces rows only for an assembly with a positive size and a
            // non-empty link path; otherwise the tree stays empty.
            if (_cfgAssem != null && _cfgAssem.Size > 0 && _cfgAssem.LinkPath.Length > 0)
            {
                RefillConfigAssembly();
            }
        }

        private void RefillConnectionConfigData()
        {
            _connectionParameterNodes = new Dictionary<EthernetIpConnection, List<UsrPrmNode>>();
            foreach (EthernetIpConnection connection in this._connections)
            {
                // One root group per connection, filled in a fixed order: path parameters, then
                // proxy config, then target config.
                UsrPrmGroupNode connectionConfigGroup = new UsrPrmGroupNode(connection.ConnectionName);

                RefillConnectionParameters(connection, connectionConfigGroup);
                RefillProxyConfig(connection, connectionConfigGroup);
                RefillTargetConfig(connection, connectionConfigGroup);

                // Connections that contribute nothing are left out of the tree.
                if (connectionConfigGroup.HasChildren)
                {
                    UnderlyingModel.AddRootNode(connectionConfigGroup);
                }
            }
        }

        //filling structure and nodes for TargetConfigData
        private void RefillTargetConfig(EthernetIpConnection connection, UsrPrmGroupNode connectionConfigGroup)
        {
            // The group node is added whenever the size is positive, even with no assembly or no
            // parameters. An empty target group still counts as a child and keeps the connection
            // visible.
            if (connection.TargetConfigSize <= 0) return;

            UsrPrmGroupNode targetConfigData = new UsrPrmGroupNode(Strings.TargetConfigData);
            connectionConfigGroup.AddChild(targetConfigData);
            if (connection.TargetConfigAssembly != null &&
                connection.TargetConfigAssembly.AssemblyParameters.Count > 0)
            {
                CreateConfigParamNodes(targetConfigData, connection.TargetConfigAssembly);
            }
        }

        //filling structure and nodes for ProxyConfigData
        private void RefillProxyConfig(EthernetIpConnection connection, UsrPrmGroupNode connectionConfigGroup)
        {
            if (connection.ProxyConfigSize <= 0) return;

            UsrPrmGroupNode proxyConfigData = new UsrPrmGroupNode(Strings.ProxyConfigData);
            connectionConfigGroup.AddChild(proxyConfigData);
            if (connection.ProxyConfigAssembly != null &&
                connection.ProxyConfigAssembly.AssemblyParameters.Count > 0)
            {
                CreateConfigParamNodes(proxyConfigData, connection.ProxyConfigAssembly);
            }
        }

        //filling nodes for ConnectionPath
        private void RefillConnectionParameters(EthernetIpConnection connection, UsrPrmGroupNode connectionConfigGroup)
        {
            var pathParameters = connection.GetPathParameters();
            if (!pathParameters.Any()) return;

            var node = new UsrPrmGroupNode(Strings.ConnectionPathParameters);
            var parameterNodes = pathParameters.Select(paramInfo => new UsrPrmNode(this, connection, paramInfo.Item1, paramInfo.Item2)).ToList();

            foreach (var uiParamNode in parameterNodes)
            {
                node.AddChild(uiParamNode);
            }

            // Dictionary.Add throws ArgumentException if the same connection appears twice in the
            // list with path parameters.
            _connectionParameterNodes.Add(connection, parameterNodes);

            connectionConfigGroup.AddChild(node);
        }

        public List<CIPParameter> GetParametersOfConnection(EthernetIpConnection connection)
        {
            List<UsrPrmNode> nodes = new List<UsrPrmNode>();
            // When the key is missing, TryGetValue sets nodes to null, and the ?. below then
            // returns an empty list. When the dictionary is null, the call is skipped and the
            // initial empty list is used.
            _connectionParameterNodes?.TryGetValue(connection, out nodes);

            return nodes?.Select(node => node.Param).ToList() ?? new List<CIPParameter>();
        }

        /// <summary>
        /// Returns all nodes with the given CIPParameter.ParamKey
        /// </summary>
        public IEnumerable<UsrPrmNode> GetNodesByParamKey(string paramKey)
        {
            // Matching ignores case through ToLowerInvariant on both sides. Only connection path
            // nodes are searched, so assembly mode always yields an empty list.
            return _connectionParameterNodes?.SelectMany(entry => entry.Value).Where(node => node.Param.ParamKey.ToLowerInvariant().Equals(paramKey.ToLowerInvariant())).ToList() ?? new List<UsrPrmNode>();
        }


        /// <summary>
        /// Only the first group of a parameter is used, and group names are compared
        /// case-sensitively. Example: A (group G1), B (no group), C (G1) become G1 {A, C} followed
        /// by B. Groups come first, in order of first appearance, then the ungrouped parameters in
        /// assembly order.
        /// </summary>
        private void CreateConfigParamNodes(UsrPrmGroupNode parentNode, CIPAssembly assembly)
        {
            var groupNodes = new List<UsrPrmGroupNode>();
            var paramNodes = new List<UsrPrmNode>();
            foreach (AssemblyParameter asmPara in assembly.AssemblyParameters)
            {
                if (ShowParamGroups && asmPara.Groups.Any())
                {
                    var group = asmPara.Groups.First();
                    var treeGroup = groupNodes.FirstOrDefault(item => item.Name.Equals(group.GroupName));
                    if (treeGroup == null)
                    {
                        treeGroup = new UsrPrmGroupNode(group.GroupName);
                        groupNodes.Add(treeGroup);
                    }
                    treeGroup.AddChild(new UsrPrmNode(this, asmPara));
                }
                else
                {
                    paramNodes.Add(new UsrPrmNode(this, asmPara));
                }
            }
            groupNodes.ForEach(parentNode.AddChild);
            paramNodes.ForEach(parentNode.AddChild);
        }

        /// <summary>
        /// Adds the writable parameters of the assembly as flat root nodes; grouping is not applied
        /// in this mode.
        /// </summary>
        private void RefillConfigAssembly()
        {
            foreach (AssemblyParameter cfgParam in _cfgAssem.AssemblyParameters)
            {
                if (!cfgParam.IsReadOnly)
                {
                    var cfgNode = new UsrPrmNode(this, cfgParam);
                    UnderlyingModel.AddRootNode(cfgNode);
                }
            }
        }
        public IUsrPrmContainer UsrPrm
        {
            get;
            set;
        }

        public bool ShowRawValues
        {
            get;
            set;
        }

        public bool ShowParamGroups
        {
            get;
            set;
        }

        /// <summary>
        /// Immediately raises TreetableModelChanged event for the specified node.
        /// </summary>
        /// <param name="node">Node.</param>
        /// <exception cref="ArgumentNullException"><paramref name="node"/> is null.</exception>
        public void RaiseChanged(ITreeTableNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            // Top-level nodes have no parent, so their index is looked up in the sentinel; the
            // event then carries a null parent.
            int index = node.Parent?.GetIndex(node) ?? UnderlyingModel.Sentinel.GetIndex(node);
            base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
        }

        /// <summary>
        /// Immediately raise TreetableStructureModelChanged event for the sentinel node.
        /// </summary>
        public void Invalidate()
        {
            // Does nothing on an empty tree. Otherwise the first root node only supplies the index
            // for an event with a null parent.
            if (this.UnderlyingModel.Sentinel.ChildCount > 0)
            {
                ITreeTableNode aNode = this.UnderlyingModel.Sentinel.GetChild(0);
                int index = aNode.Parent != null ? aNode.Parent.GetIndex(aNode) : this.UnderlyingModel.Sentinel.GetIndex(aNode);
                this.RaiseStructureChanged(new TreeTableModelEventArgs(null, index, aNode));
            }
        }

    }   //class ConfigParameterUsrPrmTreeModel

    internal class UsrPrmContainer : IUsrPrmContainer
    {
        public UsrPrmContainer(Dictionary<Int32,Byte[]> dataImage,Dictionary<Int32,Byte[]> defDataImage,bool showRawValue)
        {
            this.DataImage = dataImage;
            this.DefDataImage = defDataImage;
            this.ShowRawValue = showRawValue;
        }

        public Dictionary<Int32, Byte[]> DataImage { get; set; }
        public Dictionary<Int32, Byte[]> DefDataImage { get; set; }
        public void SetToDefault()
        {
            // Both properties now point to the same dictionary, so later writes through DataImage
            // also change DefDataImage.
            this.DataImage = this.DefDataImage;
        }
        public bool ShowRawValue { get; set; }
    }
}
