namespace _3S.ElreVia.IECTextEditor
{
    partial class IncrementalSearchControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox _tbSearchText;
        private System.Windows.Forms.Button _btnPrev;
        private System.Windows.Forms.Button _btnNext;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelIncSearch;
        private System.Windows.Forms.Label _lblMatchesInfo;
        private System.Windows.Forms.Button _btnClose;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IncrementalSearchControl));
            this._tbSearchText = new System.Windows.Forms.TextBox();
            this._btnPrev = new System.Windows.Forms.Button();
            this._btnNext = new System.Windows.Forms.Button();
            this._flowLayoutPanelIncSearch = new System.Windows.Forms.FlowLayoutPanel();
            this._lblMatchesInfo = new System.Windows.Forms.Label();
            this._btnClose = new System.Windows.Forms.Button();
            this._flowLayoutPanelIncSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tbSearchText
            // 
            resources.ApplyResources(this._tbSearchText, "_tbSearchText");
            this._tbSearchText.Name = "_tbSearchText";
            // 
            // _btnPrev
            // 
            resources.ApplyResources(this._btnPrev, "_btnPrev");
            this._btnPrev.Name = "_btnPrev";
            this._btnPrev.UseVisualStyleBackColor = true;
            // 
            // _btnNext
            // 
            resources.ApplyResources(this._btnNext, "_btnNext");
            this._btnNext.Name = "_btnNext";
            this._btnNext.UseVisualStyleBackColor = true;
            // 
            // _flowLayoutPanelIncSearch
            // 
            resources.ApplyResources(this._flowLayoutPanelIncSearch, "_flowLayoutPanelIncSearch");
            this._flowLayoutPanelIncSearch.Controls.Add(this._tbSearchText);
            this._flowLayoutPanelIncSearch.Controls.Add(this._btnPrev);
            this._flowLayoutPanelIncSearch.Controls.Add(this._btnNext);
            this._flowLayoutPanelIncSearch.Controls.Add(this._lblMatchesInfo);
            this._flowLayoutPanelIncSearch.Controls.Add(this._btnClose);
            this._flowLayoutPanelIncSearch.Name = "_flowLayoutPanelIncSearch";
            // 
            // _lblMatchesInfo
            // 
            resources.ApplyResources(this._lblMatchesInfo, "_lblMatchesInfo");
            this._lblMatchesInfo.Name = "_lblMatchesInfo";
            // 
            // _btnClose
            // 
            resources.ApplyResources(this._btnClose, "_btnClose");
            this._btnClose.FlatAppearance.BorderSize = 0;
            this._btnClose.Name = "_btnClose";
            this._btnClose.UseVisualStyleBackColor = true;
            this._btnClose.Click += new System.EventHandler(this._btnClose_Click);
            // 
            // IncrementalSearchControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._flowLayoutPanelIncSearch);
            this.Name = "IncrementalSearchControl";
            this._flowLayoutPanelIncSearch.ResumeLayout(false);
            this._flowLayoutPanelIncSearch.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
