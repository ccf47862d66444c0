/*
 * Modal form that lets the user pick one CodeMeter container and a borrow duration. The
 * constructor lists the given containers, shows the maximum duration in whole days and selects the
 * first entry. Both the duration box and the list selection drive one validator that enables or
 * disables OK. After OK the caller reads GetChoosenCmContainer and GetBorrowSeconds, which turns
 * the typed day count back into seconds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

namespace LicenseManager
{
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_cmd_license_manager.htm")]
	public class BorrowOptionsDialog : Form
	{
		/// <summary>
		/// Seconds in one day, 86400; the dialog shows and accepts days and converts to seconds
		/// only at its edges.
		/// </summary>
		uint _secondsPerDay = 24 * 60 * 60;
        private uint _nMaxBorrowTime;
        
        public BorrowOptionsDialog(IList<CmContainer> cmContainers, uint borrowSeconds)
		{
			this.InitializeComponent();


            // Integer division truncates to whole days, e.g. 200000 seconds gives 2, so a
            // remainder under one day cannot be chosen.
            this._nMaxBorrowTime = borrowSeconds / _secondsPerDay;
			this.txtMaxBorrowSeconds.Text = this._nMaxBorrowTime.ToString();

			foreach (CmContainer cmContainer in cmContainers)
			{
				ListViewItem viewItem = new ListViewItem(cmContainer.ToString());
				viewItem.ImageIndex = 0;
				viewItem.Tag = cmContainer;
				viewItem.SubItems.Add(cmContainer.Server.IpAddress);
				this.lvAvailableCmContainer.Items.Add(viewItem);
			}

			// With no containers OK stays disabled, since GetChoosenCmContainer reads the first
			// selected item.
			if (this.lvAvailableCmContainer.Items.Count == 0)
			{
				this._btnOk.Enabled = false;
			}
			else
			{
				this.lvAvailableCmContainer.Items[0].Focused = true;
				this.lvAvailableCmContainer.Items[0].Selected = true;
			}
			// Hooked only after the first item is selected, so that initial selection does not run
			// the validator.
			this.lvAvailableCmContainer.SelectedIndexChanged += new System.EventHandler(this.OnBorrowSecondsTextChanged);
		}

		public uint GetBorrowSeconds()
		{
			// uint.Parse throws on empty or non-numeric text, and the validator disables OK for
			// such text. E.g. 3 days gives 259200 seconds.
			return uint.Parse(this.txtBorrowSeconds.Text) * this._secondsPerDay;
		}

		public CmContainer GetChoosenCmContainer()
		{
			return (CmContainer)this.lvAvailableCmContainer.SelectedItems[0].Tag;
		}


		private void OnBorrowSecondsTextChanged(object sender, EventArgs e)
		{
			uint result;
			// OK is enabled only with a selected container and a whole, non-negative number of
			// days no larger than the maximum.
			if (this.lvAvailableCmContainer.SelectedItems.Count == 0 || !uint.TryParse(this.txtBorrowSeconds.Text, out result) || result > this._nMaxBorrowTime)
			{
				this._btnOk.Enabled = false;
				return;
			}
			else
			{
				this._btnOk.Enabled = true;
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BorrowOptionsDialog));
			this.lvAvailableCmContainer = new System.Windows.Forms.ListView();
			this.chCmContainer = new System.Windows.Forms.ColumnHeader();
			this.chServer = new System.Windows.Forms.ColumnHeader();
			this.lblMaxBorrowSeconds = new System.Windows.Forms.Label();
			this.txtMaxBorrowSeconds = new System.Windows.Forms.TextBox();
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this.txtBorrowSeconds = new System.Windows.Forms.TextBox();
			this.lblBorrowSeconds = new System.Windows.Forms.Label();
			this.lblCmContainer = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lvAvailableCmContainer
			// 
			resources.ApplyResources(this.lvAvailableCmContainer, "lvAvailableCmContainer");
			this.lvAvailableCmContainer.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chCmContainer,
            this.chServer});
			this.lvAvailableCmContainer.FullRowSelect = true;
			this.lvAvailableCmContainer.MultiSelect = false;
			this.lvAvailableCmContainer.Name = "lvAvailableCmContainer";
			this.lvAvailableCmContainer.UseCompatibleStateImageBehavior = false;
			this.lvAvailableCmContainer.View = System.Windows.Forms.View.Details;
			// 
			// chCmContainer
			// 
			resources.ApplyResources(this.chCmContainer, "chCmContainer");
			// 
			// chServer
			// 
			resources.ApplyResources(this.chServer, "chServer");
			// 
			// lblMaxBorrowSeconds
			// 
			resources.ApplyResources(this.lblMaxBorrowSeconds, "lblMaxBorrowSeconds");
			this.lblMaxBorrowSeconds.Name = "lblMaxBorrowSeconds";
			// 
			// txtMaxBorrowSeconds
			// 
			resources.ApplyResources(this.txtMaxBorrowSeconds, "txtMaxBorrowSeconds");
			this.txtMaxBorrowSeconds.Name = "txtMaxBorrowSeconds";
			this.txtMaxBorrowSeconds.ReadOnly = true;
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _btnOk
			// 
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			this._btnOk.UseVisualStyleBackColor = true;
			// 
			// txtBorrowSeconds
			// 
			resources.ApplyResources(this.txtBorrowSeconds, "txtBorrowSeconds");
			this.txtBorrowSeconds.Name = "txtBorrowSeconds";
			this.txtBorrowSeconds.TextChanged += new System.EventHandler(this.OnBorrowSecondsTextChanged);
			// 
			// lblBorrowSeconds
			// 
			resources.ApplyResources(this.lblBorrowSeconds, "lblBorrowSeconds");
			this.lblBorrowSeconds.Name = "lblBorrowSeconds";
			// 
			// lblCmContainer
			// 
			resources.ApplyResources(this.lblCmContainer, "lblCmContainer");
			this.lblCmContainer.Name = "lblCmContainer";
			// 
			// BorrowOptionsDialog
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this.txtMaxBorrowSeconds);
			this.Controls.Add(this.lvAvailableCmContainer);
			this.Controls.Add(this.lblMaxBorrowSeconds);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this.txtBorrowSeconds);
			this.Controls.Add(this.lblBorrowSeconds);
			this.Controls.Add(this.lblCmContainer);
			this.MinimizeBox = false;
			this.Name = "BorrowOptionsDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private IContainer components;
		private ListView lvAvailableCmContainer;
		private ColumnHeader chCmContainer;
		private ColumnHeader chServer;
		private Label lblMaxBorrowSeconds;
		private TextBox txtMaxBorrowSeconds;
		private Button _btnCancel;
		private Button _btnOk;
		private TextBox txtBorrowSeconds;
		private Label lblBorrowSeconds;
		private Label lblCmContainer;
	}
}
