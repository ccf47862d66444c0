/*
 * A WinForms parameter dialog page for load-loss detection. Its designer-built parameter controls
 * are bound to the parameter monitor, its labels get device texts in Initialize, and a warning
 * icon is shown or hidden by a digital-input warning indicator. Initialize must run before OnShow,
 * because OnShow subscribes to and activates the indicator that Initialize creates. OnHide
 * reverses that, and Dispose releases the indicator. The indicator's event may arrive off the UI
 * thread, so the handler stores the flag and marshals the visibility update.
 */
#region using

using System;
using System.Drawing;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

#endregion

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection
{
    public class LossOfLoadDetectionCtrl : ParameterDialogBase
    {
        /// <summary>
        /// Created in Initialize and null before it, so calling OnShow or OnHide first would throw
        /// a NullReferenceException.
        /// </summary>
        private MultipleDigitalInputWarningIndicator warningIndicator;

        /// <summary>
        /// Index 0x2631, subindex 6; Initialize looks up this parameter's value text for 0x53 to
        /// fill labelLossOfLoad.
        /// </summary>
        private static readonly IndexId ParameterId2631Sub6 = new IndexId(0x2631, 6);
        /// <summary>
        /// Last state reported by the indicator; it stays false until the first event, so the icon
        /// starts hidden.
        /// </summary>
        private bool canIndicateWarning;

        public LossOfLoadDetectionCtrl()
        {
            InitializeComponent();
        }

        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);

            this.linkLabel_FunctionIO.Text = Defines.GetDisplayName("PdIdFunctionAndIoSetup");

            this.labelLossOfLoad.Text = Defines.GetParameterValueName(device, ParameterId2631Sub6, 0x53);

            this.warningIndicator = new MultipleDigitalInputWarningIndicator(device);
        }

        public override void OnShow()
        {
            this.warningIndicator.IndicateWarning += this.WarningIndicator_OnIndicateWarning;
            this.warningIndicator.Activate();
            // Applies the stored flag at once, so the icon shows the last known state instead of
            // waiting for the next event.
            this.UpdateWarningPictureBoxVisibility();

            base.OnShow();
        }

        private void WarningIndicator_OnIndicateWarning(object sender, IndicateWarningEventArgs e)
        {
            this.canIndicateWarning = e.CanIndicateWarning;

            // The flag is written before this branch so both paths read the same value, and Invoke
            // runs the update synchronously on the UI thread because WinForms controls must not be
            // touched from other threads.
            if (this.pictureBoxWarning.InvokeRequired)
            {
                this.pictureBoxWarning.Invoke((Action)this.UpdateWarningPictureBoxVisibility);
            }
            else
            {
                this.UpdateWarningPictureBoxVisibility();
            }
        }

        private void UpdateWarningPictureBoxVisibility()
        {
            this.pictureBoxWarning.Visible = this.canIndicateWarning;
        }

        public override void OnHide()
        {
            // Stops the indicator, then detaches the handler added in OnShow, so repeated show and
            // hide cycles never leave duplicate subscriptions.
            this.warningIndicator.Deactivate();
            this.warningIndicator.IndicateWarning -= this.WarningIndicator_OnIndicateWarning;
            base.OnHide();
        }

        #region User controls events

        private void linkLabel_FunctionIO_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ParameterDialogContainer.NavigateTo("PdIdFunctionAndIoSetup");
        }

        /// <summary>
        /// Wired in InitializeComponent to the link on parCtrl_6075.
        /// </summary>
        private void parCtrl_6075_LinkClicked(object sender, EventArgs e)
        {
            ParameterDialogContainer.NavigateTo("PdIdAdvancedMotorSetup");
        }

        #endregion

        #region IDisposable implementation 
        /// <summary>
        /// The null check covers disposing a control whose Initialize never ran, and managed
        /// members are released only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (warningIndicator != null)
                {
                    warningIndicator.Dispose();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LossOfLoadDetectionCtrl));
            this.labelText1 = new System.Windows.Forms.Label();
            this.parCtrl_6075 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl_6078 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label1 = new System.Windows.Forms.Label();
            this.linkLabel_FunctionIO = new System.Windows.Forms.LinkLabel();
            this.parCtrl_4006_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrl_4006_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelLossOfLoad = new System.Windows.Forms.Label();
            this.referenceNumberControl2 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
            this.referenceNumberControl1 = new Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // labelText1
            // 
            resources.ApplyResources(this.labelText1, "labelText1");
            this.labelText1.Name = "labelText1";
            // 
            // parCtrl_6075
            // 
            this.parCtrl_6075.LinkEnabled = true;
            resources.ApplyResources(this.parCtrl_6075, "parCtrl_6075");
            this.parCtrl_6075.Name = "parCtrl_6075";
            this.parCtrl_6075.ParameterId = "I6075";
            this.parCtrl_6075.ParameterMonitor = this.parameterMonitorComponent;
            this.parCtrl_6075.LinkClicked += new System.EventHandler<EventArgs>(this.parCtrl_6075_LinkClicked);
            // 
            // parCtrl_6078
            // 
            resources.ApplyResources(this.parCtrl_6078, "parCtrl_6078");
            this.parCtrl_6078.Name = "parCtrl_6078";
            this.parCtrl_6078.ParameterId = "I6078";
            this.parCtrl_6078.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // linkLabel_FunctionIO
            // 
            resources.ApplyResources(this.linkLabel_FunctionIO, "linkLabel_FunctionIO");
            this.linkLabel_FunctionIO.Name = "linkLabel_FunctionIO";
            this.linkLabel_FunctionIO.TabStop = true;
            this.linkLabel_FunctionIO.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_FunctionIO_LinkClicked);
            // 
            // parCtrl_4006_1
            // 
            resources.ApplyResources(this.parCtrl_4006_1, "parCtrl_4006_1");
            this.parCtrl_4006_1.Name = "parCtrl_4006_1";
            this.parCtrl_4006_1.ParameterId = "I4006:001";
            this.parCtrl_4006_1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrl_4006_2
            // 
            resources.ApplyResources(this.parCtrl_4006_2, "parCtrl_4006_2");
            this.parCtrl_4006_2.Name = "parCtrl_4006_2";
            this.parCtrl_4006_2.ParameterId = "I4006:002";
            this.parCtrl_4006_2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection.Resource.Loss_of_load_450x275;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // labelLossOfLoad
            // 
            resources.ApplyResources(this.labelLossOfLoad, "labelLossOfLoad");
            this.labelLossOfLoad.Name = "labelLossOfLoad";
            // 
            // referenceNumberControl2
            // 
            resources.ApplyResources(this.referenceNumberControl2, "referenceNumberControl2");
            this.referenceNumberControl2.Name = "referenceNumberControl2";
            this.referenceNumberControl2.ReferenceNumber = 2;
            // 
            // referenceNumberControl1
            // 
            resources.ApplyResources(this.referenceNumberControl1, "referenceNumberControl1");
            this.referenceNumberControl1.Name = "referenceNumberControl1";
            this.referenceNumberControl1.ReferenceNumber = 1;
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.LossOfLoadDetection.Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxWarning, resources.GetString("pictureBoxWarning.ToolTip"));
            // 
            // $this
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.labelLossOfLoad);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.parCtrl_4006_2);
            this.Controls.Add(this.referenceNumberControl2);
            this.Controls.Add(this.parCtrl_4006_1);
            this.Controls.Add(this.referenceNumberControl1);
            this.Controls.Add(this.linkLabel_FunctionIO);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.parCtrl_6078);
            this.Controls.Add(this.parCtrl_6075);
            this.Controls.Add(this.labelText1);
            this.Name = "LossOfLoadDetectionCtrl";
            this.Controls.SetChildIndex(this.labelText1, 0);
            this.Controls.SetChildIndex(this.parCtrl_6075, 0);
            this.Controls.SetChildIndex(this.parCtrl_6078, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.linkLabel_FunctionIO, 0);
            this.Controls.SetChildIndex(this.referenceNumberControl1, 0);
            this.Controls.SetChildIndex(this.parCtrl_4006_1, 0);
            this.Controls.SetChildIndex(this.referenceNumberControl2, 0);
            this.Controls.SetChildIndex(this.parCtrl_4006_2, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.labelLossOfLoad, 0);
            this.Controls.SetChildIndex(this.pictureBoxWarning, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Owns the tooltip and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelText1;
        private ParameterControl parCtrl_6075;
        private ParameterControl parCtrl_6078;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel linkLabel_FunctionIO;
        private Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl referenceNumberControl1;
        private ParameterControl parCtrl_4006_1;
        private ParameterControl parCtrl_4006_2;
        private Lanrovel.Gui.GraphicsToolbox.ReferenceNumberControl referenceNumberControl2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labelLossOfLoad;
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.ToolTip toolTip;

    }
}
