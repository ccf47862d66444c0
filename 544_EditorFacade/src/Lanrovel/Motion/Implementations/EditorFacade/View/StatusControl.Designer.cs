using System.ComponentModel;
using System.Drawing;
namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    partial class StatusControl
    {
        public System.Windows.Forms.Panel ContentPanel
        {
            get { return _contentPanel; }
            private set { _contentPanel = value; }
        }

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
        /// I get called from the constructor to initialize the components, don't modify the contents of this routine with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ContentPanel = new System.Windows.Forms.Panel();
            this.OverlayInfo = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ContentPanel
            // 
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.Location = new Point(0, 0);
            this.ContentPanel.Name = "";
            this.ContentPanel.Size = new Size(300, 300);
            this.ContentPanel.TabIndex = 0;
            // 
            // ErrorInfo
            // 
            this.OverlayInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OverlayInfo.Location = new Point(0, 0);
            this.OverlayInfo.Name = "ErrorInfo" ;
            this.OverlayInfo.Padding = new System.Windows.Forms.Padding(8);
            this.OverlayInfo.Size = new Size(300, 300);
            this.OverlayInfo.TabIndex = 0;
            // 
            // CurveChartVisualControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ContentPanel);
            this.Controls.Add(this.OverlayInfo) ;
            this.Name = "CurveChartVisualControl";
            this.Size = new Size(300, 300);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel _contentPanel;
        private System.Windows.Forms.Panel OverlayInfo;
        private IContainer components = null;
    }
}
