/*
 * Shows the header data of a PLCopenXML file and a checkable tree of its objects, so the user can
 * pick what to import and where in the project it goes. Initialize must run before the form loads,
 * because it creates the model that the refill and click handlers use. On load the dialog follows
 * the primary project's navigator selection, and every change refills the tree for the new target.
 * A refill that adds a message to one message category turns on a warning icon and link. Checkbox,
 * select, deselect and conflict actions change state in the model, and the chosen objects and
 * target are read back through the internal members.
 */
#region Using directives
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Services;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
#endregion

namespace PELTELOR.ElreVia.PLCopenXML
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_import_PLCopenXML.htm")]
	[AssociatedOnlineHelpTopic("core.plcopenxml.objects.chm::/import_plcopenxml.htm")]
	public class ImportDialog : Form
	{
		/// <summary>
		/// Compared against the TypeGuidAttribute of each message category in
		/// GetDeviceMessagesCategory to find the category whose message count is watched across a
		/// refill.
		/// </summary>
		private readonly static Guid DEVICE_MESSAGES_CATEGORY = new Guid("{40f0865b-0ef6-4fd7-a75c-f44c58bd9f5e}");
		/// <summary>
		/// View factory GUID passed to Frame.GetViews when the warning link is clicked.
		/// </summary>
		private static readonly Guid GUID_MESSAGEVIEWFACTORY = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");
		/// <summary>
		/// Navigator nodes the tree was last refilled for; null until OnLoad reads the project
		/// selection.
		/// </summary>
		private ISVNode[] _selectedSVNodes;
		private PLCopenXMLImportObjectsModel _model;
		/// <summary>
		/// Details text of the message added by the most recent refill; a non-empty value shows the
		/// warning icon on the second tab and the link.
		/// </summary>
		private string _warningMessage = "";
		
		private System.ComponentModel.IContainer components;
		private TreeTableView _treeTableView;
		private Button _okButton;
		private Button _cancelButton;
		private Label _productNameLabel;
		private Label _companyURLLabel;
		private Label _companyNameLabel;
		private Label _contentDescriptionLabel;
		private Label _creationDateTimeLabel;
		private Label _productReleaseLabel;
		private Label _productVersionLabel;
		private Label _languageLabel;
		private Label _authorLabel;
		private Label _organizationLabel;
		private Label _nameLabel;
		private Label _versionLabel;
		private Label _modificationDateTimeLabel;
		private TextBox _commentTextBox;
		private Label _targetObjectLabel;
		private Button _deselectButton;
		private Button _selectButton;
		private Label _nothingToInsertLabel;
		private Button _showContentsButton;
		private Button _conflictButton;
		private LinkLabel _linkLabel;
		private ImageList imageList;
		private TabPage _tabPage2;
		
		public ImportDialog()
		{
			InitializeComponent();
			
			this.DialogResult = DialogResult.None;
			// Clicks are hit-tested by hand in OnTreeTableViewMouseDown to toggle checkboxes and
			// to start editing the second column.
			_treeTableView.MouseDown += OnTreeTableViewMouseDown;
		}
		
		/// <summary>
		/// Must be called before the form is shown, since OnLoad refills _model and the other
		/// handlers read it. Header values that are null are shown as Resources.NotSpecified.
		/// </summary>
		internal void Initialize(IPLCopenXMLFile file)
		{
			_companyNameLabel.Text = GetHeaderStringAttribute(file.FileHeader.CompanyName);
			_companyURLLabel.Text = GetHeaderStringAttribute(file.FileHeader.CompanyURL);
			_productNameLabel.Text = GetHeaderStringAttribute(file.FileHeader.ProductName);
			_productVersionLabel.Text = GetHeaderStringAttribute(file.FileHeader.ProductVersion);
			_productReleaseLabel.Text = GetHeaderStringAttribute(file.FileHeader.ProductRelease);
			_creationDateTimeLabel.Text = GetHeaderDateTimeAttribute(file.FileHeader.CreationDateTime);
			_contentDescriptionLabel.Text = GetHeaderStringAttribute(file.FileHeader.ContentDescription);
			
			_nameLabel.Text = GetHeaderStringAttribute(file.ContentHeader.Name);
			_versionLabel.Text = GetHeaderStringAttribute(file.ContentHeader.Version);
			_modificationDateTimeLabel.Text = GetHeaderDateTimeAttribute(file.ContentHeader.ModificationDateTime);
			_organizationLabel.Text = GetHeaderStringAttribute(file.ContentHeader.Organization);
			_authorLabel.Text = GetHeaderStringAttribute(file.ContentHeader.Author);
			_languageLabel.Text = GetHeaderStringAttribute(file.ContentHeader.Language);
			_commentTextBox.Text = GetHeaderStringAttribute(file.ContentHeader.Comment);
			
			_model = new PLCopenXMLImportObjectsModel(file, true);
			_treeTableView.Model = _model;
			// Automatic width adjustment is turned off before the columns get equal weights of 50
			// and 50, so that split is not undone afterwards.
			_treeTableView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			_treeTableView.KeepColumnWidthsAdjusted = false;
			_treeTableView.DistributeColumnWidths(new[] { 50, 50 });
			_treeTableView.DoNotShrinkColumnsAutomatically = true;
			
			_warningMessage = string.Empty;
		}
		
		private static string GetHeaderStringAttribute(string st)
		{
			if (st == null)
				return Resources.NotSpecified;
			return st;
		}
		
		private static string GetHeaderDateTimeAttribute(DateTime? dt)
		{
			if (dt == null)
				return Resources.NotSpecified;
			return dt.Value.ToLongDateString() + " " + dt.Value.ToShortTimeString();
		}
		
		/// <summary>
		/// Only a single selected node counts as a target object; no selection, a null array or two
		/// or more nodes all give Guid.Empty.
		/// </summary>
		internal Guid SelectedTargetObjectGuid
		{
			get
			{
				if (_selectedSVNodes == null || _selectedSVNodes.Length != 1)
					return Guid.Empty;
				else
					return _selectedSVNodes[0].ObjectGuid;
			}
		}
		
		/// <summary>
		/// Reflects the model's check state at the time of the call, so it should be read after the
		/// dialog closes.
		/// </summary>
		internal ICollection<IPLCopenXMLImportObject> GetSelectedObjects()
		{
			return _model.GetCheckedObjects();
		}
		
		#region Overrides
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// The subscription made here is removed in OnHandleDestroyed, which ties refills to
			// the window's lifetime. The selection is read once here so the first tree matches the
			// current navigator.
			this.CenterToParent();
			APEnvironment.Engine.Projects.PrimaryProject.SelectionChanged += OnNavigatorSelectionChanged;
			_selectedSVNodes = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
			this.UpdateTreeAndControlStates();
		}
		
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			APEnvironment.Engine.Projects.PrimaryProject.SelectionChanged -= OnNavigatorSelectionChanged;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		
		#endregion
		
		/// <summary>
		/// Detects a warning raised by Refill by counting the category's messages before and after
		/// it. For example 3 messages before and 4 after picks the 4th, and uses its details only
		/// if it is an IMessage3 whose DetailsHandlerData is a string. An equal or smaller count
		/// clears the warning.
		/// </summary>
		private void UpdateTreeAndControlStates()
		{
			IMessageCategory c = GetDeviceMessagesCategory();
			IMessage[] messagesBeforeRefill = c != null ? APEnvironment.MessageStorage.GetMessages(c) : Array.Empty<IMessage>();
			
			_model.Refill(_selectedSVNodes);
			
			// Looked up again, so a category that was absent before the refill is still read
			// afterwards.
			c = GetDeviceMessagesCategory();
			IMessage[] messagesAfterRefill = c != null ? APEnvironment.MessageStorage.GetMessages(c) : Array.Empty<IMessage>();
			_warningMessage = string.Empty;
			if (messagesAfterRefill.Length > messagesBeforeRefill.Length)
			{
				IMessage3 m = messagesAfterRefill[messagesAfterRefill.Count() - 1] as IMessage3;
				if (m != null)
				{
					string details = m.DetailsHandlerData as string;
					if (details != null)
						_warningMessage = details;
				}
			}
			
			_treeTableView.ExpandAll();
			UpdateControlStates();
			// The placeholder label appears only when the refilled tree has no top-level nodes.
			_nothingToInsertLabel.Visible = _treeTableView.Nodes.Count == 0;
		}
		
		/// <summary>
		/// Returns the first category whose type carries a matching TypeGuidAttribute, or null if
		/// none does. Each category type must carry that attribute, because element [0] is read
		/// without a check.
		/// </summary>
		private static IMessageCategory GetDeviceMessagesCategory()
		{
			IMessageCategory result = null;
			foreach (IMessageCategory category in APEnvironment.MessageStorage.Categories)
			{
				if (((TypeGuidAttribute)category.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid == DEVICE_MESSAGES_CATEGORY)
				{
					result = category;
					break;
				}
			}
			return result;
		}
		
		/// <summary>
		/// The target label reads the root text for 0 nodes, the object's full name for 1, and the
		/// multiple-selection text for more. OK is enabled only while at least one object is
		/// checked. Image index 0 is the Warning.ico entry of imageList, and -1 removes the tab
		/// icon.
		/// </summary>
		private void UpdateControlStates()
		{
			switch (_selectedSVNodes.Length)
			{
				case 0:
					_targetObjectLabel.Text = Resources.RootSelection;
					break;
				case 1:
					_targetObjectLabel.Text = APEnvironment.ObjectMgr.GetFullName(_selectedSVNodes[0].ProjectHandle, _selectedSVNodes[0].ObjectGuid);
					break;
				default:
					_targetObjectLabel.Text = Resources.MultipleSelection;
					break;
			}
			
			_okButton.Enabled = _model.GetCheckedObjects().Count > 0;
			if (String.IsNullOrEmpty(_warningMessage))
			{
				_tabPage2.ImageIndex = -1;
				_linkLabel.Visible = false;
			}
			else
			{
				_tabPage2.ImageIndex = 0;
				_linkLabel.Visible = true;
			}
		}
		
		private void OnNavigatorSelectionChanged(IProject project)
		{
			// Each navigator selection change rebuilds the tree for the new target and recomputes
			// the warning.
			_selectedSVNodes = project.SelectedSVNodes;
			this.UpdateTreeAndControlStates();
		}
		
		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			// Find out where the user clicked
			TreeTableViewNode tableNode = _treeTableView.GetNodeAt(e.X, e.Y);
			PLCopenXMLImportObjectNode node = _treeTableView.GetModelNode(tableNode) as PLCopenXMLImportObjectNode;
			if (node != null)
			{
				// The checkbox hit area is the first 20 pixels of column 0, at full row height. A
				// click in column 1's text area starts an edit instead.
				Rectangle bounds = tableNode.GetBounds(0, CellBoundsPortion.Entire);
				Rectangle checkBoxRect = new Rectangle(bounds.X, bounds.Y, 20, bounds.Height);
				if (checkBoxRect.Contains(e.X, e.Y))
				{
					// The new state comes from the clicked node and is applied to every selected
					// node when the clicked one is part of the selection. So the nodes all end up
					// the same rather than each being flipped: clicking an unchecked node while a
					// checked one is also selected leaves both checked.
					bool check = !node.Checked;
					try
					{
						// The try/finally makes sure redrawing resumes even if setting Checked
						// throws.
						_treeTableView.BeginUpdate();
						
						node.Checked = check;
						
						if (tableNode.Selected)
						{
							foreach (TreeTableViewNode tempTableNode in _treeTableView.SelectedNodes)
							{
								PLCopenXMLImportObjectNode tempNode = _treeTableView.GetModelNode(tempTableNode) as PLCopenXMLImportObjectNode;
								if (tempNode != null)
									tempNode.Checked = check;
							}
						}
						
						UpdateControlStates();
					}
					finally
					{
						_treeTableView.EndUpdate();
					}
				}
				else
				{
					Rectangle textBounds = tableNode.GetBounds(1, CellBoundsPortion.TextArea);
					if (textBounds.Contains(e.X, e.Y))
						tableNode.BeginEdit(1);
				}
			}
		}
		
		#region Event handlers
		
		private void _selectButton_Click(object sender, EventArgs e)
		{
			// Built again on every click from the model's current object types. The first item's
			// null tag stands for all types, and null or empty type names get no item.
			ContextMenuStrip selectMenu = new ContextMenuStrip();
			selectMenu.Renderer = new ProfessionalToolStripRenderer();
			
			ToolStripItem allObjectTypesMenuItem = selectMenu.Items.Add(Resources.AllObjectTypes);
			allObjectTypesMenuItem.Tag = null;
			allObjectTypesMenuItem.Click += OnSelectMenuItemClick;
			selectMenu.Items.Add("-");
			
			foreach (string objectType in _model.GetAllObjectTypes())
			{
				if (objectType != null && objectType != string.Empty)
				{
					ToolStripItem selectByTypeMenuItem = selectMenu.Items.Add(string.Format(Resources.AllOfObjectType, objectType));
					selectByTypeMenuItem.Tag = objectType;
					selectByTypeMenuItem.Click += OnSelectMenuItemClick;
				}
			}
			
			selectMenu.Show(_selectButton, new Point(0, _selectButton.Height));
		}

		private void _deselectButton_Click(object sender, EventArgs e)
		{
			// Same layout as the select menu, but its items clear checks instead of setting them.
			ContextMenuStrip deselectMenu = new ContextMenuStrip();
			deselectMenu.Renderer = new ProfessionalToolStripRenderer();
			
			ToolStripItem allObjectTypesMenuItem = deselectMenu.Items.Add(Resources.AllObjectTypes);
			allObjectTypesMenuItem.Tag = null;
			allObjectTypesMenuItem.Click += OnDeselectMenuItemClick;
			deselectMenu.Items.Add("-");
			
			foreach (string objectType in _model.GetAllObjectTypes())
			{
				if (objectType != null && objectType != string.Empty)
				{
					ToolStripItem selectByTypeMenuItem = deselectMenu.Items.Add(string.Format(Resources.AllOfObjectType, objectType));
					selectByTypeMenuItem.Tag = objectType;
					selectByTypeMenuItem.Click += OnDeselectMenuItemClick;
				}
			}
			
			deselectMenu.Show(_deselectButton, new Point(0, _deselectButton.Height));
		}
		
		private void OnSelectMenuItemClick(object sender, EventArgs e)
		{
			try
			{
				_treeTableView.BeginUpdate();
				this.Cursor = Cursors.WaitCursor;
				ToolStripItem item = sender as ToolStripItem;
				string typeName = item != null ? item.Tag as string : null;
				// The all-types item passes a null type name, while the other items pass their own
				// type string.
				_model.SetCheck(typeName, true);
				UpdateControlStates();
			}
			finally
			{
				_treeTableView.EndUpdate();
				this.Cursor = Cursors.Default;
			}
		}

		private void OnDeselectMenuItemClick(object sender, EventArgs e)
		{
			try
			{
				_treeTableView.BeginUpdate();
				this.Cursor = Cursors.WaitCursor;
				ToolStripItem item = sender as ToolStripItem;
				string typeName = item != null ? item.Tag as string : null;
				_model.SetCheck(typeName, false);
				UpdateControlStates();
			}
			finally
			{
				_treeTableView.EndUpdate();
				this.Cursor = Cursors.Default;
			}
		}

		private void OnShowContentsButtonClick(object sender, EventArgs e)
		{
			// Opens a second dialog over this one for the file held by the model.
			ShowContentsDialog f = new ShowContentsDialog();
			f.Initialize(_model.File);
			f.ShowDialog(this);
		}

		private void OnConflictButton_Click(object sender, EventArgs e)
		{
			// Each item's Tag holds a ConflictResolve value that OnConflictButtonMenuItemClick
			// casts back.
			ContextMenuStrip conflictMenu = new ContextMenuStrip();
			conflictMenu.Renderer = new ProfessionalToolStripRenderer();

			ToolStripItem resolveConflict_ReplaceAll = conflictMenu.Items.Add(Resources.ResolveConflict_ReplaceAll);
			resolveConflict_ReplaceAll.Tag = ConflictResolve.ConflictResolve_ReplaceAll;
			resolveConflict_ReplaceAll.Click += OnConflictButtonMenuItemClick;

			ToolStripItem resolveConflict_CopyAll = conflictMenu.Items.Add(Resources.ResolveConflict_CopyAll);
			resolveConflict_CopyAll.Tag = ConflictResolve.ConflictResolve_CopyAll;
			resolveConflict_CopyAll.Click += OnConflictButtonMenuItemClick;

			ToolStripItem resolveConflict_SkipAll = conflictMenu.Items.Add(Resources.ResolveConflict_SkipAll);
			resolveConflict_SkipAll.Tag = ConflictResolve.ConflictResolve_SkipAll;
			resolveConflict_SkipAll.Click += OnConflictButtonMenuItemClick;
			
			conflictMenu.Show(_conflictButton, new Point(0, _conflictButton.Height));
		}

		private void OnConflictButtonMenuItemClick(object sender, EventArgs e)
		{
			try
			{
				_treeTableView.BeginUpdate();
				this.Cursor = Cursors.WaitCursor;
				ToolStripMenuItem item = sender as ToolStripMenuItem;
				// The cast expects the Tag set in OnConflictButton_Click. Any exception here is
				// caught and discarded, so the click just ends with the tree redrawn and the
				// default cursor back.
				_model.SetConflictResolution((ConflictResolve)item.Tag);
			}
			catch
			{ }
			finally
			{
				_treeTableView.EndUpdate();
				this.Cursor = Cursors.Default;
			}
		}
		
		private void _linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Activates the first message view found. Nothing happens when there is no frame or
			// the factory has no views.
			if (APEnvironment.Engine.Frame != null)
			{
				IView[] messageViews = APEnvironment.Engine.Frame.GetViews(GUID_MESSAGEVIEWFACTORY);
				Debug.Assert(messageViews != null);
				if (messageViews.Length > 0)
				{
					APEnvironment.Engine.Frame.ActiveView = messageViews[0];
				}
			}
		}
		
		/// <summary>
		/// Runs once the form has closed, whichever way it was closed.
		/// </summary>
		private void ImportDialog_FormClosed(object sender, FormClosedEventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		#endregion
		
		#region Windows Forms Designer generated code
		
		/// <summary>
		/// Builds two tabs, one for the object tree with the target and placeholder labels and one
		/// for the two header group boxes and the warning link. It also adds the buttons; OK and
		/// Cancel carry their dialog results and serve as the Accept and Cancel buttons. Texts and
		/// layout come from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			TabControl tabControl1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportDialog));
			this._nothingToInsertLabel = new Label();
			this._targetObjectLabel = new Label();
			this._treeTableView = new TreeTableView();
			this._tabPage2 = new TabPage();
			this._commentTextBox = new TextBox();
			this._languageLabel = new Label();
			this._authorLabel = new Label();
			this._organizationLabel = new Label();
			this._nameLabel = new Label();
			this._versionLabel = new Label();
			this._modificationDateTimeLabel = new Label();
			this._creationDateTimeLabel = new Label();
			this._productReleaseLabel = new Label();
			this._productVersionLabel = new Label();
			this._productNameLabel = new Label();
			this._companyURLLabel = new Label();
			this._companyNameLabel = new Label();
			this._contentDescriptionLabel = new Label();
			this._okButton = new Button();
			this._cancelButton = new Button();
			this._deselectButton = new Button();
			this._selectButton = new Button();
			this._showContentsButton = new Button();
			this._conflictButton = new Button();
			this._linkLabel = new LinkLabel();
			this.imageList = new ImageList(this.components);
			tabControl1 = new TabControl();
			TabPage tabPage1 = new TabPage();
			Label label19 = new Label();
			Label label3 = new Label();
			Label label2 = new Label();
			Label label1 = new Label();
			GroupBox groupBox2 = new GroupBox();
			Label label18 = new Label();
			Label label17 = new Label();
			Label label16 = new Label();
			Label label15 = new Label();
			Label label14 = new Label();
			Label label13 = new Label();
			Label label12 = new Label();
			GroupBox groupBox1 = new GroupBox();
			Label label11 = new Label();
			Label label10 = new Label();
			Label label9 = new Label();
			Label label8 = new Label();
			Label label7 = new Label();
			Label label6 = new Label();
			Label label5 = new Label();
			tabControl1.SuspendLayout();
			tabPage1.SuspendLayout();
			this._tabPage2.SuspendLayout();
			groupBox2.SuspendLayout();
			groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			resources.ApplyResources(tabControl1, "tabControl1");
			tabControl1.Controls.Add(tabPage1);
			tabControl1.Controls.Add(this._tabPage2);
			tabControl1.ImageList = this.imageList;
			tabControl1.Name = "tabControl1";
			tabControl1.SelectedIndex = 0;
			// 
			// tabPage1
			// 
			tabPage1.Controls.Add(this._nothingToInsertLabel);
			tabPage1.Controls.Add(this._targetObjectLabel);
			tabPage1.Controls.Add(label19);
			tabPage1.Controls.Add(this._treeTableView);
			tabPage1.Controls.Add(label3);
			tabPage1.Controls.Add(label2);
			tabPage1.Controls.Add(label1);
			resources.ApplyResources(tabPage1, "tabPage1");
			tabPage1.Name = "tabPage1";
			tabPage1.UseVisualStyleBackColor = true;
			// 
			// _nothingToInsertLabel
			// 
			resources.ApplyResources(this._nothingToInsertLabel, "_nothingToInsertLabel");
			this._nothingToInsertLabel.BackColor = SystemColors.Window;
			this._nothingToInsertLabel.BorderStyle = BorderStyle.FixedSingle;
			this._nothingToInsertLabel.Name = "_nothingToInsertLabel";
			// 
			// _targetObjectLabel
			// 
			resources.ApplyResources(this._targetObjectLabel, "_targetObjectLabel");
			this._targetObjectLabel.Name = "_targetObjectLabel";
			// 
			// label19
			// 
			resources.ApplyResources(label19, "label19");
			label19.Name = "label19";
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = Color.White;
			this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = ColumnHeaderStyle.None;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			// 
			// label3
			// 
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _tabPage2
			// 
			this._tabPage2.Controls.Add(this._linkLabel);
			this._tabPage2.Controls.Add(groupBox2);
			this._tabPage2.Controls.Add(groupBox1);
			resources.ApplyResources(this._tabPage2, "_tabPage2");
			this._tabPage2.Name = "_tabPage2";
			this._tabPage2.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.Controls.Add(this._commentTextBox);
			groupBox2.Controls.Add(this._languageLabel);
			groupBox2.Controls.Add(this._authorLabel);
			groupBox2.Controls.Add(this._organizationLabel);
			groupBox2.Controls.Add(this._nameLabel);
			groupBox2.Controls.Add(this._versionLabel);
			groupBox2.Controls.Add(this._modificationDateTimeLabel);
			groupBox2.Controls.Add(label18);
			groupBox2.Controls.Add(label17);
			groupBox2.Controls.Add(label16);
			groupBox2.Controls.Add(label15);
			groupBox2.Controls.Add(label14);
			groupBox2.Controls.Add(label13);
			groupBox2.Controls.Add(label12);
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			// 
			// _commentTextBox
			// 
			resources.ApplyResources(this._commentTextBox, "_commentTextBox");
			this._commentTextBox.Name = "_commentTextBox";
			this._commentTextBox.ReadOnly = true;
			// 
			// _languageLabel
			// 
			resources.ApplyResources(this._languageLabel, "_languageLabel");
			this._languageLabel.Name = "_languageLabel";
			// 
			// _authorLabel
			// 
			resources.ApplyResources(this._authorLabel, "_authorLabel");
			this._authorLabel.Name = "_authorLabel";
			// 
			// _organizationLabel
			// 
			resources.ApplyResources(this._organizationLabel, "_organizationLabel");
			this._organizationLabel.Name = "_organizationLabel";
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _versionLabel
			// 
			resources.ApplyResources(this._versionLabel, "_versionLabel");
			this._versionLabel.Name = "_versionLabel";
			// 
			// _modificationDateTimeLabel
			// 
			resources.ApplyResources(this._modificationDateTimeLabel, "_modificationDateTimeLabel");
			this._modificationDateTimeLabel.Name = "_modificationDateTimeLabel";
			// 
			// label18
			// 
			resources.ApplyResources(label18, "label18");
			label18.Name = "label18";
			// 
			// label17
			// 
			resources.ApplyResources(label17, "label17");
			label17.Name = "label17";
			// 
			// label16
			// 
			resources.ApplyResources(label16, "label16");
			label16.Name = "label16";
			// 
			// label15
			// 
			resources.ApplyResources(label15, "label15");
			label15.Name = "label15";
			// 
			// label14
			// 
			resources.ApplyResources(label14, "label14");
			label14.Name = "label14";
			// 
			// label13
			// 
			resources.ApplyResources(label13, "label13");
			label13.Name = "label13";
			// 
			// label12
			// 
			resources.ApplyResources(label12, "label12");
			label12.Name = "label12";
			// 
			// groupBox1
			// 
			resources.ApplyResources(groupBox1, "groupBox1");
			groupBox1.Controls.Add(this._creationDateTimeLabel);
			groupBox1.Controls.Add(this._productReleaseLabel);
			groupBox1.Controls.Add(this._productVersionLabel);
			groupBox1.Controls.Add(this._productNameLabel);
			groupBox1.Controls.Add(this._companyURLLabel);
			groupBox1.Controls.Add(this._companyNameLabel);
			groupBox1.Controls.Add(this._contentDescriptionLabel);
			groupBox1.Controls.Add(label11);
			groupBox1.Controls.Add(label10);
			groupBox1.Controls.Add(label9);
			groupBox1.Controls.Add(label8);
			groupBox1.Controls.Add(label7);
			groupBox1.Controls.Add(label6);
			groupBox1.Controls.Add(label5);
			groupBox1.Name = "groupBox1";
			groupBox1.TabStop = false;
			// 
			// _creationDateTimeLabel
			// 
			resources.ApplyResources(this._creationDateTimeLabel, "_creationDateTimeLabel");
			this._creationDateTimeLabel.Name = "_creationDateTimeLabel";
			// 
			// _productReleaseLabel
			// 
			resources.ApplyResources(this._productReleaseLabel, "_productReleaseLabel");
			this._productReleaseLabel.Name = "_productReleaseLabel";
			// 
			// _productVersionLabel
			// 
			resources.ApplyResources(this._productVersionLabel, "_productVersionLabel");
			this._productVersionLabel.Name = "_productVersionLabel";
			// 
			// _productNameLabel
			// 
			resources.ApplyResources(this._productNameLabel, "_productNameLabel");
			this._productNameLabel.Name = "_productNameLabel";
			// 
			// _companyURLLabel
			// 
			resources.ApplyResources(this._companyURLLabel, "_companyURLLabel");
			this._companyURLLabel.Name = "_companyURLLabel";
			// 
			// _companyNameLabel
			// 
			resources.ApplyResources(this._companyNameLabel, "_companyNameLabel");
			this._companyNameLabel.Name = "_companyNameLabel";
			// 
			// _contentDescriptionLabel
			// 
			resources.ApplyResources(this._contentDescriptionLabel, "_contentDescriptionLabel");
			this._contentDescriptionLabel.Name = "_contentDescriptionLabel";
			// 
			// label11
			// 
			resources.ApplyResources(label11, "label11");
			label11.Name = "label11";
			// 
			// label10
			// 
			resources.ApplyResources(label10, "label10");
			label10.Name = "label10";
			// 
			// label9
			// 
			resources.ApplyResources(label9, "label9");
			label9.Name = "label9";
			// 
			// label8
			// 
			resources.ApplyResources(label8, "label8");
			label8.Name = "label8";
			// 
			// label7
			// 
			resources.ApplyResources(label7, "label7");
			label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources(label5, "label5");
			label5.Name = "label5";
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _deselectButton
			// 
			resources.ApplyResources(this._deselectButton, "_deselectButton");
			this._deselectButton.Name = "_deselectButton";
			this._deselectButton.UseVisualStyleBackColor = true;
			this._deselectButton.Click += new EventHandler(this._deselectButton_Click);
			// 
			// _selectButton
			// 
			resources.ApplyResources(this._selectButton, "_selectButton");
			this._selectButton.Name = "_selectButton";
			this._selectButton.UseVisualStyleBackColor = true;
			this._selectButton.Click += new EventHandler(this._selectButton_Click);
			// 
			// _showContentsButton
			// 
			resources.ApplyResources(this._showContentsButton, "_showContentsButton");
			this._showContentsButton.Name = "_showContentsButton";
			this._showContentsButton.UseVisualStyleBackColor = true;
			this._showContentsButton.Click += new EventHandler(this.OnShowContentsButtonClick);
			// 
			// _conflictButton
			// 
			resources.ApplyResources(this._conflictButton, "_conflictButton");
			this._conflictButton.Name = "_conflictButton";
			this._conflictButton.UseVisualStyleBackColor = true;
			this._conflictButton.Click += new EventHandler(this.OnConflictButton_Click);
			// 
			// _linkLabel
			// 
			resources.ApplyResources(this._linkLabel, "_linkLabel");
			this._linkLabel.ImageList = this.imageList;
			this._linkLabel.Name = "_linkLabel";
			this._linkLabel.TabStop = true;
			this._linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this._linkLabel_LinkClicked);
			// 
			// imageList
			// 
			this.imageList.ImageStream = (ImageListStreamer)resources.GetObject("imageList.ImageStream");
			this.imageList.TransparentColor = Color.Transparent;
			this.imageList.Images.SetKeyName(0, "Warning.ico");
			// 
			// ImportDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._conflictButton);
			this.Controls.Add(this._showContentsButton);
			this.Controls.Add(this._deselectButton);
			this.Controls.Add(this._selectButton);
			this.Controls.Add(tabControl1);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ImportDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.FormClosed += new FormClosedEventHandler(this.ImportDialog_FormClosed);
			tabControl1.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			tabPage1.PerformLayout();
			this._tabPage2.ResumeLayout(false);
			this._tabPage2.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			this.ResumeLayout(false);
		}
		
		#endregion
	}
}
