namespace PELTELOR.ElreVia.DeviceEditorNetX
{
    partial class NetXPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetXPage));
            this._comboChannelNumber = new System.Windows.Forms.ComboBox();
            this._numChannelNumber = new System.Windows.Forms.NumericUpDown();
            this._grpNetx = new System.Windows.Forms.GroupBox();
            this._lblChannel = new System.Windows.Forms.Label();
            this._numBoardNumber = new System.Windows.Forms.NumericUpDown();
            this._lblBoard = new System.Windows.Forms.Label();
            this._comboBoardNumber = new System.Windows.Forms.ComboBox();
            this.autoInitCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._numChannelNumber)).BeginInit();
            this._grpNetx.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numBoardNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // _comboChannelNumber
            // 
            this._comboChannelNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboChannelNumber.FormattingEnabled = true;
            resources.ApplyResources(this._comboChannelNumber, "_comboChannelNumber");
            this._comboChannelNumber.Name = "_comboChannelNumber";
            this._comboChannelNumber.SelectedIndexChanged += new System.EventHandler(this._comboChannelNumber_SelectedIndexChanged);
            // 
            // _numChannelNumber
            // 
            resources.ApplyResources(this._numChannelNumber, "_numChannelNumber");
            this._numChannelNumber.Name = "_numChannelNumber";
            this._numChannelNumber.ValueChanged += new System.EventHandler(this._numChannelNumber_ValueChanged);
            // 
            // _grpNetx
            // 
            this._grpNetx.Controls.Add(this._numChannelNumber);
            this._grpNetx.Controls.Add(this._lblChannel);
            this._grpNetx.Controls.Add(this._numBoardNumber);
            this._grpNetx.Controls.Add(this._lblBoard);
            this._grpNetx.Controls.Add(this._comboBoardNumber);
            this._grpNetx.Controls.Add(this._comboChannelNumber);
            resources.ApplyResources(this._grpNetx, "_grpNetx");
            this._grpNetx.Name = "_grpNetx";
            this._grpNetx.TabStop = false;
            // 
            // _lblChannel
            // 
            resources.ApplyResources(this._lblChannel, "_lblChannel");
            this._lblChannel.Name = "_lblChannel";
            // 
            // _numBoardNumber
            // 
            resources.ApplyResources(this._numBoardNumber, "_numBoardNumber");
            this._numBoardNumber.Name = "_numBoardNumber";
            this._numBoardNumber.ValueChanged += new System.EventHandler(this._numBoardNumber_ValueChanged);
            // 
            // _lblBoard
            // 
            resources.ApplyResources(this._lblBoard, "_lblBoard");
            this._lblBoard.Name = "_lblBoard";
            // 
            // _comboBoardNumber
            // 
            this._comboBoardNumber.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoardNumber.FormattingEnabled = true;
            resources.ApplyResources(this._comboBoardNumber, "_comboBoardNumber");
            this._comboBoardNumber.Name = "_comboBoardNumber";
            this._comboBoardNumber.SelectedIndexChanged += new System.EventHandler(this._comboBoardNumber_SelectedIndexChanged);
            // 
            // autoInitCheckBox
            // 
            resources.ApplyResources(this.autoInitCheckBox, "autoInitCheckBox");
            this.autoInitCheckBox.Checked = true;
            this.autoInitCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoInitCheckBox.Name = "autoInitCheckBox";
            this.autoInitCheckBox.UseVisualStyleBackColor = true;
            this.autoInitCheckBox.CheckedChanged += new System.EventHandler(this.autoInitCheckBox_CheckedChanged);
            // 
            // NetXPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.autoInitCheckBox);
            this.Controls.Add(this._grpNetx);
            this.Name = "NetXPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.NetXPage_Paint);
            ((System.ComponentModel.ISupportInitialize)(this._numChannelNumber)).EndInit();
            this._grpNetx.ResumeLayout(false);
            this._grpNetx.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numBoardNumber)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox _comboChannelNumber;
        private System.Windows.Forms.NumericUpDown _numChannelNumber;
        private System.Windows.Forms.GroupBox _grpNetx;
        private System.Windows.Forms.ComboBox _comboBoardNumber;
        private System.Windows.Forms.Label _lblChannel;
        private System.Windows.Forms.NumericUpDown _numBoardNumber;
        private System.Windows.Forms.Label _lblBoard;
        private System.Windows.Forms.CheckBox autoInitCheckBox;
    }
}
