namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Diagnostics;
    using System.Windows.Forms;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.LogicObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.WindowsPInvoke;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.SandBar;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Reflection;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Controls.Collections;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

    /// <summary>
    /// Summary description for GatewayConfigFormEx.
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/Communication_Settings.htm")]
    public class GatewayConfigFormEx : Form
    {
    

        #region add  and edit nodes

        private TreeTableView _treeTableView;
        private System.Windows.Forms.Label _noteLabel;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _btnMoveUp;
        private System.Windows.Forms.Button _btnMoveDown;
        private System.Windows.Forms.Button _btnDelete;
        private System.Windows.Forms.Button _btnAdd;

        private GatewayController _controller = new GatewayController();

        private GatewayConfigModel _model = new GatewayConfigModel();
        private LDictionary<GatewayConfigInterfaceType, IGatewayConfigInterface> _ldictInterfaceIDsToName = new LDictionary<GatewayConfigInterfaceType, IGatewayConfigInterface>();
        private LList<Guid> _storedExpandedNodeGuids = new LList<Guid>();
        private Timer _timer = null;
        private bool _bSuppressStandardCommands = false;
        private bool _bIsInAddChildren = false;
        private System.Net.IPAddress _ipaddress;
        private IGateway _gateway;
        private int _nNumShmMemDrivers;
        private ushort _usConfigPort = 11743; // set on Initialize(); 
        #endregion

        public GatewayConfigFormEx()
        {
            this.InitializeComponent();
        }

        public void ShowDialogAsyncronously(Object owner)
        {
            _timer = new Timer();
            _timer.Interval = 200;
            _timer.Tag = owner;
            _timer.Tick += new EventHandler(this._timer_Tick);
            _timer.Start();
        }

        private void _timer_Tick(object sender, System.EventArgs e)
        {
            if (_timer != null)
            {
                _timer.Tick -= new EventHandler(this._timer_Tick);
                _timer.Stop();
                ShowDialog((IWin32Window)_timer.Tag);
                _timer.Dispose();
                _timer = null;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            //show online configuration
            Helper.GatewayController = this._controller;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                LoadOnlineConfig();
            }
            catch
            {
                //do nothing
            }

            Cursor.Current = Cursors.Default;
        }

        public void Initialize(IGateway gateway, System.Net.IPAddress ipaddress, UInt16 usConfigPort)
        {
            this._gateway = gateway;
            _usConfigPort = usConfigPort;
            this._ipaddress = ipaddress;

            _btnMoveDown.Enabled = false;
            _btnMoveUp.Enabled = false;
            _btnDelete.Enabled = false;
            _btnAdd.Enabled = true;
            _treeTableView.Model = _model;
            _treeTableView.KeepColumnWidthsAdjusted = true;
            _treeTableView.SelectionChanged += new EventHandler(this._treeTableView_SelectionChanged);
            _treeTableView.MultiSelect = false;
            ((TreeTableView)_treeTableView).ShowLines = false;
            ((TreeTableView)_treeTableView).ShowRootLines = true;
            ((TreeTableView)_treeTableView).OpenEditOnDblClk = true;
            _treeTableView.DistributeColumnWidths(new int[] { 40, 60 });
            _treeTableView.BeforeEdit += new TreeTableViewEditEventHandler(this._treeTableView_BeforeEdit);
            _treeTableView.AfterEditAccepted += new TreeTableViewEditEventHandler(this._treeTableView_AfterEditAccepted);
            _treeTableView.AfterEditCancelled += new TreeTableViewEditEventHandler(this._treeTableView_AfterEditCancelled);
            _treeTableView.MouseUp += new MouseEventHandler(this._treeTableView_MouseUp);
            _treeTableView.KeyUp += new KeyEventHandler(this._treeTableView_KeyUp);
            _treeTableView.KeyDown += new KeyEventHandler(this._treeTableView_KeyDown);
            Helper.GatewayConfigForm = this;
            LoadInterfaceDrivers();
        }

        void LoadInterfaceDrivers()
        {
            try
            {
                //manually add all supported drivers
                IGatewayConfigInterface drvComm = APEnvironment.TryCreateComPortDrv();
                if (drvComm != null)
                    _ldictInterfaceIDsToName.Add(drvComm.InterfaceType, drvComm);

                drvComm = APEnvironment.TryCreateShmDrv();
                if (drvComm != null)
                    _ldictInterfaceIDsToName.Add(drvComm.InterfaceType, drvComm);

                drvComm = APEnvironment.TryCreateUdpDrv();

                if (drvComm != null)
                    _ldictInterfaceIDsToName.Add(drvComm.InterfaceType, drvComm);

                drvComm = APEnvironment.TryCreateTcpDrv();
                if (drvComm != null)
                    _ldictInterfaceIDsToName.Add(drvComm.InterfaceType, drvComm);

                drvComm = APEnvironment.TryCreateCmpRouter(); //it is actually not a driver!
                if (drvComm != null)
                    _ldictInterfaceIDsToName.Add(drvComm.InterfaceType, drvComm);

                drvComm = APEnvironment.TryCreateUsbDrv();
                if (drvComm != null)
                    _ldictInterfaceIDsToName.Add(drvComm.InterfaceType, drvComm);

                drvComm = APEnvironment.TryCreateCanClient();
                if (drvComm != null)
                    _ldictInterfaceIDsToName.Add(drvComm.InterfaceType, drvComm);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            this._bSuppressStandardCommands = false;
            ConfigNodeEditor.IsInEditOperation = false; 
            Helper.GatewayConfigForm = null;
            base.OnHandleDestroyed(e);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {

            if (msg.WParam.ToInt64() == 27) //ESC pressed //nonEditmode
            {
                HandleEscapeKey();
                return true;
            }

            if (msg.WParam.ToInt64() == 13 || msg.WParam.ToInt64() == 13) //Return or Enter pressed
            {
                HandleReturnEnterKey();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void _treeTableView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                e.Handled = HandleSpaceKey();
            }
            
        }

        private void _treeTableView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                HandleDelKey();
                return;
            }

            if (e.KeyCode == Keys.Space)
            {
                if (!e.Handled)
                    HandleSpaceKey();

                return;
            }
        }

        bool HandleSpaceKey()
        {
            bool bHandled = false;

                //try to activate combo-editor box (on space)

                if (!ConfigNodeEditor.IsInEditOperation) //since keyup is called twice...
                    if (this._treeTableView.SelectedNodes.Count == 1)
                    {
                        if (((ConfigNodeData)(this._treeTableView.SelectedNodes[0].CellValues[Helper.COLUMN_INTERFACE])).ConfigType == ConfigNodeType.Setting)
                        {
                            int columnFocused = -1;
                            if (this._treeTableView.SelectedNodes[0].IsFocused(out columnFocused))
                            {
                                if (Helper.COLUMN_SETTING == columnFocused)
                                {
                                    //enable edit mode
                                    ConfigNodeEditor.IsInEditOperation = true;
                                    this._treeTableView.SelectedNodes[0].BeginEdit(Helper.COLUMN_SETTING);
                                    bHandled = true;
                                }
                            }
                        }
                    }
            return bHandled;
        }

        void HandleDelKey()
        {
            if (this._treeTableView.SelectedNodes.Count == 1)
                DeleteNode();
        }

        bool HandleReturnEnterKey()
        {
            if (ConfigNodeEditor.IsInEditOperation && this._treeTableView.SelectedNodes.Count == 1)
            {
                ConfigNodeEditor.IsInEditOperation = false;
                this._treeTableView.SelectedNodes[0].Focus(Helper.COLUMN_INTERFACE);
                this._treeTableView.SelectedNodes[0].EndEdit(Helper.COLUMN_INTERFACE, false);
                return true;
            }

            Cursor.Current = Cursors.WaitCursor;
            SaveOnlineConfig();
            Cursor.Current = Cursors.Default;
            Close();
            return true;
        }

        void HandleEscapeKey()
        {
            if (ConfigNodeEditor.IsInEditOperation && this._treeTableView.SelectedNodes.Count == 1)
            {
                ConfigNodeEditor.IsInEditOperation = false;
                this._treeTableView.SelectedNodes[0].EndEdit(Helper.COLUMN_INTERFACE, true);

                ConfigNodeData selNodeData = this._treeTableView.SelectedNodes[0].CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;
                if (selNodeData != null && selNodeData.IsDummy)
                {
                    ConfigNode elem = this._treeTableView.GetModelNode(this._treeTableView.SelectedNodes[0]) as ConfigNode;
                    this._model.RemoveNode((ConfigNode)elem.Parent, elem);
                }
            }
            else
                Close();
        }

        #region event handler

        private void _treeTableView_MouseUp(object sender, MouseEventArgs e)
        {
            if (this._bSuppressStandardCommands == false)
            {
                if (e.Button == MouseButtons.Right)
                {
                    this._bSuppressStandardCommands = true;
                    ContextMenuFilterCallback callback = new ContextMenuFilterCallback(this.CanExecuteStandardCommand);
                    APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, callback, this._treeTableView, new Point(e.X + 2, e.Y + 2));
                    this._bSuppressStandardCommands = false;
                }
            }
        }

        private void _treeTableView_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
        {
        }

        private void _treeTableView_AfterEditCancelled(object sender, TreeTableViewEditEventArgs e)
        {
            ConfigNode configNode = this._treeTableView.GetModelNode(e.Node) as ConfigNode;
            if (configNode.ConfigType.ToString().Contains("Dummy"))
            {
                this._model.RemoveNode((ConfigNode)configNode.Parent, configNode);
            }
        }

        private void AfterEditAddDefaultSettings(ConfigNode node)
        {
            if (node == null)
                return;

            if (node.ConfigType == ConfigNodeType.MainNet)
            {
                //fill settings with default values
                try
                {
                    bool bOnlineNode = true; //check if node will be loaded with the specific values or default values
                    IGatewayConfigInterface driver = Helper.GatewayController.FindConfigInterface(node.InterfaceType, node.AssociatedDriverGuid);
                    if (driver == null)
                        driver = this._ldictInterfaceIDsToName[node.InterfaceType];
                    else
                        bOnlineNode = false;

                    this._treeTableView.BeginUpdate();

                    foreach (GatewayDefaultConfigSetting item in driver.InterfaceSettingsAvailable)
                    {
                        if (item.IsAdvancedSetting == false)
                        {
                            string value = string.Empty;
                            if (!bOnlineNode && item.ConfigString == "Name")
                                value = ((ICmpBlkDrv)driver).Name;
                            else if (item.IsGlobalSetting && !string.IsNullOrEmpty(driver.GetGlobalValue(item.ConfigString)))
                                value = driver.GetGlobalValue(item.ConfigString);
                            else if (item.DefaultValues != null)
                            {
                                if (item.ExplicitDefault > -1)
                                    value = item.ExplicitDefault.ToString();
                                else if (item.ConfigNodeEditor == GatewayConfigNodeEditorType.EditorNumericalUpDown
                                    && item.DefaultValues.Count == 3)
                                    value = item.DefaultValues[1];  //the default value
                                else if (item.DefaultValues.Count > 0)
                                    value = item.DefaultValues[0];
                            }

                            ConfigNode setting = new ConfigNode(node.AssociatedDriverGuid, item.AssociatedInterface,
                                                                ConfigNodeType.Setting, item.ConfigNodeEditor, Strings.IconEmpty,
                                                                item.ConfigString, item.HumanReadableName, value);
                            setting.Documentation = item.Documentation;
                            setting.IsGlobal = item.IsGlobalSetting;
                            this._model.AddNode(node, setting);
                        }
                    }
                }
                catch
                {
                    //do nothing
                }
                finally
                {
                    this._treeTableView.EndUpdate();
                }
            }
            else if (node.InterfaceType == GatewayConfigInterfaceType.ROUTER)
            {
                if (node.ConfigString == "MaxRouters")
                {
                    int maxRouters = -1;
                    if (int.TryParse(((ConfigNodeData)node.GetValue(Helper.COLUMN_SETTING)).Setting, out maxRouters))
                        this._controller.OnlineRouter.MaxRouters = maxRouters;
                    else
                        this._controller.OnlineRouter.MaxRouters = -1;
                }
            }
            else if (node.IsGlobal && node.Parent != null)
            {
                //apply value changes to all child routers
                try
                {
                    this._treeTableView.BeginUpdate();

                    for (int i = 0; i < this._model.Sentinel.ChildCount; i++)
                    {
                        ConfigNode child = this._model.Sentinel.GetChild(i) as ConfigNode;
                        if (child.InterfaceType == ((ConfigNode)node.Parent).InterfaceType && child != node.Parent)
                        {
                            for (int j = 0; j < child.ChildCount; j++)
                            {
                                ConfigNode g = child.GetChild(j) as ConfigNode;
                                if (g != null && g.ConfigString == node.ConfigString)
                                {
                                    g.SetValue(Helper.COLUMN_SETTING, node.GetValue(Helper.COLUMN_SETTING) as ConfigNodeData);
                                    this._model.RaiseChanged(new TreeTableModelEventArgs(child, j, g));
                                }
                            }
                        }
                    }

                }
                catch
                {
                    //do nothing
                }
                finally
                {
                    this._treeTableView.EndUpdate();
                }
            }
        }

        private void AfterEditAddDriverInfrastructure(ConfigNode node)
        {
            if (node == null)
                return;

            bool bOkMaxRouters = !this._controller.OnlineRouter.UseDefaultMaxRouters;

            if (node.ConfigType == ConfigNodeType.MainNet)
            {
                CmpRouterInstance curRouter = null;
                bool bmanualAdd = false;
                if (this._controller.OnlineRouter.NumRouters == -1)
                {
                    int nIndexInList = this._model.Sentinel.ChildCount;
                    if (bOkMaxRouters)
                        nIndexInList--; //MaxRouters can only be the first of the children

                    if (nIndexInList <= this._controller.OnlineRouterInstances.Count)
                    {
                        curRouter = this._controller.OnlineRouterInstances[nIndexInList - 1];
                    }
                    else
                        ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Res.ErrorValueOutOfRange + " " + Res.ParamMaxRouters,
                                                            "ErrorAddingMainNet_TooManyRouters");
                }
                else
                {
                    bmanualAdd = true;
                    curRouter = this._controller.CreateRouterInstance();
                }

                if (curRouter != null)
                {
                    ICmpBlkDrv drv = this._controller.CreateDriver(node.InterfaceType);

                    if (drv != null)
                    {
                        IBlockDriverReference drvRef = _controller.CreateDriverRef(drv);
                        if (drvRef != null)
                        {
                            curRouter.MainNet = drvRef;
                            if (bmanualAdd)
                                curRouter.InstanceNr = (this._controller.OnlineRouterInstances.Count - 1);  //as we added the new router 'manually'

                            node.AssociatedDriverGuid = ((IGatewayConfigInterface)drv).AssociatedDriverGuid;
                            if (typeof(ShmDrv).IsAssignableFrom(drv.GetType()))
                                this._nNumShmMemDrivers++;
                        }
                    }
                }
            }//end settype
        }

        private void _treeTableView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            if (this._bIsInAddChildren)
                return;

            ConfigNode node = this._treeTableView.GetModelNode(e.Node) as ConfigNode;
            node.IsChanged = true;
            try
            {
                ConfigNodeData selected = node.GetValue(0) as ConfigNodeData;
                if (!string.IsNullOrEmpty(selected.Setting))
                {
                    Byte[] encodedBytes = System.Text.Encoding.ASCII.GetBytes(selected.Setting);
                    string decodedBytes = System.Text.Encoding.ASCII.GetString(encodedBytes);
                    if (decodedBytes != selected.Setting)
                    {
                        ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Res.PleaseUseAsciiOnly, "Error_NonAsciiCharactersFound");
                        e.Cancel = true;
                        return;
                    }
                }

                if (node.IsNew)
                {
                    //show documentation on node
                    this._noteLabel.Text = node.Documentation;

                    AfterEditAddDriverInfrastructure(node);
                }
                this._bIsInAddChildren = true;
                AfterEditAddDefaultSettings(node);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
            
            node.IsNew = false;
            this._bIsInAddChildren = false;
            e.Node.Expand();
            this._model.RaiseChanged(new TreeTableModelEventArgs(node.Parent, e.Node.Index, node));
            UpdateControlStates();
        }

        private void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            //show documentation on selected node
            UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            if (this._treeTableView.SelectedNodes.Count == 1)
            {
                ConfigNode node = this._treeTableView.GetModelNode(this._treeTableView.SelectedNodes[0]) as ConfigNode;
                if (node != null)
                {
                    this._btnDelete.Enabled = true; //set default value
                    this._btnAdd.Enabled = true;    //set default value
                    this._btnMoveDown.Enabled = false;  //set default value
                    this._btnMoveUp.Enabled = false;    //set default value
                    this._noteLabel.Text = node.Documentation;
                    if (node.ConfigType == ConfigNodeType.MainNet)
                    {
                        if (this._treeTableView.SelectedNodes[0].Index < (this._model.Sentinel.ChildCount - 1))
                            this._btnMoveDown.Enabled = true;
                        if (this._treeTableView.SelectedNodes[0].Index > 0)
                            this._btnMoveUp.Enabled = true;
                    }
                }
            }
            else
            {
                this._noteLabel.Text = Strings.Info_SelectItemForAdditionalInfo;
                this._btnMoveDown.Enabled = false;
                this._btnMoveUp.Enabled = false;
                this._btnDelete.Enabled = false;
                this._btnAdd.Enabled = true;
            }
        }
        #endregion

        #region helper-funktions

        internal LDictionary<GatewayConfigInterfaceType, IGatewayConfigInterface> Interfaces
        {
            get { return this._ldictInterfaceIDsToName; }
        }

        public ConfigNode SelectedNode
        {
            get
            {
                if (this._treeTableView.SelectedNodes.Count == 1)
                    return _treeTableView.GetModelNode(this._treeTableView.SelectedNodes[0]) as ConfigNode;
                return null;
            } 
        }

        internal bool IsUnusedSettingAvailable(ConfigNode viewNode)
        {
            if (viewNode != null)
            {
                IGatewayConfigInterface iConfigInterface = null;
               
                    if (Helper.GatewayConfigForm.Interfaces.TryGetValue(viewNode.InterfaceType, out iConfigInterface))
                    {
                        TreeTableViewNode node = this._treeTableView.GetViewNode(viewNode);

                        if (node != null)
                            foreach (GatewayDefaultConfigSetting defaultSetting in iConfigInterface.InterfaceSettingsAvailable)
                            {
                                bool bFound = false;
                                foreach (TreeTableViewNode child in node.Nodes)
                                {
                                    if (((ConfigNodeData)(child.CellValues[Helper.COLUMN_INTERFACE])).ID == defaultSetting.HumanReadableName)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (!bFound)
                                    return true;
                            }
                    }
                }
            return false;
        }

        bool IsDefaultInterface(CmpRouterInstance inst)
            {
                if (inst != null)
                    if (inst.MainNet.Name == "ether x" //interfaces which are not offered in the list of available driver interfaces
                        || inst.MainNet.Name == "BlkDrvShm"
                        || inst.MainNet.Name == "ether localhost")
                        return true;

                return false;
            }
        #endregion

        #region online-configuration

        void LoadOnlineConfig()
        {
            bool bOnlineConnectionOK = false; //show configuration only if it was available
            string typeLoadInfo = Strings.Info_ReadingGatewayConfigFailed;
            try
            {
                this._noteLabel.Text = Strings.Info_LoadingGatewayConfiguration;
                IOnlineDevice5 device = GatewayController.GetOnlineGateway(_gateway, _ipaddress, _usConfigPort); //connect with online dlg
                if (device != null)
                {
                    if (this._controller.Load(device))
                    {
                        this._treeTableView.BeginUpdate();
                        try
                        {

                        //add Maxrouters row:
                        if (!_controller.OnlineRouter.UseDefaultMaxRouters && _controller.OnlineRouter.MaxRouters > -1)
                        {
                            ConfigNode newNode = new ConfigNode(Guid.Empty, GatewayConfigInterfaceType.ROUTER, 
                                                                ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNumericalUpDown, 
                                                                Strings.IconEmpty, "MaxRouters", Res.ParamMaxRouters, _controller.OnlineRouter.MaxRouters.ToString());

                            newNode.Documentation = Strings.Docu_MaxRouters;

                            this._model.AddNode(null, newNode);
                        }

                        foreach (CmpRouterInstance item in _controller.OnlineRouterInstances)
                        {
                            if (item.MainNet != null)
                            {
                                IGatewayConfigInterface driver = item.MainNet.Driver as IGatewayConfigInterface;
                                if (driver != null)
                                {
                                    int mainNetParitalViewID = -1;
                                    ConfigNode ipRouterNode = new ConfigNode(driver.AssociatedDriverGuid, driver.InterfaceType, ConfigNodeType.MainNet, GatewayConfigNodeEditorType.EditorNone, Strings.IconNetworkAdapter, string.Empty, driver.HumanReadableName, string.Empty);
                                    ipRouterNode.Documentation = Helper.GetInterfaceDocumentation(driver.InterfaceType);
                                    if (IsDefaultInterface(item))
                                        ipRouterNode.IsReadOnly = true;
                                    {
                                        mainNetParitalViewID = _model.AddNode(null, ipRouterNode);
                                        foreach (GatewayOnlineConfigSetting setting in driver.InterfaceSettingsOnline)
                                        {
                                            ConfigNode settingsNode = new ConfigNode(driver.AssociatedDriverGuid, driver.InterfaceType, ConfigNodeType.Setting, setting.AssociatedDefaultSetting.ConfigNodeEditor, Strings.IconEmpty, setting.AssociatedDefaultSetting.ConfigString, setting.AssociatedDefaultSetting.HumanReadableName, setting.Value);
                                            settingsNode.Documentation = setting.AssociatedDefaultSetting.Documentation;
                                            settingsNode.IsReadOnly = ipRouterNode.IsReadOnly;
                                            settingsNode.IsGlobal = setting.AssociatedDefaultSetting.IsGlobalSetting;

                                            _model.AddNode(_model.Sentinel.GetChild(mainNetParitalViewID) as ConfigNode, settingsNode);

                                        }
                                        _treeTableView.GetViewNode(ipRouterNode).Expand();
                                    }
                                }//end if driver != null
                            }
                        }//end foreach
                        }
                        finally
                        {
                            _treeTableView.EndUpdate();
                        }
                        this._nNumShmMemDrivers = this._controller.OnlineNumShmDrivers;
                        typeLoadInfo = Strings.Info_SelectItemForAdditionalInfo;
                        bOnlineConnectionOK = true;
                    }
                }
            }
            catch (Exception ex)
            {
                typeLoadInfo = Strings.Info_ReadingGatewayConfigFailed + " " + ex.Message;
            }
            this._noteLabel.Text = typeLoadInfo;

            if (bOnlineConnectionOK == false)
            {
                //add help on connection failed:
                int viewID = this._model.AddNode(null, new ConfigNode(ConfigNodeType.MainNet, GatewayConfigNodeEditorType.EditorNone,
                            Strings.IconError, Strings.Error, string.Empty));

                typeLoadInfo = String.Format(Strings.Error_CheckGwSettings, this._ipaddress.ToString());

                this._model.AddNode(this._model.Sentinel.GetChild(viewID) as ConfigNode, new ConfigNode(ConfigNodeType.Setting, GatewayConfigNodeEditorType.EditorNone, Strings.IconEmpty, typeLoadInfo, string.Empty));

                this._treeTableView.ExpandAll();
            }
        }

        void SaveOnlineConfig()
        {
            try
            {
                IOnlineDevice5 onlineGateway = GatewayController.GetOnlineGateway(_gateway, _ipaddress, _usConfigPort); //connect with onlinedlg
                if (onlineGateway != null) //close if connection is down
                {
                    for (int i = 0; i < this._model.Sentinel.ChildCount; i++)
                    {
                        ConfigNode node = this._model.Sentinel.GetChild(i) as ConfigNode;
                        TreeTableViewNode viewnode = this._treeTableView.GetViewNode(node);
                        if (node != null && viewnode != null)
                        {
                            #region iterate drivers CONFIG
                            if (node.InterfaceType != GatewayConfigInterfaceType.ROUTER) //interface node 
                            {

                                foreach (CmpRouterInstance rinst in this._controller.OnlineRouterInstances)
                                {
                                    if (rinst.InstanceNr == i)
                                    {
                                        IGatewayConfigInterface item = this._controller.FindConfigInterface(node.InterfaceType, node.AssociatedDriverGuid);
                                        if (item == null && (node.IsReadOnly == false || node.InterfaceType != GatewayConfigInterfaceType.UDP))
                                            break;

                                        foreach (ConfigNode setting in node.Children)
                                        {
                                            if (item != null && setting.ConfigType == ConfigNodeType.Setting)
                                            {
                                                item.UpdateSetting(this._treeTableView.GetViewNode(setting).CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData);
                                            }
                                        }
                                        break;
                                    }
                                }

                                continue;
                            }//end iterate drivers CONFIG
                            #endregion

                            #region iterate IP-routers CONFIG

                            IGatewayConfigInterface ipRouter = this._controller.OnlineRouter;

                            if (ipRouter != null)
                                ipRouter.UpdateSetting(viewnode.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData);                            
                            #endregion
                        }//end foreach children
                    }//end iterate CONFIG (Settings)

                    //now: CONNECT TO GW, WRITE SAVE DATA (CONFIG)
                    Cursor.Current = Cursors.WaitCursor;
                    this._controller.Save();
                    Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
                ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(ex.Message, "Error_SavingOnlineConfig");
            }
        }

        #endregion

        #region button-event-handler

        private void _okButton_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            this.Enabled = false;
            SaveOnlineConfig();
            Cursor.Current = Cursors.Default;
            Close();
        }

        private void _cancelButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void _btnMoveDown_Click(object sender, System.EventArgs e)
        {
            if (this._treeTableView.SelectedNodes.Count == 1)
            {
                try
                {
                    //store visible state
                    int nVisibleRowCount = StoreExpandedNodes();

                    ConfigNode node = this._treeTableView.GetModelNode(this._treeTableView.SelectedNodes[0]) as ConfigNode;
                    int nCurrPos = 0;
                    if (node.Parent == null)
                    {
                        nCurrPos = this._treeTableView.SelectedNodes[0].Index;
                        this._model.Sentinel.SwapChildren(nCurrPos, nCurrPos + 1);
                        ConfigNode configNode1 = this._model.Sentinel.GetChild(nCurrPos) as ConfigNode;
                        ConfigNode configNode2 = this._model.Sentinel.GetChild(nCurrPos + 1) as ConfigNode;
                        configNode1.IsChanged = true;
                        configNode2.IsChanged = true;
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos, configNode1));
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos + 1, configNode2));
                    }
                    else
                    {
                        nCurrPos = node.Parent.GetIndex(node);
                        node.Parent.SwapChildren(nCurrPos, nCurrPos + 1);
                        ConfigNode configNode1 = (ConfigNode)node.Parent.GetChild(nCurrPos);
                        ConfigNode configNode2 = (ConfigNode)node.Parent.GetChild(nCurrPos + 1);
                        configNode1.IsChanged = true;
                        configNode2.IsChanged = true;
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos, configNode1));
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos + 1, configNode2));
                    }

                    //adjust instance numbers
                    if(node.Parent == null)  //i.e. if interface node
                        UpdateRouterInstanceOrder();
                    else //i.e. setting node at subnet
                        UpdateSubnetInstanceOrder(node);

                    this._treeTableView.GetViewNode(((ConfigNode)node)).Selected = true;

                    //write back collapsed states
                    RestoreExpandedNodes(nVisibleRowCount);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            
            }
        }

        private void _btnMoveUp_Click(object sender, System.EventArgs e)
        {
            if (this._treeTableView.SelectedNodes.Count == 1)
            {
                try
                {
                    //store visible state
                    int nVisibleRowCount = StoreExpandedNodes();

                    ConfigNode node = this._treeTableView.GetModelNode(this._treeTableView.SelectedNodes[0]) as ConfigNode;
                    int nCurrPos = 0;
                    if (node.Parent == null)
                    {
                        nCurrPos = this._treeTableView.SelectedNodes[0].Index;
                        this._model.Sentinel.SwapChildren(nCurrPos, nCurrPos - 1);
                        ConfigNode configNode1 = this._model.Sentinel.GetChild(nCurrPos) as ConfigNode;

                        ConfigNode configNode2 = this._model.Sentinel.GetChild(nCurrPos - 1) as ConfigNode;

                        configNode1.IsChanged = true;
                        configNode2.IsChanged = true;
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos, configNode1));
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos - 1, configNode2));
                    }
                    else
                    {
                        nCurrPos = node.Parent.GetIndex(node);
                        node.Parent.SwapChildren(nCurrPos, nCurrPos - 1);

                        ConfigNode configNode1 = node.Parent.GetChild(nCurrPos) as ConfigNode;

                        ConfigNode configNode2 = node.Parent.GetChild(nCurrPos - 1) as ConfigNode;

                        configNode1.IsChanged = true;
                        configNode2.IsChanged = true;
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos, configNode1));
                        this._model.RaiseStructureChanged(new TreeTableModelEventArgs(node.Parent, nCurrPos - 1, configNode2));
                    }
                    //adjust instance numbers
                    if(node.Parent == null)  //i.e. if interface node
                        UpdateRouterInstanceOrder();
                    else //i.e. setting node at subnet
                        UpdateSubnetInstanceOrder(node);

                    this._treeTableView.GetViewNode(((ConfigNode)node)).Selected = true;

                    //write back collapsed states
                    RestoreExpandedNodes(nVisibleRowCount);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            
            }	
    	}

        void UpdateRouterInstanceOrder() //update the instance number of instances after a move down or move up has been performed
        {
            foreach (CmpRouterInstance inst in _controller.OnlineRouterInstances)
            {
                if (inst.MainNet != null)
                {
                    IGatewayConfigInterface interf = inst.MainNet.Driver as IGatewayConfigInterface;
                    if (interf != null)
                        for (int j = 0; j < this._model.Sentinel.ChildCount; j++)
                        {
                            ConfigNode child = this._model.Sentinel.GetChild(j) as ConfigNode;
                            if (child != null)
                            {
                                if (child.AssociatedDriverGuid == interf.AssociatedDriverGuid)
                                {
                                    inst.InstanceNr = j;
                                    break;
                                }
                            }
                        }
                }
            }
            _controller.OnlineRouterInstances.Sort(RouterInstanceNumberComparer.SINGLETON);
        }

        void UpdateSubnetInstanceOrder(ConfigNode node)
        {
            if (node != null)
                foreach (CmpRouterInstance inst in _controller.OnlineRouterInstances)
                {
                    IGatewayConfigInterface interf = inst.MainNet.Driver as IGatewayConfigInterface;
                    if (interf != null && interf.AssociatedDriverGuid == ((ConfigNode)node.Parent).AssociatedDriverGuid)
                    {
                        List<IBlockDriverReference> newList = new List<IBlockDriverReference>(inst.SubnetInterfaces);
                        inst.SubnetInterfaces = null; //reset the list because it does not support setting the new order
                        inst.SubnetInterfaces = newList;
                    }
                }
        }

        int StoreExpandedNodes()
        {
            //make a list of expanded visible nodes
            int nVisibleRowCount = this._treeTableView.VisibleRowCount;
            this._storedExpandedNodeGuids.Clear(); //reset
            for (int i = 0; i < nVisibleRowCount; i++)
            {
                TreeTableViewNode node = this._treeTableView.GetNodeAtRow(i);
                Debug.Assert(node != null);
                if (node.Expanded)
                    if (node.Parent == null)
                    {
                        ConfigNode configNode = _treeTableView.GetModelNode(node) as ConfigNode;
                        if (configNode != null && configNode.ConfigType == ConfigNodeType.MainNet)
                            this._storedExpandedNodeGuids.Add(configNode.UniqueInstanceObjectGuid);
                    }
            }
            return nVisibleRowCount;
        }

        void RestoreExpandedNodes(int nVisibleRowCount)
        {
            try
            {
                this._treeTableView.BeginUpdate();
                for (int i = 0; i < nVisibleRowCount; i++)
                {
                    TreeTableViewNode node = this._treeTableView.GetNodeAtRow(i);
                    if (node != null)
                    {
                        ConfigNode configNode = _treeTableView.GetModelNode(node) as ConfigNode;
                        if (configNode != null && this._storedExpandedNodeGuids.Contains(configNode.UniqueInstanceObjectGuid))
                            node.Expand();
                    }
                }
            }
            finally
            {
                this._treeTableView.EndUpdate();
            }
        }

        public void DeleteNode()
        {
            bool bresult = true;
            bool bOkMaxRouters = !this._controller.OnlineRouter.UseDefaultMaxRouters;
            if (this._treeTableView.SelectedNodes.Count == 1)
            {
                try
                {
                    ITreeTableNode newParent = null;

                    ConfigNode node = this._treeTableView.GetModelNode(this._treeTableView.SelectedNodes[0]) as ConfigNode;
                    if (node.ConfigType == ConfigNodeType.MainNet)
                    {
                        int nIndexInList = _treeTableView.GetViewNode(node).Index;
                        if (bOkMaxRouters)
                            nIndexInList--; //MaxRouters can only be the first of the children

                        if (nIndexInList > -1 && nIndexInList < _controller.OnlineRouterInstances.Count)
                        {
                            CmpRouterInstance inst = _controller.OnlineRouterInstances[nIndexInList];
                            if (inst != null)
                                {
                                    for (int i = inst.SubnetInterfaces.Count - 1; i > -1; i--)
                                    {
                                        if (typeof(ShmDrv).IsAssignableFrom(inst.SubnetInterfaces[i].Driver.GetType()))
                                            this._nNumShmMemDrivers--;
                                        _controller.DeleteDriver(inst.SubnetInterfaces[i].Driver);
                                        _controller.RemoveSubnet(inst, inst.SubnetInterfaces[i]);
                                    }
                                    if (inst.MainNet != null && inst.MainNet.Driver != null)
                                    {
                                        if (typeof(ShmDrv).IsAssignableFrom(inst.MainNet.Driver.GetType()))
                                            this._nNumShmMemDrivers--;
                                        _controller.DeleteDriver(inst.MainNet.Driver);
                                        _controller.RemoveMainNetDriverRef(inst);
                                    }
                                    //delete instance only if no max. routers exist
                                    if(_controller.OnlineRouter.NumRouters > -1)
                                        _controller.DeleteRouterInstance(inst);
                                    _controller.OnlineRouterInstances.Remove(inst);
                                    _controller.OnlineRouterInstances.Add(inst); //this will reorder the connection!
                                }
                        }
                        
                        for (int k = 0; k < _controller.OnlineRouterInstances.Count; k++)
                        {
                            _controller.OnlineRouterInstances[k].InstanceNr = k;
                        }
                    }//end node.Parent == null
                    else if (node.ConfigType == ConfigNodeType.Setting)
                    {
                        TreeTableViewNode viewnode = this._treeTableView.GetViewNode(node);
                        if (viewnode != null)
                        {
                            ConfigNodeData configdata = viewnode.CellValues[Helper.COLUMN_INTERFACE] as ConfigNodeData;

                            IGatewayConfigInterface configInterface = Helper.GatewayController.FindConfigInterface(node.InterfaceType, node.AssociatedDriverGuid);
                            if (configInterface == null)
                                this._ldictInterfaceIDsToName.TryGetValue(node.InterfaceType, out configInterface);
                            if (configInterface != null)
                            {
                                GatewayDefaultConfigSetting cfg = Helper.FindConfigBySettingName(node.InterfaceType, configdata.ID);
                                if (cfg != null)
                                {
                                    if (!cfg.IsAdvancedSetting)
                                        bresult = false;
                                }
                            }
                        }

                        if (bresult)
                        {
                            newParent = node.Parent;
                            _controller.RemoveConfigNode(node);
                        }
                        else
                            ((IMessageServiceWithKeys)APEnvironment.MessageService).Information(Strings.Info_StandardSettingsCannotBeDeleted,
                                                                     "Info_StandardSettingsCannotBeDeleted"); 
                    }

                    if (bresult)
                    {
                        this._model.RemoveNode(node.Parent as ConfigNode, node);

                        if (node.Parent != null)
                            newParent = node.Parent;

                        if (newParent != null)
                            this._treeTableView.GetViewNode(newParent).Selected = true;
                    }
                    else
                    {
                        TreeTableViewNode newNode = this._treeTableView.GetNodeAtRow(0);
                        if (newNode != null)
                            newNode.Selected = true;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }		
        }

        private void _btnDelete_Click(object sender, System.EventArgs e)
        {
            DeleteNode();
        }

        private void _btnAdd_Click(object sender, System.EventArgs e)
        {
            if (this._bSuppressStandardCommands == false)
            {
                this._bSuppressStandardCommands = true;
                ContextMenuFilterCallback callback = new ContextMenuFilterCallback(this.CanExecuteStandardCommand);
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, callback, this._treeTableView, new Point(0, this._btnAdd.Location.Y - 86)); 
                this._bSuppressStandardCommands = false;
            }
        }

        public void AddNetInterface()
        {
            ConfigNode newNode = new ConfigNode(ConfigNodeType.MainNetDummy, GatewayConfigNodeEditorType.EditorEnum,
                                                Strings.IconNetworkAdapterNew, string.Empty, string.Empty);
            this._model.AddNode(null, newNode);
            TreeTableViewNode viewNode = this._treeTableView.GetViewNode(newNode);
            if (viewNode != null)
            {
                viewNode.Selected = true;
                viewNode.Focus(Helper.COLUMN_INTERFACE);
                viewNode.BeginEdit(Helper.COLUMN_INTERFACE);
            }	
    	}

        public void AddSetting()
        {
            if (this._treeTableView.SelectedNodes.Count == 1)
            {
                ConfigNode node = this._treeTableView.GetModelNode(this._treeTableView.SelectedNodes[0]) as ConfigNode; 
                
                ConfigNode newNode = new ConfigNode(Guid.Empty, node.InterfaceType, ConfigNodeType.SettingDummy, 
                                            GatewayConfigNodeEditorType.EditorEnum, Strings.IconEmpty, 
                                            string.Empty, string.Empty, string.Empty);
                
                TreeTableViewNode viewNode;
                if (node.ChildCount > 0)
                {
                    int index = 0;
                    foreach (ConfigNode child in node.Children)
                    {
                        if (child.ConfigType != ConfigNodeType.Setting)
                            break;
                        index++;
                    }
                    this._model.InsertNode(node, newNode, index);
                }
                else
                    this._model.AddNode(node, newNode);

                viewNode = this._treeTableView.GetViewNode(newNode);
                if (viewNode != null)
                {
                    viewNode.Selected = true;
                    viewNode.BeginEdit(Helper.COLUMN_INTERFACE); //auto edit mode
                }
            }
            else
            {
                ConfigNode newNode = new ConfigNode(Guid.Empty, GatewayConfigInterfaceType.ROUTER,
                                                    ConfigNodeType.SettingDummy, GatewayConfigNodeEditorType.EditorEnum,
                                                    Strings.IconEmpty, string.Empty, string.Empty, string.Empty);
                this._model.AddNode(null, newNode);
                TreeTableViewNode viewNode = this._treeTableView.GetViewNode(newNode);
                if (viewNode != null)
                {
                    viewNode.Selected = true;
                    viewNode.Focus(Helper.COLUMN_INTERFACE);
                    viewNode.BeginEdit(Helper.COLUMN_INTERFACE);
                }
            }		
    	}



        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            if (commandGuid == AddNetInterfaceCommand.GUID_ADD_NETINTERFACE || commandGuid == AddSettingCommand.GUID_ADD_SETTING)
                return true;

            return false;
        }

        internal bool CheckIfMaxRoutersOK()
        {
            if (this._model != null && this._controller != null && this._controller.OnlineRouter != null)
            {
                if (this._controller.OnlineRouter.UseDefaultMaxRouters)
                    return this._model.Sentinel.ChildCount < CmpRouter.DEFAULT_MAX_ROUTERS;
                else
                    if (this._model.Sentinel.ChildCount < (this._controller.OnlineRouter.MaxRouters +1))
                        return true;
            }
            return false;
        }//end checkifmaxroutersok()
        #endregion

        //VARIABLES

        internal int NumOfShmMemDrivers { get => this._nNumShmMemDrivers; set => this._nNumShmMemDrivers = value; }

        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        protected override void Dispose( bool disposing )
        {
            if( disposing  && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatewayConfigFormEx));
            this._treeTableView = new global::PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._noteLabel = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._btnMoveUp = new System.Windows.Forms.Button();
            this._btnMoveDown = new System.Windows.Forms.Button();
            this._btnDelete = new System.Windows.Forms.Button();
            this._btnAdd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            // 
            // _noteLabel
            // 
            resources.ApplyResources(this._noteLabel, "_noteLabel");
            this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
            this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._noteLabel.ForeColor = System.Drawing.Color.Blue;
            this._noteLabel.Name = "_noteLabel";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _btnMoveUp
            // 
            resources.ApplyResources(this._btnMoveUp, "_btnMoveUp");
            this._btnMoveUp.Name = "_btnMoveUp";
            this._btnMoveUp.UseVisualStyleBackColor = true;
            this._btnMoveUp.Click += new System.EventHandler(this._btnMoveUp_Click);
            // 
            // _btnMoveDown
            // 
            resources.ApplyResources(this._btnMoveDown, "_btnMoveDown");
            this._btnMoveDown.Name = "_btnMoveDown";
            this._btnMoveDown.UseVisualStyleBackColor = true;
            this._btnMoveDown.Click += new System.EventHandler(this._btnMoveDown_Click);
            // 
            // _btnDelete
            // 
            resources.ApplyResources(this._btnDelete, "_btnDelete");
            this._btnDelete.Name = "_btnDelete";
            this._btnDelete.UseVisualStyleBackColor = true;
            this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
            // 
            // _btnAdd
            // 
            resources.ApplyResources(this._btnAdd, "_btnAdd");
            this._btnAdd.Name = "_btnAdd";
            this._btnAdd.UseVisualStyleBackColor = true;
            this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
            // 
            // GatewayConfigFormEx
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._btnAdd);
            this.Controls.Add(this._btnDelete);
            this.Controls.Add(this._btnMoveDown);
            this.Controls.Add(this._btnMoveUp);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._noteLabel);
            this.Controls.Add(this._treeTableView);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GatewayConfigFormEx";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
