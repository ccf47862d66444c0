namespace PELTELOR.ElreVia.Breakpoints {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.Linq;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.ActionObject;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Collections;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Text;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.ImplementationObject;
	
	#if !NOTARGETSETTINGSOBJECT
	using PELTELOR.ElreVia.TargetSettings;
	#endif
	
	/// <summary>
	/// View to list all breakpoints of a project.
	/// </summary>
	[TypeGuid("{5C32DB38-8BA4-4232-A6A2-1B3AA6090E96}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_breakpoint_properties.htm")]
	[AssociatedOnlineHelpTopic("core.Breakpoints.View.chm::/breakpoints_dialog.htm")]
	public partial class BreakpointView : System.Windows.Forms.UserControl, IView {
		
		private BreakpointModel _model;
		
		private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		#region Designer
		private ToolStrip _toolBar;
		private TreeTableView _treeTableView;
		private System.Windows.Forms.ToolStripButton _clearButtonItem;
		private System.Windows.Forms.ToolStripComboBox _applicationComboBoxItem;
		private System.Windows.Forms.ToolStripLabel _applicationLabelItem;
		private System.Windows.Forms.ToolStripButton _clearAllButtonItem;
		private System.Windows.Forms.ToolStripButton _disableAllButtonItem;
		private System.Windows.Forms.ToolStripButton _enableAllButtonItem;
		private System.Windows.Forms.ToolStripButton _enableDisableButtonItem;
		private System.Windows.Forms.ToolStripButton _gotoSourcePositionButtonItem;
		private System.Windows.Forms.ToolStripButton _propertiesButtonItem;
		private ToolStripDropDownButton _dropDownMenuItemNew;
		private ToolStripMenuItem _menuButtonItemNewBreakpoint;
		private ToolStripMenuItem _menuButtonItemNewHWBreakpoint;
		private ToolStripButton _newButtonItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;
		private System.ComponentModel.IContainer components;
		
		public BreakpointView()
		{
			InitializeComponent();
		}
		
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BreakpointView));
			_treeTableView = new TreeTableView();
			_toolBar = new System.Windows.Forms.ToolStrip();
			_applicationLabelItem = new System.Windows.Forms.ToolStripLabel();
			_applicationComboBoxItem = new System.Windows.Forms.ToolStripComboBox();
			_dropDownMenuItemNew = new System.Windows.Forms.ToolStripDropDownButton();
			_menuButtonItemNewBreakpoint = new System.Windows.Forms.ToolStripMenuItem();
			_menuButtonItemNewHWBreakpoint = new System.Windows.Forms.ToolStripMenuItem();
			_newButtonItem = new System.Windows.Forms.ToolStripButton();
			_clearButtonItem = new System.Windows.Forms.ToolStripButton();
			_enableDisableButtonItem = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			_propertiesButtonItem = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			_gotoSourcePositionButtonItem = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			_clearAllButtonItem = new System.Windows.Forms.ToolStripButton();
			_enableAllButtonItem = new System.Windows.Forms.ToolStripButton();
			_disableAllButtonItem = new System.Windows.Forms.ToolStripButton();
			_toolBar.SuspendLayout();
			SuspendLayout();
			// 
			// _treeTableView
			// 
			_treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(_treeTableView, "_treeTableView");
			_treeTableView.AutoRestoreSelection = false;
			_treeTableView.BackColor = System.Drawing.SystemColors.Window;
			_treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_treeTableView.DoNotShrinkColumnsAutomatically = false;
			_treeTableView.ForceFocusOnClick = false;
			_treeTableView.GridLines = false;
			_treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			_treeTableView.HideSelection = false;
			_treeTableView.ImmediateEdit = false;
			_treeTableView.Indent = 20;
			_treeTableView.KeepColumnWidthsAdjusted = true;
			_treeTableView.Model = null;
			_treeTableView.MultiSelect = true;
			_treeTableView.Name = "_treeTableView";
			_treeTableView.NoSearchStrings = false;
			_treeTableView.OnlyWhenFocused = false;
			_treeTableView.OpenEditOnDblClk = false;
			_treeTableView.ReadOnly = false;
			_treeTableView.Scrollable = true;
			_treeTableView.ShowLines = false;
			_treeTableView.ShowPlusMinus = false;
			_treeTableView.ShowRootLines = false;
			_treeTableView.ToggleOnDblClk = false;
			_treeTableView.SelectionChanged += new System.EventHandler(OnTreeTableViewSelectionChanged);
			_treeTableView.DoubleClick += new System.EventHandler(OnTreeTableViewDoubleClick);
			// 
			// _toolBar
			// 
			_toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				_applicationLabelItem,
				_applicationComboBoxItem,
				_dropDownMenuItemNew,
				_newButtonItem,
				_clearButtonItem,
				_enableDisableButtonItem,
				toolStripSeparator1,
				_propertiesButtonItem,
				toolStripSeparator2,
				_gotoSourcePositionButtonItem,
				toolStripSeparator3,
				_clearAllButtonItem,
				_enableAllButtonItem,
				_disableAllButtonItem});
			resources.ApplyResources(_toolBar, "_toolBar");
			_toolBar.Name = "_toolBar";
			// 
			// _applicationLabelItem
			// 
			_applicationLabelItem.Name = "_applicationLabelItem";
			resources.ApplyResources(_applicationLabelItem, "_applicationLabelItem");
			// 
			// _applicationComboBoxItem
			// 
			resources.ApplyResources(_applicationComboBoxItem, "_applicationComboBoxItem");
			_applicationComboBoxItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			_applicationComboBoxItem.Name = "_applicationComboBoxItem";
			// 
			// _dropDownMenuItemNew
			// 
			_dropDownMenuItemNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				_menuButtonItemNewBreakpoint,
				_menuButtonItemNewHWBreakpoint});
			_dropDownMenuItemNew.Image = Icons.NewBreakpointSmall;
			resources.ApplyResources(_dropDownMenuItemNew, "_dropDownMenuItemNew");
			_dropDownMenuItemNew.Name = "_dropDownMenuItemNew";
			// 
			// _menuButtonItemNewBreakpoint
			// 
			_menuButtonItemNewBreakpoint.Image = Icons.EnabledBreakpoint;
			_menuButtonItemNewBreakpoint.Name = "_menuButtonItemNewBreakpoint";
			resources.ApplyResources(_menuButtonItemNewBreakpoint, "_menuButtonItemNewBreakpoint");
			_menuButtonItemNewBreakpoint.Click += new System.EventHandler(OnMenuButtonItemNewBreakpoint_Activate);
			// 
			// _menuButtonItemNewHWBreakpoint
			// 
			_menuButtonItemNewHWBreakpoint.Image = Icons.EnabledDataBreakpoint;
			_menuButtonItemNewHWBreakpoint.Name = "_menuButtonItemNewHWBreakpoint";
			resources.ApplyResources(_menuButtonItemNewHWBreakpoint, "_menuButtonItemNewHWBreakpoint");
			_menuButtonItemNewHWBreakpoint.Click += new System.EventHandler(OnMeuButtonItemNewHWBreakpoint_Activate);
			// 
			// _newButtonItem
			// 
			_newButtonItem.Image = Icons.NewBreakpointSmall;
			resources.ApplyResources(_newButtonItem, "_newButtonItem");
			_newButtonItem.Name = "_newButtonItem";
			_newButtonItem.Click += new System.EventHandler(OnNewButtonItemActivate);
			// 
			// _clearButtonItem
			// 
			_clearButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_clearButtonItem.Image = Icons.ClearBreakpointSmall;
			resources.ApplyResources(_clearButtonItem, "_clearButtonItem");
			_clearButtonItem.Name = "_clearButtonItem";
			_clearButtonItem.Click += new System.EventHandler(OnClearButtonItemActivate);
			// 
			// _enableDisableButtonItem
			// 
			_enableDisableButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_enableDisableButtonItem.Image = Icons.EnableDisableBreakpointSmall;
			resources.ApplyResources(_enableDisableButtonItem, "_enableDisableButtonItem");
			_enableDisableButtonItem.Name = "_enableDisableButtonItem";
			_enableDisableButtonItem.Click += new System.EventHandler(OnEnableDisableButtonItemActivate);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
			// 
			// _propertiesButtonItem
			// 
			_propertiesButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_propertiesButtonItem.Image = Icons.BreakpointPropertiesSmall;
			resources.ApplyResources(_propertiesButtonItem, "_propertiesButtonItem");
			_propertiesButtonItem.Name = "_propertiesButtonItem";
			_propertiesButtonItem.Click += new System.EventHandler(OnPropertiesButtonItemActivate);
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
			// 
			// _gotoSourcePositionButtonItem
			// 
			_gotoSourcePositionButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_gotoSourcePositionButtonItem.Image = Icons.GotoSourcePositionSmall;
			resources.ApplyResources(_gotoSourcePositionButtonItem, "_gotoSourcePositionButtonItem");
			_gotoSourcePositionButtonItem.Name = "_gotoSourcePositionButtonItem";
			_gotoSourcePositionButtonItem.Click += new System.EventHandler(OnGotoSourcePositionButtonItemActivate);
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
			// 
			// _clearAllButtonItem
			// 
			_clearAllButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_clearAllButtonItem.Image = Icons.ClearAllBreakpointsSmall;
			resources.ApplyResources(_clearAllButtonItem, "_clearAllButtonItem");
			_clearAllButtonItem.Name = "_clearAllButtonItem";
			_clearAllButtonItem.Click += new System.EventHandler(OnClearAllButtonItemActivate);
			// 
			// _enableAllButtonItem
			// 
			_enableAllButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_enableAllButtonItem.Image = Icons.EnableAllBreakpointsSmall;
			resources.ApplyResources(_enableAllButtonItem, "_enableAllButtonItem");
			_enableAllButtonItem.Name = "_enableAllButtonItem";
			_enableAllButtonItem.Click += new System.EventHandler(OnEnableAllButtonItemActivate);
			// 
			// _disableAllButtonItem
			// 
			_disableAllButtonItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			_disableAllButtonItem.Image = Icons.DisableAllBreakpointsSmall;
			resources.ApplyResources(_disableAllButtonItem, "_disableAllButtonItem");
			_disableAllButtonItem.Name = "_disableAllButtonItem";
			_disableAllButtonItem.Click += new System.EventHandler(OnDisableAllButtonItemActivate);
			// 
			// BreakpointView
			// 
			Controls.Add(_toolBar);
			Controls.Add(_treeTableView);
			resources.ApplyResources(this, "$this");
			Name = "BreakpointView";
			_toolBar.ResumeLayout(false);
			_toolBar.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
		#endregion
		
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			
			_model = new BreakpointModel(_treeTableView);
			_treeTableView.Model = _model;
			
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectMoved += OnObjectMoved;
			APEnvironment.ObjectMgr.ObjectRenamed += OnObjectRenamed;
			APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
			APEnvironment.LanguageModelMgr.AfterSimulationModeChanged += OnAfterSimulationModeChanged;
			
			_applicationComboBoxItem.ComboBox.SelectedIndexChanged += OnApplicationComboBoxItemSelectedIndexChanged;
			
			RefillApplications();
		}
		
		protected override void OnHandleDestroyed(EventArgs e) {
			base.OnHandleDestroyed(e);
			
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
			APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
			APEnvironment.ObjectMgr.ObjectMoved -= OnObjectMoved;
			APEnvironment.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
			APEnvironment.DeviceMgr.DeviceUpdated -= OnDeviceUpdated;
			APEnvironment.LanguageModelMgr.AfterSimulationModeChanged -= OnAfterSimulationModeChanged;
			
			_applicationComboBoxItem.ComboBox.SelectedIndexChanged -= OnApplicationComboBoxItemSelectedIndexChanged;
		}
		
		#region Filling in the applications
		private void RefillApplications() {
			ObjectId<IApplicationObject> application = null;
			
			_applicationComboBoxItem.Items.Clear();
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
			if (projectHandle >= 0) {
				try {
					Cursor = Cursors.WaitCursor;
					
					_applicationComboBoxItem.ComboBox.BeginUpdate();
					Guid[] ids = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);
					Debug.Assert(ids != null);
					foreach (Guid id in ids) {
						IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, id);
						Debug.Assert(metaObject != null);
						if (typeof (IApplicationObject).IsAssignableFrom(metaObject.ObjectType)) {
							ObjectId<IApplicationObject> app = new ObjectId<IApplicationObject>(projectHandle, id);
							_applicationComboBoxItem.Items.Add(app);
							
							if (id == APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication) {
								application = app;
							}
						}
					}
				} finally {
					_applicationComboBoxItem.ComboBox.EndUpdate();
					Cursor = Cursors.Default;
				}
			}
			if (application != null) {
				SelectedApplication = application;
			}
			
			UpdateControlStates();
		}
		#endregion
		
		#region Update Control States
		private void UpdateControlStates() {
			bool applicationIsOnline = ObjectIdApplication.IsOnline(SelectedApplication);
			bool selectedBreakpoints;
			bool hasOneSelectedBreakpoint;
			bool hasBreakpoints;
			// leave selected breakpoints untouched when at least one breakpoint is still running
			if (SelectedBreakpoints.Any(bp => bp is BP b && b.Locked) ) {
				hasOneSelectedBreakpoint = false;
				selectedBreakpoints = false;
				hasBreakpoints = false;
			}
			else {
				selectedBreakpoints = (SelectedBreakpoints.Length > 0);  //!< at least one breakpoint can be edited
				hasOneSelectedBreakpoint = (SelectedBreakpoints.Length == 1);//!< exactly one breakpoint? 
				hasBreakpoints = (AllBreakpoints.Length > 0);//!< at least one breakpoint exists
			}
			
			// Check if online application supports implicit breakpoint manipulation.
			if (SelectedApplication != null) {
				IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(SelectedApplication.ObjectGuid);
				if (onlineApplication != null) {
					// Implicit breakpoint manipulation not supported?  Don't support it.
					if (APEnvironment.OnlineMgr.CheckOnlineApplicationFeatureSupport(OnlineFeatureEnum.SetImplicitBreakpoints,
																						onlineApplication)) {
						ShowNewMenu();
						_dropDownMenuItemNew.Enabled = true;
					}
					else {
						ShowNewButton();
						_newButtonItem.Enabled = APEnvironment.OnlineMgr.CheckOnlineApplicationFeatureSupport(OnlineFeatureEnum.SetBreakpoints,
																						onlineApplication);
					}
				}
				else {
					_newButtonItem.Enabled = false;
					_dropDownMenuItemNew.Enabled = false;
				}
			}
			else {
				ShowNewButton();
				_newButtonItem.Enabled = false;
				_dropDownMenuItemNew.Enabled = false;
			}
			
			bool flowControlActive = ObjectIdApplication.FlowControlActive(SelectedApplication);

			// Flow control active?  No new breakpoints allowed.
			if (flowControlActive) {
				_newButtonItem.Enabled = false;
				_dropDownMenuItemNew.Enabled = false;
			}
			
			// choose the right Buttons currently usable
			
			// It's safe to possibly manipulate breakpoints at all?
			_clearButtonItem.Enabled                = selectedBreakpoints;
			_enableDisableButtonItem.Enabled        = selectedBreakpoints && applicationIsOnline && !flowControlActive;
			_propertiesButtonItem.Enabled           = hasOneSelectedBreakpoint && !flowControlActive;
			_gotoSourcePositionButtonItem.Enabled   = hasOneSelectedBreakpoint && !flowControlActive;
			_clearAllButtonItem.Enabled             = hasBreakpoints;
			_enableAllButtonItem.Enabled            = hasBreakpoints && applicationIsOnline && !flowControlActive;
			_disableAllButtonItem.Enabled           = hasBreakpoints && applicationIsOnline && !flowControlActive;
		}
		
		private void ShowNewButton() {
			
			// Remove menu, if necessary.
			if (_toolBar.Items.Contains(_dropDownMenuItemNew)) {
				_toolBar.Items.Remove(_dropDownMenuItemNew);
			}
			
			// Insert button, if necessary.
			if (!_toolBar.Items.Contains(_newButtonItem)) {
				_toolBar.Items.Insert(2, _newButtonItem);
			}
		}
		
		private void ShowNewMenu() {
			
			// Remove button, if necessary.
			if (_toolBar.Items.Contains(_newButtonItem)) {
				_toolBar.Items.Remove(_newButtonItem);
			}
			
			// Insert menu, if necessary.
			if (!_toolBar.Items.Contains(_dropDownMenuItemNew)) {
				_toolBar.Items.Insert(2, _dropDownMenuItemNew);
			}
		}
		#endregion

		
		#region Selected Items
		private ObjectId<IApplicationObject> SelectedApplication {
			get {
				return (_applicationComboBoxItem.ComboBox.SelectedItem as ObjectId)?.As<IApplicationObject>();
			}
			set {
				if (value == null) {
					_applicationComboBoxItem.ComboBox.SelectedIndex = -1;
				}
				else {
					_applicationComboBoxItem.ComboBox.SelectedItem = value;
				}
			}
		}
		
		private IBP[] SelectedBreakpoints {
			get {
				IBP[] bps = new IBP[_treeTableView.SelectedNodes.Count];
				for (int i = 0; i < _treeTableView.SelectedNodes.Count; i++) {
					TreeTableViewNode viewNode = _treeTableView.SelectedNodes[i];
					BreakpointNode modelNode = (BreakpointNode) _treeTableView.GetModelNode(viewNode);
					bps[i] = modelNode.BP;
				}
				return bps;
			}
		}
		
		private void SelectBreakpoint(IBP bp) {
			_treeTableView.DeselectAll();
			if (bp != null) {
				for (int i = 0; i < _model.Sentinel.ChildCount; i++) {
					BreakpointNode bpNode = (BreakpointNode) _model.Sentinel.GetChild(i);
					if (bpNode.BP == bp) {
						TreeTableViewNode viewNode = _treeTableView.GetViewNode(bpNode);
						Debug.Assert(viewNode != null);
						viewNode.Selected = true;
					}
				}
			}
		}
		
		private IBP[] AllBreakpoints {
			get {
				IBP[] bps = new IBP[_model.Sentinel.ChildCount];
				for (int i = 0; i < _model.Sentinel.ChildCount; i++) {
					BreakpointNode bpNode = (BreakpointNode) _model.Sentinel.GetChild(i);
					bps[i] = bpNode.BP;
				}
				return bps;
			}
		}
		#endregion
		
		#region IView Members

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return commandGuid == GUID_EDITDELETE && SelectedBreakpoints.Length > 0;
		} // CanExecuteStandardCommand

		public System.Windows.Forms.Control[] Panes
		{
			get { return new Control[] { _treeTableView }; }
		} // Panes

		public Control Control
		{
			get
			{
				return this;
			}
		} // Control

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		} // LargeIcon

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointViewDescription"); }
		} // Description

		public string Caption
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BreakpointViewCaption"); }
		} // Caption

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Bottom; }
		} // DefaultDockingPosition

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITDELETE) {
				Clear();
			}
		} // ExecuteStandardCommand

		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Breakpoints.Resources.BreakpointViewSmall.ico");
			}
		} // SmallIcon

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Float | DockingPosition.Top | DockingPosition.Bottom; }
		} // PossibleDockingPositions

		#endregion

		#region Clear
		private void Clear()
		{
			try {
				_treeTableView.BeginUpdate();
				
				IBP[] bps = SelectedBreakpoints;
				foreach (IBP bp in bps) {
					APEnvironment.BPMgr.ClearBreakpoint(bp);
				}
			}
			catch (Exception ex) {
				APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
			}
			finally {
				_treeTableView.EndUpdate();
			}
		}
		#endregion
		
		#region Handle Project Stuff
		#region ProjectChanged
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject) {
			APEnvironment.OnlineMgr.UpdateFeatureSupport(oldProject, newProject);
							
			// Clear out old values.
			_model.Clear();
			
			// Get the new application set.
			RefillApplications();
			
			// Add and remove the notification handler.
			if (oldProject != null) {
				oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
			}
			if (newProject != null) {
				newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
			}
		}
		#endregion
		
		#region ObjectChanged
		private void OnObjectAdded(object sender, ObjectEventArgs e) {
			if (e == null) {
				throw new ArgumentNullException(nameof(e));
			}
		
			if (APEnvironment.Engine.Projects.PrimaryProject != null &&
				APEnvironment.Engine.Projects.PrimaryProject.Handle is int id && id == e.ProjectHandle) {
				// Check the object and see if it's an Application.
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
				Debug.Assert(metaObject != null);
				if (typeof (IApplicationObject).IsAssignableFrom(metaObject.ObjectType)) {
					_applicationComboBoxItem.Items.Add(new ObjectId<IApplicationObject>(e.ProjectHandle, e.ObjectGuid));
				}
			}
		}

		private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e) {
			if (e == null) {
				throw new ArgumentNullException(nameof(e));
			}
		
			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle is int id && id == e.MetaObject.ProjectHandle) {
				// Is this object one of a list of applications?
				int index = _applicationComboBoxItem.Items.IndexOf(new ObjectId<IApplicationObject>(e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid));
				if (index >= 0) {
					bool selected = (index == _applicationComboBoxItem.ComboBox.SelectedIndex);
					_applicationComboBoxItem.Items.RemoveAt(index);
					if (selected) {
						_applicationComboBoxItem.ComboBox.SelectedIndex = System.Math.Min(index, _applicationComboBoxItem.Items.Count - 1);
					}
				}
			}
		}
		
		private void OnObjectMoved(object sender, ObjectMovedEventArgs e) {
			if (e == null) {
				throw new ArgumentNullException("e");
			}

			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle is int id && id == e.ProjectHandle) {
				ObjectId<IApplicationObject> app = SelectedApplication;
				RefillApplications();
				SelectedApplication = app;
			}
		}
		
		private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e) {
			if (e == null) {
				throw new ArgumentNullException(nameof(e));
			}

			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle is int id && id == e.ProjectHandle) {
				ObjectId<IApplicationObject> app = SelectedApplication;
				RefillApplications();
				SelectedApplication = app;
			}
		}
		#endregion
		
		#region Initial Application
		private void OnActiveApplicationChanged(IProject project) {
			if (project == null) {
				throw new ArgumentNullException(nameof(project));
			}
			
			SelectedApplication = new ObjectId<IApplicationObject>(project.Handle, project.ActiveApplication);
		}
		#endregion

		#endregion

		#region handle changes in simulation mode
		public void OnAfterSimulationModeChanged(object sender, SimulationModeArgs e)
		{
			UpdateControlStates();
		}

		private void OnDeviceUpdated(object sender, DeviceEventArgs e)
		{
			// Device has changed; update control states
			UpdateControlStates();
		}
		#endregion

		#region Event Handling
		#region Selected Application
		private void OnApplicationComboBoxItemSelectedIndexChanged(object sender, EventArgs e) {
			// Switch current item.
			_model.SetApplication(SelectedApplication);
			UpdateControlStates();
		}
		#endregion
		
		#region Selection Changed
		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e) {
			UpdateControlStates();
		}
		#endregion
		
		#region New Breakpoint
		private void OnNewButtonItemActivate(object sender, EventArgs e) {
			NewBreakpoint(false);
		}
		
		private void NewBreakpoint(bool bDataBreakpoint) {
			IBP oldBp = null;
			if (!bDataBreakpoint) {
				oldBp = BreakpointFinder.FindSuitableBreakpoint();
			}
			BreakpointDialog dlg = new BreakpointDialog();
			
			dlg.Initialize(SelectedApplication.As<IApplicationObject>(), oldBp, bDataBreakpoint, false);
			
			if (dlg.ShowDialog(this) == DialogResult.OK) {
				
				// Set all of these breakpoints.
				try {
					_treeTableView.BeginUpdate();
					SetBreakpoints(dlg);
				}
				catch (Exception ex) {
					APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
				}
				finally {
					_treeTableView.EndUpdate();
				}
			}
		}
		
		private void SetBreakpoints(BreakpointDialog dialog) {
			BP bp = dialog.Breakpoint as BP;
			bool enable = dialog.EnableImmediately;
			
			foreach (BP allBp in ResolveBreakpointsToSet(bp, dialog.AllInstancePaths)) {
				if (APEnvironment.BPMgr.SetBreakpoint(allBp)) {
					// Only if the set was successful.
					if (enable) {
						APEnvironment.BPMgr.EnableBreakpoint(allBp);
					}
					SelectBreakpoint(allBp);
				}
			}
		}
		#endregion
		
		#region Clear Breakpoints
		private void OnClearButtonItemActivate(object sender, EventArgs e) {
			Clear();
		}
		#endregion
		
		#region Enable/Disable Breakpoints
		private void OnEnableDisableButtonItemActivate(object sender, EventArgs e) {
			try {
				_treeTableView.BeginUpdate();
				
				IBP[] bps = SelectedBreakpoints;
				Debug.Assert(bps.Length > 0);
				bool enable = !bps[0].IsEnabled;
				
				foreach (IBP bp in bps) {
					if (enable) {
						APEnvironment.BPMgr.EnableBreakpoint(bp);
					}
					else {
						APEnvironment.BPMgr.DisableBreakpoint(bp);
					}
				}
			}
			catch (Exception ex) {
				APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
			}
			finally {
				_treeTableView.EndUpdate();
			}
		}
		#endregion
		
		#region Display Selected Breakpoint Properties
		private void OnPropertiesButtonItemActivate(object sender, EventArgs e) {
			IBP[] bps = SelectedBreakpoints;
			Debug.Assert(bps.Length == 1);

			bool bWasEnabled = bps[0].IsEnabled;
			bool bIsDataBreakpoint = (bps[0] as IBP5).IsDataBreakpoint();

			BreakpointDialog dlg = new BreakpointDialog();
			
			dlg.Initialize(SelectedApplication.As<IApplicationObject>(), bps[0], bIsDataBreakpoint, true);
			
			if (dlg.ShowDialog(this) == DialogResult.OK) {
				
				// Check if new breakpoint is same as old.
				if (bps[0] is BP oldBP)
				{
					if (dlg.Breakpoint is BP newBP && newBP.IsSameBreakpoint(oldBP)) {
						return;
					}
				}
									
				// It is not.  Set new and delete old.
				try {
					_treeTableView.BeginUpdate();
					APEnvironment.BPMgr.ClearBreakpoint(bps[0]);
					if (!APEnvironment.BPMgr.SetBreakpoint(dlg.Breakpoint)) {
						// Restore the original breakpoint.
						if (APEnvironment.BPMgr.SetBreakpoint(bps[0]) && bWasEnabled) {
							APEnvironment.BPMgr.EnableBreakpoint(bps[0]);
						}
						SelectBreakpoint(bps[0]);
						return;
					}
				
					if (bWasEnabled) {
						APEnvironment.BPMgr.EnableBreakpoint(dlg.Breakpoint);
					}
					else {
						APEnvironment.BPMgr.DisableBreakpoint(dlg.Breakpoint);
					}
				
					SelectBreakpoint(dlg.Breakpoint);
				}
				catch (Exception ex) {
					APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
				}
				finally {
					_treeTableView.EndUpdate();
				}
			}
		}
		#endregion
		
		#region Go To Breakpoint Source Position
		private void OnGotoSourcePositionButtonItemActivate() {
			try {
				IBP[] bps = SelectedBreakpoints;
			
				Debug.Assert(bps.Length == 1);
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(bps[0].ProjectHandle, bps[0].ObjectGuid);
				Debug.Assert(metaObject != null);
				
				Guid guidEditorViewFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(metaObject.ObjectType, metaObject.EmbeddedObjectTypes);
				IEditorView editor = APEnvironment.Engine.Frame.OpenEditorView(metaObject, guidEditorViewFactory, null);
				if (editor != null) {
					editor.Select(bps[0].Position, 0);
				}
			}
			catch {
			}
		}
		
		private void OnGotoSourcePositionButtonItemActivate(object sender, EventArgs e) {
			OnGotoSourcePositionButtonItemActivate();
		}
		#endregion
		
		#region Clear All Breakpoints for the Current Application
		private void OnClearAllButtonItemActivate(object sender, EventArgs e) {
			try {
				_treeTableView.BeginUpdate();
				
				ObjectId application = SelectedApplication;
				if (application != null) {

					IBP[] bps = APEnvironment.BPMgr.GetBreakpoints(application.ObjectGuid);
					Debug.Assert(bps != null);
					foreach (IBP bp in bps) {
						APEnvironment.BPMgr.ClearBreakpoint(bp);
					}
				}
			}
			catch (Exception ex) {
				APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
			}
			finally {
				_treeTableView.EndUpdate();
			}
		}
		#endregion
		
		#region Enable All Breakpoints for the Current Application
		private void OnEnableAllButtonItemActivate(object sender, EventArgs e) {
			// enable all
			// ATTENTION: also enables implicit breakpoints without any visible representation in BPDialog
			try {
				_treeTableView.BeginUpdate();
				
				ObjectId application = SelectedApplication;
				if (application != null) {
					IBP[] bps = APEnvironment.BPMgr.GetBreakpoints(application.ObjectGuid);
					Debug.Assert(bps != null);
					foreach (IBP bp in bps) {
						APEnvironment.BPMgr.EnableBreakpoint(bp);
					}
				}
			}
			catch (Exception ex) {
				APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
			}
			finally {
				_treeTableView.EndUpdate();
			}
		}
		#endregion
		
		#region Disable All Breakpoints for the Current Application
		private void OnDisableAllButtonItemActivate(object sender, EventArgs e) {
			// disable all
			// ATTENTION: also disables implicit breakpoints without any visible representation in BPDialog
			try {
				_treeTableView.BeginUpdate();

				ObjectId application = SelectedApplication;
				if (application != null) {
					IBP[] bps = APEnvironment.BPMgr.GetBreakpoints(application.ObjectGuid);
					Debug.Assert(bps != null);
					foreach (IBP bp in bps) {
						APEnvironment.BPMgr.DisableBreakpoint(bp);
					}
				}
			}
			catch (Exception ex) {
				APEnvironment.Engine.MessageService.Prompt(ex.Message, PromptChoice.OK, PromptResult.OK);
			}
			finally {
				_treeTableView.EndUpdate();
			}
		}
		#endregion
		
		#region OnMenuButtonItemNewBreakpoint_Activate
		private void OnMenuButtonItemNewBreakpoint_Activate(object sender, System.EventArgs e) {
			NewBreakpoint(false);
		}
		#endregion
		
		#region OnMeuButtonItemNewHWBreakpoint_Activate
		private void OnMeuButtonItemNewHWBreakpoint_Activate(object sender, System.EventArgs e) {
			NewBreakpoint(true);
		}
		#endregion

		#region Other Events
		private void OnTreeTableViewDoubleClick(object sender, EventArgs e) {
			if (_gotoSourcePositionButtonItem.Enabled) {
				OnGotoSourcePositionButtonItemActivate();
			}
		}
		#endregion
		#endregion
	}
}
