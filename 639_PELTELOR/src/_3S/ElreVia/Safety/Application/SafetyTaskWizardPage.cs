/*
 * A user control serving as a wizard page, with a read-only name box and an editable comment box,
 * both laid out and labelled from the class's resources. The constructor builds the controls and
 * then puts a localized task-name string into the name box. Callers read and write the comment
 * through Comment, and online help returns a fixed topic URL with no keyword.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using _3S.ElreVia;
using _3S.ElreVia.Safety;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Commands;

namespace _3S.ElreVia.Safety.Application
{
    public class SafetyTaskWizardPage : UserControl, IHasAssociatedOnlineHelpTopic
    {
        // Child controls
        private System.Windows.Forms.TextBox _textComment;
        private System.Windows.Forms.Label _labelComment;
        private System.Windows.Forms.TextBox _textBoxName;
        private System.Windows.Forms.Label _labelName;


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first, because ObjectNameControl returns the field it
        /// creates and would otherwise be null.
        /// </summary>
        public SafetyTaskWizardPage()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Update control from localized resources

            ObjectNameControl.Text = StringsSafety.S_TASK_NAME;
        }

        /// <summary>
        /// The name box is set read-only during setup, so its text is filled only from code.
        /// </summary>
        public Control ObjectNameControl
        {
            get { return _textBoxName; }
        }

        /// <summary>
        /// Reads and writes the comment box's Text directly, with no caching or validation here.
        /// </summary>
        public string Comment 
        {
            get { return _textComment.Text; }
            set { _textComment.Text = value; }
        }

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return OnlineHelpTopics.CTRL_TASK_EDITOR;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only non-null when the setup code adds container-owned components.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyTaskWizardPage));
            this._textComment = new System.Windows.Forms.TextBox();
            this._labelComment = new System.Windows.Forms.Label();
            this._textBoxName = new System.Windows.Forms.TextBox();
            this._labelName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _textComment
            // 
            resources.ApplyResources(this._textComment, "_textComment");
            this._textComment.Name = "_textComment";
            // 
            // _labelComment
            // 
            resources.ApplyResources(this._labelComment, "_labelComment");
            this._labelComment.Name = "_labelComment";
            // 
            // _textBoxName
            // 
            resources.ApplyResources(this._textBoxName, "_textBoxName");
            this._textBoxName.Name = "_textBoxName";
            this._textBoxName.ReadOnly = true;
            // 
            // _labelName
            // 
            resources.ApplyResources(this._labelName, "_labelName");
            this._labelName.Name = "_labelName";
            // 
            // SafetyTaskWizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._textComment);
            this.Controls.Add(this._labelComment);
            this.Controls.Add(this._textBoxName);
            this.Controls.Add(this._labelName);
            this.Name = "SafetyTaskWizardPage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
