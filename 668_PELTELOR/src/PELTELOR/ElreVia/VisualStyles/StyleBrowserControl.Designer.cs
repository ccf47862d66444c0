using System.ComponentModel;
namespace PELTELOR.ElreVia.VisualStyles 
{
	using System.Windows.Forms;
	using PELTELOR.ElreVia.Controls.Controls;
	
	public partial class StyleBrowserControl 
	{
		#region Designer Generated Code

		#region Fields
		private IContainer components;

		private ComboBox _companyComboBox;
		private TreeTableView _ttvStyles;
		private System.Windows.Forms.Timer _timer;
		private CheckBox _expertModeCheckBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox _localizedNamesCheckbox;
		#endregion

		#region Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Der Designer unterstützt diese Methode.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleBrowserControl));
            this.label1 = new System.Windows.Forms.Label();
            this._companyComboBox = new System.Windows.Forms.ComboBox();
            this._ttvStyles = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._timer = new System.Windows.Forms.Timer(this.components);
            this._expertModeCheckBox = new System.Windows.Forms.CheckBox();
            this._localizedNamesCheckbox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _companyComboBox
            // 
            resources.ApplyResources(this._companyComboBox, "_companyComboBox");
            this._companyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._companyComboBox.FormattingEnabled = true;
            this._companyComboBox.Name = "_companyComboBox";
            this._companyComboBox.SelectedIndexChanged += new System.EventHandler(this._companyComboBox_SelectedIndexChanged);
            // 
            // _ttvStyles
            // 
            this._ttvStyles.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvStyles, "_ttvStyles");
            this._ttvStyles.AutoRestoreSelection = false;
            this._ttvStyles.BackColor = System.Drawing.SystemColors.Window;
            this._ttvStyles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvStyles.DoNotShrinkColumnsAutomatically = true;
            this._ttvStyles.ForceFocusOnClick = false;
            this._ttvStyles.GridLines = false;
            this._ttvStyles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvStyles.HideSelection = false;
            this._ttvStyles.ImmediateEdit = false;
            this._ttvStyles.Indent = 20;
            this._ttvStyles.KeepColumnWidthsAdjusted = true;
            this._ttvStyles.Model = null;
            this._ttvStyles.MultiSelect = true;
            this._ttvStyles.Name = "_ttvStyles";
            this._ttvStyles.NoSearchStrings = false;
            this._ttvStyles.OnlyWhenFocused = false;
            this._ttvStyles.OpenEditOnDblClk = false;
            this._ttvStyles.ReadOnly = false;
            this._ttvStyles.Scrollable = true;
            this._ttvStyles.ShowLines = true;
            this._ttvStyles.ShowPlusMinus = true;
            this._ttvStyles.ShowRootLines = true;
            this._ttvStyles.ToggleOnDblClk = false;
            this._ttvStyles.SelectionChanged += new System.EventHandler(this._ttvStyles_SelectionChanged);
            this._ttvStyles.DoubleClick += new System.EventHandler(this._ttvStyles_DoubleClick);
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Interval = 250;
            this._timer.Tick += new System.EventHandler(this._timer_Tick);
            // 
            // _expertModeCheckBox
            // 
            resources.ApplyResources(this._expertModeCheckBox, "_expertModeCheckBox");
            this._expertModeCheckBox.Name = "_expertModeCheckBox";
            this._expertModeCheckBox.UseVisualStyleBackColor = true;
            this._expertModeCheckBox.CheckedChanged += new System.EventHandler(this._expertModeCheckBox_CheckedChanged);
            // 
            // _localizedNamesCheckbox
            // 
            resources.ApplyResources(this._localizedNamesCheckbox, "_localizedNamesCheckbox");
            this._localizedNamesCheckbox.Name = "_localizedNamesCheckbox";
            this._localizedNamesCheckbox.UseVisualStyleBackColor = true;
            this._localizedNamesCheckbox.CheckedChanged += new System.EventHandler(this._localizedNamesCheckbox_CheckedChanged);
            // 
            // StyleBrowserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._localizedNamesCheckbox);
            this.Controls.Add(this._expertModeCheckBox);
            this.Controls.Add(this._ttvStyles);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._companyComboBox);
            this.Name = "StyleBrowserControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion // Methods

		#endregion // Designer Generated Code
	}
}
