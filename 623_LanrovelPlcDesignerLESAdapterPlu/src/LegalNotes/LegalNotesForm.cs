using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering.Customization.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Engineering.LegalNotes
{
    /// <summary>
    /// The legal notes page of the help menu: one link per legal note of the customization (a file
    /// beside the program or a web address, in German for a German user interface, else in
    /// English) and the open source statement. The texts are ours.
    /// </summary>
    public class LegalNotesForm : Form
    {
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel();

        private readonly LinkLabel openSourceStatementLink;

        public LegalNotesForm(ICustomization2 customization, Icon icon)
        {
            Text = "Legal notes";
            Icon = icon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 200);
            panel.Dock = DockStyle.Fill;
            panel.FlowDirection = FlowDirection.TopDown;
            panel.Padding = new Padding(12);
            Controls.Add(panel);

            ILegalNotes legalNotes = customization.LegalNotes;
            AddLink("Contract terms", Target(legalNotes.ContractTerms));
            AddLink("Privacy policy", Target(legalNotes.PrivacyPolicy));
            AddLink("Imprint", Target(legalNotes.Imprint));
            AddLink("Cyber security information", Target(legalNotes.CyberSecurityInformation));
            AddLink("Certificate advisories", Target(legalNotes.CertAdvisories));
            openSourceStatementLink = AddLink("Open source statement", null);
        }

        /// <summary>The file or web address that the link of each note opens, by its text.</summary>
        internal System.Collections.Generic.Dictionary<string, string> Targets { get; } = new System.Collections.Generic.Dictionary<string, string>();

        public void SetOpenSourceStatementPath(string path)
        {
            openSourceStatementLink.Enabled = File.Exists(path);
            Targets[openSourceStatementLink.Text] = path;
        }

        /// <summary>
        /// The entry's resource for the user interface language; a file is taken relative to the
        /// program's folder.
        /// </summary>
        internal static string Target(ILegalNoteEntry entry)
        {
            if (entry == null)
                return null;
            string resource = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? entry.DeResource : entry.EnResource;
            if (entry.Type == EntryType.File)
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, resource);
            return resource;
        }

        private LinkLabel AddLink(string text, string target)
        {
            var link = new LinkLabel { Text = text, AutoSize = true, Enabled = target != null || text == "Open source statement" };
            Targets[text] = target;
            link.LinkClicked += (sender, e) => Open(Targets[text]);
            panel.Controls.Add(link);
            return link;
        }

        private static void Open(string target)
        {
            if (string.IsNullOrEmpty(target))
                return;
            try
            {
                Process.Start(target);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
