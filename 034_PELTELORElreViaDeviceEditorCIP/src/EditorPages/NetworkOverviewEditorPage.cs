/*
 * Shows a device's remote adapters in the upper tree-table view and, below it, the connections of
 * whichever adapters are selected there. Add, edit and delete work on the `Connections` list of
 * each `NORemoteAdapter` whose device product name matches the chosen adapter. They flag that
 * adapter as changed, refill the connection view through `ConnectionsTreeModel.ConnectionRefill`,
 * and mark the page changed. `Register` must run first, because the model, the update handler and
 * `IsHidden` all depend on it. `Save` then writes the model into the connector, and parameter
 * changes made while the page is hidden are reloaded once it becomes visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.PropertyView.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;
using PELTELOR.ElreVia.DeviceEditorCIP.Scanner;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EditorPages
{
	public class NetworkOverviewEditorPage : EditorPageBase, IEditorPageAppearance2, IEditorPageAppearance3, IEditorPageAppearance, IVisibleEditor
	{
		/// <summary>
		/// Owns the context menu strip and the binding source, so they are disposed in `Dispose`.
		/// </summary>
		private IContainer components = null;

		private SplitContainer splitContainer1;

		private GroupBox gbAdapter;

		private ExtendedTreeTableView ttvAdapter;

		private GroupBox gbConnections;

		private ExtendedTreeTableView ttvConnection;

		private ToolStrip tsConnection;

		private ToolStripButton _btnAdd;

		private ToolStripButton _btnDelete;

		private ToolStripButton _btnEdit;

		private ContextMenuStrip _contextMenuStrip;

		/// <summary>
		/// Supplied by `Register`, and null until then; holds the remote adapters, the tree models
		/// and the `IsHidden`/`Reload` flags.
		/// </summary>
		private NetworkOverviewModel _configModel;

		/// <summary>
		/// Created in `Register`; `Reload` and `Unregister` check for null because either may run
		/// before registration.
		/// </summary>
		private UpdateHandler _updateHandler;

		private IConnectorEditorFrame _ParentFrame;

		private ExtendedErrorProvider extendedErrorProvider1;

		private BindingSource _bindingSource;

		private bool _isOnline;

		private ToolStripMenuItem deleteconnectionMenuItem;

		private ToolStripMenuItem editconnectionMenuItem;

		/// <summary>
		/// Set by `SetProjectChange` and cleared by `Save` when it commits, so it marks edits not
		/// yet written to the connector.
		/// </summary>
		public bool Changed
		{
			get;
			set;
		}

		public CIPScannerEditorBase Editor
		{
			get;
			set;
		}

		/// <summary>
		/// Assigning a frame subscribes to its parameter-change event and to the repository's
		/// description install and uninstall events.
		/// </summary>
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get
			{
				return this._ParentFrame;
			}
			set
			{
				// Assigning null unsubscribes and returns early without clearing `_ParentFrame`,
				// so the getter still returns the previous frame afterwards.
				if (value == null && this._ParentFrame != null)
				{
					((IParameterSetEditorFrame)this._ParentFrame).ParameterChanged -= new ParameterChangedEventHandler(this._ehParameterChanged);
					((IDeviceRepository3)APEnvironment.DeviceRepository).DescriptionInstalled -= new DescriptionEventHandler(DeviceRepository_DescriptionInstalled);
					((IDeviceRepository3)APEnvironment.DeviceRepository).DescriptionUninstalled -= new DescriptionEventHandler(DeviceRepository_DescriptionUninstalled);
					return;
				}
				this._ParentFrame = value;
				if (this._ParentFrame != null)
				{
					((IParameterSetEditorFrame)this._ParentFrame).ParameterChanged += new ParameterChangedEventHandler(this._ehParameterChanged);
					((IDeviceRepository3)APEnvironment.DeviceRepository).DescriptionInstalled += new DescriptionEventHandler(DeviceRepository_DescriptionInstalled);
					((IDeviceRepository3)APEnvironment.DeviceRepository).DescriptionUninstalled += new DescriptionEventHandler(DeviceRepository_DescriptionUninstalled);
				}
			}
		}

		public override string PageName
		{
			get
			{
				return Strings.NetworkOverviewPageName;
			}
		}

		public string PageIdentifier
		{
			get
			{
				return "NetworkOverviewEditorPage";
			}
		}

		/// <summary>
		/// Builds a new empty list on each call, so no control is exempted from online mode.
		/// </summary>
		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				return new List<Control>();
			}
		}

		public bool IsOnline
		{
			get
			{
				return this._isOnline;
			}
			set
			{
				// Both views become read-only while online, and `UpdateButtons` then disables
				// every button and menu item.
				this._isOnline = value;
				this.ttvConnection.ReadOnly = value;
				this.ttvAdapter.ReadOnly = value;
				this.UpdateButtons();
			}
		}

		public bool HasOnlineMode
		{
			get
			{
				return false;
			}
		}

		public bool IsHidden
		{
			get
			{
				return this._configModel.IsHidden;
			}
			set
			{
				this._configModel.IsHidden = value;
				// A reload requested while the page was hidden is used up once. For example, a
				// parameter change sets `Reload`, and the next show clears it and reloads; a later
				// show does nothing more.
				if (!this._configModel.IsHidden && this._configModel.Reload)
				{
					this._configModel.Reload = false;
					this.Reload();
				}
			}
		}

		/// <summary>
		/// Used with the frame to fetch the connector in `Save` and `SetProjectChange`.
		/// </summary>
		public int ConnectorId
		{
			get;
			internal set;
		}

		public NetworkOverviewEditorPage()
		{
			this.InitializeComponent();
			this.tsConnection.Renderer = (ToolStripRenderer)new ProfessionalToolStripRenderer();
		}

		/// <summary>
		/// The models are attached to the views first. The initial reload runs between the binding
		/// source's `BeginInit` and `EndInit`, so binding completes on loaded data. The cast of
		/// `editor` throws if it is not a `CIPScannerEditorBase`.
		/// </summary>
		public void Register(IConnectorEditor editor, NetworkOverviewModel model)
		{
			this._configModel = model;
			this.ttvAdapter.Model = this._configModel.AdapterModel;
			this.ttvConnection.Model = this._configModel.ConnectionModel;
			((System.ComponentModel.ISupportInitialize)this._bindingSource).BeginInit();
			this._bindingSource.DataSource = this._configModel;
			this._updateHandler = new UpdateHandler(editor, this._configModel);
			this._updateHandler.Reload();
			((System.ComponentModel.ISupportInitialize)this._bindingSource).EndInit();
			this.Editor = (CIPScannerEditorBase)editor;
			this.UpdateButtons();
		}

		/// <summary>
		/// The Add button depends on the selected adapter's `EDSFile.HasEDSFile`, so a repository
		/// change re-evaluates the buttons.
		/// </summary>
		private void DeviceRepository_DescriptionUninstalled(object sender, DeviceRepositoryEventArgs e)
		{
			this.UpdateButtons();
		}

		private void DeviceRepository_DescriptionInstalled(object sender, DeviceRepositoryEventArgs e)
		{
			this.UpdateButtons();
		}

		/// <summary>
		/// Edit needs exactly one selected connection and Delete one or more, and both need an
		/// editable view; any other command gives false. For example, two selected connections
		/// allow Delete but not Edit.
		/// </summary>
		public override bool CanExecuteStandardCommand(Guid commandGuid)
		{
			bool flag;
			if (commandGuid == CommandGuids.GUID_EDIT && this.ttvConnection.SelectedNodes.Count == 1)
			{
				flag = !this.ttvConnection.ReadOnly;
			}
			else
			{
				flag = (commandGuid != CommandGuids.GUID_EDITDELETE ? false : this.ttvConnection.SelectedNodes.Count >= 1 && !this.ttvConnection.ReadOnly);
			}
			return flag;
		}

		public override void ExecuteStandardCommand(Guid commandGuid)
		{
			// Only Delete is carried out here, and the page is marked changed only if something
			// was removed.
			if (commandGuid == CommandGuids.GUID_EDITDELETE && this.RemoveSelectedItems())
			{
				this.SetProjectChange();
			}
		}

		/// <summary>
		/// The adapter selection is captured before the prompt so the view can be refilled
		/// afterwards. Each selected connection is removed from the first remote adapter whose
		/// product name matches, and that adapter is flagged changed. Returns true if at least one
		/// connection was removed.
		/// </summary>
		public bool RemoveSelectedItems()
		{
			bool flag = false;
			List<EthernetIPDevice> ethernetIPDevices = this.GenerateSelectedAdapterList(this.ttvAdapter.SelectedNodes);
			if (APEnvironment.Engine.MessageService.Prompt(Strings.DeleteConnection, PromptChoice.YesNo, PromptResult.Yes) != PromptResult.Yes)
			{
				return flag;
			}
			foreach (TreeTableViewNode selectedNode in this.ttvConnection.SelectedNodes)
			{
				NOConnectionNode model = this.ttvConnection.GetModelNode(selectedNode) as NOConnectionNode;
				foreach (NORemoteAdapter remoteAdapter in this._configModel.RemoteAdapters)
				{
					if (remoteAdapter.Device.GetProductname() != model.Adapter.GetProductname())
					{
						continue;
					}
					int num = remoteAdapter.Connections.IndexOf(model.Connection);
					remoteAdapter.Changed = true;
					remoteAdapter.Connections.Remove(remoteAdapter.Connections[num]);
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				return flag;
			}
			(this.ttvConnection.Model as ConnectionsTreeModel).ConnectionRefill(ethernetIPDevices);
			this.UpdateButtons();
			return true;
		}

		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			// Only flags the model; the reload itself happens in the `IsHidden` setter when the
			// page is shown.
			this._configModel.Reload = true;
		}

		internal void Save(bool bCommit)
		{
			// Writes only on commit and only when there are pending changes; `Changed` is cleared
			// before `SaveData` runs.
			if (bCommit && this.Changed)
			{
				this.Changed = false;
				IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
				this._configModel.SaveData(connector);
			}
		}

		public void SetProjectChange()
		{
			// When the frame yields no connector, the edit is not recorded; the model is reloaded
			// from the connector state instead.
			if (this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true) == null)
			{
				this.Reload();
				return;
			}
			this.Changed = true;
		}

		internal void Reload()
		{
			if (this._updateHandler != null)
			{
				this._updateHandler.Reload();
			}
		}

		public void Unregister()
		{
			// Disposes the handler but keeps the reference, so a later `Reload` still calls into
			// it.
			if (this._updateHandler != null)
			{
				this._updateHandler.Dispose();
			}
		}

		private void ttvAdapter_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{
			// Any accepted cell edit in the adapter view counts as a project change.
			this.SetProjectChange();
		}

		private void ttvConnection_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{
			if ((sender as ExtendedTreeTableView).SelectedNodes.Count < 1)
			{
				return;
			}
			foreach (TreeTableViewNode selectedNode in this.ttvConnection.SelectedNodes)
			{
				NOConnectionNode model = this.ttvConnection.GetModelNode(selectedNode) as NOConnectionNode;
				// The edited value is written into column 1 of every selected connection node, so
				// a multi-selection edit applies to all of them.
				model.SetValue(1, e.Value);
				foreach (NORemoteAdapter remoteAdapter in this._configModel.RemoteAdapters)
				{
					// Adapters already flagged are skipped, so the first unflagged adapter with a
					// matching product name is the one marked.
					if (remoteAdapter.Changed || remoteAdapter.Device.GetProductname() != model.Adapter.GetProductname())
					{
						continue;
					}
					remoteAdapter.Changed = true;
					break;
				}
			}
			this.SetProjectChange();
		}

		/// <summary>
		/// Maps the first selected row to its model node, or returns null when nothing is selected.
		/// </summary>
		public ITreeTableNode GetSelectedNode(ExtendedTreeTableView View)
		{
			if (View.SelectedNodes.Count == 0)
			{
				return null;
			}
			TreeTableViewNode item = View.SelectedNodes[0];
			return View.GetModelNode(item);
		}

		private void _btnEdit_Click(object sender, EventArgs e)
		{
			ITreeTableNode selectedNode = this.GetSelectedNode(this.ttvConnection);
			if (selectedNode == null)
			{
				return;
			}
			List<EthernetIPDevice> ethernetIPDevices = this.GenerateSelectedAdapterList(this.ttvAdapter.SelectedNodes);
			EthernetIPConnectionForm ethernetIPConnectionForm = new EthernetIPConnectionForm();
			NOConnectionNode nOConnectionNode = selectedNode as NOConnectionNode;
			ArrayList item = null;
			// There is no break, so when several adapters share the product name, the last match
			// supplies the list passed to the form.
			foreach (NORemoteAdapter remoteAdapter in this._configModel.RemoteAdapters)
			{
				if (remoteAdapter.Device.GetProductname() != nOConnectionNode.Adapter.GetProductname())
				{
					continue;
				}
				item = remoteAdapter.Connections;
			}
			ethernetIPConnectionForm.IsOnline = this._isOnline;
			ethernetIPConnectionForm.SetForm(nOConnectionNode.Connection, nOConnectionNode.Adapter, item);
			if (ethernetIPConnectionForm.ShowDialog() == DialogResult.OK)
			{
				EthernetIpConnection form = ethernetIPConnectionForm.GetForm();
				if (form != null)
				{
					foreach (NORemoteAdapter remoteAdapter1 in this._configModel.RemoteAdapters)
					{
						if (remoteAdapter1.Device.GetProductname() != nOConnectionNode.Adapter.GetProductname())
						{
							continue;
						}
						// The edited connection replaces the old one at the same index in the
						// first matching adapter's list.
						int num = remoteAdapter1.Connections.IndexOf(nOConnectionNode.Connection);
						remoteAdapter1.Changed = true;
						remoteAdapter1.Connections[num] = form;
						(this.ttvConnection.Model as ConnectionsTreeModel).ConnectionRefill(ethernetIPDevices);
						break;
					}
					this.SetProjectChange();
				}
			}
			// Runs even when the dialog is cancelled or returns no connection.
			this.UpdateButtons();
		}

		/// <summary>
		/// Returns the selected adapters' devices in selection order; every node is expected to be
		/// an `NOAdapterNode`.
		/// </summary>
		public List<EthernetIPDevice> GenerateSelectedAdapterList(SelectedTreeTableViewNodeCollection collection)
		{
			List<EthernetIPDevice> ethernetIPDevices = new List<EthernetIPDevice>();
			foreach (TreeTableViewNode treeTableViewNode in collection)
			{
				NOAdapterNode model = this.ttvAdapter.GetModelNode(treeTableViewNode) as NOAdapterNode;
				ethernetIPDevices.Add(model.Device);
			}
			return ethernetIPDevices;
		}

		private void ttvConnection_SelectionChanged(object sender, EventArgs e)
		{
			this.UpdateButtons();
		}

		private void ttvAdapter_SelectionChanged(object sender, EventArgs e)
		{
			this.UpdateButtons();
			// Pending edits are committed before the connection view switches to another adapter
			// set.
			this.Save(true);
			ConnectionsTreeModel model = this.ttvConnection.Model as ConnectionsTreeModel;
			if (this.ttvAdapter.SelectedNodes.Count > 0)
			{
				List<EthernetIPDevice> ethernetIPDevices = new List<EthernetIPDevice>();
				foreach (TreeTableViewNode treeTableViewNode in this.ttvAdapter.SelectedNodes)
				{
					NOAdapterNode modelNode = this.ttvAdapter.GetModelNode(treeTableViewNode) as NOAdapterNode;
					ethernetIPDevices.Add(modelNode.Device);
				}
				model.ConnectionRefill(ethernetIPDevices);
				return;
			}
			// With no adapter selected, the connection view is refilled with null.
			model.ConnectionRefill(null);
		}

		private void UpdateButtons()
		{
			// While online the buttons and menu items are disabled.
			if (!this._isOnline)
			{
				if (this.ttvConnection.SelectedNodes.Count == 1)
				{
					this._btnEdit.Enabled = true;
				}
				else
				{
					this._btnEdit.Enabled = false;
				}
				// Delete needs at least one selection, and the first selected node must be
				// top-level, with a null `Parent`.
				if (this.ttvConnection.SelectedNodes.Count < 1 || this.GetSelectedNode(this.ttvConnection).Parent != null)
				{
					this._btnDelete.Enabled = false;
				}
				else
				{
					this._btnDelete.Enabled = true;
				}
				NOAdapterNode selectedNode = this.GetSelectedNode(this.ttvAdapter) as NOAdapterNode;
				// The `Count == 1` test runs first, so `selectedNode` is only dereferenced when a
				// node is selected.
				if (this.ttvAdapter.SelectedNodes.Count == 1 && selectedNode.Device.EDSFile.HasEDSFile)
				{
					this._btnAdd.Enabled = true;
				}
				else
				{
					this._btnAdd.Enabled = false;
				}
				// The context menu items follow `CanExecuteStandardCommand`, which, unlike the
				// Delete button, does not check `Parent`.
				this.editconnectionMenuItem.Enabled = this.CanExecuteStandardCommand(CommandGuids.GUID_EDIT);
				this.deleteconnectionMenuItem.Enabled = this.CanExecuteStandardCommand(CommandGuids.GUID_EDITDELETE);
			}
			else
			{
				this._btnAdd.Enabled = false;
				this._btnDelete.Enabled = false;
				this._btnEdit.Enabled = false;
				this.editconnectionMenuItem.Enabled = false;
				this.deleteconnectionMenuItem.Enabled = false;
			}
		}

		private void _btnDelete_Click(object sender, EventArgs e)
		{
			if (this.RemoveSelectedItems())
			{
				this.SetProjectChange();
			}
		}

		private void _btnAdd_Click(object sender, EventArgs e)
		{
			NOAdapterNode selectedNode = this.GetSelectedNode(this.ttvAdapter) as NOAdapterNode;
			EthernetIPConnectionForm ethernetIPConnectionForm = new EthernetIPConnectionForm();
			// Takes the connection list from the last adapter matching any selected device, to
			// pass to the form.
			ArrayList arrayLists = null;
			List<EthernetIPDevice> ethernetIPDevices = new List<EthernetIPDevice>();
			foreach (TreeTableViewNode selectedNode1 in this.ttvAdapter.SelectedNodes)
			{
				NOAdapterNode modelNode = this.ttvAdapter.GetModelNode(selectedNode1) as NOAdapterNode;
				ethernetIPDevices.Add(modelNode.Device);
			}
			foreach (EthernetIPDevice ethernetIPDevice in ethernetIPDevices)
			{
				foreach (NORemoteAdapter remoteAdapter in this._configModel.RemoteAdapters)
				{
					if (remoteAdapter.Device.GetProductname() != ethernetIPDevice.GetProductname())
					{
						continue;
					}
					arrayLists = remoteAdapter.Connections;
				}
			}
			// A null connection opens the form for a new entry on the first selected adapter.
			ethernetIPConnectionForm.SetForm(null, selectedNode.Device, arrayLists);
			if (ethernetIPConnectionForm.ShowDialog() == DialogResult.OK)
			{
				EthernetIpConnection form = ethernetIPConnectionForm.GetForm();
				foreach (NORemoteAdapter remoteAdapter1 in this._configModel.RemoteAdapters)
				{
					if (remoteAdapter1.Device.GetProductname() != selectedNode.Device.GetProductname())
					{
						continue;
					}
					// The new connection is appended to the first adapter whose product name
					// matches the selected node's device.
					remoteAdapter1.Connections.Add(form);
					remoteAdapter1.Changed = true;
					(this.ttvConnection.Model as ConnectionsTreeModel).ConnectionRefill(ethernetIPDevices);
					break;
				}
			}
			this.UpdateButtons();
			// Marks the page changed whatever the dialog result.
			this.SetProjectChange();
		}

		private void ttvConnection_DoubleClick(object sender, EventArgs e)
		{
			// A double-click opens the same edit dialog as the Edit button.
			this._btnEdit_Click(sender, e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both views allow multi-selection, and the context menu items reuse the Edit and Delete
		/// button handlers. The binding source is typed to `NetworkOverviewModel` until `Register`
		/// gives it an instance.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(NetworkOverviewEditorPage));
			this.splitContainer1 = new SplitContainer();
			this.gbAdapter = new GroupBox();
			this.ttvAdapter = new ExtendedTreeTableView();
			this.gbConnections = new GroupBox();
			this.ttvConnection = new ExtendedTreeTableView();
			this._contextMenuStrip = new ContextMenuStrip(this.components);
			this.editconnectionMenuItem = new ToolStripMenuItem();
			this.deleteconnectionMenuItem = new ToolStripMenuItem();
			this.tsConnection = new ToolStrip();
			this._btnAdd = new ToolStripButton();
			this._btnDelete = new ToolStripButton();
			this._btnEdit = new ToolStripButton();
			this._bindingSource = new BindingSource(this.components);
			this.extendedErrorProvider1 = new ExtendedErrorProvider();
			((ISupportInitialize)this.splitContainer1).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.gbAdapter.SuspendLayout();
			this.gbConnections.SuspendLayout();
			this._contextMenuStrip.SuspendLayout();
			this.tsConnection.SuspendLayout();
			((ISupportInitialize)this._bindingSource).BeginInit();
			((ISupportInitialize)this.extendedErrorProvider1).BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.gbAdapter);
			this.splitContainer1.Panel2.Controls.Add(this.gbConnections);
			this.gbAdapter.Controls.Add(this.ttvAdapter);
			componentResourceManager.ApplyResources(this.gbAdapter, "gbAdapter");
			this.gbAdapter.Name = "gbAdapter";
			this.gbAdapter.TabStop = false;
			this.ttvAdapter.AllowColumnReorder = false;
			this.ttvAdapter.AutoRestoreSelection = false;
			this.ttvAdapter.BackColor = SystemColors.Window;
			this.ttvAdapter.BorderStyle = BorderStyle.Fixed3D;
			componentResourceManager.ApplyResources(this.ttvAdapter, "ttvAdapter");
			this.ttvAdapter.DoNotShrinkColumnsAutomatically = false;
			this.ttvAdapter.ForceFocusOnClick = false;
			this.ttvAdapter.GridLines = false;
			this.ttvAdapter.HeaderStyle = ColumnHeaderStyle.Clickable;
			this.ttvAdapter.HideSelection = false;
			this.ttvAdapter.ImmediateEdit = false;
			this.ttvAdapter.Indent = 20;
			this.ttvAdapter.KeepColumnWidthsAdjusted = true;
			this.ttvAdapter.Model = null;
			this.ttvAdapter.MultiSelect = true;
			this.ttvAdapter.Name = "ttvAdapter";
			this.ttvAdapter.NoSearchStrings = false;
			this.ttvAdapter.OnlyWhenFocused = false;
			this.ttvAdapter.OpenEditOnDblClk = true;
			this.ttvAdapter.ReadOnly = false;
			this.ttvAdapter.Scrollable = true;
			this.ttvAdapter.ShowLines = false;
			this.ttvAdapter.ShowPlusMinus = true;
			this.ttvAdapter.ShowRootLines = false;
			this.ttvAdapter.ToggleOnDblClk = false;
			this.ttvAdapter.AfterEditAccepted += new TreeTableViewEditEventHandler(this.ttvAdapter_AfterEditAccepted);
			this.ttvAdapter.SelectionChanged += new EventHandler(this.ttvAdapter_SelectionChanged);
			this.gbConnections.Controls.Add(this.ttvConnection);
			this.gbConnections.Controls.Add(this.tsConnection);
			componentResourceManager.ApplyResources(this.gbConnections, "gbConnections");
			this.gbConnections.Name = "gbConnections";
			this.gbConnections.TabStop = false;
			this.ttvConnection.AllowColumnReorder = false;
			this.ttvConnection.AutoRestoreSelection = false;
			this.ttvConnection.BackColor = SystemColors.Window;
			this.ttvConnection.BorderStyle = BorderStyle.Fixed3D;
			this.ttvConnection.ContextMenuStrip = this._contextMenuStrip;
			componentResourceManager.ApplyResources(this.ttvConnection, "ttvConnection");
			this.ttvConnection.DoNotShrinkColumnsAutomatically = false;
			this.ttvConnection.ForceFocusOnClick = false;
			this.ttvConnection.GridLines = false;
			this.ttvConnection.HeaderStyle = ColumnHeaderStyle.Clickable;
			this.ttvConnection.HideSelection = false;
			this.ttvConnection.ImmediateEdit = false;
			this.ttvConnection.Indent = 20;
			this.ttvConnection.KeepColumnWidthsAdjusted = true;
			this.ttvConnection.Model = null;
			this.ttvConnection.MultiSelect = true;
			this.ttvConnection.Name = "ttvConnection";
			this.ttvConnection.NoSearchStrings = false;
			this.ttvConnection.OnlyWhenFocused = false;
			this.ttvConnection.OpenEditOnDblClk = true;
			this.ttvConnection.ReadOnly = false;
			this.ttvConnection.Scrollable = true;
			this.ttvConnection.ShowLines = false;
			this.ttvConnection.ShowPlusMinus = true;
			this.ttvConnection.ShowRootLines = false;
			this.ttvConnection.ToggleOnDblClk = false;
			this.ttvConnection.AfterEditAccepted += new TreeTableViewEditEventHandler(this.ttvConnection_AfterEditAccepted);
			this.ttvConnection.SelectionChanged += new EventHandler(this.ttvConnection_SelectionChanged);
			this.ttvConnection.DoubleClick += new EventHandler(this.ttvConnection_DoubleClick);
			this._contextMenuStrip.Items.AddRange(new ToolStripItem[] { this.editconnectionMenuItem, this.deleteconnectionMenuItem });
			this._contextMenuStrip.Name = "_contextMenuStrip";
			componentResourceManager.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
			this.editconnectionMenuItem.Image = Strings.Edit;
			this.editconnectionMenuItem.Name = "editconnectionMenuItem";
			componentResourceManager.ApplyResources(this.editconnectionMenuItem, "editconnectionMenuItem");
			this.editconnectionMenuItem.Click += new EventHandler(this._btnEdit_Click);
			this.deleteconnectionMenuItem.Image = Strings.Delete;
			this.deleteconnectionMenuItem.Name = "deleteconnectionMenuItem";
			componentResourceManager.ApplyResources(this.deleteconnectionMenuItem, "deleteconnectionMenuItem");
			this.deleteconnectionMenuItem.Click += new EventHandler(this._btnDelete_Click);
			this.tsConnection.Items.AddRange(new ToolStripItem[] { this._btnAdd, this._btnDelete, this._btnEdit });
			this.tsConnection.LayoutStyle = ToolStripLayoutStyle.Flow;
			componentResourceManager.ApplyResources(this.tsConnection, "tsConnection");
			this.tsConnection.Name = "tsConnection";
			componentResourceManager.ApplyResources(this._btnAdd, "_btnAdd");
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.Click += new EventHandler(this._btnAdd_Click);
			componentResourceManager.ApplyResources(this._btnDelete, "_btnDelete");
			this._btnDelete.Name = "_btnDelete";
			this._btnDelete.Click += new EventHandler(this._btnDelete_Click);
			componentResourceManager.ApplyResources(this._btnEdit, "_btnEdit");
			this._btnEdit.Image = Strings.Edit;
			this._btnEdit.Name = "_btnEdit";
			this._btnEdit.Click += new EventHandler(this._btnEdit_Click);
			this._bindingSource.DataSource = typeof(NetworkOverviewModel);
			this.extendedErrorProvider1.ContainerControl = this;
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.splitContainer1);
			base.Name = "NetworkOverviewEditorPage";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((ISupportInitialize)this.splitContainer1).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.gbAdapter.ResumeLayout(false);
			this.gbConnections.ResumeLayout(false);
			this.gbConnections.PerformLayout();
			this._contextMenuStrip.ResumeLayout(false);
			this.tsConnection.ResumeLayout(false);
			this.tsConnection.PerformLayout();
			((ISupportInitialize)this._bindingSource).EndInit();
			((ISupportInitialize)this.extendedErrorProvider1).EndInit();
			base.ResumeLayout(false);
		}
	}
}
