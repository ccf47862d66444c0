using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LicenseManagement;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LicenseManager
{
	partial class LicenseManagerDialog
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( LicenseManagerDialog ) );
			this._redPictureBox = new System.Windows.Forms.PictureBox();
			this._yellowPictureBox = new System.Windows.Forms.PictureBox();
			this._greenPictureBox = new System.Windows.Forms.PictureBox();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._productCodeTextBox = new System.Windows.Forms.TextBox();
			this._firmCodeTextBox = new System.Windows.Forms.TextBox();
			this._expirationTimeTextBox = new System.Windows.Forms.TextBox();
			this._activationTimeTextBox = new System.Windows.Forms.TextBox();
			this._featureMapTextBox = new System.Windows.Forms.TextBox();
			this._usagePeriodTextBox = new System.Windows.Forms.TextBox();
			this._unitCounterTextBox = new System.Windows.Forms.TextBox();
			this._companyTextBox = new System.Windows.Forms.TextBox();
			this._licenseQuantityTextBox = new System.Windows.Forms.TextBox();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._closeButton = new System.Windows.Forms.Button();
			this._updateLicensesButton = new System.Windows.Forms.Button();
			this._gpLicenses = new System.Windows.Forms.GroupBox();
			this._maintenanceTextBox = new System.Windows.Forms.TextBox();
			this._licensesView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._lbHeader = new System.Windows.Forms.Label();
			this._additionalFunctionsButton = new DropDownButton();
			System.Windows.Forms.Panel panel1 = new System.Windows.Forms.Panel();
			System.Windows.Forms.Label label15 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label14 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label13 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label12 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label11 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label9 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label8 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._redPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._yellowPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._greenPictureBox)).BeginInit();
			this._gpLicenses.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			panel1.BackColor = System.Drawing.SystemColors.Info;
			panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			panel1.Controls.Add( this._redPictureBox );
			panel1.Controls.Add( label15 );
			panel1.Controls.Add( this._yellowPictureBox );
			panel1.Controls.Add( label14 );
			panel1.Controls.Add( this._greenPictureBox );
			panel1.Controls.Add( label13 );
			resources.ApplyResources( panel1, "panel1" );
			panel1.Name = "panel1";
			// 
			// _redPictureBox
			// 
			resources.ApplyResources( this._redPictureBox, "_redPictureBox" );
			this._redPictureBox.Name = "_redPictureBox";
			this._redPictureBox.TabStop = false;
			// 
			// label15
			// 
			resources.ApplyResources( label15, "label15" );
			label15.ForeColor = System.Drawing.SystemColors.InfoText;
			label15.Name = "label15";
			// 
			// _yellowPictureBox
			// 
			resources.ApplyResources( this._yellowPictureBox, "_yellowPictureBox" );
			this._yellowPictureBox.Name = "_yellowPictureBox";
			this._yellowPictureBox.TabStop = false;
			// 
			// label14
			// 
			resources.ApplyResources( label14, "label14" );
			label14.ForeColor = System.Drawing.SystemColors.InfoText;
			label14.Name = "label14";
			// 
			// _greenPictureBox
			// 
			resources.ApplyResources( this._greenPictureBox, "_greenPictureBox" );
			this._greenPictureBox.Name = "_greenPictureBox";
			this._greenPictureBox.TabStop = false;
			// 
			// label13
			// 
			resources.ApplyResources( label13, "label13" );
			label13.ForeColor = System.Drawing.SystemColors.InfoText;
			label13.Name = "label13";
			// 
			// label4
			// 
			resources.ApplyResources( label4, "label4" );
			label4.Name = "label4";
			// 
			// label12
			// 
			resources.ApplyResources( label12, "label12" );
			label12.Name = "label12";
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
			// label1
			// 
			resources.ApplyResources( label1, "label1" );
			label1.Name = "label1";
			// 
			// _descriptionTextBox
			// 
			resources.ApplyResources( this._descriptionTextBox, "_descriptionTextBox" );
			this._descriptionTextBox.Name = "_descriptionTextBox";
			this._descriptionTextBox.ReadOnly = true;
			// 
			// _productCodeTextBox
			// 
			this._productCodeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._productCodeTextBox, "_productCodeTextBox" );
			this._productCodeTextBox.Name = "_productCodeTextBox";
			this._productCodeTextBox.ReadOnly = true;
			// 
			// _firmCodeTextBox
			// 
			this._firmCodeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._firmCodeTextBox, "_firmCodeTextBox" );
			this._firmCodeTextBox.Name = "_firmCodeTextBox";
			this._firmCodeTextBox.ReadOnly = true;
			// 
			// _expirationTimeTextBox
			// 
			this._expirationTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._expirationTimeTextBox, "_expirationTimeTextBox" );
			this._expirationTimeTextBox.Name = "_expirationTimeTextBox";
			this._expirationTimeTextBox.ReadOnly = true;
			// 
			// _activationTimeTextBox
			// 
			this._activationTimeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._activationTimeTextBox, "_activationTimeTextBox" );
			this._activationTimeTextBox.Name = "_activationTimeTextBox";
			this._activationTimeTextBox.ReadOnly = true;
			// 
			// _featureMapTextBox
			// 
			this._featureMapTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._featureMapTextBox, "_featureMapTextBox" );
			this._featureMapTextBox.Name = "_featureMapTextBox";
			this._featureMapTextBox.ReadOnly = true;
			// 
			// _usagePeriodTextBox
			// 
			this._usagePeriodTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._usagePeriodTextBox, "_usagePeriodTextBox" );
			this._usagePeriodTextBox.Name = "_usagePeriodTextBox";
			this._usagePeriodTextBox.ReadOnly = true;
			// 
			// _unitCounterTextBox
			// 
			this._unitCounterTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._unitCounterTextBox, "_unitCounterTextBox" );
			this._unitCounterTextBox.Name = "_unitCounterTextBox";
			this._unitCounterTextBox.ReadOnly = true;
			// 
			// _companyTextBox
			// 
			this._companyTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._companyTextBox, "_companyTextBox" );
			this._companyTextBox.Name = "_companyTextBox";
			this._companyTextBox.ReadOnly = true;
			// 
			// _licenseQuantityTextBox
			// 
			this._licenseQuantityTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._licenseQuantityTextBox, "_licenseQuantityTextBox" );
			this._licenseQuantityTextBox.Name = "_licenseQuantityTextBox";
			this._licenseQuantityTextBox.ReadOnly = true;
			// 
			// _nameTextBox
			// 
			this._nameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._nameTextBox, "_nameTextBox" );
			this._nameTextBox.Name = "_nameTextBox";
			this._nameTextBox.ReadOnly = true;
			// 
			// _closeButton
			// 
			resources.ApplyResources( this._closeButton, "_closeButton" );
			this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._closeButton.Name = "_closeButton";
			this._closeButton.UseVisualStyleBackColor = true;
			// 
			// _updateLicensesButton
			// 
			resources.ApplyResources( this._updateLicensesButton, "_updateLicensesButton" );
			this._updateLicensesButton.Name = "_updateLicensesButton";
			this._updateLicensesButton.UseVisualStyleBackColor = true;
			this._updateLicensesButton.Click += new System.EventHandler( this._updateLicensesButton_Click );
			// 
			// _gpLicenses
			// 
			resources.ApplyResources( this._gpLicenses, "_gpLicenses" );
			this._gpLicenses.Controls.Add( this._maintenanceTextBox );
			this._gpLicenses.Controls.Add( label1 );
			this._gpLicenses.Controls.Add( this._descriptionTextBox );
			this._gpLicenses.Controls.Add( panel1 );
			this._gpLicenses.Controls.Add( label4 );
			this._gpLicenses.Controls.Add( this._licensesView );
			this._gpLicenses.Controls.Add( this._productCodeTextBox );
			this._gpLicenses.Controls.Add( label2 );
			this._gpLicenses.Controls.Add( this._firmCodeTextBox );
			this._gpLicenses.Controls.Add( label3 );
			this._gpLicenses.Controls.Add( this._expirationTimeTextBox );
			this._gpLicenses.Controls.Add( label5 );
			this._gpLicenses.Controls.Add( this._activationTimeTextBox );
			this._gpLicenses.Controls.Add( label6 );
			this._gpLicenses.Controls.Add( this._featureMapTextBox );
			this._gpLicenses.Controls.Add( label7 );
			this._gpLicenses.Controls.Add( this._usagePeriodTextBox );
			this._gpLicenses.Controls.Add( label8 );
			this._gpLicenses.Controls.Add( this._unitCounterTextBox );
			this._gpLicenses.Controls.Add( label9 );
			this._gpLicenses.Controls.Add( this._companyTextBox );
			this._gpLicenses.Controls.Add( label10 );
			this._gpLicenses.Controls.Add( this._licenseQuantityTextBox );
			this._gpLicenses.Controls.Add( label11 );
			this._gpLicenses.Controls.Add( this._nameTextBox );
			this._gpLicenses.Controls.Add( label12 );
			this._gpLicenses.Name = "_gpLicenses";
			this._gpLicenses.TabStop = false;
			// 
			// _maintenanceTextBox
			// 
			this._maintenanceTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources( this._maintenanceTextBox, "_maintenanceTextBox" );
			this._maintenanceTextBox.Name = "_maintenanceTextBox";
			this._maintenanceTextBox.ReadOnly = true;
			// 
			// _licensesView
			// 
			this._licensesView.AllowColumnReorder = false;
			this._licensesView.AutoRestoreSelection = false;
			this._licensesView.BackColor = System.Drawing.SystemColors.Window;
			this._licensesView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._licensesView.DoNotShrinkColumnsAutomatically = false;
			this._licensesView.ForceFocusOnClick = false;
			this._licensesView.GridLines = false;
			this._licensesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._licensesView.HideSelection = false;
			this._licensesView.ImmediateEdit = false;
			this._licensesView.Indent = 20;
			this._licensesView.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources( this._licensesView, "_licensesView" );
			this._licensesView.Model = null;
			this._licensesView.MultiSelect = false;
			this._licensesView.Name = "_licensesView";
			this._licensesView.NoSearchStrings = false;
			this._licensesView.OnlyWhenFocused = false;
			this._licensesView.OpenEditOnDblClk = false;
			this._licensesView.ReadOnly = false;
			this._licensesView.Scrollable = true;
			this._licensesView.ShowLines = true;
			this._licensesView.ShowPlusMinus = true;
			this._licensesView.ShowRootLines = true;
			this._licensesView.ToggleOnDblClk = false;
			this._licensesView.SelectionChanged += new System.EventHandler( this._licensesView_SelectionChanged );
			// 
			// _lbHeader
			// 
			resources.ApplyResources( this._lbHeader, "_lbHeader" );
			this._lbHeader.Name = "_lbHeader";
			// 
			// _additionalFunctionsButton
			// 
			resources.ApplyResources( this._additionalFunctionsButton, "_additionalFunctionsButton" );
			this._additionalFunctionsButton.Name = "_additionalFunctionsButton";
			this._additionalFunctionsButton.SplitWidth = 0;
			this._additionalFunctionsButton.UseVisualStyleBackColor = true;
			// 
			// LicenseManagerDialog
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._closeButton;
			this.Controls.Add( this._lbHeader );
			this.Controls.Add( this._gpLicenses );
			this.Controls.Add( this._additionalFunctionsButton );
			this.Controls.Add( this._updateLicensesButton );
			this.Controls.Add( this._closeButton );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseManagerDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Shown += new System.EventHandler( this.LicenseManagerDialog_Shown );
			this.KeyUp += new System.Windows.Forms.KeyEventHandler( this.LicenseManagerDialog_KeyUp );
			panel1.ResumeLayout( false );
			panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._redPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._yellowPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._greenPictureBox)).EndInit();
			this._gpLicenses.ResumeLayout( false );
			this._gpLicenses.PerformLayout();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		private TextBox _descriptionTextBox;
		private TextBox _maintenanceTextBox;
		private Button _closeButton;
		private TextBox _productCodeTextBox;
		private TextBox _firmCodeTextBox;
		private TextBox _expirationTimeTextBox;
		private TextBox _activationTimeTextBox;
		private TextBox _featureMapTextBox;
		private TextBox _usagePeriodTextBox;
		private TextBox _unitCounterTextBox;
		private TextBox _companyTextBox;
		private TextBox _licenseQuantityTextBox;
		private TextBox _nameTextBox;
		private PictureBox _redPictureBox;
		private PictureBox _yellowPictureBox;
		private PictureBox _greenPictureBox;
		private DropDownButton _additionalFunctionsButton;
		private Button _updateLicensesButton;
		private GroupBox _gpLicenses;
		private TreeTableView _licensesView;
		private Label _lbHeader;
		private IEnumerable<ILicenseProvider> _providers;
		private ILicenseContext _context;
		private IDictionary<ILicenseContainer4, IEnumerable<ILicenseInfo>> _containerToLicenses;
	}
}
