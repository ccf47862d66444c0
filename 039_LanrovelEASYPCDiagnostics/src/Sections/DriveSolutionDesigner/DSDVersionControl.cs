/*
 * Shows one DSD version's registration name, company, hardware id and code in read-only text
 * boxes, and lists its data file names. Choosing a name fetches that file from the diagnostics
 * report using the version information's Report, SectionName and Version. The file's whole text is
 * then shown in a read-only rich text box.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.DriveSolutionDesigner
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    #endregion

    internal class DSDVersionControl : UserControl
    {
        /// <summary>
        /// Only the second constructor sets this. The parameterless one leaves it null and the file
        /// list empty.
        /// </summary>
        private readonly DSDVersionInformation dsdVersionInformation;

        #region Private fields

        private IContainer components;

        private ListBox listBoxFiles;

        private RichTextBox richTextBoxFile;

        private GroupBox groupBoxAppFiles;

        private GroupBox groupBoxRegistration;

        private TextBox textBoxRegistrationCode;

        private Label label4;

        private TextBox textBoxHardwareId;

        private Label label3;

        private TextBox textBoxCompany;

        private Label label2;

        private TextBox textBoxName;

        private Label label1;
        
        #endregion

        #region Constructors and Destructors

        public DSDVersionControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the child controls exist before Initialize
        /// fills them.
        /// </summary>
        public DSDVersionControl(DSDVersionInformation dsdVersionInformation) : this()
        {
            this.dsdVersionInformation = dsdVersionInformation;

            this.Initialize();
        }
        #endregion

        private void Initialize()
        {
            this.textBoxName.Text = this.dsdVersionInformation.RegistrationName;
            this.textBoxCompany.Text = this.dsdVersionInformation.RegistrationCompany;
            this.textBoxHardwareId.Text = this.dsdVersionInformation.RegistrationHardwareId;
            this.textBoxRegistrationCode.Text = this.dsdVersionInformation.RegistrationCode;
            
            // File names are listed in the order they were added to the version information.
            foreach (string message in this.dsdVersionInformation.FileNames)
            {
                this.listBoxFiles.Items.Add(message);
            }
        }

        #region Methods

        private void listBoxFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.richTextBoxFile.ScrollToCaret();
            // The box is cleared first, so it stays empty when the selection goes away or the file
            // cannot be opened.
            this.richTextBoxFile.Text = string.Empty;

            if (this.listBoxFiles.SelectedItem != null)
            {
                var fileName = this.listBoxFiles.SelectedItem.ToString();

                if (!string.IsNullOrEmpty(fileName))
                {
                    // The file is looked up by section, version and name. A null stream leaves the
                    // box empty.
                    var stream = this.dsdVersionInformation.Report.OpenFile(this.dsdVersionInformation.SectionName, this.dsdVersionInformation.Version, fileName);

                    if (stream != null)
                    {
                        // The whole stream is read as text and closed before its content goes into
                        // the already emptied box.
                        var content = new StreamReader(stream).ReadToEnd();
                        stream.Close();
                        this.richTextBoxFile.AppendText(content);
                    }
                }
            }
        }
        #endregion

        #region Dispose and InitializeComponent
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DSDVersionControl));
            this.listBoxFiles = new System.Windows.Forms.ListBox();
            this.richTextBoxFile = new System.Windows.Forms.RichTextBox();
            this.groupBoxAppFiles = new System.Windows.Forms.GroupBox();
            this.groupBoxRegistration = new System.Windows.Forms.GroupBox();
            this.textBoxRegistrationCode = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxHardwareId = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxCompany = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBoxAppFiles.SuspendLayout();
            this.groupBoxRegistration.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxFiles
            // 
            this.listBoxFiles.FormattingEnabled = true;
            resources.ApplyResources(this.listBoxFiles, "listBoxFiles");
            this.listBoxFiles.Name = "listBoxFiles";
            this.listBoxFiles.SelectedIndexChanged += new System.EventHandler(this.listBoxFiles_SelectedIndexChanged);
            // 
            // richTextBoxFile
            // 
            resources.ApplyResources(this.richTextBoxFile, "richTextBoxFile");
            this.richTextBoxFile.Name = "richTextBoxFile";
            this.richTextBoxFile.ReadOnly = true;
            // 
            // groupBoxAppFiles
            // 
            resources.ApplyResources(this.groupBoxAppFiles, "groupBoxAppFiles");
            this.groupBoxAppFiles.Controls.Add(this.listBoxFiles);
            this.groupBoxAppFiles.Controls.Add(this.richTextBoxFile);
            this.groupBoxAppFiles.Name = "groupBoxAppFiles";
            this.groupBoxAppFiles.TabStop = false;
            // 
            // groupBoxRegistration
            // 
            resources.ApplyResources(this.groupBoxRegistration, "groupBoxRegistration");
            this.groupBoxRegistration.Controls.Add(this.textBoxRegistrationCode);
            this.groupBoxRegistration.Controls.Add(this.label4);
            this.groupBoxRegistration.Controls.Add(this.textBoxHardwareId);
            this.groupBoxRegistration.Controls.Add(this.label3);
            this.groupBoxRegistration.Controls.Add(this.textBoxCompany);
            this.groupBoxRegistration.Controls.Add(this.label2);
            this.groupBoxRegistration.Controls.Add(this.textBoxName);
            this.groupBoxRegistration.Controls.Add(this.label1);
            this.groupBoxRegistration.Name = "groupBoxRegistration";
            this.groupBoxRegistration.TabStop = false;
            // 
            // textBoxRegistrationCode
            // 
            resources.ApplyResources(this.textBoxRegistrationCode, "textBoxRegistrationCode");
            this.textBoxRegistrationCode.Name = "textBoxRegistrationCode";
            this.textBoxRegistrationCode.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxHardwareId
            // 
            resources.ApplyResources(this.textBoxHardwareId, "textBoxHardwareId");
            this.textBoxHardwareId.Name = "textBoxHardwareId";
            this.textBoxHardwareId.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // textBoxCompany
            // 
            resources.ApplyResources(this.textBoxCompany, "textBoxCompany");
            this.textBoxCompany.Name = "textBoxCompany";
            this.textBoxCompany.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // DSDVersionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupBoxRegistration);
            this.Controls.Add(this.groupBoxAppFiles);
            this.Name = "DSDVersionControl";
            this.groupBoxAppFiles.ResumeLayout(false);
            this.groupBoxRegistration.ResumeLayout(false);
            this.groupBoxRegistration.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
