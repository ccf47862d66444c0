/*
 * Dialog in which the user picks a driver from a tree built from the lists passed to
 * DisplayDrivers. OK is enabled only while the selected node is a driver that the
 * GatewayController reports as not yet assigned to a router. DriverManager must be set before the
 * selection changes, and the caller reads SelectedDriver after the dialog closes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_connect_to_local_gateway.htm")]
[AssociatedOnlineHelpTopic("elrevia.chm::/connect_to_local_gateway.htm")]
public class SelectDriverForm : Form
{
	private DriverTreeTableModel _model;

	private ICmpBlkDrv _selectedDriver;

	private GatewayController _driverManager;

	private IContainer components;

	private Button _cancelButton;

	private Button _okButton;

	private TreeTableView driverTreeTableView;

	private ErrorProvider errorProvider;

	private TextBox messagesTextBox;

	public GatewayController DriverManager
	{
		get
		{
			return _driverManager;
		}
		set
		{
			_driverManager = value;
		}
	}

	internal ICmpBlkDrv SelectedDriver
	{
		get
		{
			return _selectedDriver;
		}
		set
		{
			_selectedDriver = value;
		}
	}

	internal SelectDriverForm()
	{
		InitializeComponent();
		CenterToParent();
		// OK stays disabled until the selection handler finds an unassigned driver.
		_okButton.Enabled = false;
	}

	internal void DisplayDrivers(List<ComPortDrv> comPorts, List<UdpDrv> udpDrivers, List<ShmDrv> shmDrivers)
	{
		_model = new DriverTreeTableModel();
		_model.DisplayDrivers(comPorts, udpDrivers, shmDrivers);
		driverTreeTableView.Model = _model;
		driverTreeTableView.ExpandAll();
	}

	/// <summary>
	/// SelectedDriver keeps the last valid choice; moving to a non-driver node or to an assigned
	/// driver disables OK without clearing it.
	/// </summary>
	private void driverTreeTableView_SelectionChanged(object sender, System.EventArgs e)
	{
		ITreeTableNode selectedNode = GetSelectedNode();
		if (selectedNode != null && selectedNode is IBlockDriverNode)
		{
			IBlockDriverNode blockDriverNode = selectedNode as IBlockDriverNode;
			if (blockDriverNode != null)
			{
				driverTreeTableView.GetColumnRenderer(0);
				if (_driverManager.FindDriverAssignedToRouter(blockDriverNode.Driver) == null)
				{
					SelectedDriver = blockDriverNode.Driver;
					messagesTextBox.Text = string.Empty;
					errorProvider.SetError(messagesTextBox, string.Empty);
					_okButton.Enabled = true;
				}
				else
				{
					messagesTextBox.Text = Res.ErrorDriverInUse;
					// A non-empty error string makes the error provider show its icon beside the
					// message; the empty string in the other branches clears it.
					errorProvider.SetError(messagesTextBox, " ");
					_okButton.Enabled = false;
				}
				return;
			}
		}
		messagesTextBox.Text = string.Empty;
		errorProvider.SetError(messagesTextBox, string.Empty);
		_okButton.Enabled = false;
	}

	/// <summary>
	/// The view allows multiple selection, but only the first selected node is used.
	/// </summary>
	private ITreeTableNode GetSelectedNode()
	{
		SelectedTreeTableViewNodeCollection selectedNodes = driverTreeTableView.SelectedNodes;
		if (selectedNodes.Count > 0)
		{
			TreeTableViewNode selected = selectedNodes[0];
			return driverTreeTableView.GetModelNode(selected);
		}
		return null;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDriverForm));
		this._cancelButton = new System.Windows.Forms.Button();
		this._okButton = new System.Windows.Forms.Button();
		this.driverTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
		this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
		this.messagesTextBox = new System.Windows.Forms.TextBox();
		((System.ComponentModel.ISupportInitialize)this.errorProvider).BeginInit();
		base.SuspendLayout();
		resources.ApplyResources(this._cancelButton, "_cancelButton");
		this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this._cancelButton.Name = "_cancelButton";
		resources.ApplyResources(this._okButton, "_okButton");
		this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this._okButton.Name = "_okButton";
		this.driverTreeTableView.BackColor = System.Drawing.SystemColors.Window;
		this.driverTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.driverTreeTableView.DoNotShrinkColumnsAutomatically = false;
		this.driverTreeTableView.GridLines = false;
		this.driverTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.driverTreeTableView.HideSelection = true;
		this.errorProvider.SetIconAlignment(this.driverTreeTableView, (System.Windows.Forms.ErrorIconAlignment)resources.GetObject("driverTreeTableView.IconAlignment"));
		this.driverTreeTableView.ImmediateEdit = false;
		this.driverTreeTableView.Indent = 20;
		this.driverTreeTableView.KeepColumnWidthsAdjusted = true;
		resources.ApplyResources(this.driverTreeTableView, "driverTreeTableView");
		this.driverTreeTableView.Model = null;
		this.driverTreeTableView.MultiSelect = true;
		this.driverTreeTableView.Name = "driverTreeTableView";
		this.driverTreeTableView.OpenEditOnDblClk = false;
		this.driverTreeTableView.ReadOnly = false;
		this.driverTreeTableView.Scrollable = true;
		this.driverTreeTableView.ShowLines = true;
		this.driverTreeTableView.ShowPlusMinus = true;
		this.driverTreeTableView.ShowRootLines = true;
		this.driverTreeTableView.SelectionChanged += new System.EventHandler(driverTreeTableView_SelectionChanged);
		this.errorProvider.ContainerControl = this;
		this.messagesTextBox.BackColor = System.Drawing.SystemColors.Control;
		this.messagesTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.errorProvider.SetIconAlignment(this.messagesTextBox, (System.Windows.Forms.ErrorIconAlignment)resources.GetObject("messagesTextBox.IconAlignment"));
		resources.ApplyResources(this.messagesTextBox, "messagesTextBox");
		this.messagesTextBox.Name = "messagesTextBox";
		resources.ApplyResources(this, "$this");
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.Controls.Add(this.messagesTextBox);
		base.Controls.Add(this.driverTreeTableView);
		base.Controls.Add(this._cancelButton);
		base.Controls.Add(this._okButton);
		base.Name = "SelectDriverForm";
		base.ShowIcon = false;
		((System.ComponentModel.ISupportInitialize)this.errorProvider).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
