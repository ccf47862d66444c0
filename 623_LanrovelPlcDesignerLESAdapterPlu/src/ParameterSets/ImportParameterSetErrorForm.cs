/*
 * Dialog that reports problems found while importing a parameter file. It shows the file name,
 * PdbId, name and parameter count, and lists the invalid and unknown values of the file's first
 * parameter set in a read-only text box. The constructor builds the controls, so Init must run
 * after construction and before the dialog is shown. OK and Cancel set the form's DialogResult,
 * which ShowDialog returns to the caller.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets {
    public class ImportParameterSetErrorForm : Form {
        private IContainer components;
        private Button btOk;
        private Button btCancel;
        private Label label1;
        private Label label2;
        private PictureBox pictureBox1;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label lbCountParameters;
        private Label lbName;
        private Label lbPdbId;
        private Label lbFile;
        private Label label8;
        private TextBox tbErrorList;

        public ImportParameterSetErrorForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the labels from parFileInfo and reads only ParameterSets[0] of fileDataSet. Each
        /// entry becomes one line of id, a tab and its value text.
        /// </summary>
        public void Init(IParameterFileInfo parFileInfo, IParameterFileDataSet fileDataSet) {
            lbFile.Text = parFileInfo.File.Name;
            lbPdbId.Text = parFileInfo.PdbId;
            lbName.Text = parFileInfo.Name;
            lbCountParameters.Text = parFileInfo.ParameterValueCount.ToString(CultureInfo.CurrentCulture);

            var builder = new StringBuilder();
            // A section appears only when it has entries. If both lists are empty, the text box is
            // left empty.
            if (fileDataSet.ParameterSets[0].InvalidParameterValues.Count != 0) {
                builder.AppendLine(Resources.ParSetImportInvalidEntries);
                foreach (var invalidParameterValue in fileDataSet.ParameterSets[0].InvalidParameterValues) {
                    builder.Append(invalidParameterValue.Parameter.Id);
                    builder.Append("\t");
                    builder.AppendLine(invalidParameterValue.ValueText);
                }
            }

            IDictionary<ParameterId, object> unknownParameterValues = fileDataSet.ParameterSets[0].UnknownParameterValues;
            if (unknownParameterValues.Count != 0) {
                // A blank line separates the two sections only when the invalid section was
                // written. For example, one invalid P1 "abc" and one unknown P2 5 give: header,
                // P1\tabc, blank, header, P2\t5.
                if (fileDataSet.ParameterSets[0].InvalidParameterValues.Count != 0) {
                    builder.AppendLine();
                }
                builder.AppendLine(Resources.ParSetImportUnknownEntries);
                foreach (var unknownParameterValue in unknownParameterValues) {
                    // The key is appended through its object ToString.
                    builder.Append(unknownParameterValue.Key);
                    builder.Append("\t");
                    builder.AppendLine(unknownParameterValue.Value.ToString());
                }
            }

            tbErrorList.Text = builder.ToString();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the form's resource file through ApplyResources. The code
        /// sets the DialogResult values, the read-only error box and the warning image.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(ImportParameterSetErrorForm));
            btOk = new Button();
            btCancel = new Button();
            label1 = new Label();
            label2 = new Label();
            pictureBox1 = new PictureBox();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            lbCountParameters = new Label();
            lbName = new Label();
            lbPdbId = new Label();
            lbFile = new Label();
            label8 = new Label();
            tbErrorList = new TextBox();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // btOk
            // 
            resources.ApplyResources(btOk, "btOk");
            btOk.DialogResult = DialogResult.OK;
            btOk.ImageKey = Resources.LxdErrorVariableNotFound;
            btOk.Name = "btOk";
            btOk.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            resources.ApplyResources(btCancel, "btCancel");
            btCancel.DialogResult = DialogResult.Cancel;
            btCancel.ImageKey = Resources.LxdErrorVariableNotFound;
            btCancel.Name = "btCancel";
            btCancel.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.ImageKey = Resources.LxdErrorVariableNotFound;
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.ImageKey = Resources.LxdErrorVariableNotFound;
            label2.Name = "label2";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Image = (Image)Resources.ImageWarning;
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.ImageKey = Resources.LxdErrorVariableNotFound;
            label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.ImageKey = Resources.LxdErrorVariableNotFound;
            label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.ImageKey = Resources.LxdErrorVariableNotFound;
            label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.ImageKey = Resources.LxdErrorVariableNotFound;
            label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.ImageKey = Resources.LxdErrorVariableNotFound;
            label7.Name = "label7";
            // 
            // lbCountParameters
            // 
            resources.ApplyResources(lbCountParameters, "lbCountParameters");
            lbCountParameters.ImageKey = Resources.LxdErrorVariableNotFound;
            lbCountParameters.Name = "lbCountParameters";
            // 
            // lbName
            // 
            resources.ApplyResources(lbName, "lbName");
            lbName.ImageKey = Resources.LxdErrorVariableNotFound;
            lbName.Name = "lbName";
            // 
            // lbPdbId
            // 
            resources.ApplyResources(lbPdbId, "lbPdbId");
            lbPdbId.ImageKey = Resources.LxdErrorVariableNotFound;
            lbPdbId.Name = "lbPdbId";
            // 
            // lbFile
            // 
            resources.ApplyResources(lbFile, "lbFile");
            lbFile.ImageKey = Resources.LxdErrorVariableNotFound;
            lbFile.Name = "lbFile";
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            label8.ImageKey = Resources.LxdErrorVariableNotFound;
            label8.Name = "label8";
            // 
            // tbErrorList
            // 
            resources.ApplyResources(tbErrorList, "tbErrorList");
            tbErrorList.Name = "tbErrorList";
            tbErrorList.ReadOnly = true;
            // 
            // ImportParameterSetErrorForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tbErrorList);
            Controls.Add(label8);
            Controls.Add(lbCountParameters);
            Controls.Add(lbName);
            Controls.Add(lbPdbId);
            Controls.Add(lbFile);
            Controls.Add(label7);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(pictureBox1);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(btOk);
            Controls.Add(btCancel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ImportParameterSetErrorForm";
            ShowInTaskbar = false;
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
