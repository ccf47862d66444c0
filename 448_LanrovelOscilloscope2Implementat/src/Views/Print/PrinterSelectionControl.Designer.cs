using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views.Print
{
    partial class PrinterSelectionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof (PrinterSelectionControl));
            this.groupBoxPrinter = new System.Windows.Forms.GroupBox();
            this.btnProperties = new Button();
            this.lblComment = new Label();
            this.lblWhere = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.lblStatus = new Label();
            this.label3 = new Label();
            this.lblType = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.comboPrinter = new ComboBox();
            this.toolTip1 = new ToolTip(this.components);
            this.groupBoxPrinter.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPrinter
            // 
            this.groupBoxPrinter.Controls.Add(this.btnProperties);
            this.groupBoxPrinter.Controls.Add(this.lblComment);
            this.groupBoxPrinter.Controls.Add(this.lblWhere);
            this.groupBoxPrinter.Controls.Add(this.label1);
            this.groupBoxPrinter.Controls.Add(this.label2);
            this.groupBoxPrinter.Controls.Add(this.lblStatus);
            this.groupBoxPrinter.Controls.Add(this.label3);
            this.groupBoxPrinter.Controls.Add(this.lblType);
            this.groupBoxPrinter.Controls.Add(this.label4);
            this.groupBoxPrinter.Controls.Add(this.label5);
            this.groupBoxPrinter.Controls.Add(this.comboPrinter);
            resources.ApplyResources(this.groupBoxPrinter, "groupBoxPrinter");
            this.groupBoxPrinter.Name = "groupBoxPrinter";
            this.groupBoxPrinter.TabStop = false;
            // 
            // btnProperties
            // 
            resources.ApplyResources(this.btnProperties, "btnProperties");
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Click += new EventHandler(this.btnProperties_Click);
            // 
            // lblComment
            // 
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.Name = "lblComment";
            // 
            // lblWhere
            // 
            this.lblWhere.AutoEllipsis = true;
            resources.ApplyResources(this.lblWhere, "lblWhere");
            this.lblWhere.Name = "lblWhere";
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
            // lblStatus
            // 
            resources.ApplyResources(this.lblStatus, "lblStatus");
            this.lblStatus.Name = "lblStatus";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // comboPrinter
            // 
            this.comboPrinter.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboPrinter, "comboPrinter");
            this.comboPrinter.Name = "comboPrinter";
            this.comboPrinter.SelectedIndexChanged += new EventHandler(this.comboPrinter_SelectedIndexChanged);
            // 
            // PrinterSelectionControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBoxPrinter);
            this.Name = "PrinterSelectionControl";
            resources.ApplyResources(this, "$this");
            this.groupBoxPrinter.ResumeLayout(false);
            this.groupBoxPrinter.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxPrinter;
        private Button btnProperties;
        private Label lblComment;
        private Label lblWhere;
        private Label label1;
        private Label label2;
        private Label lblStatus;
        private Label label3;
        private Label lblType;
        private Label label4;
        private Label label5;
        private ComboBox comboPrinter;
        private ToolTip toolTip1;
    }
}
