namespace PELTELOR.ElreVia.VisualEditor.Hotkeys {
    partial class ElementSelectionControl {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes resources used by the control.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementSelectionControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._cbElement = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._cbElement);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _cbElement
            // 
            resources.ApplyResources(this._cbElement, "_cbElement");
            this._cbElement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbElement.FormattingEnabled = true;
            this._cbElement.Name = "_cbElement";
            this._cbElement.SelectedIndexChanged += new System.EventHandler(this._cbElement_SelectedIndexChanged);
            // 
            // ElementSelectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBox1);
            this.MinimumSize = new System.Drawing.Size(100, 48);
            this.Name = "ElementSelectionControl";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox _cbElement;
    }
}
