/*
 * Adds a device and comment preview to a file-open dialog built on OpenFileDialogExtended. When
 * the selected file name changes, both read-only boxes are cleared. If the file exists, it is
 * loaded as XML, and the first Record's DeviceName attribute and the first Comment's text under
 * the top-level Trend element are shown, trimmed. Folder changes and closing the dialog only clear
 * the boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Lanrovel.Datalogger.Core.Controls
{
    public class OpenDialogComment : OpenFileDialogExtended
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.Panel pnlDevice;
        private System.Windows.Forms.Panel pnlMid;
        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox txtDevice;
        private System.Windows.Forms.TextBox txtComment;

        public OpenDialogComment()
        {
            InitializeComponent();
        }

        internal override void OnFileNameChanged(string fileName)
        {
            // Clearing first means a file with no device or comment, or one that fails to parse,
            // never shows values left from the previous selection.
            txtComment.Text = string.Empty;
            txtDevice.Text = string.Empty;
            if (!string.IsNullOrEmpty(fileName))
            {
                GetProjectInfo(fileName);
            }
        }

        internal override void OnFolderNameChanged(string folderName)
        {
            txtComment.Text = string.Empty;
            txtDevice.Text = string.Empty;
        }

        internal override void OnClosingDialog()
        {
            txtComment.Text = string.Empty;
            txtDevice.Text = string.Empty;
        }

        private void GetProjectInfo(string fileName)
        {
            try
            {
                FileInfo file = new FileInfo(fileName);
                if (!file.Exists)
                {
                    return;
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, the loader does not fetch external DTDs or entities that the
                // file refers to.
                doc.XmlResolver = null;
                doc.Load(fileName);

                // Only the first Record found anywhere below Trend is used, and a blank DeviceName
                // leaves the box empty; for example, " Pump1 " shows as "Pump1".
                XmlNode docNode = doc.SelectSingleNode("Trend//Record");
                if (docNode != null)
                {
                    XmlAttribute attribute = docNode.Attributes["DeviceName"];
                    if (attribute != null)
                    {
                        string devName = attribute.Value;
                        if (devName != null)
                        {
                            devName = devName.Trim();
                            if (!string.IsNullOrEmpty(devName))
                            {
                                txtDevice.Text = devName;
                            }
                        }
                    }
                }

                docNode = doc.SelectSingleNode("Trend//Comment");
                if (docNode != null)
                {
                    string commentText = docNode.InnerText;
                    if (commentText != null)
                    {
                        commentText = commentText.Trim();
                        if (!string.IsNullOrEmpty(commentText))
                        {
                            txtComment.Text = commentText;
                        }
                    }
                }
                // This is reached only after a successful parse, so a missing or whitespace-only
                // Comment shows Strings.NoComment, while a malformed file leaves the box empty.
                if (string.IsNullOrEmpty(txtComment.Text.Trim()))
                {
                    txtComment.Text = Strings.NoComment;
                }
            }
            catch (XmlException)
            {
                // A file that is not well-formed XML leaves both boxes empty.
            }
            finally
            {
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
        /// Each control takes its size, position and text from the form's resource file through
        /// ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenDialogComment));
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblDevice = new System.Windows.Forms.Label();
            this.pnlDevice = new System.Windows.Forms.Panel();
            this.txtDevice = new System.Windows.Forms.TextBox();
            this.pnlMid = new System.Windows.Forms.Panel();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.pnlTop.SuspendLayout();
            this.pnlDevice.SuspendLayout();
            this.pnlMid.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTop.Controls.Add(this.lblDevice);
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Name = "pnlTop";
            // 
            // lblDevice
            // 
            resources.ApplyResources(this.lblDevice, "lblDevice");
            this.lblDevice.Name = "lblDevice";
            // 
            // pnlDevice
            // 
            this.pnlDevice.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDevice.Controls.Add(this.txtDevice);
            resources.ApplyResources(this.pnlDevice, "pnlDevice");
            this.pnlDevice.Name = "pnlDevice";
            // 
            // txtDevice
            // 
            this.txtDevice.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtDevice, "txtDevice");
            this.txtDevice.Name = "txtDevice";
            this.txtDevice.ReadOnly = true;
            // 
            // pnlMid
            // 
            this.pnlMid.BackColor = System.Drawing.SystemColors.Control;
            this.pnlMid.Controls.Add(this.lblComment);
            resources.ApplyResources(this.pnlMid, "pnlMid");
            this.pnlMid.Name = "pnlMid";
            // 
            // lblComment
            // 
            resources.ApplyResources(this.lblComment, "lblComment");
            this.lblComment.Name = "lblComment";
            // 
            // txtComment
            // 
            this.txtComment.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.txtComment, "txtComment");
            this.txtComment.Name = "txtComment";
            this.txtComment.ReadOnly = true;
            // 
            // OpenDialogComment
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.pnlMid);
            this.Controls.Add(this.pnlDevice);
            this.Controls.Add(this.pnlTop);
            this.Name = "OpenDialogComment";
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlDevice.ResumeLayout(false);
            this.pnlDevice.PerformLayout();
            this.pnlMid.ResumeLayout(false);
            this.pnlMid.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
