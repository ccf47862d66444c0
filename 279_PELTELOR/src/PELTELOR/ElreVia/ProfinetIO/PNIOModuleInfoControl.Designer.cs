namespace PELTELOR.ElreVia.ProfinetIO
{
    partial class PNIOModuleInfoControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PNIOModuleInfoControl));
            this._tbSlotNumber = new System.Windows.Forms.TextBox();
            this._tbIdentNumber = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.moduleInformationLabel = new System.Windows.Forms.Label();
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
            // moduleInformationLabel
            // 
            resources.ApplyResources(this.moduleInformationLabel, "moduleInformationLabel");
            this.moduleInformationLabel.Name = "moduleInformationLabel";
            // 
            // PNIOModuleInfoControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.moduleInformationLabel);
            this.Controls.Add(this._tbSlotNumber);
            this.Controls.Add(this._tbIdentNumber);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Name = "PNIOModuleInfoControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox _tbSlotNumber;
        private System.Windows.Forms.TextBox _tbIdentNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label moduleInformationLabel;
    }
}
