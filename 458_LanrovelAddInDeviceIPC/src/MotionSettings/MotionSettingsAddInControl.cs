namespace Lanrovel.AddIn.DeviceIPC.MotionSettings
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;

	using Lanrovel.AddIn.Devicec500.MotionSettings;
	using Lanrovel.Engineering.AddInManagement.Contracts.Model;
	using Lanrovel.Engineering.DeviceIPC.Contracts;
	using Lanrovel.Engineering.HelpManager.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Model;
	using Lanrovel.Engineering.Parameter.Contracts.Services;
	using Lanrovel.Gui.ComboTreeBox.ComboTreeBox;
	using Lanrovel.Gui.ParameterList;
	using Lanrovel.GUI.HelpManager;
	using Lanrovel.Model.Device;

	using Microsoft.Practices.Unity;

	using SystemManager = Lanrovel.Engineering.SystemManager;

	/// <summary>
	/// MotionSettings Add In Control.
	/// </summary>
	[HelpContextType(HelpTargetContext.KeyWord, "LanrovelMotionFB")]
	[HelpDialogReferenceName("HI_00000011")]
	public partial class MotionSettingsAddInControl : BasicDialogHelpControl, IMotionSettingsControl, IAddInControl, IMotionControlHandler, Lanrovel.Gui.MotionControlBase.IGetMotionMenuDescription
	{
		private enum ControlMode
		{
			Undefined,
			OnlySettings
		}

		private IDevice baseDevice;
		private ComboTreeBox comboTreeBox;
		private IMotionMenuDescription motionMenuDescription;

		private MotionParameterConfiguration parameterConfig;
		private readonly List<IMotionMenuDescription> history = new List<IMotionMenuDescription>();

		private bool showDialogTab;

		private ICodeParameterManager codeParameterManager;
		private IIndexParameterManager indexParameterManager;

		#region Construction / Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="MotionSettingsAddInControl"/> class. 
		/// </summary>
		public MotionSettingsAddInControl()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Initialize control.
		/// </summary>
		/// <param name="controlDescription">Control description.</param>
		/// <param name="device">Device.</param>
		/// <returns>True: successful, False: failed.</returns>
		public bool Initialize(IAddInControlDescription controlDescription, IDevice device)
		{
			return this.InitializeControl(controlDescription, device, null, null, true);
		}

		/// <summary>
		/// initialize control .
		/// </summary>
		/// <param name="controlDescription">Control description.</param>
		/// <param name="device">Device.</param>
		/// <param name="indexList">list of index.</param>
		/// <param name="motionControlInfo">list of motioncontrols.</param>
		/// <param name="showDlgTab">show outside diagnosis tab</param>
		/// <returns>True: successful, False: failed.</returns>
		public bool Initialize(IAddInControlDescription controlDescription, IDevice device, List<int> indexList, IMotionControlInfo[] motionControlInfo, bool showDlgTab)
		{
			return this.InitializeControl(controlDescription, device, indexList, motionControlInfo, showDlgTab);
		}

		private bool InitializeControl(IAddInControlDescription controlDescription, IDevice device, List<int> indexList, IMotionControlInfo[] motionControlInfo, bool showDlgTab)
		{
			if(null != indexList)
			{
				// Only the first entry of indexList is used to check the optional controls, so the
				// list must not be empty when it is not null.
				motionControlInfo = ValidateManualJogControlAndHomingOrder(device, indexList[0], motionControlInfo);
			}

			this.baseDevice = device;
			this.AddInControlDescription = controlDescription;
			this.showDialogTab = showDlgTab;


			// Set default setting for address box.
			this.comboTreeBox = new ComboTreeBox { Size = new Size(400, 20), ShowPath = true };
			ToolStripControlHost cthcomboTreeBox = new ToolStripControlHost(this.comboTreeBox)
			{ControlAlign = ContentAlignment.MiddleLeft, Height = 20, Dock = DockStyle.None, AutoSize =  false};
			this.toolStrip1.Items.Add(cthcomboTreeBox);

			this.comboTreeBox.SelectedNodeChanged += this.ComboTreeBoxSelectedNodeChanged;
			this.comboTreeBox.Nodes.Clear();

			// With an index list the tree comes from the given control infos; without one it is
			// loaded from the device configuration, and only then is parameterConfig set, which
			// Dispose relies on.
			if(null != indexList)
			{
				this.motionMenuDescription = MotionParameterConfiguration.GetTreeDescription(indexList, motionControlInfo);
			}
			else
			{
				// first add the motion group parameter list - combobox and create the control
				this.parameterConfig = new MotionParameterConfiguration(device);
				this.parameterConfig.Initialize();

				this.motionMenuDescription = this.parameterConfig.LoadMotionAxisTree();
			}

			// A null tree makes initialization fail; the caller then does not get the control.
			if(null == this.motionMenuDescription)
			{
				return false;
			}
			
			// first node
			ComboTreeNode baseNode = null;
			
			// Only the top-level entries become root nodes here; deeper levels are added
			// recursively by AddSubMenu.
			foreach(IMotionMenuDescription subMenu in this.motionMenuDescription.SubMenus)
			{
				// fist of all create the nodes with node name and tag reference.
				ComboTreeNode node = this.comboTreeBox.Nodes.Add(subMenu.NodeName);
				node.Tag = subMenu;

				if(null == baseNode)
				{
					baseNode = node;
				}

				// add sub menu nodes, and store the tag
				this.AddSubMenu(subMenu.SubMenus, node);
			}

			// The first root node is only selected when it has children, and selecting it raises
			// SelectedNodeChanged, which fills the pages and starts the first history entry.
			if((null != baseNode) && (0 < baseNode.Nodes.Count))
			{
				this.comboTreeBox.SelectedNode = baseNode;
			}

			// Without application parameters the tab control and tool strip are hidden, but
			// initialization still counts as successful.
			if(false == this.HasApplicationParameters())
			{
				this.tabControl.Visible = false;
				this.toolStrip1.Visible = false;
				return true;
			}

			// The drop-down fills almost the whole virtual screen height, so deep trees can be
			// seen after ExpandAll.
			this.comboTreeBox.DropDownHeight = SystemInformation.VirtualScreen.Height - 250;
			this.comboTreeBox.ExpandAll();

			this.toolStripBtnBack.Enabled = false;
			// The label is added to the panel again because navigation pages are added to the same
			// panel.
			this.panel1.Controls.Add(this.labelNoParameters);
			this.labelNoParameters.Visible = false;
			
			return true;
		}

		/// <summary>
		/// Removes the manual jog control from the list if the device does not provide the required parameter.
		/// </summary>
		/// <returns>Motion control info.</returns>
		private IMotionControlInfo[] ValidateManualJogControlAndHomingOrder(IDevice device, int index, IMotionControlInfo[] motionControlInfo)
		{
			if(null == motionControlInfo)
			{
				return null;
			}

			for(int i = 0; i < motionControlInfo.Length; i++)
			{
				if(null != motionControlInfo[i])
				{
					// The type is matched by its full name, so renaming or moving that class makes
					// this check stop matching.
					if((motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxisRef.Axis_ManualJogInfo")
						|| (motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxesGroup.AxesGroupManualJogInfo"))
					{
						// Keep the manual jog control only if the parameter at subindex 181 exists,
						// otherwise remove it from the list.
						if(null != this.IndexParameterManager.GetIndexParameter(device, index, 181))
						{
							break;
						}
						
						List<IMotionControlInfo> infoList = motionControlInfo.ToList();
						infoList.RemoveAt(i);
						motionControlInfo = infoList.ToArray();
						break;
					}
				}
			}

			return this.ValidateHomingOrder(device, index, motionControlInfo);
		}
		#endregion

		/// <summary>
		/// Removes the axes group homing order control when the device has no parameter at subindex
		/// 70 of the given index; only the first match is looked at.
		/// </summary>
		private IMotionControlInfo[] ValidateHomingOrder(IDevice device, int index, IMotionControlInfo[] motionControlInfo)
		{
			if(null == motionControlInfo)
			{
				return null;
			}

			for(int i = 0; i < motionControlInfo.Length; i++)
			{
				if(null != motionControlInfo[i])
				{
					if(motionControlInfo[i].GetType().ToString() == "Lanrovel.Gui.MotionControls.AxesGroup.AxesGroupHomingOrderInfo")
					{
						// Keep the homing order control only if the parameter at subindex 70 exists,
						// otherwise remove it from the list.
						if(null != this.IndexParameterManager.GetIndexParameter(device, index, 70))
						{
							break;
						}
						
						List<IMotionControlInfo> infoList = motionControlInfo.ToList();
						infoList.RemoveAt(i);
						motionControlInfo = infoList.ToArray();
						break;
					}
				}
			}

			return motionControlInfo;
		}
		#region PublicMethods

		/// <summary>
		/// Content available.Can be used to check it before showing the control or adding
		/// it to the list control.
		/// </summary>
		/// <returns>True : content is available, False otherwise.</returns>
		public bool HasApplicationParameters()
		{
			if(null == this.motionMenuDescription)
			{
				return false;
			}

			// we only want the selected axis
			foreach(IMotionMenuDescription subMenu in this.motionMenuDescription.SubMenus)
			{
				if(null != subMenu.SubMenus)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// Test if there is a menu tree description available which can be used by the control.
		/// </summary>
		/// <param name="device">Device</param>
		/// <returns>True: if there is a menu description available.</returns>
		public bool HasMenuDescription(IDevice device)
		{
			MotionParameterConfiguration conf = new MotionParameterConfiguration(device);
			return conf.HasConfigurationFiles();
		}

		#endregion
		
		/// <summary>
		/// Add sub menu.
		/// </summary>
		/// <param name="subMenus">Sub menu list</param>
		/// <param name="parentNode">Parent tree node</param>
		private void AddSubMenu(IEnumerable<IMotionMenuDescription> subMenus, ComboTreeNode parentNode)
		{
			if(null == subMenus)
			{
				return;
			}
			
			foreach(IMotionMenuDescription subMenu in subMenus)
			{
				// Submenus are added before control list entries, so in the tree a node's child
				// menus come first and its control entries after them.
				ComboTreeNode selectableNode = parentNode.Nodes.Add(subMenu.NodeName, subMenu.NodeName);
				selectableNode.Tag = subMenu;
				this.AddSubMenu(subMenu.SubMenus, selectableNode);

				// add control lists (gantry factors etc)
				if((null != subMenu.ControlList) && (0 < subMenu.ControlListCount))
				{
					foreach(IMotionMenuDescription menuDescription in subMenu.ControlList)
					{
						menuDescription.ParentNode = selectableNode;
						ComboTreeNode controlNode = selectableNode.Nodes.Add(menuDescription.NodeName, menuDescription.NodeName);
						controlNode.Tag = menuDescription;
					}
				}
			}
		}

		/// <summary>
		/// Selected Menu.
		/// </summary>
		public IMotionMenuDescription SelectedItem
		{
			get
			{
				if(null == this.comboTreeBox.SelectedNode)
				{
					return null;
				}

				return this.comboTreeBox.SelectedNode.Tag as IMotionMenuDescription;
			}
		}

		/// <summary>
		/// Handles a change of the selected node: records the navigation history and shows the
		/// settings and diagnosis controls of the selected menu.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event argument.</param>
		private void ComboTreeBoxSelectedNodeChanged(object sender, EventArgs e)
		{
			// Each selection calls HasApplicationParameters again, and when it is false only the
			// no-parameters label is shown.
			if(false == this.HasApplicationParameters())
			{
				this.labelNoParameters.Visible = true;
				return;
			}

			IMotionMenuDescription menu = this.SelectedItem;
			if(null != menu)
			{
				this.SuspendCommunication();

				int last = this.history.Count;
				// A node is only added when it differs from the last entry, so selecting the same
				// node again, or Back selecting the previous one, does not grow the history.
				if((0 == last) || (this.history[last - 1].NodeId != menu.NodeId))
				{
					this.history.Add(menu);
				}

				this.toolStripBtnBack.Enabled = (1 != this.history.Count);

				UserControl diagnosisControl;
				UserControl settingsControl;
				ControlMode mode = this.SelectControl(menu, out diagnosisControl, out settingsControl);

				if(null != settingsControl)
				{
					if(this.showDialogTab)
					{
						if(null != diagnosisControl)
						{
							this.tabControl.Visible = true;
							this.RemoveControls(this.tabPageSettings);
							this.tabPageSettings.Controls.Add(settingsControl);
							this.RemoveControls(this.tabPageDiagnosis);
							this.tabPageDiagnosis.Controls.Add(diagnosisControl);
						}
						else if(ControlMode.OnlySettings == mode)
						{
							this.tabControl.Visible = true;
							this.RemoveControls(this.tabPageSettings);
							this.tabPageSettings.Controls.Add(settingsControl);
						}
						else
						{
							this.tabControl.Visible = false;
							foreach(Control oldControl in this.panel1.Controls.Cast<Control>().Where(c => c is IMotionControl).ToList())
							{
								this.panel1.Controls.Remove(oldControl);
								oldControl.Dispose();
							}

							this.panel1.Controls.Add(settingsControl);
						}
					}
					else
					{
						this.tabControl.Visible = false;
						this.RemoveControls(this.panel1);
						this.panel1.Controls.Add(settingsControl);
					}
				}

				this.panel1.Focus();
			}
		}

		/// <summary>
		/// Child controls are taken out one at a time from index 0 and disposed, so the old page
		/// controls release their resources.
		/// </summary>
		private void RemoveControls(Control tabPage)
		{
			while(0 < tabPage.Controls.Count)
			{
				Control control = tabPage.Controls[0];
				tabPage.Controls.Remove(control);
				control.Dispose();
			}
		}
		
		/// <summary>
		/// Control panel.
		/// </summary>
		public Panel Panel
		{
			get
			{
				return this.panel1;
			}
		}

		/// <summary>
		/// Device.
		/// </summary>
		public IDevice Device
		{
			get { return this.baseDevice; }
			set { this.baseDevice = value; }
		}

		#region Support manager
		
		/// <summary>
		///  Code parameter manager.
		/// </summary>
		[Dependency]
		public ICodeParameterManager CodeParameterManager
		{
			get
			{
				// The lazy getter asks the system manager to inject the services when the field is
				// still null; the Dependency setter fills the field.
				if(null == this.codeParameterManager)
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

		/// <summary>
		///  Index parameter manager.
		/// </summary>
		[Dependency]
		public IIndexParameterManager IndexParameterManager
		{
			get
			{
				if(null == this.indexParameterManager)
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
		#endregion

		/// <summary>
		/// Subindexes 0 to 255 are queried, and each parameter is taken only once even when more
		/// subindexes return it.
		/// </summary>
		private IEnumerable<IParameter> GetParameters(IDevice device, int index)
		{
			var parameters = new List<IParameter>();

			for(int i = 0; i < 256; ++i)
			{
				IIndexParameter indexDrivePLC = this.IndexParameterManager.GetIndexParameter(device, index, i);

				if((null != indexDrivePLC) && (false == parameters.Contains(indexDrivePLC)))
				{
					parameters.Add(indexDrivePLC);
				}
			}

			return parameters;
		}

		/// <summary>
		/// Retrieve menu description for the item specified by the node name.
		/// </summary>
		/// <param name="nodeName">Node name.</param>
		/// <returns>Menu description or null.</returns>
		public IMotionMenuDescription GetMenuDescription(string nodeName)
		{
			if((null != this.motionMenuDescription) && (null != this.motionMenuDescription.SubMenus))
			{
				foreach(IMotionMenuDescription subMenu in this.motionMenuDescription.SubMenus)
				{
					if((null != subMenu) && (null != subMenu.SubMenus))
					{
						// here we have a unknown number of sub nodes please take care that all
						// the node names are unique, otherwise we might get the wrong menu description...
						foreach(IMotionMenuDescription table in subMenu.SubMenus)
						{
							if(nodeName == table.NodeName)
							{
								return table;
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Recursive selection of node.
		/// </summary>
		/// <param name="treeNode">Node whose children are searched, null for the root nodes.</param>
		/// <param name="menuNode">Menu description to select.</param>
		/// <returns>Matching node.</returns>
		public ComboTreeNode SetSelectedNode(ComboTreeNode treeNode, IMotionMenuDescription menuNode)
		{
			foreach(ComboTreeNode child in null == treeNode ? this.comboTreeBox.Nodes : treeNode.Nodes)
			{
				var childMenu = child.Tag as IMotionMenuDescription;

				if((null != childMenu) && (childMenu.NodeId == menuNode.NodeId))
				{
					this.comboTreeBox.SelectedNode = child;
					return child;
				}

				ComboTreeNode found = this.SetSelectedNode(child, menuNode);
				if(null != found)
				{
					return found;
				}
			}

			return null;
		}

		private void SuspendCommunication()
		{
			// MotionSettings control can have multiple Motion controls -> tablecontrol
			// 1. AddinControl Motion Controls
			foreach(object control in this.panel1.Controls)
			{
				IMotionControl motionControl = control as IMotionControl;
				if(null != motionControl)
				{
					motionControl.StopCommunication();
				}
				else if(control is UserControl)
				{
					SuspendParameterList(control);
				}
			}

			// 2. PageControls Motion Controls
			foreach(object pageObj in this.tabControl.TabPages)
			{
				var tablePage = (TabPage)pageObj;
				foreach(object pageControl in tablePage.Controls)
				{
					IMotionControl motionControl = pageControl as IMotionControl;
					if(null != motionControl)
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
			ParameterListControl plControl = control as ParameterListControl;
			if(null != plControl)
			{
				plControl.SuspendCommunication();
			}
		}

		private ControlMode SelectControl(IMotionMenuDescription menu, out UserControl diagnosisControl, out UserControl settingsControl)
		{
			ControlMode controlMode = ControlMode.Undefined;

			diagnosisControl = null;
			settingsControl = null;

			// This branch is taken when the menu has a diagnosis dialog, or has neither dialog but
			// does have settings control info.
			if(menu.HasDiagnoseDialog || (false == menu.HasDiagnoseDialog) && (false == menu.HasSettingsDialog) && (null != menu.ControlInfoSettings))
			{

				Collection<int> indexes = new Collection<int>();

				if((null != menu.Index) && (0 < menu.Index.Count))
				{
					foreach(string indexStr in menu.Index)
					{
						indexes.Add(Convert.ToInt32(indexStr));
					}
				}

				if(menu.HasDiagnoseDialog)
				{
					diagnosisControl = this.GetControl(menu.ControlInfoDiagnose, indexes);
				}
				else
				{
					if(null != menu.ControlInfoDiagnose)
					{
						controlMode = ControlMode.OnlySettings;
					}

					settingsControl = this.GetControl(menu.ControlInfoSettings, indexes);

					// add diagnosis tab for all settings in the second level.
					if(null != menu.ParentNode)
					{
						IMotionMenuDescription parentMenu = menu.ParentNode.Tag as IMotionMenuDescription;
						if(null != parentMenu)
						{
							diagnosisControl = this.GetControl(parentMenu.ControlInfoDiagnose, indexes);
						}
					}
				}
			}

			// Menus with a settings dialog, or with no dialog and no settings info, get a
			// navigation page, but only when they have submenus or control entries.
			if(menu.HasSettingsDialog || (false == menu.HasDiagnoseDialog) && (false == menu.HasSettingsDialog) && (null == menu.ControlInfoSettings))
			{
				if(((null != menu.SubMenus) && (0 < menu.SubMenuCount)) || ((null != menu.ControlList) && (0 < menu.ControlListCount)))
				{
					// unknown menu navigation
					settingsControl = this.GetNavigationControl(menu);
				}
			}

			return controlMode;
		}

		private UserControl GetNavigationControl(IMotionMenuDescription motionMenuDescription)
		{
			// This replaces the menu's ControlInfoSettings with a generic one, so later selections
			// of the same menu use that info.
			motionMenuDescription.ControlInfoSettings = new MotionGenericBaseControlInfo();
			IMotionControl control = motionMenuDescription.ControlInfoSettings.GetControl();
			// A navigation page gets the single index 0.
			var collection = new Collection<int> { 0 };

			control.Initialize(this, collection, motionMenuDescription);
			return control as UserControl;
		}

		private UserControl GetControl(IMotionControlInfo controlInfo, Collection<int> indexList)
		{
			if(null == controlInfo)
			{
				return null;
			}

			IMotionControl control = controlInfo.GetControl();
			if(null != control)
			{
				// The control is initialized with the selected node's menu, which is not always
				// the menu whose info is passed in, as with a parent's diagnosis control.
				var menu = this.comboTreeBox.SelectedNode.Tag as IMotionMenuDescription;
				control.Initialize(this, indexList, menu);
				control.StartCommunication();
				return control as UserControl;
			}

			return null;
		}
		
		#region IAddinControl

		/// <summary>
		/// Addin control.
		/// </summary>
		public Control AddInControl
		{
			get { return this; }
		}

		/// <summary>
		/// Control description.
		/// </summary>
		public IAddInControlDescription AddInControlDescription { get; private set; }

		/// <summary>
		/// Control shown.
		/// </summary>
		public void OnShowAddInControl()
		{
			// Communication is only started for controls on the selected tab; the others stay
			// stopped.
			var currentControlTab = this.tabControl.TabPages[this.tabControl.SelectedIndex];
			foreach(TabPage controlTab in this.tabControl.TabPages)
			{
				foreach(object control in controlTab.Controls)
				{
					IMotionControl motionControl = control as IMotionControl;

					if((null != motionControl) && (controlTab == currentControlTab))
					{
						motionControl.StartCommunication();
					}
				}
			}
		}

		/// <summary>
		/// Control hidden.
		/// </summary>
		public void OnHideAddInControl()
		{
			this.SuspendCommunication();
		}
		#endregion
		private void ToolStripBtnBackClick(object sender, EventArgs e)
		{
			if(null == this.SelectedItem)
			{
				return;
			}

			int last = this.history.Count;
			// Back drops the last entry and selects the one before it; that selection does not add
			// a history entry because it matches the new last one.
			if(1 < last)
			{
				IMotionMenuDescription menu = this.history[last - 2];
				this.history.RemoveAt(last - 1);
				this.SetSelectedNode(null, menu);
			}

			// Back stays enabled only while there is more than one entry in the history.
			this.toolStripBtnBack.Enabled = (1 != this.history.Count);
		}

		private void TsbHomeClick(object sender, EventArgs e)
		{
			if(0 == this.history.Count)
			{
				return;
			}

			// Selecting the first entry adds it to the history first, so the history is rebuilt
			// afterwards to hold only that entry.
			this.SetSelectedNode(null, this.history[0]);

			IMotionMenuDescription first = this.history[0];
			this.history.Clear();
			this.history.Add(first);
			
			// Going home resets the history, so back gets disabled.
			this.toolStripBtnBack.Enabled = false;
		}

		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Switching tabs starts communication on the visible tab and stops it on all others,
			// so only one page talks to the device.
			var currentControlTab = this.tabControl.TabPages[this.tabControl.SelectedIndex];
			foreach(TabPage controlTab in this.tabControl.TabPages)
			{
				foreach(object control in controlTab.Controls)
				{
					IMotionControl motionControl = control as IMotionControl;

					if(null != motionControl)
					{
						if(controlTab == currentControlTab)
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
		#region IMotionControlHandler

		/// <summary>
		/// Control of the add in.
		/// </summary>
		public UserControl Control
		{
			get { return this; }
		}

		/// <summary>
		/// Dispose - unregister help parameter provider.
		/// </summary>
		/// <param name="disposing">True for disposing.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (null != this.components))
			{
				this.components.Dispose();
			}

			// The help parameter provider is only unregistered when this control loaded its own
			// configuration.
			if(disposing && (null != this.parameterConfig))
			{
				this.parameterConfig.UnregisterHelpApplicationParameterProvider();
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
