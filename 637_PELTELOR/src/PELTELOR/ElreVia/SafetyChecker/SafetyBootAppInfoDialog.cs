namespace PELTELOR.ElreVia.SafetyChecker {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Modal Dialog that shows the details of the Safety BootApplication.
    /// </summary>
    public class SafetyBootAppInfoDialog : Form {
        private Label lbNumObjects;
        private TextBox tbNumObjects;
        private Label lbAppCodeLength;
        private TextBox tbAppCodeLength;
        private Label lbAppCodeLengthUnit;
        private Label lbAppCrc;
        private TextBox tbAppCrc;
        private Button btnCopyAppCrc;
        private Button btnClose;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets the texts of the text fields to the given numbers and the title to the text for the dialog from resources.
        /// The 4-byte CRC is set as hexadecimal string with leading zeroes.
        /// </summary>
        /// <param name="iNumAppObjects">Number of objects used for Safety BootApplication calculation.</param>
        /// <param name="iAppCodeLength">Amout of bytes of the Safety Safety BootApplication in the boot project.</param>
        /// <param name="uAppCrc">Safety Signature for Safety BootApplication in the boot project as 4-Byte CRC value.</param>
        public SafetyBootAppInfoDialog(int iNumAppObjects, int iAppCodeLength, uint uAppCrc) {
            // This must run first because it creates the text boxes and applies resource texts,
            // which would overwrite values assigned earlier.
            InitializeComponent();

            this.tbNumObjects.Text = iNumAppObjects.ToString();
            this.tbAppCodeLength.Text = iAppCodeLength.ToString();
            // X8 pads to eight uppercase hex digits, so the full 4-byte CRC always shows, e.g.
            // 0x1A2B becomes "00001A2B".
            this.tbAppCrc.Text = String.Format("{0:X8}", uAppCrc);

            // This is set after InitializeComponent because applying the "$this" resources sets
            // the form title too.
            this.Text = Resources.CheckActiveAppWithDetailsCommand_DialogTitle;      // Dialog title
        }

        /// <summary>
        /// Copies the hex value of the Safety Signature for the Safety BootApplication onto the clipboard.
        /// </summary>
        private void btnCopyAppCrc_Click(object sender, EventArgs e) {
            // This copies the displayed text, so the clipboard gets the same zero-padded hex
            // string.
            Clipboard.SetText(this.tbAppCrc.Text);
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e) {
            this.Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyBootAppInfoDialog));
            this.lbNumObjects = new System.Windows.Forms.Label();
            this.tbNumObjects = new System.Windows.Forms.TextBox();
            this.lbAppCodeLength = new System.Windows.Forms.Label();
            this.tbAppCodeLength = new System.Windows.Forms.TextBox();
            this.lbAppCodeLengthUnit = new System.Windows.Forms.Label();
            this.lbAppCrc = new System.Windows.Forms.Label();
            this.tbAppCrc = new System.Windows.Forms.TextBox();
            this.btnCopyAppCrc = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbNumObjects
            // 
            resources.ApplyResources(this.lbNumObjects, "lbNumObjects");
            this.lbNumObjects.Name = "lbNumObjects";
            // 
            // tbNumObjects
            // 
            resources.ApplyResources(this.tbNumObjects, "tbNumObjects");
            this.tbNumObjects.Name = "tbNumObjects";
            // 
            // lbAppCodeLength
            // 
            resources.ApplyResources(this.lbAppCodeLength, "lbAppCodeLength");
            this.lbAppCodeLength.Name = "lbAppCodeLength";
            // 
            // tbAppCodeLength
            // 
            resources.ApplyResources(this.tbAppCodeLength, "tbAppCodeLength");
            this.tbAppCodeLength.Name = "tbAppCodeLength";
            // 
            // lbAppCodeLengthUnit
            // 
            resources.ApplyResources(this.lbAppCodeLengthUnit, "lbAppCodeLengthUnit");
            this.lbAppCodeLengthUnit.Name = "lbAppCodeLengthUnit";
            // 
            // lbAppCrc
            // 
            resources.ApplyResources(this.lbAppCrc, "lbAppCrc");
            this.lbAppCrc.Name = "lbAppCrc";
            // 
            // tbAppCrc
            // 
            resources.ApplyResources(this.tbAppCrc, "tbAppCrc");
            this.tbAppCrc.Name = "tbAppCrc";
            // 
            // btnCopyAppCrc
            // 
            resources.ApplyResources(this.btnCopyAppCrc, "btnCopyAppCrc");
            this.btnCopyAppCrc.Name = "btnCopyAppCrc";
            this.btnCopyAppCrc.UseVisualStyleBackColor = true;
            this.btnCopyAppCrc.Click += new System.EventHandler(this.btnCopyAppCrc_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // SafetyBootAppInfoDialog
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnCopyAppCrc);
            this.Controls.Add(this.tbAppCrc);
            this.Controls.Add(this.lbAppCrc);
            this.Controls.Add(this.lbAppCodeLengthUnit);
            this.Controls.Add(this.tbAppCodeLength);
            this.Controls.Add(this.lbAppCodeLength);
            this.Controls.Add(this.tbNumObjects);
            this.Controls.Add(this.lbNumObjects);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SafetyBootAppInfoDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
