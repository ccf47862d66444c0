/*
 * Shows startup parameters in two lists: those that can be transferred automatically and those
 * that must be moved by hand. A Transfer button pushes the list into the device's LES parameters
 * and then removes the transferred entries from the startup list. Init must run first, because it
 * stores the editor, the device GUID and the list that the click handler uses. Draw can be called
 * again later to refresh both lists.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.DeviceEditor;
	using PELTELOR.ElreVia.DeviceObject;

	using CommunicationAdapter;
	using LESAdapter;
	using static LESAdapter.OEMCustomizationProvider;

	public class StartupParTransferListCtrl : UserControl
	{
		private IConnectorEditor editor;
		private Guid guidDeviceObject;
		/// <summary>
		/// Replaced on every Draw, so Transfer always acts on the list that was drawn last.
		/// </summary>
		private SDOTransferList transferList;

		private IContainer components;
		private Label label1;
		private ListView lvTransferSuccess;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ListView lvTransferFailed;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private ColumnHeader columnHeader6;
		private Label label2;
		private Button btExport;
		private Button btTransfer;
		private Label label3;

		public StartupParTransferListCtrl()
		{
			this.InitializeComponent();
		}
		public void Init(IConnectorEditor editor, Guid guidDeviceObject, SDOTransferList transferList)
		{
			this.editor = editor;
			this.guidDeviceObject = guidDeviceObject;
			this.transferList = transferList;

			this.Draw(transferList);
		}
		public void Draw(SDOTransferList transferList)
		{
			this.transferList = transferList;
			this.lvTransferSuccess.Items.Clear();
			this.lvTransferFailed.Items.Clear();
			foreach (SDOContent content in transferList.validParameters)
			{
				// Index 0x1A00 with subIndex 1 is shown as "16#1A00:16#01"; X4 and X2 pad to at
				// least four and two hex digits.
				ListViewItem item = new ListViewItem(string.Format("16#{0:X4}:16#{1:X2}", content.index, content.subIndex));
				item.SubItems.Add(content.name);
				item.SubItems.Add(content.value);
				this.lvTransferSuccess.Items.Add(item);
			}
			foreach (SDOContent content in transferList.invalidParameters)
			{
				ListViewItem item = new ListViewItem(string.Format("16#{0:X4}:16#{1:X2}", content.index, content.subIndex));
				item.SubItems.Add(content.name);
				item.SubItems.Add(content.value);
				this.lvTransferFailed.Items.Add(item);
			}
		}
		private void btTransfer_Click(object sender, EventArgs e)
		{
			// Looks up the device object in the primary project, using the GUID passed to Init.
			IDeviceObject devObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, this.guidDeviceObject).Object as IDeviceObject;

			OEMCustomizationProvider.TransferStartUpParameterListIntoLesParameter(devObj, APEnvironment.LanrovelLesAdapter.GetLesDevice(this.guidDeviceObject), this.transferList);
			// The LES device is fetched again here after the transfer; these steps are skipped
			// when it is not a LesFieldDevice.
			LesFieldDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(this.guidDeviceObject) as LesFieldDevice;
			if (lesDevice != null)
			{
				// Marks the startup parameter list as hidden and flags the LES parameters as
				// changed.
				lesDevice.HideStartUpParameterList = LesFieldDevice.HideStartUpParListState.hide;
				lesDevice.SetDirtyLesParameter();
			}
			// Runs whether or not the field-device steps above ran.
			OEMCustomizationProvider.RemoveStartupParameter(this.editor, devObj, this.transferList);
		}
		private void btExport_Click(object sender, EventArgs e)
		{

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.lvTransferSuccess = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.columnHeader3 = new ColumnHeader();
			this.lvTransferFailed = new ListView();
			this.columnHeader4 = new ColumnHeader();
			this.columnHeader5 = new ColumnHeader();
			this.columnHeader6 = new ColumnHeader();
			this.label2 = new Label();
			this.btExport = new Button();
			this.btTransfer = new Button();
			this.label3 = new Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(15, 50);
			this.label1.Name = "label1";
			this.label1.Size = new Size(448, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "The following parameter could be transfered successfully from tab page 'Service Data Object'.";
			// 
			// lvTransferSuccess
			// 
			this.lvTransferSuccess.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2, this.columnHeader3 });
			this.lvTransferSuccess.GridLines = true;
			this.lvTransferSuccess.Location = new Point(18, 77);
			this.lvTransferSuccess.Name = "lvTransferSuccess";
			this.lvTransferSuccess.Size = new Size(598, 123);
			this.lvTransferSuccess.TabIndex = 1;
			this.lvTransferSuccess.UseCompatibleStateImageBehavior = false;
			this.lvTransferSuccess.View = View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Index:Subindex";
			this.columnHeader1.Width = 91;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Name";
			this.columnHeader2.Width = 325;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Value";
			this.columnHeader3.Width = 149;
			// 
			// lvTransferFailed
			// 
			this.lvTransferFailed.Columns.AddRange(new ColumnHeader[] { this.columnHeader4, this.columnHeader5, this.columnHeader6 });
			this.lvTransferFailed.GridLines = true;
			this.lvTransferFailed.Location = new Point(18, 247);
			this.lvTransferFailed.Name = "lvTransferFailed";
			this.lvTransferFailed.Size = new Size(598, 123);
			this.lvTransferFailed.TabIndex = 3;
			this.lvTransferFailed.UseCompatibleStateImageBehavior = false;
			this.lvTransferFailed.View = View.Details;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Index:Subindex";
			this.columnHeader4.Width = 91;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Name";
			this.columnHeader5.Width = 325;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Value";
			this.columnHeader6.Width = 149;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(15, 220);
			this.label2.Name = "label2";
			this.label2.Size = new Size(601, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "The following parameter could not be transfered  automatically from tab page 'Service Data Object' and must transfer manually.";
			// 
			// btExport
			// 
			this.btExport.Location = new Point(18, 390);
			this.btExport.Name = "btExport";
			this.btExport.Size = new Size(75, 23);
			this.btExport.TabIndex = 4;
			this.btExport.Text = "Export list";
			this.btExport.UseVisualStyleBackColor = true;
			this.btExport.Visible = false;
			this.btExport.Click += new EventHandler(this.btExport_Click);
			// 
			// btTransfer
			// 
			this.btTransfer.Location = new Point(541, 390);
			this.btTransfer.Name = "btTransfer";
			this.btTransfer.Size = new Size(75, 23);
			this.btTransfer.TabIndex = 5;
			this.btTransfer.Text = "Transfer";
			this.btTransfer.UseVisualStyleBackColor = true;
			this.btTransfer.Click += new EventHandler(this.btTransfer_Click);
			// 
			// label3
			// 
			this.label3.Location = new Point(15, 4);
			this.label3.Name = "label3";
			this.label3.Size = new Size(601, 33);
			this.label3.TabIndex = 6;
			this.label3.Text = "Transfer the user inserted parameters from tab page \"Service Data Objects\" into the device for showing the device specific parameter dialogs.";
			// 
			// StartupParTransferListCtrl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.btTransfer);
			this.Controls.Add(this.btExport);
			this.Controls.Add(this.lvTransferFailed);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lvTransferSuccess);
			this.Controls.Add(this.label1);
			this.Name = "StartupParTransferListCtrl";
			this.Size = new Size(630, 425);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
