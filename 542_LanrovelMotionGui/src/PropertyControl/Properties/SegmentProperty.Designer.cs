namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    partial class SegmentProperty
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegmentProperty));
            this.labelXPosition = new System.Windows.Forms.Label();
            this.tbxXPostion = new System.Windows.Forms.TextBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lockPosition = new System.Windows.Forms.Button();
            this.labelXUnit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // labelXPosition
            // 
            resources.ApplyResources(this.labelXPosition, "labelXPosition");
            this.errorProvider.SetError(this.labelXPosition, resources.GetString("labelXPosition.Error"));
            this.errorProvider.SetIconAlignment(this.labelXPosition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelXPosition.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.labelXPosition, ((int)(resources.GetObject("labelXPosition.IconPadding"))));
            this.labelXPosition.Name = "labelXPosition";
            this.toolTip.SetToolTip(this.labelXPosition, resources.GetString("labelXPosition.ToolTip"));
            // 
            // tbxXPostion
            // 
            resources.ApplyResources(this.tbxXPostion, "tbxXPostion");
            this.errorProvider.SetError(this.tbxXPostion, resources.GetString("tbxXPostion.Error"));
            this.errorProvider.SetIconAlignment(this.tbxXPostion, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("tbxXPostion.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.tbxXPostion, ((int)(resources.GetObject("tbxXPostion.IconPadding"))));
            this.tbxXPostion.Name = "tbxXPostion";
            this.toolTip.SetToolTip(this.tbxXPostion, resources.GetString("tbxXPostion.ToolTip"));
            this.tbxXPostion.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxPosition_KeyDown);
            this.tbxXPostion.MouseLeave += new System.EventHandler(this.tbxPosition_MouseLeave);
            this.tbxXPostion.MouseHover += new System.EventHandler(this.tbxPosition_MouseHover);
            this.tbxXPostion.Validating += new System.ComponentModel.CancelEventHandler(this.Control_Validating);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            resources.ApplyResources(this.errorProvider, "errorProvider");
            // 
            // lockPosition
            // 
            resources.ApplyResources(this.lockPosition, "lockPosition");
            this.lockPosition.BackColor = System.Drawing.SystemColors.Control;
            this.errorProvider.SetError(this.lockPosition, resources.GetString("lockPosition.Error"));
            this.lockPosition.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.lockPosition.FlatAppearance.BorderSize = 0;
            this.lockPosition.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
            this.lockPosition.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.lockPosition.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.errorProvider.SetIconAlignment(this.lockPosition, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("lockPosition.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.lockPosition, ((int)(resources.GetObject("lockPosition.IconPadding"))));
            this.lockPosition.Image = global::Lanrovel.Motion.Gui.Properties.Resources.ImageResource26;
            this.lockPosition.Name = "lockPosition";
            this.toolTip.SetToolTip(this.lockPosition, resources.GetString("lockPosition.ToolTip"));
            this.lockPosition.UseVisualStyleBackColor = false;
            this.lockPosition.Click += new System.EventHandler(this.lockPosition_Click);
            // 
            // labelXUnit
            // 
            resources.ApplyResources(this.labelXUnit, "labelXUnit");
            this.errorProvider.SetError(this.labelXUnit, resources.GetString("labelXUnit.Error"));
            this.errorProvider.SetIconAlignment(this.labelXUnit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelXUnit.IconAlignment"))));
            this.errorProvider.SetIconPadding(this.labelXUnit, ((int)(resources.GetObject("labelXUnit.IconPadding"))));
            this.labelXUnit.Name = "labelXUnit";
            this.toolTip.SetToolTip(this.labelXUnit, resources.GetString("labelXUnit.ToolTip"));
            // 
            // SegmentProperty
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lockPosition);
            this.Controls.Add(this.labelXUnit);
            this.Controls.Add(this.tbxXPostion);
            this.Controls.Add(this.labelXPosition);
            this.errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "SegmentProperty";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label labelXPosition;
        private System.Windows.Forms.TextBox tbxXPostion;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label labelXUnit;
        private System.Windows.Forms.Button lockPosition;
    }
}
