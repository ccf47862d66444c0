/*
 * Hosts the motion settings pages for a device. Initialize fills a combo tree box in the tool
 * strip from a motion menu description, built either from a given index list and control infos or
 * from the device's configuration files. Selecting a node builds diagnosis and settings controls
 * and puts them in the tabs or straight into the panel. A history of visited menu descriptions
 * drives the back and home buttons. Hosted motion controls communicate only while they are shown:
 * they are stopped before a page is replaced, when the tab changes and when the add-in is hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.DeviceIPC.Contracts;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Gui.ComboTreeBox.ComboTreeBox;
using Lanrovel.GUI.HelpManager;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering;
using System.Linq;

namespace Lanrovel.AddIn.Devicec500.MotionSettings
{
    [HelpContextType(HelpTargetContext.Control, "LanrovelMotionFB")]
    [HelpDialogReferenceName("HI_00000011")]
    public partial class MotionSettingsAddInControl : BasicDialogHelpControl, IAddInControl, IMotionControlHandler, IMotionSettingsControl
    {
        private IDevice baseDevice;
        /// <summary>
        /// Created in InitializeControl. SelectedItem, SetSelectedNode and GetControl dereference
        /// it, so Initialize must run before any of them.
        /// </summary>
        private ComboTreeBox comboTreeBox;
        /// <summary>
        /// Root of the tree, whose SubMenus become the top-level nodes. When it is null,
        /// InitializeControl returns false and HasApplicationParameters is false.
        /// </summary>
        private IMotionMenuDescription motionMenuDescription;
        /// <summary>
        /// Set only when no index list is given. Dispose uses it to unregister the help provider.
        /// </summary>
        private MotionParameterConfiguration parameterConfig;
        private bool showDialogTab;

        /// <summary>
        /// Backing fields for the injected properties below. While one is null, reading its
        /// property calls SystemManager.InjectServices.
        /// </summary>
        ICodeParameterManager codeParameterManager;
        IIndexParameterManager indexParameterManager;

        /// <summary>
        /// Visited menu descriptions, newest last, with history[0] as the home target. The same
        /// NodeId is never pushed twice in a row.
        /// </summary>
        private readonly List<IMotionMenuDescription> history = new List<IMotionMenuDescription>();

        public MotionSettingsAddInControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Without an index list, the tree is loaded from the device configuration and the dialog
        /// tabs are enabled.
        /// </summary>
        public bool Initialize(IAddInControlDescription controlDescription, IDevice device)
        {
            return InitializeControl(controlDescription, device, null, null, true);
        }

        public bool Initialize(IAddInControlDescription controlDescription, IDevice device, List<int> indexList,
            IMotionControlInfo[] motionControlInfo, Boolean showDlgTab)
        {
            return InitializeControl(controlDescription, device, indexList, motionControlInfo, showDlgTab);
        }

        /// <summary>
        /// Looks for the first manual jog info, for an axis or an axes group, matched by full
        /// runtime type name. It drops that entry when the device has no index parameter with
        /// sub-index 181 at the given index. The loop stops at the first match whether or not it
        /// removed it, and the result then goes through ValidateHomingOrder.
        /// </summary>
        private IMotionControlInfo[] ValidateManualJogControlAndHomingOrder(IDevice device, int index, IMotionControlInfo[] motionControlInfo)
        {
            if (motionControlInfo != null)
            {
                for (int i = 0; i < motionControlInfo.Length; i++)
                {
                    if (motionControlInfo[i] != null)
                    {
                        if ((motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxisRef.Axis_ManualJogInfo") ||
                            (motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxesGroup.AxesGroupManualJogInfo"))
                        {
                            if (IndexParameterManager.GetIndexParameter(device, index, 181) != null)
                                break;

                            // The entry is removed from a list copy, and the local reference is
                            // pointed at the new, shorter array.
                            List<IMotionControlInfo> controlInfo = motionControlInfo.ToList<IMotionControlInfo>();
                            controlInfo.RemoveAt(i);

                            motionControlInfo = controlInfo.ToArray();
                            break;
                        }
                    }
                }
            }
            return ValidateHomingOrder(device, index, motionControlInfo);
        }

        /// <summary>
        /// Same pattern for the axes group homing order, keyed on sub-index 70. For example, [A,
        /// HomingOrder, B] with no such parameter becomes [A, B].
        /// </summary>
        private IMotionControlInfo[] ValidateHomingOrder(IDevice device, int index, IMotionControlInfo[] motionControlInfo)
        {
            if (motionControlInfo != null)
            {
                for (int i = 0; i < motionControlInfo.Length; i++)
                {
                    if (motionControlInfo[i] != null && motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxesGroup.AxesGroupHomingOrderInfo")
                    {
                        if (IndexParameterManager.GetIndexParameter(device, index, 70) != null)
                            break;

                        List<IMotionControlInfo> controlInfo = motionControlInfo.ToList<IMotionControlInfo>();
                        controlInfo.RemoveAt(i);

                        motionControlInfo = controlInfo.ToArray();
                        break;
                    }
                }
            }
            return motionControlInfo;
        }

        private bool InitializeControl(IAddInControlDescription controlDescription, IDevice device, List<int> indexList,
            IMotionControlInfo[] motionControlInfo, bool showDlgTab)
        {
            // Only the first entry of indexList is checked, so a non-null list must not be empty.
            if (indexList != null)
            {
                motionControlInfo = ValidateManualJogControlAndHomingOrder(device, indexList[0], motionControlInfo);
            }

            baseDevice = device;
            AddInControlDescription = controlDescription;
            showDialogTab = showDlgTab;

            comboTreeBox = new ComboTreeBox
            {
                Size = new System.Drawing.Size(400, 20),
                ShowPath = true
            };

            // The host puts the tree box in the tool strip next to the home and back buttons. With
            // AutoSize off, it keeps the fixed 20-pixel height.
            var comboTreeHost = new ToolStripControlHost(comboTreeBox)
            {
                ControlAlign = System.Drawing.ContentAlignment.MiddleLeft,
                Height = 20,
                Dock = DockStyle.None,
                AutoSize = false
            };
            this.toolStrip1.Items.Add(comboTreeHost);

            // The handler is attached before the nodes are added. Selecting the first node below
            // therefore fires ComboTreeBoxSelectedNodeChanged and loads the first page.
            comboTreeBox.SelectedNodeChanged += this.ComboTreeBoxSelectedNodeChanged;
            comboTreeBox.Nodes.Clear();

            if (indexList != null)
            {
                 motionMenuDescription = MotionParameterConfiguration.GetTreeDescription(indexList, motionControlInfo);
            }
            else
            {
                parameterConfig = new MotionParameterConfiguration(device);
                parameterConfig.Initialize();
                motionMenuDescription = parameterConfig.LoadMotionAxisTree();
            }

            if (motionMenuDescription == null) return false;

            // Only the first top-level node is remembered. It is selected only if it has child
            // nodes.
            ComboTreeNode selectedComboTreeNode = null;
            foreach (IMotionMenuDescription subMenu in motionMenuDescription.SubMenus)
            {
                var node = comboTreeBox.Nodes.Add(subMenu.NodeName);
                node.Tag = subMenu;
                if (selectedComboTreeNode == null)
                {
                    selectedComboTreeNode = node;
                }
                AddSubMenu(subMenu.SubMenus, node);
            }

            if (selectedComboTreeNode != null && selectedComboTreeNode.Nodes.Count > 0)
            {
                comboTreeBox.SelectedNode = selectedComboTreeNode;
            }

            if (!HasApplicationParameters())
            {
                // AddIn without navigation elements
                this.tabControl.Visible = this.toolStrip1.Visible = false;
                return true;
            }

            // The drop-down fills the virtual screen height less 250 pixels. For example, a height
            // of 1080 gives 830.
            comboTreeBox.DropDownHeight = SystemInformation.VirtualScreen.Height - 250;
            comboTreeBox.ExpandAll();
            toolStripBtnBack.Enabled = false;

            panel1.Controls.Add(this.labelNoParameters);
            labelNoParameters.Visible = false;

            return true;
        }

        /// <summary>
        /// Check whether the given application has applicationparameters
        /// (In Model.xml <Control> Element is missing)
        /// </summary>
        public bool HasApplicationParameters()
        {
            // Looks only at the first top-level sub-menu. The result is true if its SubMenus is
            // non-null and false otherwise, even when later sub-menus have children. With no
            // top-level sub-menus the result is false.
            if (motionMenuDescription == null) return false;

            foreach (IMotionMenuDescription subMenu in motionMenuDescription.SubMenus)
            {
                if (subMenu.SubMenus != null)
                    return true;

                return false;
            }
            return false;
        }

        /// <summary>
        /// Check whether addin is registered
        /// </summary>
        public bool HasMenuDescription(IDevice device)
        {
            // Builds a separate configuration just for this check, leaving the parameterConfig
            // field untouched.
            var parameterConfig = new MotionParameterConfiguration(device);
            return parameterConfig.HasConfigurationFiles();
        }

        /// <summary>
        /// Builds the tree depth first. Each sub-menu becomes a node tagged with its description
        /// and gets its own sub-menus beneath it. Its control list entries are then appended after
        /// those as leaf nodes.
        /// </summary>
        private void AddSubMenu(IEnumerable<IMotionMenuDescription> subMenus, ComboTreeNode parentNode)
        {
            if (subMenus == null) return;

            foreach (IMotionMenuDescription subMenu in subMenus)
            {
                var node = parentNode.Nodes.Add(subMenu.NodeName, subMenu.NodeName);
                node.Tag = subMenu;

                AddSubMenu(subMenu.SubMenus, node);

                if (subMenu.ControlList == null || subMenu.ControlListCount <= 0) continue;
                foreach (var control in subMenu.ControlList)
                {
                    // SelectControl later reads ParentNode to get the parent menu's diagnosis
                    // control.
                    control.ParentNode = node;
                    var childNode = node.Nodes.Add(control.NodeName, control.NodeName);
                    childNode.Tag = control;
                }
            }
        }

        /// <summary>
        /// Get the Selected ControlDescription
        /// </summary>
        public IMotionMenuDescription SelectedItem
        {
            get
            {
                // Null when nothing is selected or when the selected node's tag is not a menu
                // description.
                return comboTreeBox.SelectedNode == null ? null : comboTreeBox.SelectedNode.Tag as IMotionMenuDescription;
            }
        }

        /// <summary>
        ///  Initialize the App-Layer
        /// </summary>
        private void ComboTreeBoxSelectedNodeChanged(object sender, EventArgs e)
        {
            if (!HasApplicationParameters())
            {
                labelNoParameters.Visible = true;
                return;
            }

            IMotionMenuDescription menuDescription = this.SelectedItem;
            if (menuDescription != null)
            {
                // The controls currently shown stop communicating before they can be removed and
                // disposed below.
                this.SuspendCommunication();

                // Back re-selects the previous entry, which is already last, so it is not pushed
                // again. For example, [A, B] after Back is [A], then selecting A leaves [A].
                int count = history.Count;
                if (count == 0 || history[count - 1].NodeId != menuDescription.NodeId)
                {
                    history.Add(menuDescription);
                }

                // With a single history entry there is nowhere to go back to.
                this.toolStripBtnBack.Enabled = (history.Count != 1);

                UserControl diagnosisControl;
                UserControl settingsControl;
                ControlMode mode = SelectControl(menuDescription, out diagnosisControl, out settingsControl);

                // Without a settings control the current page stays as it is and nothing is
                // removed.
                if (settingsControl != null)
                {
                    if (this.showDialogTab)
                    {
                        if (diagnosisControl != null)
                        {
                            //Only if settingsControl exists, we can show the tabControl
                            this.tabControl.Visible = true;

                            RemoveControls(this.tabPageSettings);
                            this.tabPageSettings.Controls.Add(settingsControl);

                            RemoveControls(this.tabPageDiagnosis);
                            this.tabPageDiagnosis.Controls.Add(diagnosisControl);
                        }
                        else if (mode == ControlMode.OnlySettings)
                        {
                            //For example Jerk
                            this.tabControl.Visible = true;

                            RemoveControls(this.tabPageSettings);
                            this.tabPageSettings.Controls.Add(settingsControl);
                        }
                        else
                        {
                            this.tabControl.Visible = false;
                            // Only IMotionControl children are removed here, so tabControl and
                            // labelNoParameters stay in the panel.
                            foreach (Control oldControl in panel1.Controls.Cast<Control>().Where(c => c is IMotionControl).ToList())
                            {
                                panel1.Controls.Remove(oldControl);
                                oldControl.Dispose();
                            }

                            panel1.Controls.Add(settingsControl);
                        }
                    }
                    else
                    {
                        // Without dialog tabs, every child of the panel is removed and disposed,
                        // tabControl and labelNoParameters included. The settings control is then
                        // the panel's only content.
                        this.tabControl.Visible = false;
                        RemoveControls(panel1);
                        panel1.Controls.Add(settingsControl);
                    }
                }
                panel1.Focus();
            }
        }

        /// <summary>
        /// Always removes index 0 because each removal shifts the rest down. Every removed control
        /// is disposed and must not be reused.
        /// </summary>
        private void RemoveControls(Control tabPage)
        {
            while (tabPage.Controls.Count > 0)
            {
                Control control = tabPage.Controls[0];
                tabPage.Controls.Remove(control);
                control.Dispose();
            }
        }

        public UserControl Control { get { return this; } }

        public Panel Panel
        {
            get { return panel1; }
        }

        public IDevice Device
        {
            get { return baseDevice; }
            set { baseDevice = value; }
        }

        /// <summary>
        /// If nothing has been injected yet, the first read triggers injection into this control.
        /// </summary>
        [Dependency]
        public ICodeParameterManager CodeParameterManager
        {
            get
            {
                if (this.codeParameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.codeParameterManager;
            }
            set
            {
                this.codeParameterManager = value;
            }
        }

        [Dependency]
        public IIndexParameterManager IndexParameterManager
        {
            get
            {
                if (this.indexParameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.indexParameterManager;
            }
            set
            {
                this.indexParameterManager = value;
            }
        }

        /// <summary>
        /// Collects the distinct non-null parameters at sub-indexes 0 through 255 of one index.
        /// </summary>
        private IEnumerable<IParameter> GetParameters(IDevice device, int index)
        {
            var parameters = new List<IParameter>();
            for (int subIndex = 0; subIndex < 256; subIndex++)
            {
                var parameter = this.IndexParameterManager.GetIndexParameter(device, index, subIndex);
                if (parameter != null && !parameters.Contains(parameter))
                {
                    parameters.Add(parameter);
                }
            }
            return parameters;
        }

        /// <summary>
        /// Depth-first search from treeNode's children, or from the root nodes when it is null, for
        /// the first node whose description has menuNode's NodeId. Selecting that node fires the
        /// selection handler. Nodes whose tag is not a menu description are skipped, but their
        /// children are still searched. Returns null when nothing matches.
        /// </summary>
        public ComboTreeNode SetSelectedNode(ComboTreeNode treeNode, IMotionMenuDescription menuNode)
        {
            var nodes = treeNode == null ? comboTreeBox.Nodes : treeNode.Nodes;
            foreach (ComboTreeNode node in nodes)
            {
                IMotionMenuDescription motionMenu = node.Tag as IMotionMenuDescription;
                if (motionMenu != null && motionMenu.NodeId == menuNode.NodeId)
                {
                    comboTreeBox.SelectedNode = node;
                    return node;
                }

                ComboTreeNode selectedNode = SetSelectedNode(node, menuNode);
                if (selectedNode != null)
                    return selectedNode;
            }
            return null;
        }

        private void SuspendCommunication()
        {
            // Panel children that are not motion controls go to SuspendParameterList only if they
            // are user controls. The tab control itself is not one.
            foreach(var control in panel1.Controls)
            {
                var motionControl = control as IMotionControl;
                if (motionControl != null)
                {
                    motionControl.StopCommunication();
                }
                else if (control is UserControl)
                {
                    SuspendParameterList(control);
                }
            }

            foreach (var tab in this.tabControl.TabPages)
            {
                foreach (var control in ((TabPage)tab).Controls)
                {
                    var motionControl = control as IMotionControl;
                    if (motionControl != null)
                    {
                        motionControl.StopCommunication();
                    }
                }
            }
        }

        /// <summary>
        /// A parameter list stops its communication. Its own method, reached only for a user control, since under
        /// Mono the parameter list's type (its WPF info box) cannot load and the panel's label and tabs are none.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SuspendParameterList(object control)
        {
            var parameterControl = control as Lanrovel.Gui.ParameterList.ParameterListControl;
            if (parameterControl != null)
            {
                parameterControl.SuspendCommunication();
            }
        }

        /// <summary>
        /// Select Control depending on the SelectedItem
        /// </summary>
        /// <returns></returns>
        private ControlMode SelectControl(IMotionMenuDescription menu, out UserControl diagnosisControl, out UserControl settingsControl)
        {
            // The result stays Undefined except in the settings-only case below.
            ControlMode result = ControlMode.Undefined;
            diagnosisControl = null;
            settingsControl = null;

            // This branch runs on the diagnose dialog flag, or when neither flag is set but a
            // settings control info exists.
            if (menu.HasDiagnoseDialog ||
                (!menu.HasDiagnoseDialog && !menu.HasSettingsDialog && menu.ControlInfoSettings != null))
            {
                // Indexes are converted with Convert.ToInt32. A null or empty Index gives an empty
                // list.
                var indexList = new Collection<int>();
                if (menu.Index != null && menu.Index.Count > 0)
                {
                    foreach (var index in menu.Index)
                    {
                        indexList.Add(Convert.ToInt32(index));
                    }
                }

                if (menu.HasDiagnoseDialog)
                {
                    diagnosisControl = GetControl(menu.ControlInfoDiagnose, indexList);
                }
                else
                {
                    // OnlySettings means the menu carries a diagnosis info without the diagnose
                    // flag. If no diagnosis control is built, the handler then shows only the
                    // settings tab.
                    if (menu.ControlInfoDiagnose != null)
                    {
                        result = ControlMode.OnlySettings;
                    }

                    settingsControl = GetControl(menu.ControlInfoSettings, indexList);

                    // The diagnosis control comes from the parent node's menu, which AddSubMenu
                    // linked through ParentNode.
                    if (menu.ParentNode != null)
                    {
                        IMotionMenuDescription parentMenu = (menu.ParentNode.Tag as IMotionMenuDescription);
                        if (parentMenu != null)
                        {
                            diagnosisControl = GetControl(parentMenu.ControlInfoDiagnose, indexList);
                        }
                    }
                }
            }

            // This branch runs on the settings dialog flag, or when neither flag is set and no
            // settings control info exists. A menu with the diagnose flag and the settings flag
            // passes both branches.
            if (menu.HasSettingsDialog ||
                (!menu.HasDiagnoseDialog && !menu.HasSettingsDialog && menu.ControlInfoSettings == null))
            {
                // A navigation page is built only when the menu has sub-menus or controls.
                // Otherwise the settings control stays as set above or null.
                if ((menu.SubMenus != null && menu.SubMenuCount > 0) ||
                    (menu.ControlList != null && menu.ControlListCount > 0))
                {
                    settingsControl = GetNavigationControl(menu);
                }
            }
            return result;
        }

        /// <summary>
        /// Display the Description control (if no settings or diagnosecontrols are assigned)
        /// </summary>
        private UserControl GetNavigationControl(IMotionMenuDescription motionMenuDescription)
        {
            // This stores a generic control info on the menu itself. A later selection of the same
            // menu therefore finds ControlInfoSettings set and takes the first branch of
            // SelectControl instead.
            motionMenuDescription.ControlInfoSettings = new MotionGenericBaseControlInfo();
            IMotionControl control = motionMenuDescription.ControlInfoSettings.GetControl();

            // The navigation page is always initialized with the single index 0.
            var indexList = new Collection<int> { 0 };
            control.Initialize(this, indexList, motionMenuDescription);

            return control as UserControl;
        }

        /// <summary>
        /// Display the Settings control (if no diagnosecontrols are assigned)
        /// </summary>
        private UserControl GetControl(IMotionControlInfo controlInfo, Collection<int> indexList)
        {
            // Returns null for a null info or when the info yields no control.
            if (controlInfo == null) return null;

            IMotionControl motionControl = controlInfo.GetControl();

            if (motionControl != null)
            {
                // Initializes against the currently selected node's description, not the menu
                // passed to SelectControl. For a parent's diagnosis control, that description is
                // still the selected child. Communication starts immediately.
                var selectedItem = comboTreeBox.SelectedNode.Tag as IMotionMenuDescription;
                motionControl.Initialize(this, indexList, selectedItem);
                motionControl.StartCommunication();
                return motionControl as UserControl;
            }

            return null;
        }

        public Control AddInControl { get { return this; } }

        public IAddInControlDescription AddInControlDescription { get; private set; }

        /// <summary>
        /// Restarts only the motion controls on the selected tab. Controls placed straight into the
        /// panel are not restarted here.
        /// </summary>
        public void OnShowAddInControl()
        {
            var tabPage = this.tabControl.TabPages[this.tabControl.SelectedIndex];
            foreach (TabPage tab in this.tabControl.TabPages)
            {
                foreach (var control in tab.Controls)
                {
                    var motionControl = control as IMotionControl;
                    if (motionControl != null)
                    {
                        if (tab == tabPage)
                        {
                            motionControl.StartCommunication();
                        }
                    }
                }
            }
        }

        public void OnHideAddInControl()
        {
            SuspendCommunication();
        }
        #region Button Navigation

        /// <summary>
        /// Click Set a back step in Navigation history.
        /// </summary>
        private void ToolStripBtnBackClick(object sender, EventArgs e)
        {
            // Example: history [A, B, C] becomes [A, B], and B is selected. The handler finds B
            // already last and does not push it.
            if (SelectedItem != null)
            {
                int count = history.Count;
                if (count > 1)
                {
                    IMotionMenuDescription nodeDescription = history[count - 2]; // previous entry
                    history.RemoveAt(count - 1); //Remove last entry
                    SetSelectedNode(null, nodeDescription);
                }
                this.toolStripBtnBack.Enabled = (history.Count != 1);
            }
        }

        /// <summary>
        /// Set selection to root entry.
        /// </summary>
        private void TsbHomeClick(object sender, EventArgs e)
        {
            // history must hold at least one entry, which is true once a node has been selected.
            // Selecting history[0] can push it again, for example [A, B] becoming [A, B, A],
            // before the list is reset to that single entry.
            SetSelectedNode(null, history[0]);
            var nodeDescriptions = history[0];
            history.Clear();
            history.Add(nodeDescriptions);
            this.toolStripBtnBack.Enabled = false;
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the motion controls on the visible tab keep communicating, and those on the
            // other tab are stopped.
            var selectedTab = this.tabControl.TabPages[this.tabControl.SelectedIndex];
            foreach (TabPage tab in this.tabControl.TabPages)
            {
                foreach (var control in tab.Controls)
                {
                    if (control is IMotionControl motionControl)
                    {
                        if (tab == selectedTab)
                        {
                            motionControl.StartCommunication();
                        }
                        else
                        {
                            motionControl.StopCommunication();
                        }
                    }
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Only a tree loaded from the device configuration registered a help provider that
            // needs unregistering.
            if (disposing && parameterConfig != null)
            {
                parameterConfig.UnregisterHelpApplicationParameterProvider();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Tells the selection handler whether a settings-only tab page should be shown when no
        /// diagnosis control exists.
        /// </summary>
        private enum ControlMode
        {
            Undefined = 0,
            OnlySettings = 1
        }
    }
}
