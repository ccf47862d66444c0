using System;
using System.Linq;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox.EditControls.Search
{
    /// <summary>
    /// Text box of the search dialog box: while its list is enabled it drops down the values that
    /// contain the typed text, and picking one sets the text and raises ParameterSelected.
    /// </summary>
    public class AutoCompleteTextBox : TextBox
    {
        private readonly ListBox listBox = new ListBox { IntegralHeight = true, BorderStyle = BorderStyle.None };
        private readonly ToolStripDropDown dropDown = new ToolStripDropDown { AutoClose = true, Padding = Padding.Empty };
        private string previousValue;

        public AutoCompleteTextBox()
        {
            var host = new ToolStripControlHost(this.listBox) { Padding = Padding.Empty, Margin = Padding.Empty, AutoSize = false };
            this.dropDown.Items.Add(host);
            this.listBox.MouseClick += (s, e) => this.SelectListItem();
            this.listBox.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    this.SelectListItem();
                }
            };
        }

        /// <summary>Raised when a value has been picked from the list.</summary>
        public event EventHandler ParameterSelected;

        /// <summary>Raised when the dropped-down list is left by picking one of its values.</summary>
        public event EventHandler ParameterSelectedToolStripOverflow;

        /// <summary>The values the list offers.</summary>
        public string[] Values { get; set; }

        /// <summary>Whether the list drops down while typing.</summary>
        public bool IsListVisible { get; set; }

        /// <summary>The values that the list shows now.</summary>
        public string[] ListedValues => this.listBox.Items.Cast<string>().ToArray();

        /// <summary>Forgets the text the list was last filtered with, so the next update filters anew.</summary>
        public void ResetPreviousValue()
        {
            this.previousValue = null;
        }

        /// <summary>Closes and empties the list.</summary>
        public void ResetListBox()
        {
            this.dropDown.Close();
            this.listBox.Items.Clear();
        }

        /// <summary>
        /// Fills the list with the values that contain the text (case ignored) and drops it down
        /// below the box; with no match, no text or the list disabled it is closed.
        /// </summary>
        public void UpdateListBox()
        {
            if (this.Text == this.previousValue)
            {
                return;
            }

            this.previousValue = this.Text;
            var matches = string.IsNullOrEmpty(this.Text) || this.Values == null
                ? new string[0]
                : this.Values.Where(v => v != null && v.IndexOf(this.Text, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
            this.listBox.Items.Clear();
            this.listBox.Items.AddRange(matches);
            if (!this.IsListVisible || matches.Length == 0)
            {
                this.dropDown.Close();
                return;
            }

            this.listBox.Size = new System.Drawing.Size(this.Width, Math.Min(matches.Length, 10) * this.listBox.ItemHeight + 4);
            this.dropDown.Items[0].Size = this.listBox.Size;
            if (this.IsHandleCreated && this.Visible)
            {
                this.dropDown.Show(this, 0, this.Height);
                this.Focus();
            }
        }

        /// <summary>Shows the message in the tool tip just below the box.</summary>
        public void ShowNotificationMessageBox(ToolTip toolTip, string message)
        {
            toolTip.Show(message, this, 0, this.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dropDown.Dispose();
            }

            base.Dispose(disposing);
        }

        private void SelectListItem()
        {
            if (!(this.listBox.SelectedItem is string value))
            {
                return;
            }

            this.ParameterSelectedToolStripOverflow?.Invoke(this, EventArgs.Empty);
            this.Text = value;
            this.SelectionStart = value.Length;
            this.ResetListBox();
            this.ParameterSelected?.Invoke(this, EventArgs.Empty);
        }
    }
}
