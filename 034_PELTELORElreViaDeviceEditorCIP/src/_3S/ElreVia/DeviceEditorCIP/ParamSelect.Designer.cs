using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;

namespace _3S.ElreVia.DeviceEditorCIP
{
    partial class ParamSelect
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParamSelect));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._lblValue = new System.Windows.Forms.Label();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this._lblLength = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this._lblName = new System.Windows.Forms.Label();
            this._comboDataType = new System.Windows.Forms.ComboBox();
            this._lblDatatype = new System.Windows.Forms.Label();
            this.errorProvider1 = new ExtendedErrorProvider();
            this._numClass = new System.Windows.Forms.NumericUpDown();
            this._lblClass = new System.Windows.Forms.Label();
            this._numInstance = new System.Windows.Forms.NumericUpDown();
            this._lblInstance = new System.Windows.Forms.Label();
            this._numAttribute = new System.Windows.Forms.NumericUpDown();
            this._lblAttribute = new System.Windows.Forms.Label();
            this._cbEnum = new System.Windows.Forms.ComboBox();
            this._tbValue = new System.Windows.Forms.TextBox();
            this._ckShowGroups = new System.Windows.Forms.CheckBox();
            this._ckGenericParameter = new System.Windows.Forms.CheckBox();
            this._parametersTree = new ExtendedTreeTableView();
            this._lblBitEnum = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)this._numLength).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._numClass).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._numInstance).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this._numAttribute).BeginInit();
            this.SuspendLayout();
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _lblValue
            // 
            resources.ApplyResources(this._lblValue, "_lblValue");
            this._lblValue.Name = "_lblValue";
            // 
            // _numLength
            // 
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.ValueChanged += new System.EventHandler(this._numLength_ValueChanged);
            // 
            // _lblLength
            // 
            resources.ApplyResources(this._lblLength, "_lblLength");
            this._lblLength.Name = "_lblLength";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            // 
            // _lblName
            // 
            resources.ApplyResources(this._lblName, "_lblName");
            this._lblName.Name = "_lblName";
            // 
            // _comboDataType
            // 
            resources.ApplyResources(this._comboDataType, "_comboDataType");
            this._comboDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboDataType.Name = "_comboDataType";
            this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
            // 
            // _lblDatatype
            // 
            resources.ApplyResources(this._lblDatatype, "_lblDatatype");
            this._lblDatatype.Name = "_lblDatatype";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _numClass
            // 
            resources.ApplyResources(this._numClass, "_numClass");
            this._numClass.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numClass.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numClass.Name = "_numClass";
            this._numClass.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lblClass
            // 
            resources.ApplyResources(this._lblClass, "_lblClass");
            this._lblClass.Name = "_lblClass";
            // 
            // _numInstance
            // 
            resources.ApplyResources(this._numInstance, "_numInstance");
            this._numInstance.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numInstance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numInstance.Name = "_numInstance";
            this._numInstance.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lblInstance
            // 
            resources.ApplyResources(this._lblInstance, "_lblInstance");
            this._lblInstance.Name = "_lblInstance";
            // 
            // _numAttribute
            // 
            resources.ApplyResources(this._numAttribute, "_numAttribute");
            this._numAttribute.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numAttribute.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numAttribute.Name = "_numAttribute";
            this._numAttribute.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lblAttribute
            // 
            resources.ApplyResources(this._lblAttribute, "_lblAttribute");
            this._lblAttribute.Name = "_lblAttribute";
            // 
            // _cbEnum
            // 
            resources.ApplyResources(this._cbEnum, "_cbEnum");
            this._cbEnum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbEnum.FormattingEnabled = true;
            this._cbEnum.Name = "_cbEnum";
            this._cbEnum.SelectedIndexChanged += new System.EventHandler(this._cbEnum_SelectedIndexChanged);
            // 
            // _tbValue
            // 
            resources.ApplyResources(this._tbValue, "_tbValue");
            this._tbValue.Name = "_tbValue";
            this._tbValue.TextChanged += new System.EventHandler(this._tbValue_TextChanged);
            // 
            // _ckShowGroups
            // 
            resources.ApplyResources(this._ckShowGroups, "_ckShowGroups");
            this._ckShowGroups.Name = "_ckShowGroups";
            this._ckShowGroups.UseVisualStyleBackColor = true;
            this._ckShowGroups.CheckedChanged += new System.EventHandler(this._ckShowGroups_CheckedChanged);
            // 
            // _ckGenericParameter
            // 
            resources.ApplyResources(this._ckGenericParameter, "_ckGenericParameter");
            this._ckGenericParameter.Name = "_ckGenericParameter";
            this._ckGenericParameter.UseVisualStyleBackColor = true;
            this._ckGenericParameter.CheckedChanged += new System.EventHandler(this._ckGenericParameter_CheckedChanged);
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = true;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            // 
            // _lblBitEnum
            // 
            resources.ApplyResources(this._lblBitEnum, "_lblBitEnum");
            this._lblBitEnum.BackColor = System.Drawing.SystemColors.Window;
            this._lblBitEnum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._lblBitEnum.Name = "_lblBitEnum";
            this._lblBitEnum.Click += new System.EventHandler(this._lblBitEnum_Click);
            // 
            // ParamSelect
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._lblBitEnum);
            this.Controls.Add(this._ckGenericParameter);
            this.Controls.Add(this._ckShowGroups);
            this.Controls.Add(this._cbEnum);
            this.Controls.Add(this._numAttribute);
            this.Controls.Add(this._lblAttribute);
            this.Controls.Add(this._numInstance);
            this.Controls.Add(this._lblInstance);
            this.Controls.Add(this._numClass);
            this.Controls.Add(this._lblClass);
            this.Controls.Add(this._tbValue);
            this.Controls.Add(this._comboDataType);
            this.Controls.Add(this._lblDatatype);
            this.Controls.Add(this._lblName);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this._numLength);
            this.Controls.Add(this._lblLength);
            this.Controls.Add(this._lblValue);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._parametersTree);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ParamSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ParamSelect_KeyDown);
            ((System.ComponentModel.ISupportInitialize)this._numLength).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._numClass).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._numInstance).EndInit();
            ((System.ComponentModel.ISupportInitialize)this._numAttribute).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Label _lblValue;
        private System.Windows.Forms.NumericUpDown _numLength;
        private System.Windows.Forms.Label _lblLength;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.Label _lblName;
        private System.Windows.Forms.ComboBox _comboDataType;
        private System.Windows.Forms.Label _lblDatatype;
        private System.Windows.Forms.NumericUpDown _numClass;
        private System.Windows.Forms.Label _lblClass;
        private System.Windows.Forms.NumericUpDown _numAttribute;
        private System.Windows.Forms.Label _lblAttribute;
        private System.Windows.Forms.NumericUpDown _numInstance;
        private System.Windows.Forms.Label _lblInstance;
        private System.Windows.Forms.ComboBox _cbEnum;
        private System.Windows.Forms.TextBox _tbValue;
        private System.Windows.Forms.CheckBox _ckShowGroups;
        private System.Windows.Forms.CheckBox _ckGenericParameter;
        private ExtendedErrorProvider errorProvider1;
        private ExtendedTreeTableView _parametersTree;
        private System.Windows.Forms.Label _lblBitEnum;
    }
}
