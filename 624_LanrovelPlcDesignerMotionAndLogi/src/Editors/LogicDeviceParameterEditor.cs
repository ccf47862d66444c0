/*
 * Shows a connector's I/O mapping parameter as a choice between manual and automatic mapping, and
 * writes the user's choice back to it. ConnectorEditorFrameAssigned reads the parameter, checks
 * the matching radio button and stores the parameter id in both buttons' Tag.
 * OnCheckChangedIOMapping later uses that Tag to find the parameter again. The ignore flag
 * suppresses the handler while the radio buttons are set from stored data, so loading never writes
 * back.
 */
#region Using directives

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;

#endregion

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors
{
    public class LogicDeviceParameterEditor : UserControl, IEditorPage
    {
        private IConnectorEditor editor = null;
        /// <summary>
        /// True only while ConnectorEditorFrameAssigned sets the radio buttons, so
        /// OnCheckChangedIOMapping skips the CheckedChanged events that those assignments raise.
        /// </summary>
        private bool bIngnoreChangeForControlEvents = false;

        private IContainer components = null;
        private GroupBox groupBox1;
        private RadioButton rbAutomaticMapping;
        private RadioButton rbManualMapping;
        private Label label1;
        private Label label2;

        public LogicDeviceParameterEditor(IConnectorEditor editor, IConnector connector)
        {
            InitializeComponent();
            this.editor = editor;

        }

        public void ConnectorEditorFrameAssigned()
        {
            if (editor.ConnectorEditorFrame == null)
            {
                return;
            }
            bIngnoreChangeForControlEvents = true;

            IParameter parUseIoMapping = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).HostParameterSet.GetParameter(Common.PAR_ID_USE_IO_MAPPING);
            if (parUseIoMapping != null && parUseIoMapping.Value != null)
            {
                Int16 value = 0;
                // A value of 0 selects manual mapping, and any other number, such as 1 or 5,
                // selects automatic. Text that fails to parse leaves both buttons as they were.
                if (Int16.TryParse(parUseIoMapping.Value, out value))
                {
                    if (value == 0)
                    {
                        rbManualMapping.Checked = true;
                    }
                    else
                    {
                        rbAutomaticMapping.Checked = true;
                    }
                }
                // The Tag is set only when the parameter exists with a value, and the change
                // handler reads the id back from rbAutomaticMapping.Tag.
                rbManualMapping.Tag = Common.PAR_ID_USE_IO_MAPPING;
                rbAutomaticMapping.Tag = rbManualMapping.Tag;
            }

            bIngnoreChangeForControlEvents = false;
        }

        public Control Control => this;

        public Icon Icon => null;

        public string PageName => Resources.TabName;

        private void OnCheckChangedIOMapping(object sender, EventArgs e)
        {
            if (bIngnoreChangeForControlEvents)
            {
                return;
            }

            // get checked parameter
            IParameter checkedPar = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).HostParameterSet.GetParameter(Convert.ToInt32(rbAutomaticMapping.Tag));

            // Do nothing if nothing has changed
            if (checkedPar == null)
                return;
            // Int16.TryParse sets value to 0 when parsing fails, so unparsable text is treated as
            // manual mapping.
            Int16 value = 0;
            Int16.TryParse(checkedPar.Value, out value);
            // This skips the write when automatic is chosen and the stored value is already 1.
            // Choosing manual always writes "0".
            if (value == 1 && rbAutomaticMapping.Checked)
            {
                return;
            }

            // Get parameter to change
            IParameter changingPar = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true).HostParameterSet.GetParameter(Convert.ToInt32(rbAutomaticMapping.Tag));
            // The parameter is fetched again here with true as GetConnector's second argument,
            // unlike the lookup above, because this is the instance that gets changed.
            if (changingPar == null)
            {
                return;
            }
            if (rbAutomaticMapping.Checked)
            {
                changingPar.Value = "1";
            }
            else
            {
                changingPar.Value = "0";
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only rbManualMapping is wired to the handler. Both buttons share groupBox1, so checking
        /// either one flips rbManualMapping.Checked, which raises the single event.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogicDeviceParameterEditor));
            this.groupBox1 = new GroupBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.rbAutomaticMapping = new RadioButton();
            this.rbManualMapping = new RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.rbAutomaticMapping);
            this.groupBox1.Controls.Add(this.rbManualMapping);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // rbAutomaticMapping
            // 
            resources.ApplyResources(this.rbAutomaticMapping, "rbAutomaticMapping");
            this.rbAutomaticMapping.Name = "rbAutomaticMapping";
            this.rbAutomaticMapping.TabStop = true;
            this.rbAutomaticMapping.UseVisualStyleBackColor = true;
            // 
            // rbManualMapping
            // 
            resources.ApplyResources(this.rbManualMapping, "rbManualMapping");
            this.rbManualMapping.Name = "rbManualMapping";
            this.rbManualMapping.TabStop = true;
            this.rbManualMapping.UseVisualStyleBackColor = true;
            this.rbManualMapping.CheckedChanged += new EventHandler(this.OnCheckChangedIOMapping);
            // 
            // LogicDeviceParameterEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "LogicDeviceParameterEditor";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
