using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    partial class CoeffPolynomialProperty
    {
        private IContainer components;
        private ErrorProvider errorProvider;
        private Panel panel1;
        private FlowLayoutPanel panel3;
        private Panel topPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CoeffPolynomialProperty));
            errorProvider = new ErrorProvider(components);
            panel1 = new Panel();
            panel3 = new FlowLayoutPanel();
            topPanel = new Panel();
            ((ISupportInitialize)errorProvider).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            errorProvider.ContainerControl = this;
            panel1.Controls.Add(panel3);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            resources.ApplyResources(panel3, "panel3");
            panel3.Name = "panel3";
            resources.ApplyResources(topPanel, "topPanel");
            topPanel.Name = "topPanel";
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(topPanel);
            Controls.Add(panel1);
            Name = "CoeffPolynomialProperty";
            Resize += new System.EventHandler(CustomPropertyControl_Resize);
            ((ISupportInitialize)errorProvider).EndInit();
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
