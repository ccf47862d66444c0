using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Commands;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Depovisitor;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.Depovisitor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProfinetIO.IOControllerWin;
using PELTELOR.ElreVia.Core.NodesService;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls {
    partial class SlaveConfigControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SlaveConfigControl));
            this._tbMACAdr = new System.Windows.Forms.TextBox();
            this._lblMACAddress = new System.Windows.Forms.Label();
            this._tbStationName = new System.Windows.Forms.TextBox();
            this.labelStationName = new System.Windows.Forms.Label();
            this._userParametersLabel = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._StationnamePanel = new System.Windows.Forms.Panel();
            this._IPParameterPanel = new System.Windows.Forms.Panel();
            this._IPParameterLabel = new System.Windows.Forms.Label();
            this._CommunicationPanel = new System.Windows.Forms.Panel();
            this._CommunicationLabel = new System.Windows.Forms.Label();
            this._StatusPanel = new System.Windows.Forms.Panel();
            this._StatusDescTextBox = new System.Windows.Forms.TextBox();
            this._StatusTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._ParameterPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.FastStartupCheckBox = new System.Windows.Forms.CheckBox();
            this.SharedDeviceCheckBox = new System.Windows.Forms.CheckBox();
            this.optionsLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._tbStationNameEncoded = new System.Windows.Forms.TextBox();
            this._IpParameterControl = new PELTELOR.ElreVia.ProfinetIO.ConfigControls.IPParameterControl();
            this._CommunicationControl = new PELTELOR.ElreVia.ProfinetIO.ConfigControls.CommunicationControl();
            this._userParameterControl = new PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl();
            this.tableLayoutPanel.SuspendLayout();
            this._StationnamePanel.SuspendLayout();
            this._IPParameterPanel.SuspendLayout();
            this._CommunicationPanel.SuspendLayout();
            this._StatusPanel.SuspendLayout();
            this._ParameterPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _tbMACAdr
            // 
            resources.ApplyResources(this._tbMACAdr, "_tbMACAdr");
            this._tbMACAdr.Name = "_tbMACAdr";
            this._tbMACAdr.ReadOnly = true;
            this._tbMACAdr.TabStop = false;
            // 
            // _lblMACAddress
            // 
            resources.ApplyResources(this._lblMACAddress, "_lblMACAddress");
            this._lblMACAddress.Name = "_lblMACAddress";
            // 
            // _tbStationName
            // 
            resources.ApplyResources(this._tbStationName, "_tbStationName");
            this._tbStationName.Name = "_tbStationName";
            // 
            // labelStationName
            // 
            resources.ApplyResources(this.labelStationName, "labelStationName");
            this.labelStationName.Name = "labelStationName";
            // 
            // _userParametersLabel
            // 
            resources.ApplyResources(this._userParametersLabel, "_userParametersLabel");
            this._userParametersLabel.Name = "_userParametersLabel";
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this._StationnamePanel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this._IPParameterPanel, 0, 2);
            this.tableLayoutPanel.Controls.Add(this._CommunicationPanel, 0, 3);
            this.tableLayoutPanel.Controls.Add(this._StatusPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this._ParameterPanel, 0, 5);
            this.tableLayoutPanel.Controls.Add(this.panel1, 0, 4);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // _StationnamePanel
            // 
            this._StationnamePanel.Controls.Add(this._tbStationNameEncoded);
            this._StationnamePanel.Controls.Add(this._tbStationName);
            this._StationnamePanel.Controls.Add(this.labelStationName);
            this._StationnamePanel.Controls.Add(this._lblMACAddress);
            this._StationnamePanel.Controls.Add(this._tbMACAdr);
            resources.ApplyResources(this._StationnamePanel, "_StationnamePanel");
            this._StationnamePanel.Name = "_StationnamePanel";
            // 
            // _IPParameterPanel
            // 
            this._IPParameterPanel.Controls.Add(this._IpParameterControl);
            this._IPParameterPanel.Controls.Add(this._IPParameterLabel);
            resources.ApplyResources(this._IPParameterPanel, "_IPParameterPanel");
            this._IPParameterPanel.Name = "_IPParameterPanel";
            // 
            // _IPParameterLabel
            // 
            resources.ApplyResources(this._IPParameterLabel, "_IPParameterLabel");
            this._IPParameterLabel.Name = "_IPParameterLabel";
            // 
            // _CommunicationPanel
            // 
            this._CommunicationPanel.Controls.Add(this._CommunicationControl);
            this._CommunicationPanel.Controls.Add(this._CommunicationLabel);
            resources.ApplyResources(this._CommunicationPanel, "_CommunicationPanel");
            this._CommunicationPanel.Name = "_CommunicationPanel";
            // 
            // _CommunicationLabel
            // 
            resources.ApplyResources(this._CommunicationLabel, "_CommunicationLabel");
            this._CommunicationLabel.Name = "_CommunicationLabel";
            // 
            // _StatusPanel
            // 
            this._StatusPanel.Controls.Add(this._StatusDescTextBox);
            this._StatusPanel.Controls.Add(this._StatusTextBox);
            this._StatusPanel.Controls.Add(this.label1);
            resources.ApplyResources(this._StatusPanel, "_StatusPanel");
            this._StatusPanel.Name = "_StatusPanel";
            // 
            // _StatusDescTextBox
            // 
            this._StatusDescTextBox.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._StatusDescTextBox, "_StatusDescTextBox");
            this._StatusDescTextBox.Name = "_StatusDescTextBox";
            this._StatusDescTextBox.ReadOnly = true;
            this._StatusDescTextBox.TabStop = false;
            // 
            // _StatusTextBox
            // 
            resources.ApplyResources(this._StatusTextBox, "_StatusTextBox");
            this._StatusTextBox.Name = "_StatusTextBox";
            this._StatusTextBox.ReadOnly = true;
            this._StatusTextBox.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _ParameterPanel
            // 
            resources.ApplyResources(this._ParameterPanel, "_ParameterPanel");
            this._ParameterPanel.Controls.Add(this._userParameterControl);
            this._ParameterPanel.Controls.Add(this._userParametersLabel);
            this._ParameterPanel.Name = "_ParameterPanel";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.FastStartupCheckBox);
            this.panel1.Controls.Add(this.SharedDeviceCheckBox);
            this.panel1.Controls.Add(this.optionsLabel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // FastStartupCheckBox
            // 
            resources.ApplyResources(this.FastStartupCheckBox, "FastStartupCheckBox");
            this.FastStartupCheckBox.Name = "FastStartupCheckBox";
            this.FastStartupCheckBox.UseVisualStyleBackColor = true;
            this.FastStartupCheckBox.CheckedChanged += new System.EventHandler(this.FastStartupCheckBox_CheckedChanged);
            // 
            // SharedDeviceCheckBox
            // 
            resources.ApplyResources(this.SharedDeviceCheckBox, "SharedDeviceCheckBox");
            this.SharedDeviceCheckBox.Name = "SharedDeviceCheckBox";
            this.SharedDeviceCheckBox.UseVisualStyleBackColor = true;
            this.SharedDeviceCheckBox.CheckedChanged += new System.EventHandler(this.SharedDeviceCheckBox_CheckedChanged);
            // 
            // optionsLabel
            // 
            resources.ApplyResources(this.optionsLabel, "optionsLabel");
            this.optionsLabel.Name = "optionsLabel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // _tbStationNameEncoded
            // 
            resources.ApplyResources(this._tbStationNameEncoded, "_tbStationNameEncoded");
            this._tbStationNameEncoded.Name = "_tbStationNameEncoded";
            this._tbStationNameEncoded.ReadOnly = true;
            // 
            // _IpParameterControl
            // 
            this._IpParameterControl.IsOnline = false;
            resources.ApplyResources(this._IpParameterControl, "_IpParameterControl");
            this._IpParameterControl.Name = "_IpParameterControl";
            // 
            // _CommunicationControl
            // 
            this._CommunicationControl.IsOnline = false;
            resources.ApplyResources(this._CommunicationControl, "_CommunicationControl");
            this._CommunicationControl.Name = "_CommunicationControl";
            // 
            // _userParameterControl
            // 
            resources.ApplyResources(this._userParameterControl, "_userParameterControl");
            this._userParameterControl.Name = "_userParameterControl";
            // 
            // SlaveConfigControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "SlaveConfigControl";
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this._StationnamePanel.ResumeLayout(false);
            this._StationnamePanel.PerformLayout();
            this._IPParameterPanel.ResumeLayout(false);
            this._IPParameterPanel.PerformLayout();
            this._CommunicationPanel.ResumeLayout(false);
            this._CommunicationPanel.PerformLayout();
            this._StatusPanel.ResumeLayout(false);
            this._StatusPanel.PerformLayout();
            this._ParameterPanel.ResumeLayout(false);
            this._ParameterPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private TextBox _tbMACAdr;
        private Label _lblMACAddress;
        private TextBox _tbStationName;
        private Label labelStationName;
        private Label _userParametersLabel;
        private TableLayoutPanel tableLayoutPanel;
        private Panel _StationnamePanel;
        private Panel _IPParameterPanel;
        private IPParameterControl _IpParameterControl;
        private Label _IPParameterLabel;
        private Panel _CommunicationPanel;
        private Label _CommunicationLabel;
        private CommunicationControl _CommunicationControl;
        private Panel _ParameterPanel;
        private PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.UserParameterControl _userParameterControl;
        private Panel _StatusPanel;
        private TextBox _StatusDescTextBox;
        private TextBox _StatusTextBox;
        private Label label1;
        private ErrorProvider errorProvider;
        private Panel panel1;
        private Label optionsLabel;
        private CheckBox FastStartupCheckBox;
        private CheckBox SharedDeviceCheckBox;
        private TextBox _tbStationNameEncoded;

    }
}
