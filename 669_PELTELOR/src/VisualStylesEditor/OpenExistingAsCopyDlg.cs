/*
 * Builds a small form in code with a style list, an editable destination combo, and OK and Cancel
 * buttons. The style list holds the display names from Common.GetAllStylesUnchecked, the
 * destination combo holds the recent copy folders, and the first item of each is preselected when
 * there is one. OK is checked before the form closes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.VisualStylesEditor
{
    /// <summary>
    /// Asks for an installed style and the folder its copy goes to (the open-as-copy command). In no part:
    /// written from its caller.
    /// </summary>
    internal class OpenExistingAsCopyDlg : Form
    {
        /// <summary>
        /// DropDownList allows only listed styles, so Style is null only when nothing is selected,
        /// for example when the list is empty.
        /// </summary>
        private readonly ComboBox _style = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        /// <summary>
        /// Editable, so a folder that is not among the recent ones can be typed.
        /// </summary>
        private readonly ComboBox _destination = new ComboBox { Dock = DockStyle.Top };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        private readonly Button _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };

        public OpenExistingAsCopyDlg()
        {
            Text = MainForm.AppNameStatic;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            // WinForms docks the last-added control first, so the Style label ends up on top, then
            // the style list, then the destination label and combo, with OK at the very bottom.
            Controls.AddRange(new Control[] { _destination, new Label { Text = "Destination folder", Dock = DockStyle.Top }, _style, new Label { Text = "Style", Dock = DockStyle.Top }, _cancel, _ok });
            AcceptButton = _ok;
            CancelButton = _cancel;
            // PreselectStyle looks up exactly these display-name strings.
            _style.Items.AddRange(Common.GetAllStylesUnchecked().Select(ident => (object)ident.DisplayName).ToArray());
            if (_style.Items.Count > 0)
                _style.SelectedIndex = 0;
            _destination.Items.AddRange(OptionsHelper.Instance.RecentCopyExistingDestinationFolders.Cast<object>().ToArray());
            if (_destination.Items.Count > 0)
                _destination.SelectedIndex = 0;
            _ok.Click += OnOk;
        }

        /// <summary>The display name of the chosen style.</summary>
        public string Style
        {
            get { return _style.SelectedItem as string; }
        }

        public string Destination
        {
            // Text rather than SelectedItem, so a typed path counts too.
            get { return _destination.Text; }
        }

        public void PreselectStyle(string stDisplayName)
        {
            // An unknown name gives -1 and keeps the current selection.
            int index = _style.Items.IndexOf(stDisplayName);
            if (index >= 0)
                _style.SelectedIndex = index;
        }

        /// <summary>A style and an existing folder are needed; the folder goes to the front of the recent ones.</summary>
        private void OnOk(object sender, EventArgs e)
        {
            if (Style == null || !Directory.Exists(Destination))
            {
                MessageBox.Show(this, Style == null ? Properties.Resources.NoFileNameSpecified : Properties.Resources.LocationNotExisting, Text);
                // OK's DialogResult would close the form after this handler; resetting it to None
                // keeps the dialog open.
                DialogResult = DialogResult.None;
                return;
            }
            // Recorded only after both checks pass, so no missing folder is remembered.
            OptionsHelper.Instance.AddNewCopyExistingDestinationFolder(Destination);
        }
    }
}
