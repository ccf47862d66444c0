namespace PELTELOR.ElreVia.ProfinetIO
{
    partial class PNIOSubmoduleParametersPage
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PNIOSubmoduleParametersPage));
            this._tbSlotNumber = new System.Windows.Forms.TextBox();
            this._tbIdentNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._submoduleInfoLabel = new System.Windows.Forms.Label();
            this._userParametersLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._userParameterPanel = new System.Windows.Forms.Panel();
            this._userParameterControl = new PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel.SuspendLayout();
            this._userParameterPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tbSlotNumber
            // 
            resources.ApplyResources(this._tbSlotNumber, "_tbSlotNumber");
            this._tbSlotNumber.Name = "_tbSlotNumber";
            this._tbSlotNumber.ReadOnly = true;
            // 
            // _tbIdentNumber
            // 
            resources.ApplyResources(this._tbIdentNumber, "_tbIdentNumber");
            this._tbIdentNumber.Name = "_tbIdentNumber";
            this._tbIdentNumber.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _submoduleInfoLabel
            // 
            resources.ApplyResources(this._submoduleInfoLabel, "_submoduleInfoLabel");
            this._submoduleInfoLabel.Name = "_submoduleInfoLabel";
            // 
            // _userParametersLabel
            // 
            resources.ApplyResources(this._userParametersLabel, "_userParametersLabel");
            this._userParametersLabel.Name = "_userParametersLabel";
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this._userParameterPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // _userParameterPanel
            // 
            resources.ApplyResources(this._userParameterPanel, "_userParameterPanel");
            this._userParameterPanel.Controls.Add(this._userParameterControl);
            this._userParameterPanel.Controls.Add(this._userParametersLabel);
            this._userParameterPanel.Name = "_userParameterPanel";
            // 
            // _userParameterControl
            // 
            resources.ApplyResources(this._userParameterControl, "_userParameterControl");
            this._userParameterControl.Name = "_userParameterControl";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._submoduleInfoLabel);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this._tbSlotNumber);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this._tbIdentNumber);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // PNIOSubmoduleParametersPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "PNIOSubmoduleParametersPage";
            resources.ApplyResources(this, "$this");
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this._userParameterPanel.ResumeLayout(false);
            this._userParameterPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl _userParameterControl;
        private System.Windows.Forms.TextBox _tbIdentNumber;
        private System.Windows.Forms.TextBox _tbSlotNumber;
        private System.Windows.Forms.Label _submoduleInfoLabel;
        private System.Windows.Forms.Label _userParametersLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel _userParameterPanel;
        private System.Windows.Forms.Panel panel1;
    }
}
