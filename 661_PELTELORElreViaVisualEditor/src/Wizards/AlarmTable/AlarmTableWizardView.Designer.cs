namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
    partial class AlarmTableWizardView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private PELTELOR.ElreVia.Controls.Controls.IconComboBox _cmbElement;
        private System.Windows.Forms.Label _lblElement;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOk;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _tblAdditionalParameter;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmTableWizardView));
            this._cmbElement = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._lblElement = new System.Windows.Forms.Label();
            this._tblAdditionalParameter = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _cmbElement
            // 
            resources.ApplyResources(this._cmbElement, "_cmbElement");
            this._cmbElement.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbElement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbElement.FormattingEnabled = true;
            this._cmbElement.Name = "_cmbElement";
            this._cmbElement.SelectedIndexChanged += new System.EventHandler(this._cmbElement_SelectedIndexChanged);
            // 
            // _lblElement
            // 
            resources.ApplyResources(this._lblElement, "_lblElement");
            this._lblElement.Name = "_lblElement";
            // 
            // _tblAdditionalParameter
            // 
            resources.ApplyResources(this._tblAdditionalParameter, "_tblAdditionalParameter");
            this._tblAdditionalParameter.BackColor = System.Drawing.SystemColors.Window;
            this._tblAdditionalParameter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._tblAdditionalParameter.DoNotShrinkColumnsAutomatically = false;
            this._tblAdditionalParameter.GridLines = false;
            this._tblAdditionalParameter.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._tblAdditionalParameter.HideSelection = false;
            this._tblAdditionalParameter.ImmediateEdit = false;
            this._tblAdditionalParameter.Indent = 20;
            this._tblAdditionalParameter.KeepColumnWidthsAdjusted = true;
            this._tblAdditionalParameter.Model = null;
            this._tblAdditionalParameter.MultiSelect = true;
            this._tblAdditionalParameter.Name = "_tblAdditionalParameter";
            this._tblAdditionalParameter.OpenEditOnDblClk = true;
            this._tblAdditionalParameter.ReadOnly = false;
            this._tblAdditionalParameter.Scrollable = true;
            this._tblAdditionalParameter.ShowLines = false;
            this._tblAdditionalParameter.ShowPlusMinus = false;
            this._tblAdditionalParameter.ShowRootLines = false;
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // AlarmTableWizardView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._lblElement);
            this.Controls.Add(this._cmbElement);
            this.Controls.Add(this._tblAdditionalParameter);
            this.Name = "AlarmTableWizardView";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
