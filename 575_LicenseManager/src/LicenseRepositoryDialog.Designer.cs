namespace LicenseManager {
	partial class LicenseRepositoryDialog {
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Label label11;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseRepositoryDialog));
			System.Windows.Forms.Label label10;
			System.Windows.Forms.Label label9;
			System.Windows.Forms.Label label8;
			System.Windows.Forms.Label label7;
			System.Windows.Forms.Label label6;
			System.Windows.Forms.Label label5;
			System.Windows.Forms.Label label3;
			System.Windows.Forms.Label label2;
			System.Windows.Forms.Label label4;
			this._gbTickets = new System.Windows.Forms.GroupBox();
			this._ttvTickets = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._contextMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._gbLicenses = new System.Windows.Forms.GroupBox();
			this._commentTextBox = new System.Windows.Forms.TextBox();
			this._firmCodesTextBox = new System.Windows.Forms.TextBox();
			this._activationStatusTextBox = new System.Windows.Forms.TextBox();
			this._containerSerialTextBox = new System.Windows.Forms.TextBox();
			this._activationDateTextBox = new System.Windows.Forms.TextBox();
			this._activationQuantityTextBox = new System.Windows.Forms.TextBox();
			this._returnAllowedTextBox = new System.Windows.Forms.TextBox();
			this._itemNumberTextBox = new System.Windows.Forms.TextBox();
			this._canBeActivatedTextBox = new System.Windows.Forms.TextBox();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._ttvLicenses = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btnImport = new System.Windows.Forms.Button();
			this._btnClose = new System.Windows.Forms.Button();
			this._btnSelect = new System.Windows.Forms.Button();
			this._ofdTickets = new System.Windows.Forms.OpenFileDialog();
			this._lbInfo = new System.Windows.Forms.Label();
			label11 = new System.Windows.Forms.Label();
			label10 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			label8 = new System.Windows.Forms.Label();
			label7 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			this._gbTickets.SuspendLayout();
			this._contextMenu.SuspendLayout();
			this._gbLicenses.SuspendLayout();
			this.SuspendLayout();
			// 
			// label11
			// 
			resources.ApplyResources( label11, "label11" );
			label11.Name = "label11";
			// 
			// label10
			// 
			resources.ApplyResources( label10, "label10" );
			label10.Name = "label10";
			// 
			// label9
			// 
			resources.ApplyResources( label9, "label9" );
			label9.Name = "label9";
			// 
			// label8
			// 
			resources.ApplyResources( label8, "label8" );
			label8.Name = "label8";
			// 
			// label7
			// 
			resources.ApplyResources( label7, "label7" );
			label7.Name = "label7";
			// 
			// label6
			// 
			resources.ApplyResources( label6, "label6" );
			label6.Name = "label6";
			// 
			// label5
			// 
			resources.ApplyResources( label5, "label5" );
			label5.Name = "label5";
			// 
			// label3
			// 
			resources.ApplyResources( label3, "label3" );
			label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources( label2, "label2" );
			label2.Name = "label2";
			// 
			// label4
			// 
			resources.ApplyResources( label4, "label4" );
			label4.Name = "label4";
			// 
			// _gbTickets
			// 
			this._gbTickets.Controls.Add( this._ttvTickets );
			this._gbTickets.Controls.Add( this._gbLicenses );
			resources.ApplyResources( this._gbTickets, "_gbTickets" );
			this._gbTickets.Name = "_gbTickets";
			this._gbTickets.TabStop = false;
			// 
			// _ttvTickets
			// 
			this._ttvTickets.AllowColumnReorder = false;
			this._ttvTickets.AutoRestoreSelection = false;
			this._ttvTickets.BackColor = System.Drawing.SystemColors.Window;
			this._ttvTickets.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvTickets.ContextMenuStrip = this._contextMenu;
			this._ttvTickets.DoNotShrinkColumnsAutomatically = false;
			this._ttvTickets.ForceFocusOnClick = false;
			this._ttvTickets.GridLines = false;
			this._ttvTickets.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvTickets.HideSelection = false;
			this._ttvTickets.ImmediateEdit = false;
			this._ttvTickets.Indent = 20;
			this._ttvTickets.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources( this._ttvTickets, "_ttvTickets" );
			this._ttvTickets.Model = null;
			this._ttvTickets.MultiSelect = true;
			this._ttvTickets.Name = "_ttvTickets";
			this._ttvTickets.NoSearchStrings = false;
			this._ttvTickets.OnlyWhenFocused = false;
			this._ttvTickets.OpenEditOnDblClk = false;
			this._ttvTickets.ReadOnly = false;
			this._ttvTickets.Scrollable = true;
			this._ttvTickets.ShowLines = true;
			this._ttvTickets.ShowPlusMinus = true;
			this._ttvTickets.ShowRootLines = true;
			this._ttvTickets.ToggleOnDblClk = false;
			this._ttvTickets.SelectionChanged += new System.EventHandler( this.OnTtvTicketsSelectionChanged );
			this._ttvTickets.KeyDown += new System.Windows.Forms.KeyEventHandler( this.OnTtvTicketsKeyDown );
			// 
			// _contextMenu
			// 
			this._contextMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.deleteToolStripMenuItem} );
			this._contextMenu.Name = "_contextMenu";
			resources.ApplyResources( this._contextMenu, "_contextMenu" );
			this._contextMenu.Opening += new System.ComponentModel.CancelEventHandler( this.OnContextMenuOpening );
			// 
			// copyToolStripMenuItem
			// 
			resources.ApplyResources( this.copyToolStripMenuItem, "copyToolStripMenuItem" );
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Click += new System.EventHandler( this.OnCopyToolStripMenuItemClick );
			// 
			// pasteToolStripMenuItem
			// 
			resources.ApplyResources( this.pasteToolStripMenuItem, "pasteToolStripMenuItem" );
			this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
			this.pasteToolStripMenuItem.Click += new System.EventHandler( this.OnPasteToolStripMenuItemClick );
			// 
			// deleteToolStripMenuItem
			// 
			resources.ApplyResources( this.deleteToolStripMenuItem, "deleteToolStripMenuItem" );
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.Click += new System.EventHandler( this.OnDeleteToolStripMenuItemClick );
			// 
			// _gbLicenses
			// 
			this._gbLicenses.Controls.Add( this._commentTextBox );
			this._gbLicenses.Controls.Add( label4 );
			this._gbLicenses.Controls.Add( this._firmCodesTextBox );
			this._gbLicenses.Controls.Add( this._activationStatusTextBox );
			this._gbLicenses.Controls.Add( this._containerSerialTextBox );
			this._gbLicenses.Controls.Add( this._activationDateTextBox );
			this._gbLicenses.Controls.Add( this._activationQuantityTextBox );
			this._gbLicenses.Controls.Add( this._returnAllowedTextBox );
			this._gbLicenses.Controls.Add( this._itemNumberTextBox );
			this._gbLicenses.Controls.Add( this._canBeActivatedTextBox );
			this._gbLicenses.Controls.Add( this._nameTextBox );
			this._gbLicenses.Controls.Add( label11 );
			this._gbLicenses.Controls.Add( label10 );
			this._gbLicenses.Controls.Add( label9 );
			this._gbLicenses.Controls.Add( label8 );
			this._gbLicenses.Controls.Add( label7 );
			this._gbLicenses.Controls.Add( label6 );
			this._gbLicenses.Controls.Add( label5 );
			this._gbLicenses.Controls.Add( label3 );
			this._gbLicenses.Controls.Add( label2 );
			this._gbLicenses.Controls.Add( this._ttvLicenses );
			resources.ApplyResources( this._gbLicenses, "_gbLicenses" );
			this._gbLicenses.Name = "_gbLicenses";
			this._gbLicenses.TabStop = false;
			// 
			// _commentTextBox
			// 
			resources.ApplyResources( this._commentTextBox, "_commentTextBox" );
			this._commentTextBox.Name = "_commentTextBox";
			this._commentTextBox.ReadOnly = true;
			// 
			// _firmCodesTextBox
			// 
			this._firmCodesTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._firmCodesTextBox, "_firmCodesTextBox" );
			this._firmCodesTextBox.Name = "_firmCodesTextBox";
			this._firmCodesTextBox.ReadOnly = true;
			// 
			// _activationStatusTextBox
			// 
			this._activationStatusTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._activationStatusTextBox, "_activationStatusTextBox" );
			this._activationStatusTextBox.Name = "_activationStatusTextBox";
			this._activationStatusTextBox.ReadOnly = true;
			// 
			// _containerSerialTextBox
			// 
			this._containerSerialTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._containerSerialTextBox, "_containerSerialTextBox" );
			this._containerSerialTextBox.Name = "_containerSerialTextBox";
			this._containerSerialTextBox.ReadOnly = true;
			// 
			// _activationDateTextBox
			// 
			this._activationDateTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._activationDateTextBox, "_activationDateTextBox" );
			this._activationDateTextBox.Name = "_activationDateTextBox";
			this._activationDateTextBox.ReadOnly = true;
			// 
			// _activationQuantityTextBox
			// 
			this._activationQuantityTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._activationQuantityTextBox, "_activationQuantityTextBox" );
			this._activationQuantityTextBox.Name = "_activationQuantityTextBox";
			this._activationQuantityTextBox.ReadOnly = true;
			// 
			// _returnAllowedTextBox
			// 
			this._returnAllowedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._returnAllowedTextBox, "_returnAllowedTextBox" );
			this._returnAllowedTextBox.Name = "_returnAllowedTextBox";
			this._returnAllowedTextBox.ReadOnly = true;
			// 
			// _itemNumberTextBox
			// 
			this._itemNumberTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._itemNumberTextBox, "_itemNumberTextBox" );
			this._itemNumberTextBox.Name = "_itemNumberTextBox";
			this._itemNumberTextBox.ReadOnly = true;
			// 
			// _canBeActivatedTextBox
			// 
			this._canBeActivatedTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._canBeActivatedTextBox, "_canBeActivatedTextBox" );
			this._canBeActivatedTextBox.Name = "_canBeActivatedTextBox";
			this._canBeActivatedTextBox.ReadOnly = true;
			// 
			// _nameTextBox
			// 
			this._nameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._nameTextBox, "_nameTextBox" );
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.ReadOnly = true;
			// 
			// _ttvLicenses
			// 
			this._ttvLicenses.AllowColumnReorder = false;
			this._ttvLicenses.AutoRestoreSelection = false;
			this._ttvLicenses.BackColor = System.Drawing.SystemColors.Window;
			this._ttvLicenses.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvLicenses.DoNotShrinkColumnsAutomatically = false;
			this._ttvLicenses.ForceFocusOnClick = false;
			this._ttvLicenses.GridLines = false;
			this._ttvLicenses.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvLicenses.HideSelection = false;
			this._ttvLicenses.ImmediateEdit = false;
			this._ttvLicenses.Indent = 20;
			this._ttvLicenses.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources( this._ttvLicenses, "_ttvLicenses" );
			this._ttvLicenses.Model = null;
			this._ttvLicenses.MultiSelect = true;
			this._ttvLicenses.Name = "_ttvLicenses";
			this._ttvLicenses.NoSearchStrings = false;
			this._ttvLicenses.OnlyWhenFocused = false;
			this._ttvLicenses.OpenEditOnDblClk = false;
			this._ttvLicenses.ReadOnly = false;
			this._ttvLicenses.Scrollable = true;
			this._ttvLicenses.ShowLines = true;
			this._ttvLicenses.ShowPlusMinus = true;
			this._ttvLicenses.ShowRootLines = true;
			this._ttvLicenses.ToggleOnDblClk = false;
			this._ttvLicenses.SelectionChanged += new System.EventHandler( this.OnTtvLicensesSelectionChanged );
			// 
			// _btnImport
			// 
			resources.ApplyResources( this._btnImport, "_btnImport" );
			this._btnImport.Name = "_btnImport";
			this._btnImport.UseVisualStyleBackColor = true;
			this._btnImport.Click += new System.EventHandler( this.OnBtnImportClick );
			// 
			// _btnClose
			// 
			this._btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources( this._btnClose, "_btnClose" );
			this._btnClose.Name = "_btnClose";
			this._btnClose.UseVisualStyleBackColor = true;
			this._btnClose.Click += new System.EventHandler( this.OnBtnOkClick );
			// 
			// _btnSelect
			// 
			resources.ApplyResources( this._btnSelect, "_btnSelect" );
			this._btnSelect.Name = "_btnSelect";
			this._btnSelect.UseVisualStyleBackColor = true;
			this._btnSelect.Click += new System.EventHandler( this.OnBtnSelectClick );
			// 
			// _ofdTickets
			// 
			this._ofdTickets.DefaultExt = "txt";
			resources.ApplyResources( this._ofdTickets, "_ofdTickets" );
			this._ofdTickets.Multiselect = true;
			// 
			// _lbInfo
			// 
			resources.ApplyResources( this._lbInfo, "_lbInfo" );
			this._lbInfo.Name = "_lbInfo";
			// 
			// LicenseRepositoryDialog
			// 
			this.AcceptButton = this._btnClose;
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this._lbInfo );
			this.Controls.Add( this._btnSelect );
			this.Controls.Add( this._btnClose );
			this.Controls.Add( this._btnImport );
			this.Controls.Add( this._gbTickets );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseRepositoryDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler( this.OnLicenseRepositoryDialogLoad );
			this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.OnLicenseRepositoryDialogKeyDown );
			this._gbTickets.ResumeLayout( false );
			this._contextMenu.ResumeLayout( false );
			this._gbLicenses.ResumeLayout( false );
			this._gbLicenses.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
		private System.Windows.Forms.GroupBox _gbTickets;
		private System.Windows.Forms.GroupBox _gbLicenses;
		private System.Windows.Forms.Button _btnImport;
		private System.Windows.Forms.Button _btnClose;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvLicenses;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvTickets;
		private System.Windows.Forms.TextBox _firmCodesTextBox;
		private System.Windows.Forms.TextBox _activationStatusTextBox;
		private System.Windows.Forms.TextBox _containerSerialTextBox;
		private System.Windows.Forms.TextBox _activationDateTextBox;
		private System.Windows.Forms.TextBox _activationQuantityTextBox;
		private System.Windows.Forms.TextBox _returnAllowedTextBox;
		private System.Windows.Forms.TextBox _itemNumberTextBox;
		private System.Windows.Forms.TextBox _canBeActivatedTextBox;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.TextBox _commentTextBox;
		private System.Windows.Forms.Button _btnSelect;
		private System.Windows.Forms.OpenFileDialog _ofdTickets;
		private System.Windows.Forms.ContextMenuStrip _contextMenu;
		private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.Label _lbInfo;
	}
}
