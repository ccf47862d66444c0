namespace PELTELOR.VisualStylesEditor
{
    partial class NewStyleDlg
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewStyleDlg));
            this._ok = new System.Windows.Forms.Button();
            this._cancel = new System.Windows.Forms.Button();
            this._location = new System.Windows.Forms.ComboBox();
            this._visuProfile = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this._selectLocation = new System.Windows.Forms.Button();
            this._name = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._divider = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this._cbBaseStyle = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _ok
            // 
            resources.ApplyResources(this._ok, "_ok");
            this._ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._ok.Name = "_ok";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // _cancel
            // 
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Name = "_cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _location
            // 
            resources.ApplyResources(this._location, "_location");
            this._location.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._location.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._location.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._location, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_location.IconAlignment"))));
            this._location.Name = "_location";
            this._location.SelectedIndexChanged += new System.EventHandler(this._location_SelectedIndexChanged);
            this._location.TextUpdate += new System.EventHandler(this._location_TextUpdate);
            // 
            // _visuProfile
            // 
            resources.ApplyResources(this._visuProfile, "_visuProfile");
            this._visuProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._visuProfile.FormattingEnabled = true;
            this._visuProfile.Name = "_visuProfile";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _selectLocation
            // 
            resources.ApplyResources(this._selectLocation, "_selectLocation");
            this._selectLocation.Name = "_selectLocation";
            this._selectLocation.UseVisualStyleBackColor = true;
            this._selectLocation.Click += new System.EventHandler(this._selectLocation_Click);
            // 
            // _name
            // 
            resources.ApplyResources(this._name, "_name");
            this._errorProvider.SetIconAlignment(this._name, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_name.IconAlignment"))));
            this._name.Name = "_name";
            this._name.TextChanged += new System.EventHandler(this._name_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _folderBrowser
            // 
            resources.ApplyResources(this._folderBrowser, "_folderBrowser");
            // 
            // _cbBaseStyle
            // 
            resources.ApplyResources(this._cbBaseStyle, "_cbBaseStyle");
            this._cbBaseStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbBaseStyle.FormattingEnabled = true;
            this._cbBaseStyle.Name = "_cbBaseStyle";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // NewStyleDlg
            // 
            this.AcceptButton = this._ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.Controls.Add(this.label4);
            this.Controls.Add(this._cbBaseStyle);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._location);
            this.Controls.Add(this._visuProfile);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._selectLocation);
            this.Controls.Add(this._name);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._cancel);
            this.Controls.Add(this._ok);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewStyleDlg";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.NewStyleDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _ok;
        private System.Windows.Forms.Button _cancel;
        private System.Windows.Forms.ComboBox _location;
        private System.Windows.Forms.ComboBox _visuProfile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _selectLocation;
        private System.Windows.Forms.TextBox _name;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _divider;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.FolderBrowserDialog _folderBrowser;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox _cbBaseStyle;
    }
}
