namespace PELTELOR.ElreVia.LogicalExchange
{
    partial class LogicalExchangeGVLEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose( );
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent( )
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( LogicalExchangeGVLEditor ) );
            this._basePanel = new PELTELOR.ElreVia.Controls.Controls.InfoBarControl( );
            this._grpLogicalMapping = new System.Windows.Forms.GroupBox( );
            this._ckbQualified = new System.Windows.Forms.CheckBox( );
            this._ckbCombined = new System.Windows.Forms.CheckBox( );
            this._btUpdate = new System.Windows.Forms.Button( );
            this._btReset = new System.Windows.Forms.Button( );
            this._cbMapping = new System.Windows.Forms.ComboBox( );
            this._tableLayoutGroupLogicalExchangeMapping = new System.Windows.Forms.TableLayoutPanel( );
            this._grpLogicalMapping.SuspendLayout( );
            this._tableLayoutGroupLogicalExchangeMapping.SuspendLayout( );
            this.SuspendLayout( );
            // 
            // _basePanel
            // 
            resources.ApplyResources( this._basePanel, "_basePanel" );
            this._basePanel.ContentControl = null;
            this._basePanel.HeaderClickable = true;
            this._basePanel.HeaderText = "<Label>";
            this._basePanel.HeaderVisible = true;
            this._basePanel.Name = "_basePanel";
            // 
            // _grpLogicalMapping
            // 
            this._grpLogicalMapping.BackColor = System.Drawing.SystemColors.Control;
            this._grpLogicalMapping.CausesValidation = false;
            this._grpLogicalMapping.Controls.Add( this._tableLayoutGroupLogicalExchangeMapping );
            resources.ApplyResources( this._grpLogicalMapping, "_grpLogicalMapping" );
            this._grpLogicalMapping.Name = "_grpLogicalMapping";
            this._grpLogicalMapping.TabStop = false;
            // 
            // _ckbQualified
            // 
            resources.ApplyResources( this._ckbQualified, "_ckbQualified" );
            this._ckbQualified.Name = "_ckbQualified";
            this._ckbQualified.UseVisualStyleBackColor = true;
            this._ckbQualified.CheckedChanged += new System.EventHandler( this._ckbQualified_CheckedChanged );
            // 
            // _ckbCombined
            // 
            resources.ApplyResources( this._ckbCombined, "_ckbCombined" );
            this._ckbCombined.Name = "_ckbCombined";
            this._ckbCombined.UseVisualStyleBackColor = true;
            this._ckbCombined.CheckedChanged += new System.EventHandler( this._ckbCombined_CheckedChanged );
            // 
            // _btUpdate
            // 
            resources.ApplyResources( this._btUpdate, "_btUpdate" );
            this._btUpdate.Name = "_btUpdate";
            this._btUpdate.UseVisualStyleBackColor = true;
            this._btUpdate.Click += new System.EventHandler( this._btUpdate_Click );
            // 
            // _btReset
            // 
            resources.ApplyResources( this._btReset, "_btReset" );
            this._btReset.Name = "_btReset";
            this._btReset.UseVisualStyleBackColor = true;
            this._btReset.Click += new System.EventHandler( this._btReset_Click );
            // 
            // _cbMapping
            // 
            resources.ApplyResources( this._cbMapping, "_cbMapping" );
            this._cbMapping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbMapping.FormattingEnabled = true;
            this._cbMapping.Name = "_cbMapping";
            this._cbMapping.DropDown += new System.EventHandler( this._cbMapping_DropDown );
            this._cbMapping.SelectedIndexChanged += new System.EventHandler( this._cbMapping_SelectedIndexChanged );
            // 
            // _tableLayoutGroupLogicalExchangeMapping
            // 
            resources.ApplyResources( this._tableLayoutGroupLogicalExchangeMapping, "_tableLayoutGroupLogicalExchangeMapping" );
            this._tableLayoutGroupLogicalExchangeMapping.Controls.Add( this._cbMapping, 0, 0 );
            this._tableLayoutGroupLogicalExchangeMapping.Controls.Add( this._btReset, 4, 0 );
            this._tableLayoutGroupLogicalExchangeMapping.Controls.Add( this._ckbQualified, 1, 0 );
            this._tableLayoutGroupLogicalExchangeMapping.Controls.Add( this._btUpdate, 3, 0 );
            this._tableLayoutGroupLogicalExchangeMapping.Controls.Add( this._ckbCombined, 2, 0 );
            this._tableLayoutGroupLogicalExchangeMapping.Name = "_tableLayoutGroupLogicalExchangeMapping";
            // 
            // LogicalExchangeGVLEditor
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this._basePanel );
            this.Controls.Add( this._grpLogicalMapping );
            this.Name = "LogicalExchangeGVLEditor";
            this._grpLogicalMapping.ResumeLayout( false );
            this._tableLayoutGroupLogicalExchangeMapping.ResumeLayout( false );
            this._tableLayoutGroupLogicalExchangeMapping.PerformLayout( );
            this.ResumeLayout( false );
        }

        #endregion

        private PELTELOR.ElreVia.Controls.Controls.InfoBarControl _basePanel;
        private System.Windows.Forms.GroupBox _grpLogicalMapping;
        private System.Windows.Forms.Button _btReset;
        private System.Windows.Forms.ComboBox _cbMapping;
        private System.Windows.Forms.Button _btUpdate;
        private System.Windows.Forms.CheckBox _ckbCombined;
        private System.Windows.Forms.CheckBox _ckbQualified;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutGroupLogicalExchangeMapping;
    }
}
