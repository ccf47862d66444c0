using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.PrintEngine
{
	/// <summary>
	/// Dialog asking which objects of a project are to be printed
	/// </summary>
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_document_project.htm")]
	[AssociatedOnlineHelpTopic(@"elrevia.chm::/Document.htm")]
	[AssociatedOnlineHelpTopic(@"core.PrintEngine.Print.chm::/Document....htm")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Risk assessment performed")]
	public class DocumentProjectDialog : Form
	{
		#region [protected] Members

		/// <summary>
		/// Array of the GUIDs of the selected objects (null means all selected)
		/// </summary>
		private Guid[] _selectedObjects;

		/// <summary>
		/// Whether a title page shall be printed
		/// </summary>
		private bool _bTitlePage;

		/// <summary>
		/// Whether a table of contents shall be printed
		/// </summary>
		private bool _bToc;

		/// <summary>
		/// Created only in OnLoad, so this is null until the form has loaded.
		/// </summary>
		private INavigatorControl5 _navigator;

		private CheckBox _titlePageCheckBox;
		private CheckBox _tocCheckBox;
		private GroupBox _divider;
		private Button _cancelButton;
		private Button _okButton;
		private Label _label;
		private Panel _panel;
		private Button _previewButton;
		private Button _deselectButton;
		private Button _selectButton;
		private System.ComponentModel.Container components;
		#endregion


		#region [public] Construction/Destruction


		/// <summary>
		/// Initializes an instance of DocumentProjectDialog.
		/// </summary>
		public DocumentProjectDialog()
		{
			InitializeComponent();
		}
		#endregion


		#region [public] Properties

		/// <summary>
		/// GUIDs of the selected objects (null means all selected)
		/// </summary>
		public Guid[] SelectedObjects
		{
			get { return _selectedObjects; }
		}

		/// <summary>
		/// Whether to print title page
		/// </summary>
		public bool TitlePage
		{
			get { return _bTitlePage; }
		}

		/// <summary>
		/// Whether to print table of contents
		/// </summary>
		public bool Toc
		{
			get { return _bToc; }
		}

		#endregion


		#region [protected] Methods

		/// <summary>
		/// Releases the unmanaged resources used by the System.Windows.Forms.Form and its controls and optionally
		/// releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Form.Load event.
		/// </summary>
		/// <param name="e">An System.EventArgs that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try {
				this.Cursor = Cursors.WaitCursor;

#pragma warning disable 612
				_navigator = APEnvironment.CreateNavigatorControl();
#pragma warning restore 612
				Debug.Assert(_navigator != null);

				_navigator.SetAppearance(null,
										 null,
										 null,
										 DockingPosition.All,
										 DockingPosition.All,
										 RenderingCallback,
										 null);

				// FilterCallback keeps an object out of the tree when it or any of its parents is
				// hidden.
				_navigator.SetContent(-1, Guid.Empty, FilterCallback, null);
				_navigator.ShowTools = true;
				_navigator.ReadOnly = true;
				_navigator.EnablePerformAction = false;
				_navigator.MultiSelect = true;
				_navigator.CheckableNodes = true;
				_navigator.ProjectModelProvider = APEnvironment.CreateCombinedProjectModelProvider();
				// SelectAndCheckSVNodes below reads AllSVNodes, so the tree is filled before it
				// runs.
				_navigator.Refill();
				_navigator.Control.Dock = DockStyle.Fill;
				_panel.Controls.Add(_navigator.Control);
				// Restores the choice stored on the last OK; a null or empty stored list checks
				// every node.
				SelectAndCheckSVNodes(UserProjectOptionsHelper.DocumentProjectSelectedObjects);
				_navigator.Focus();

				_titlePageCheckBox.Checked = UserProjectOptionsHelper.DocumentProjectTitlePage;
				_tocCheckBox.Checked = UserProjectOptionsHelper.DocumentProjectTableOfContents;

				// Attached after the restored checks are set, so those initial checks do not pass
				// through this handler; the OK button's enabled state follows later changes only.
				if (_navigator != null) {
					_navigator.CheckChanged += OnNavigatorCheckChanged;
				}
				else {
					_navigator.SelectionChanged += OnNavigatorSelectionChanged;
				}
			}
			finally {
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Selects and checks the navigator nodes of the given objects.
		/// If no objects are given, all nodes are selected and checked.
		/// </summary>
		private void SelectAndCheckSVNodes(Guid[] objectGuids)
		{
			// Keyed by object GUID; if a GUID occurs twice, the last node wins.
			LDictionary<Guid, ISVNode> allNodes = new LDictionary<Guid, ISVNode>();
			foreach (ISVNode svNode in _navigator.AllSVNodes) {
				allNodes[svNode.ObjectGuid] = svNode;
			}

			LList<ISVNode> selectedNodes = new LList<ISVNode>();
			// Stored GUIDs with no node in the tree are skipped, so if none match, nothing ends up
			// selected or checked.
			if (objectGuids != null && objectGuids.Length > 0) {
				foreach (Guid objectGuid in objectGuids) {
					ISVNode svNode;
					allNodes.TryGetValue(objectGuid, out svNode);
					if (svNode != null) {
						selectedNodes.Add(svNode);
					}
				}
			}
			else {
				selectedNodes.AddRange(allNodes.Values);
			}

			// The same nodes are both selected and checked.
			_navigator.SelectedSVNodes = selectedNodes.ToArray();

			if (_navigator != null) {
				_navigator.CheckedSVNodes = selectedNodes.ToArray();
			}
		}

		/// <summary>
		/// Callback to filter hidden objects out the printable-list
		/// </summary>
		/// <param name="control"></param>
		/// <param name="mos"></param>
		/// <param name="data"></param>
		/// <returns>true to show the object otherwise false</returns>
		private bool FilterCallback(INavigatorControl control, IMetaObjectStub mos, Object data)
		{
			bool result = !IsHidden(mos);
			return result;
		}

		/// <summary>
		/// Goes up to root parent to find out whether the object or one of its parents is hidden
		/// </summary>
		/// <param name="mos"></param>
		/// <returns></returns>

		private static bool IsHidden(IMetaObjectStub mos)
		{
			// Walks up the parent chain. It stops at the first hidden type or adorner match
			// (hidden) or at an object without a parent (visible).
			while (true) {
				// object type test
				if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType)) {
					return true;
				}

				// adorner test
				if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos))) {
					return true;
				}

				if (mos.ParentObjectGuid == Guid.Empty) {
					return false;
				}

				// The parent is looked up in the same project as the child.
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
			}
		}

		/// <summary>
		/// Callback to render the textual representation of the tree depending on whether the object is printable or not
		/// </summary>
		/// <param name="control"></param>
		/// <param name="mos"></param>
		/// <param name="data"></param>
		/// <param name="stText"></param>
		/// <param name="foreColor"></param>
		/// <param name="backColor"></param>
		/// <param name="fontStyle"></param>
		/// <param name="decoratingIcons"></param>
		private void RenderingCallback(INavigatorControl control, IMetaObjectStub mos, Object data, ref string stText, ref Color foreColor, ref Color backColor, ref FontStyle fontStyle, ref Icon[] decoratingIcons)
		{
			// Objects without a printable view stay in the tree but are drawn grey; Guid.Empty
			// means no printable view factory.
			bool bPrintable = Common.GetPrintableEditorViewFactory(mos) != Guid.Empty;
			foreColor = bPrintable ? Color.Black : Color.Gray;
		}

		/// <summary>
		/// Call this to assign the result-members;
		/// </summary>
		private void AssignResultMembers()
		{
			ISVNode[] checkedNodes;
			if (_navigator != null) {
				checkedNodes = _navigator.CheckedSVNodes;
			}
			else {
				checkedNodes = _navigator.SelectedSVNodes;
			}

			// Always a full array here, empty when nothing is checked; the null "all" form is used
			// only for the stored option.
			_selectedObjects = new Guid[checkedNodes.Length];

			for (int i = 0; i < checkedNodes.Length; i++) {
				_selectedObjects[i] = checkedNodes[i].ObjectGuid;
			}

			_bTitlePage = _titlePageCheckBox.Checked;
			_bToc = _tocCheckBox.Checked;
		}

		#endregion


		#region [private] Methods

		/// <summary>
		/// Initializes the dialog components.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentProjectDialog));
			_titlePageCheckBox = new CheckBox();
			_tocCheckBox = new CheckBox();
			_divider = new GroupBox();
			_cancelButton = new System.Windows.Forms.Button();
			_okButton = new System.Windows.Forms.Button();
			_label = new Label();
			_panel = new Panel();
			_previewButton = new Button();
			_deselectButton = new Button();
			_selectButton = new Button();
			this.SuspendLayout();
			// 
			// _titlePageCheckBox
			// 
			resources.ApplyResources(this._titlePageCheckBox, "_titlePageCheckBox");
			this._titlePageCheckBox.Checked = true;
			this._titlePageCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this._titlePageCheckBox.Name = "_titlePageCheckBox";
			// 
			// _tocCheckBox
			// 
			resources.ApplyResources(this._tocCheckBox, "_tocCheckBox");
			this._tocCheckBox.Checked = true;
			this._tocCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this._tocCheckBox.Name = "_tocCheckBox";
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.Name = "_divider";
			this._divider.TabStop = false;
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(_okButton_Click);
			// 
			// _label
			// 
			resources.ApplyResources(this._label, "_label");
			this._label.Name = "_label";
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			// 
			// _previewButton
			// 
			resources.ApplyResources(this._previewButton, "_previewButton");
			this._previewButton.Name = "_previewButton";
			this._previewButton.Click += new EventHandler(_previewButton_Click);
			// 
			// _deselectButton
			// 
			resources.ApplyResources(this._deselectButton, "_deselectButton");
			this._deselectButton.Name = "_deselectButton";
			this._deselectButton.UseVisualStyleBackColor = true;
			this._deselectButton.Click += new System.EventHandler(OnDeselectButtonClick);
			// 
			// _selectButton
			// 
			resources.ApplyResources(this._selectButton, "_selectButton");
			this._selectButton.Name = "_selectButton";
			this._selectButton.UseVisualStyleBackColor = true;
			this._selectButton.Click += new System.EventHandler(OnSelectButtonClick);
			// 
			// DocumentProjectDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._deselectButton);
			this.Controls.Add(this._selectButton);
			this.Controls.Add(this._previewButton);
			this.Controls.Add(this._panel);
			this.Controls.Add(this._label);
			this.Controls.Add(this._tocCheckBox);
			this.Controls.Add(this._titlePageCheckBox);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._divider);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DocumentProjectDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		/// <summary>
		/// Assigns the result members and stores the choices in the user project options
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _okButton_Click(object sender, EventArgs e)
		{
			// The result members are filled before the dialog closes with OK, so callers can read
			// SelectedObjects, TitlePage and Toc afterwards.
			AssignResultMembers();

			ISVNode[] checkedNodes;
			if (_navigator != null) {
				checkedNodes = _navigator.CheckedSVNodes;
			}
			else {
				checkedNodes = _navigator.SelectedSVNodes;
			}

			// The stored option is null when every node is checked, so a later opening checks all
			// nodes, including objects added since. Example: 5 of 5 checked stores null; 3 of 5
			// stores those three GUIDs.
			if (checkedNodes.Length < _navigator.AllSVNodes.Length) {
				Guid[] selectedObjects = new Guid[checkedNodes.Length];
				{
					for (int i = 0; i < selectedObjects.Length; i++) {
						selectedObjects[i] = checkedNodes[i].ObjectGuid;
					}
				}
				UserProjectOptionsHelper.DocumentProjectSelectedObjects = selectedObjects;
			}
			else {
				UserProjectOptionsHelper.DocumentProjectSelectedObjects = null;
			}
			UserProjectOptionsHelper.DocumentProjectTableOfContents = _tocCheckBox.Checked;
			UserProjectOptionsHelper.DocumentProjectTitlePage = _titlePageCheckBox.Checked;
		}

		/// <summary>
		/// Only meant for CheckableNodes = true
		/// synchronizes _okButton.Enabled like SelectedSVNodes.Length
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnNavigatorCheckChanged(object sender, EventArgs e)
		{
			if (_navigator != null) {
				// OK stays disabled while no node is checked.
				_okButton.Enabled = _navigator.CheckedSVNodes.Length > 0;
			}
		}

		/// <summary>
		/// Only meant for CheckableNodes = false
		/// synchronizes _okButton.Enabled like SelectedSVNodes.Length
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnNavigatorSelectionChanged(object sender, EventArgs e)
		{
			if (_navigator == null) {
				_okButton.Enabled = _navigator.SelectedSVNodes.Length > 0;
			}
		}

		/// <summary>
		/// invoke the print preview and leave this if OK is pressed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _previewButton_Click(object sender, EventArgs e)
		{
			// The preview is built from the same result members OK would produce, so it matches
			// the printout; the dialog stays open afterwards.
			AssignResultMembers();

			// you have to create all printing-stuff independent from the one currently being printed
			OurPrintPreviewDialog ppd = new OurPrintPreviewDialog();
			// create and prepare callback for the progress output of the preview dialog
			IProgressCallback progressCallback = ppd.StartLengthyOperation();


			try {
				// create the print document and show it in the preview dialog
				PageSettings ps;
				PrinterSettings printerSettings;
				OptionsHelper.GetPageAndPrinterSettings(out ps, out printerSettings);
				ppd.Document = new DocumentProjectPrintDocument(SelectedObjects, TitlePage, Toc, PrintType.PreviewPrint, progressCallback, true, ps, printerSettings);
				ppd.ShowDialog(this);
			}
			catch (System.Exception exc) {
				// A failure is shown as a message and leaves the dialog open.
				APEnvironment.Engine.MessageService.Error(exc.Message);
			}
			finally {
				// Finish runs on success and on failure so the progress output always ends.
				if (progressCallback != null) {
					progressCallback.Finish();
				}
			}
		}

		private void OnSelectButtonClick(object sender, EventArgs e)
		{
			ContextMenuStrip menu = new ContextMenuStrip()
			{
				Renderer = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer()
			};

			// "all" command
			ToolStripItem allItem = menu.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AllObjectTypes"));
			// A null Tag marks the "all" entry; SetCheck treats a null type as every node.
			allItem.Tag = null;
			allItem.Click += OnSelectMenuItemClick;

			// separator
			menu.Items.Add("-");

			// one entry for each object type that occurs in the project
			foreach (string objectType in GetAllObjectTypes()) {
				// Each entry's Tag holds the type name that SetCheck compares against the factory
				// name.
				ToolStripItem typeItem = menu.Items.Add(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AllOfObjectType"), objectType));
				typeItem.Tag = objectType;
				typeItem.Click += OnSelectMenuItemClick;
			}

			// Opens the menu just below the button's lower left corner.
			menu.Show(_selectButton, new Point(0, _selectButton.Height));
		}

		private void OnDeselectButtonClick(object sender, EventArgs e)
		{
			ContextMenuStrip menu = new ContextMenuStrip()
			{
				Renderer = new PELTELOR.ElreVia.Controls.Common.ProfessionalToolStripRenderer()
			};

			// "all" command
			ToolStripItem allItem = menu.Items.Add(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AllObjectTypes"));
			allItem.Tag = null;
			allItem.Click += OnDeselectMenuItemClick;

			// separator
			menu.Items.Add("-");

			// one entry for each object type that occurs in the project
			foreach (string objectType in GetAllObjectTypes()) {
				ToolStripItem typeItem = menu.Items.Add(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AllOfObjectType"), objectType));
				typeItem.Tag = objectType;
				typeItem.Click += OnDeselectMenuItemClick;
			}

			menu.Show(_deselectButton, new Point(0, _deselectButton.Height));
		}

		private void OnSelectMenuItemClick(object sender, EventArgs e)
		{
			try {
				this.Cursor = Cursors.WaitCursor;

				ToolStripItem item = sender as ToolStripItem;
				// A missing or non-string Tag is treated as "all".
				string objectType = item != null ? item.Tag as string : null;

				SetCheck(objectType, true);
			}
			finally {
				this.Cursor = Cursors.Default;
			}
		}

		private void OnDeselectMenuItemClick(object sender, EventArgs e)
		{
			try {
				this.Cursor = Cursors.WaitCursor;

				ToolStripItem item = sender as ToolStripItem;
				string objectType = item != null ? item.Tag as string : null;

				SetCheck(objectType, false);
			}
			finally {
				this.Cursor = Cursors.Default;
			}
		}

		private IEnumerable<string> GetAllObjectTypes()
		{
			HashSet<string> hashSet = new HashSet<string>();
			// Types are gathered from the primary project only.
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle)) {
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(mos.ObjectType);
				// An object type without a factory adds no menu entry; the first factory's name is
				// used, and duplicates collapse in the set.
				if (factories != null && factories.Length > 0) {
					string objectTypeName = factories[0].Name;
					hashSet.Add(objectTypeName);
				}
			}

			List<string> result = new List<string>(hashSet);
			result.Sort();

			return result;
		}

		private void SetCheck(string objectType, bool check)
		{
			if (_navigator == null) {
				return;
			}

			// shortcut if "all" was chosen
			if (objectType == null) {
				if (check) {
					_navigator.CheckedSVNodes = _navigator.AllSVNodes;
				}
				else {
					_navigator.CheckedSVNodes = new ISVNode[0];
				}
				return;
			}

			// Keyed by GUID so that a per-type change keeps the other checks and adds no node
			// twice.
			Dictionary<Guid, ISVNode> currentChecked = new Dictionary<Guid, ISVNode>();
			foreach (ISVNode checkedNode in _navigator.CheckedSVNodes) {
				currentChecked[checkedNode.ObjectGuid] = checkedNode;
			}

			foreach (ISVNode checkableNode in _navigator.AllSVNodes) {
				IMetaObjectStub mos = checkableNode.GetMetaObjectStub();
				IObjectFactory[] factories = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(mos.ObjectType);
				// A node whose type has no factory is not skipped, so every per-type choice checks
				// or unchecks it.
				if (factories != null && factories.Length > 0 && factories[0].Name != objectType) {
					continue;
				}

				if (check) {
					currentChecked[checkableNode.ObjectGuid] = checkableNode;
				}
				else {
					currentChecked.Remove(checkableNode.ObjectGuid);
				}
			}

			// The order of the checked nodes follows the dictionary, not the tree.
			_navigator.CheckedSVNodes = new List<ISVNode>(currentChecked.Values).ToArray();
		}
	}
}
