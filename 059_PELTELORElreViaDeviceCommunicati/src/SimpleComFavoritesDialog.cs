/*
 * Dialog for managing favorite devices or gateways, shown in a tree table backed by
 * FavoritesModel. The constructor fills the model from the caller's list. The toolbar adds,
 * deletes and reorders root rows, and in-place edits reach the model through the nodes. Gateway
 * mode records added and removed gateways. Removals are applied only when the dialog is confirmed
 * with changes, while additions are undone on any other close. The caller reads the result in
 * display order through GetFavorites and LastAddedFavorite.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class SimpleComFavoritesDialog : Form, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Set while the constructor fills the view, so the selection changes made during setup do
		/// not call UpdateControlStates early.
		/// </summary>
		private bool _bIsReloading;
		private bool _bIsChanged;
		private bool _bIsGateway;
		/// <summary>
		/// True between BeforeEdit and AfterEdit, so the Delete key edits a cell's text instead of
		/// deleting the favorite.
		/// </summary>
		private bool _bIsEditing;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btnDelete;
		private System.Windows.Forms.ToolStripButton _btnMoveDown;
		private System.Windows.Forms.ToolStripButton _btnMoveUp;
		private System.Windows.Forms.Panel _panel;
		private System.Windows.Forms.ToolStripButton _btnAdd;
		private System.Windows.Forms.Label _lbInfo;

		private Controls.Controls.TreeTableView _treeTableView = new Controls.Controls.TreeTableView();
		private FavoritesModel _model = new FavoritesModel();
		/// <summary>
		/// Guids of model nodes that were expanded before a reorder; filled by StoreExpandedNodes
		/// and read by RestoreExpandedNodes.
		/// </summary>
		private LList<Guid> _storedExpandedNodeGuids = new LList<Guid>();

		/// <summary>
		/// Gateways deleted in this session; they are removed from the environment only on OK with
		/// changes.
		/// </summary>
		private LList<FavoriteData> _gatewaysRemoved = new LList<FavoriteData>();
		/// <summary>
		/// Gateways created in this session; they are removed again if the dialog closes without
		/// OK.
		/// </summary>
		private LList<FavoriteData> _gatewaysAdded = new LList<FavoriteData>();

		internal FavoriteNode LastAddedFavorite
		{
			get { return _model.LastAddedFavorite; }
		}

		internal SimpleComFavoritesDialog(IList<FavoriteData> infos, bool bIsGateway)
		{
			InitializeComponent();

			if (bIsGateway)
			{
				this.Text = Strings.ManageGateways;
			}
			else
			{
				this.Text = Strings.ManageFavoriteDevices;
			}
				
			_bIsReloading = true;

			_treeTableView.Dock = DockStyle.Fill;
			_treeTableView.KeepColumnWidthsAdjusted = true;
			_treeTableView.SelectionChanged += new EventHandler(_treeTableView_SelectionChanged);
			_treeTableView.BeforeEdit += new Controls.Controls.TreeTableViewEditEventHandler(OnTreeTableView_BeforeEdit);
			_treeTableView.AfterEdit += new Controls.Controls.TreeTableViewEditEventHandler(OnTreeTableView_AfterEdit);
			_treeTableView.MultiSelect = false;
			_treeTableView.ShowLines = true;
			_treeTableView.ShowRootLines = true;
			_treeTableView.OpenEditOnDblClk = true;
			_treeTableView.Indent = 20;
			_treeTableView.DistributeColumnWidths(new int[] {40,60});

			// The model is attached before Refill runs inside Begin/EndUpdate, so the insert
			// events reach the view as one batch. The Modified handler is attached after Refill,
			// so filling the table does not count as a change.
			_treeTableView.Model = _model;
			_treeTableView.BeginUpdate();
			_model.Refill(infos);
			_model.Modified += OnModelModified;
			_treeTableView.EndUpdate();
			_treeTableView.ExpandAll();

			// When the list is not empty, the first row is selected and focused so the toolbar
			// buttons start in a usable state.
			if ( _model.Sentinel.ChildCount > 0 )
			{
				_treeTableView.GetNodeAtRow(0).Selected = true;
				_treeTableView.GetNodeAtRow(0).Focus(0);
			}

			_toolStrip.Renderer = new ElreVia.Controls.Common.ProfessionalToolStripRenderer();

			_panel.Controls.Add(_treeTableView);

			_bIsGateway = bIsGateway;
			UpdateControlStates();
			_bIsReloading = false;					
		}

		/// <summary>
		/// Follows the sentinel's child order, so the list reflects any moves made in the dialog.
		/// </summary>
		internal List<FavoriteData> GetFavorites()
		{
			List<FavoriteData> result = new List<FavoriteData>();
			if (_model.Sentinel.ChildCount > 0)
			{
				for (int i = 0; i < _model.Sentinel.ChildCount; ++i)
				{
					FavoriteNode node = _model.Sentinel.GetChild(i) as FavoriteNode;
					result.Add(node.Data);
				}
			}

			return result;
		}

		/// <summary>
		/// Delete outside a cell edit acts like the delete button and consumes the key; all other
		/// keys go to the base handler.
		/// </summary>
		protected override bool ProcessDialogKey(System.Windows.Forms.Keys keyData)
		{
			if (!_bIsEditing && keyData == System.Windows.Forms.Keys.Delete)
				{
					_btnDelete_Click(this, new EventArgs());
					return true;
				}

			base.ProcessDialogKey(keyData);

			return false;
		}
		
		#region Event handler

		/// <summary>
		/// Without changes the dialog ends as Cancel even when OK is pressed. A failure to remove
		/// one gateway is reported, and the loop goes on with the remaining gateways.
		/// </summary>
		private void _okButton_Click(object sender, System.EventArgs e)
		{
			if (_bIsChanged)
			{
				DialogResult = DialogResult.OK;

				if (_bIsGateway && _gatewaysRemoved.Count > 0)
				{
					foreach (FavoriteData favorite in _gatewaysRemoved)
					{
						try
						{
							DeviceCommunicationHelper.RemoveGateway(favorite.Gateway);
						}
						catch (Exception exception)
						{
							APEnvironment.MessageService.Error(exception.Message, "ManageGatewaysFailed_OK");
						}
					}
				}
			}
			else
			{
				DialogResult = DialogResult.Cancel;
			}
			Close();
		}
		
		/// <summary>
		/// The list is cleared after processing, so a second call, such as the one from
		/// OnFormClosed after Cancel, does nothing.
		/// </summary>
		private void _cancelButton_Click(object sender, System.EventArgs e)
		{
			// Only removes gateways which were added during this dialog
			if (_bIsGateway && _gatewaysAdded.Count > 0)
			{
				foreach (FavoriteData favorite in _gatewaysAdded)
				{
					try
					{
						DeviceCommunicationHelper.RemoveGateway(favorite.Gateway);
					}
					catch (Exception exception)
					{
						APEnvironment.MessageService.Error(exception.Message, "ManageGatewaysFailed_Cancel");
					}
				}
				_gatewaysAdded.Clear();
			}
		}

		/// <summary>
		/// Any close other than OK, including the title-bar button or Escape, runs the cancel path,
		/// which undoes gateway additions.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (DialogResult != DialogResult.OK)
			{
				_cancelButton_Click(this, EventArgs.Empty);
			}
			base.OnFormClosed(e);
		}

		/// <summary>
		/// Works only for a selected root row. Expansion is saved by Guid, the row is swapped with
		/// the next one, and both slots are reported as structure changes before expansion is
		/// restored. After swapping rows 2 and 3, GetChild(3) is the node that was selected, so the
		/// selection follows it. Any exception is swallowed and leaves the state as it was at that
		/// point.
		/// </summary>
		private void _btnMoveDown_Click(object sender, EventArgs e)
		{
			if (_treeTableView.SelectedNodes.Count == 1)
			{
				try
				{
					FavoriteNode favorite = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as FavoriteNode;
					int nIndex = 0;
					if (null == favorite.Parent)
					{
						int rowCount = StoreExpandedNodes();

						nIndex = _treeTableView.SelectedNodes[0].Index;
						_model.Sentinel.SwapChildren(nIndex, nIndex + 1);

						FavoriteNode favorite1 = _model.Sentinel.GetChild(nIndex) as FavoriteNode;
						FavoriteNode favorite2 = _model.Sentinel.GetChild(nIndex + 1) as FavoriteNode;
						_model.RaiseStructureChanged(new Controls.Controls.TreeTableModelEventArgs(favorite.Parent, nIndex, favorite1));
						_model.RaiseStructureChanged(new ElreVia.Controls.Controls.TreeTableModelEventArgs(favorite.Parent, nIndex + 1, favorite2));
						
						RestoreExpandedNodes(rowCount);

						Controls.Controls.TreeTableViewNode node = _treeTableView.GetViewNode(favorite2);
						if (null != node)
						{
							node.Selected = true;
						}

						_bIsChanged = true;
					}	
				}
				catch { }
			}
		}

		/// <summary>
		/// Mirrors the move-down handler with index minus one. UpdateControlStates disables this
		/// button on the first row.
		/// </summary>
		private void _btnMoveUp_Click(object sender, EventArgs e)
		{
			if (_treeTableView.SelectedNodes.Count == 1)
			{
				try
				{
					FavoriteNode favorite = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as FavoriteNode;
					int nIndex = 0;
					if ( null == favorite.Parent)
					{
						int rowCount = StoreExpandedNodes();

						nIndex = _treeTableView.SelectedNodes[0].Index;
						_model.Sentinel.SwapChildren(nIndex, nIndex - 1);

						FavoriteNode favorite1 = _model.Sentinel.GetChild(nIndex) as FavoriteNode;
						FavoriteNode favorite2 = _model.Sentinel.GetChild(nIndex - 1) as FavoriteNode;
						_model.RaiseStructureChanged(new Controls.Controls.TreeTableModelEventArgs(favorite.Parent, nIndex, favorite1));
						_model.RaiseStructureChanged(new ElreVia.Controls.Controls.TreeTableModelEventArgs(favorite.Parent, nIndex - 1, favorite2));

						RestoreExpandedNodes(rowCount);

						Controls.Controls.TreeTableViewNode node = _treeTableView.GetViewNode(favorite2);
						if (null != node)
						{
							node.Selected = true;
						}

						_bIsChanged = true;
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// In gateway mode the data is recorded so OK can remove the gateway later. After the
		/// deletion, the first remaining row is selected.
		/// </summary>
		private void _btnDelete_Click(object sender, EventArgs e)
		{
			if (_treeTableView.SelectedNodes.Count == 1)
			{
				try
				{
					FavoriteNode favorite = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as FavoriteNode;

					if (_bIsGateway)
					{
						_gatewaysRemoved.Add(favorite.Data);
					}

					_bIsChanged = true;
					_model.RemoveFavorite(favorite);

					if (_model.Sentinel.ChildCount > 0)
					{
						Controls.Controls.TreeTableViewNode node = _treeTableView.GetNodeAtRow(0);
						if (null != node)
						{
							node.Selected = true;						
						}
					}
				}
				catch { }
			}
		}

		private void _btnAdd_Click(object sender, EventArgs e)
		{
			if (_bIsGateway)
			{
				IGateway newGateway = DeviceCommunicationHelper.AddGatewayWithDialogue();
				if (newGateway != null)
				{
					FavoriteData newFavorite = DeviceCommunicationHelper.CreateFavoriteGateway(newGateway);
					if (newFavorite != null)
					{
						_gatewaysAdded.Add(newFavorite);

						FavoriteNode favoriteNode = new FavoriteNode(newFavorite);
						_model.AddFavorite(favoriteNode);
						_treeTableView.GetViewNode(favoriteNode).Expand();

						_bIsChanged = true;
					}
				}
			}
			else
			{
				try
				{
					AddDeviceForm dlg = new AddDeviceForm();

					if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
					{
						string identifier = string.Empty;
						string nodeAddress = string.Empty;
						switch (dlg.TrackingMode)
						{
							case DeviceObject.DeviceTrackingMode.IPAddressTcp:
								identifier = dlg.IpAddress.ToString() + ":" + dlg.PortNumber.ToString();
								break;
							case DeviceObject.DeviceTrackingMode.DNS:
								identifier = dlg.SystemAddress;
								break;
							case DeviceObject.DeviceTrackingMode.SystemAddress:
								identifier = "[" + dlg.SystemAddress + "]";
								nodeAddress = dlg.SystemAddress;
								break;
							case DeviceObject.DeviceTrackingMode.Name:
								identifier = dlg.DeviceName;
								break;
						}
						FavoriteData newPlc = DeviceCommunicationHelper.CreateBasicPlc(identifier, dlg.TrackingMode, nodeAddress);
						if (null != newPlc)
						{
							FavoriteNode favoriteNode = new FavoriteNode(newPlc);
							_model.AddFavorite(favoriteNode);
							_treeTableView.GetViewNode(favoriteNode).Expand();
							_bIsChanged = true;
						}
					}
				}
				catch (Exception exception)
				{
					APEnvironment.MessageService.Error(exception.Message, "Error_AddDeviceFailed");
				}
			}
		}

		/// <summary>
		/// Suppressed during construction, because the constructor calls UpdateControlStates itself
		/// at the end.
		/// </summary>
		private void _treeTableView_SelectionChanged(object sender, System.EventArgs e)
		{
			if (!_bIsReloading)
			{
				UpdateControlStates();
			}
		}

		private void OnTreeTableView_AfterEdit(object sender, Controls.Controls.TreeTableViewEditEventArgs e)
		{
			_bIsEditing = false;
		}

		private void OnTreeTableView_BeforeEdit(object sender, Controls.Controls.TreeTableViewEditEventArgs e)
		{
			_bIsEditing = true;
		}

		
		private void OnModelModified()
		{
			_bIsChanged = true;
		}

		#endregion

		#region Control states

		/// <summary>
		/// Delete and the move buttons are enabled only when a single root favorite is selected and
		/// focused; child rows disable all three. Move up is off on the first row and move down on
		/// the last.
		/// </summary>
		private void UpdateControlStates()
		{
			if (_treeTableView.SelectedNodes.Count == 1 && _treeTableView.FocusedNode != null)
			{
				FavoriteNode node = _treeTableView.GetModelNode(_treeTableView.SelectedNodes[0]) as FavoriteNode;

				if (node != null)
				{
					_btnDelete.Enabled = true;
					_btnMoveDown.Enabled = true;
					_btnMoveUp.Enabled = true;
					if (_treeTableView.FocusedNode.Index == 0)
					{
						_btnMoveUp.Enabled = false;
					}
					if (_treeTableView.FocusedNode.Index == _treeTableView.Nodes.Count-1)
					{
						_btnMoveDown.Enabled = false;
					}
				}
				else
				{
					_btnDelete.Enabled = false;
					_btnMoveDown.Enabled = false;
					_btnMoveUp.Enabled = false;
				}
			}
			else
			{
				_btnDelete.Enabled = false;
				_btnMoveDown.Enabled = false;
				_btnMoveUp.Enabled = false;
			}
		}
		#endregion

		#region Node expansion storage

		/// <summary>
		/// Records the Guids of expanded rows, both favorites and children, among the rows
		/// currently visible, and returns that row count so RestoreExpandedNodes scans the same
		/// number of rows.
		/// </summary>
		private int StoreExpandedNodes()
		{
			_storedExpandedNodeGuids.Clear();
			int rowCount = _treeTableView.VisibleRowCount;
			for (int i = 0; i < rowCount; ++i)
			{
				Controls.Controls.TreeTableViewNode node = _treeTableView.GetNodeAtRow(i);
				Debug.Assert(null != node);

				if (node.Expanded && null != node.Parent)
				{
					FavoriteChildNode fcn = _treeTableView.GetModelNode(node) as FavoriteChildNode;
					if (null != fcn)
					{
						_storedExpandedNodeGuids.Add(fcn.UniqueID);
					}
				}
				if (node.Expanded && null == node.Parent)
				{
					FavoriteNode fn = _treeTableView.GetModelNode(node) as FavoriteNode;
					if (null != fn)
					{
						_storedExpandedNodeGuids.Add(fn.UniqueID);
					}
				}
			}
			return rowCount;
		}

		/// <summary>
		/// Re-expands rows whose model Guid was saved. Rows still collapsed when the scan reaches
		/// them stay hidden, so only rows within the saved count are checked. Exceptions are
		/// ignored, but EndUpdate always runs so the view is not left frozen.
		/// </summary>
		private void RestoreExpandedNodes(int nVisibleRowCount)
		{
			try
			{
				_treeTableView.BeginUpdate();
				for (int nRow = 0; nRow < nVisibleRowCount; ++nRow)
				{
					Controls.Controls.TreeTableViewNode node = _treeTableView.GetNodeAtRow(nRow);
					if (null != node && null == node.Parent)
					{
						// In TreeTableView the nodes and the models are distinct,
						// we need the model guid values as key:
						FavoriteNode fn = _treeTableView.GetModelNode(node) as FavoriteNode;
						if (null != fn && _storedExpandedNodeGuids.Contains(fn.UniqueID))
						{
							node.Expand();
						}
					}
					else if (null != node && null != node.Parent)
					{
						// In TreeTableView the nodes and the models are distinct,
						// we need the model guid values as key:
						FavoriteChildNode fcn = _treeTableView.GetModelNode(node) as FavoriteChildNode;
						if (null != fcn && _storedExpandedNodeGuids.Contains(fcn.UniqueID))
						{
							node.Expand();
						}
					}

				}
			}
			catch { }
			finally
			{
				_treeTableView.EndUpdate();
			}
			return;
		}

		#endregion Node expansion storage


		#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			// Fixed help topic; the keyword lookup returns null, so only this address identifies
			// the page.
			return "elrevia.chm::/_fenvavel_edt_device_communication_settings.htm";
		}
		#endregion

		#region Windows Form Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The designer sets the cancel button's DialogResult to Cancel, so clicking it closes the
		/// form; its click handler runs before OnFormClosed.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleComFavoritesDialog));
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btnAdd = new System.Windows.Forms.ToolStripButton();
			this._btnDelete = new System.Windows.Forms.ToolStripButton();
			this._btnMoveDown = new System.Windows.Forms.ToolStripButton();
			this._btnMoveUp = new System.Windows.Forms.ToolStripButton();
			this._panel = new System.Windows.Forms.Panel();
			this._lbInfo = new System.Windows.Forms.Label();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			resources.ApplyResources(this._okButton, "_okButton");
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
			// _toolStrip
			// 
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._btnAdd,
				this._btnDelete,
				this._btnMoveDown,
				this._btnMoveUp});
			this._toolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			// 
			// _btnAdd
			// 
			this._btnAdd.Image = Properties.Resources.GrantPermissionSmall;
			resources.ApplyResources(this._btnAdd, "_btnAdd");
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
			// 
			// _btnDelete
			// 
			this._btnDelete.Image = Properties.Resources.DenyPermissionSmall;
			resources.ApplyResources(this._btnDelete, "_btnDelete");
			this._btnDelete.Name = "_btnDelete";
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			// 
			// _btnMoveDown
			// 
			this._btnMoveDown.Image = Properties.Resources.Download;
			resources.ApplyResources(this._btnMoveDown, "_btnMoveDown");
			this._btnMoveDown.Name = "_btnMoveDown";
			this._btnMoveDown.Click += new System.EventHandler(this._btnMoveDown_Click);
			// 
			// _btnMoveUp
			// 
			this._btnMoveUp.Image = Properties.Resources.Upload;
			resources.ApplyResources(this._btnMoveUp, "_btnMoveUp");
			this._btnMoveUp.Name = "_btnMoveUp";
			this._btnMoveUp.Click += new System.EventHandler(this._btnMoveUp_Click);
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Name = "_panel";
			// 
			// _lbInfo
			// 
			resources.ApplyResources(this._lbInfo, "_lbInfo");
			this._lbInfo.BackColor = System.Drawing.Color.Transparent;
			this._lbInfo.Name = "_lbInfo";
			// 
			// SimpleComFavoritesDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._lbInfo);
			this.Controls.Add(this._panel);
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SimpleComFavoritesDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
