using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    partial class StyleControlStyles
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleControlStyles));
            this._ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._baseResoutionFailedHint = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this._ttv.AllowColumnReorder = false;
            this._ttv.AutoRestoreSelection = false;
            this._ttv.BackColor = System.Drawing.SystemColors.Window;
            this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.DoNotShrinkColumnsAutomatically = true;
            this._ttv.ForceFocusOnClick = false;
            this._ttv.GridLines = false;
            this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttv.ImmediateEdit = true;
            this._ttv.Indent = 20;
            this._ttv.KeepColumnWidthsAdjusted = true;
            this._ttv.Model = null;
            this._ttv.MultiSelect = true;
            this._ttv.Name = "_ttv";
            this._ttv.NoSearchStrings = false;
            this._ttv.OnlyWhenFocused = false;
            this._ttv.OpenEditOnDblClk = true;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = false;
            this._ttv.ShowPlusMinus = true;
            this._ttv.ShowRootLines = true;
            this._ttv.ToggleOnDblClk = false;
            resources.ApplyResources(this._baseResoutionFailedHint, "_baseResoutionFailedHint");
            this._baseResoutionFailedHint.BackColor = System.Drawing.SystemColors.Control;
            this._baseResoutionFailedHint.FlatAppearance.BorderSize = 0;
            this._baseResoutionFailedHint.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this._baseResoutionFailedHint.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this._baseResoutionFailedHint.Name = "_baseResoutionFailedHint";
            this._baseResoutionFailedHint.UseVisualStyleBackColor = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._ttv);
            this.Controls.Add(this._baseResoutionFailedHint);
            this.Name = "StyleControlStyles";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TreeTableView _ttv;
        private Button _baseResoutionFailedHint;
    }
}
