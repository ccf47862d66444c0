/*
 * Hosts a tabbed options page with a library download tab, a V2 conversion tab and an advanced tab
 * of three check boxes. The constructor builds the layout, gives each tab an icon and drops the
 * download tab when OptionsHelper reports that downloads are not supported. It then loads the
 * check boxes from OptionsHelper. Save writes the check boxes back the other way, so OptionsHelper
 * is the state shared between opening and saving the page.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// A user control that displays advanced OEM specific options to control use and behaviour of library placeholder and more.
	/// </summary>
	public class LibraryOptionControl : UserControl
	{
		/// <summary>
		/// Basic constructor for a user control taht displays advanced OEM specific options to control use and behaviour of library placeholder and more.
		/// </summary>
		public LibraryOptionControl()
		{
			InitializeComponent();

			// Icons are added in the order download, converter, settings, so the indexes 0, 1 and
			// 2 set below must follow that order.
			ImageList imageList = new ImageList();
			_tabControl.ImageList = imageList;
			imageList.Images.Add(Icons.Download);
			imageList.Images.Add(Icons.Converter);
			imageList.Images.Add(Icons.Settings);

			_tpLibraryDownload.ImageIndex = 0;
			_tpV2Conversion.ImageIndex = 1;
			_tpAdvanced.ImageIndex = 2;

			// Only the tab page is removed; the download option control inside it is still
			// created, and Save still calls its Save.
			if (OptionsHelper.LibraryDownloadNotSupported)
				_tabControl.TabPages.Remove(_tpLibraryDownload);

			_cbAllowAdvancedAddLibraryDialog.Checked = OptionsHelper.ShowAddLibrariesWithoutPlaceholdersCommand;
			_cbShowDefaultLibrary.Checked = OptionsHelper.ShowDefaultLibraryProperty;
			_cbParameterListsCollapsed.Checked = OptionsHelper.ParameterListsCollapsed;
		}

		/// <summary>
		/// Asks the embedded download control to save first, then copies each check box back to its
		/// OptionsHelper flag; the result is always true.
		/// </summary>
		internal bool Save()
		{
			_libraryDownloadOptionControl.Save();
			OptionsHelper.ShowAddLibrariesWithoutPlaceholdersCommand = _cbAllowAdvancedAddLibraryDialog.Checked;
			OptionsHelper.ShowDefaultLibraryProperty = _cbShowDefaultLibrary.Checked;
			OptionsHelper.ParameterListsCollapsed = _cbParameterListsCollapsed.Checked;
			return true;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so this check keeps Dispose
			// from touching null.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _tpLibraryDownload;
		private System.Windows.Forms.TabPage _tpV2Conversion;
		private System.Windows.Forms.TabPage _tpAdvanced;
		private LibraryDownloadOptionControl _libraryDownloadOptionControl;
		private LibraryConverterOptionControl _libraryConverterOptionControl;
		private System.Windows.Forms.CheckBox _cbAllowAdvancedAddLibraryDialog;
		private System.Windows.Forms.CheckBox _cbShowDefaultLibrary;
		private System.Windows.Forms.CheckBox _cbParameterListsCollapsed;

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryOptionControl));
			this._tabControl = new System.Windows.Forms.TabControl();
			this._tpLibraryDownload = new System.Windows.Forms.TabPage();
			this._libraryDownloadOptionControl = new LibraryDownloadOptionControl();
			this._tpV2Conversion = new System.Windows.Forms.TabPage();
			this._libraryConverterOptionControl = new LibraryConverterOptionControl();
			this._tpAdvanced = new System.Windows.Forms.TabPage();
			this._cbAllowAdvancedAddLibraryDialog = new System.Windows.Forms.CheckBox();
			this._cbShowDefaultLibrary = new System.Windows.Forms.CheckBox();
			this._cbParameterListsCollapsed = new System.Windows.Forms.CheckBox();
			this._tabControl.SuspendLayout();
			this._tpLibraryDownload.SuspendLayout();
			this._tpV2Conversion.SuspendLayout();
			this._tpAdvanced.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._tpLibraryDownload);
			this._tabControl.Controls.Add(this._tpV2Conversion);
			this._tabControl.Controls.Add(this._tpAdvanced);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _tpLibraryDownload
			// 
			this._tpLibraryDownload.Controls.Add(this._libraryDownloadOptionControl);
			resources.ApplyResources(this._tpLibraryDownload, "_tpLibraryDownload");
			this._tpLibraryDownload.Name = "_tpLibraryDownload";
			this._tpLibraryDownload.UseVisualStyleBackColor = true;
			// 
			// _libraryDownloadOptionControl
			// 
			resources.ApplyResources(this._libraryDownloadOptionControl, "_libraryDownloadOptionControl");
			this._libraryDownloadOptionControl.Name = "_libraryDownloadOptionControl";
			// 
			// _tpV2Conversion
			// 
			this._tpV2Conversion.Controls.Add(this._libraryConverterOptionControl);
			resources.ApplyResources(this._tpV2Conversion, "_tpV2Conversion");
			this._tpV2Conversion.Name = "_tpV2Conversion";
			this._tpV2Conversion.UseVisualStyleBackColor = true;
			// 
			// _libraryConverterOptionControl
			// 
			resources.ApplyResources(this._libraryConverterOptionControl, "_libraryConverterOptionControl");
			this._libraryConverterOptionControl.Name = "_libraryConverterOptionControl";
			// 
			// _tpAdvanced
			// 
			this._tpAdvanced.Controls.Add(this._cbParameterListsCollapsed);
			this._tpAdvanced.Controls.Add(this._cbShowDefaultLibrary);
			this._tpAdvanced.Controls.Add(this._cbAllowAdvancedAddLibraryDialog);
			resources.ApplyResources(this._tpAdvanced, "_tpAdvanced");
			this._tpAdvanced.Name = "_tpAdvanced";
			this._tpAdvanced.UseVisualStyleBackColor = true;
			// 
			// _cbAllowAdvancedAddLibraryDialog
			// 
			resources.ApplyResources(this._cbAllowAdvancedAddLibraryDialog, "_cbAllowAdvancedAddLibraryDialog");
			this._cbAllowAdvancedAddLibraryDialog.Name = "_cbAllowAdvancedAddLibraryDialog";
			this._cbAllowAdvancedAddLibraryDialog.UseVisualStyleBackColor = true;
			// 
			// _cbShowDefaultLibrary
			// 
			resources.ApplyResources(this._cbShowDefaultLibrary, "_cbShowDefaultLibrary");
			this._cbShowDefaultLibrary.Name = "_cbShowDefaultLibrary";
			this._cbShowDefaultLibrary.UseVisualStyleBackColor = true;
			// 
			// _cbShowDefaultLibrary
			// 
			resources.ApplyResources(this._cbShowDefaultLibrary, "_cbShowDefaultLibrary");
			this._cbShowDefaultLibrary.Name = "_cbShowDefaultLibrary";
			this._cbShowDefaultLibrary.UseVisualStyleBackColor = true;
			// 
			// _cbParameterListsCollapsed
			// 
			resources.ApplyResources(this._cbParameterListsCollapsed, "_cbParameterListsCollapsed");
			this._cbParameterListsCollapsed.Name = "_cbParameterListsCollapsed";
			this._cbParameterListsCollapsed.UseVisualStyleBackColor = true;
			// 
			// LibraryOptionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tabControl);
			this.Name = "LibraryOptionControl";
			this._tabControl.ResumeLayout(false);
			this._tpLibraryDownload.ResumeLayout(false);
			this._tpV2Conversion.ResumeLayout(false);
			this._tpAdvanced.ResumeLayout(false);
			this._tpAdvanced.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
