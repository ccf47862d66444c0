/*
 * Shows one warning section as a bold header label docked at the top, above a borderless,
 * read-only rich text box that fills the rest of the control and holds the section's formatted
 * message.
 */
using Lanrovel.Gui.Information;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.AddIn.EASYStarter.Devicec500.FunctionExtensions
{
    public class DeviceDescriptionWarningControl : UserControl
    {
        private IContainer components;
        private Panel pnlWarningDetails;
        private RichTextBox richTextBoxWarningMsg;
        private Label lblHeader;
        private SaveFileDialog saveFileDialog;

        public DeviceDescriptionWarningControl(Section warningSection)
        {
            // The label and rich text box are created here, so this call must come before the
            // header and message are assigned.
            InitializeComponent();
            lblHeader.Text = warningSection.Header;
            // The message must be RTF markup, because the Rtf setter rejects text that is not
            // valid RTF.
            richTextBoxWarningMsg.Rtf = warningSection.WarningMessage;
        }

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
            pnlWarningDetails = new Panel();
            richTextBoxWarningMsg = new RichTextBox();
            lblHeader = new Label();
            saveFileDialog = new SaveFileDialog();
            pnlWarningDetails.SuspendLayout();
            SuspendLayout();
            // 
            // pnlWarningDetails
            // 
            pnlWarningDetails.AutoScroll = true;
            pnlWarningDetails.Controls.Add(richTextBoxWarningMsg);
            pnlWarningDetails.Dock = DockStyle.Fill;
            pnlWarningDetails.Location = new Point(0, 33);
            pnlWarningDetails.Name = "pnlWarningDetails";
            pnlWarningDetails.Padding = new Padding(20, 0, 0, 0);
            pnlWarningDetails.Size = new Size(675, 273);
            pnlWarningDetails.TabIndex = 6;
            // 
            // richTextBoxWarningMsg
            // 
            richTextBoxWarningMsg.BackColor = SystemColors.Control;
            richTextBoxWarningMsg.BorderStyle = BorderStyle.None;
            richTextBoxWarningMsg.Dock = DockStyle.Fill;
            richTextBoxWarningMsg.Location = new Point(20, 0);
            richTextBoxWarningMsg.Margin = new Padding(0);
            richTextBoxWarningMsg.Name = "richTextBoxWarningMsg";
            richTextBoxWarningMsg.ReadOnly = true;
            richTextBoxWarningMsg.ScrollBars = RichTextBoxScrollBars.None;
            richTextBoxWarningMsg.ShortcutsEnabled = false;
            richTextBoxWarningMsg.Size = new Size(655, 273);
            richTextBoxWarningMsg.TabIndex = 1;
            richTextBoxWarningMsg.TabStop = false;
            richTextBoxWarningMsg.Text = "";
            // 
            // lblHeader
            // 
            lblHeader.AutoSize = true;
            lblHeader.Dock = DockStyle.Top;
            lblHeader.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
            lblHeader.ImeMode = ImeMode.NoControl;
            lblHeader.Location = new Point(0, 0);
            lblHeader.Name = "lblHeader";
            lblHeader.Padding = new Padding(0, 0, 0, 20);
            lblHeader.Size = new Size(41, 33);
            lblHeader.TabIndex = 5;
            lblHeader.Text = "label1";
            // 
            // saveFileDialog
            // 
            saveFileDialog.Filter = "*.lpk|*.lpk|*.*|*.+";
            saveFileDialog.Title = "Save package file";
            // 
            // DeviceDescriptionWarningControl
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlWarningDetails);
            Controls.Add(lblHeader);
            Name = "DeviceDescriptionWarningControl";
            Size = new Size(675, 306);
            pnlWarningDetails.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
