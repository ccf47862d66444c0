using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Common.Resources;

namespace Lanrovel.GuiToolbox.EditControls.Search
{
    /// <summary>
    /// Class for AutoComplete search user control.
    /// </summary>
    public partial class SearchDialogTextBox : UserControl
    {
        private string defaultText = "Search";
        private bool searchActive;
        private readonly Font defaultFont;
        private readonly Font italicFont;
        private ToolTip visibilityToolTip;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SearchDialogTextBox()
        {
            // The fonts are built after InitializeComponent so they copy the font the designer
            // applied. Both are owned by this control and disposed in Dispose.
            this.InitializeComponent();
            // This creates a separate Font object, so disposing it later never touches the font
            // the control inherited.
            this.defaultFont = new Font(this.Font, this.Font.Style);
            this.italicFont = new Font(this.defaultFont, FontStyle.Italic);
            // DeactivateSearch returns early unless searchActive is true. Setting it first forces
            // the hint text, italic font and search icon to be applied at construction.
            this.searchActive = true;
            this.DeactivateSearch();
            this.textBox.ParameterSelected += this.textBox_ParameterSelected;
            this.textBox.ParameterSelectedToolStripOverflow += new EventHandler(this.TextBox_ParameterSelectedToolStripOverflow);
            this.KeyDown += new KeyEventHandler(this.SearchDialogTextBox_KeyDown);
        }

        private void SearchDialogTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V and Return restart the delayed search in the same way a typed change does.
            var ctrl_v_modifiers = e.Modifiers == Keys.Control && e.KeyCode == Keys.V;
            var ret_modifiers = e.KeyCode == Keys.Return;

            if (ctrl_v_modifiers || ret_modifiers)
            {
                this.textBox_TextChanged(this, e);
            }
        }

        private System.Threading.Timer timer;
        private bool searchParameterSelected;

        /// <summary>
        /// Event for changed search text.
        /// </summary>
        public event EventHandler SearchTextChanged;

        /// <summary>
        /// Event for next search button clicked.
        /// </summary>
        public event EventHandler NextSearchClicked;

        /// <summary>
        /// Event for previous search button clicked.
        /// </summary>
        public event EventHandler PreviousSearchClicked;

        /// <summary>
        /// Event for Cancel button clicked.
        /// </summary>
        public static event EventHandler CancelClicked;

        /// <summary>
        /// Event for parameter selected from dropdown is raised on key press.
        /// </summary>
        public event EventHandler ParameterSelected;

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string SearchText
        {
            // While the hint is shown this returns an empty string, so the hint text is never
            // treated as a query.
            get
            {
                return this.searchActive ? this.textBox.Text : string.Empty;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.DeactivateSearch();
                    return;
                }

                this.ActivateSearch();
                this.textBox.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the background color for the control.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        public Color SearchTextBackColor
        {
            get
            {
                return this.textBox.BackColor;
            }

            set
            {
                this.textBox.BackColor = value;
            }
        }

        /// <summary>
        /// The values in the search dropdown.
        /// </summary>
        public string[] Values
        {
            get
            {
                return this.textBox.Values;
            }

            set
            {
                this.textBox.Values = value;
            }
        }

        /// <summary>
        /// The value that counts of the searched parameters.
        /// </summary>
        public string Count
        {
            get 
            {
                return this.lblCount.Text;
            }

            set
            {
                this.lblCount.Text = value;
            }
        }

        /// <summary>
        /// The value that enable/disable next button.
        /// </summary>
        public bool IsNextEnabled
        {
            get
            {
                return this.buttonNext.Enabled;
            }

            set
            {
                this.buttonNext.Enabled = value;
            }
        }

        /// <summary>
        /// The value that enable/disable previous button.
        /// </summary>
        public bool IsPreviousEnabled
        {
            get
            {
                return this.buttonPrevious.Enabled;
            }

            set
            {
                this.buttonPrevious.Enabled = value;
            }
        }

        /// <summary>
        /// The value that enable/disable delete button.
        /// </summary>
        public bool IsDeleteEnable
        {
            get
            {
                return this.buttonDelete.Enabled;
            }

            set
            {
                this.buttonDelete.Enabled = value;
            }
        }

        /// <summary>
        /// The value that shows the search dropdown list.
        /// </summary>
        public bool IsListVisible
        {
            get
            {
                return this.textBox.IsListVisible;
            }

            set
            {
                this.textBox.IsListVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the default text.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue("Search")]
        [Localizable(true)]
        public string DefaultText
        {
            get
            {
                return this.defaultText;
            }

            // The new hint is written into the box only while the hint is showing. User text in an
            // active search is left alone.
            set
            {
                this.defaultText = value;
                if (!this.searchActive)
                {
                    this.textBox.Text = this.defaultText;
                }
            }
        }

        /// <summary>
        /// This switches from the hint state to the editing state. It does nothing if the search is
        /// already active.
        /// </summary>
        private void ActivateSearch()
        {
            if (this.searchActive)
            {
                return;
            }

            // The hint text is removed before the user types. The clear button becomes visible but
            // stays disabled until the host enables it through IsDeleteEnable.
            this.textBox.Text = string.Empty;
            this.textBox.ForeColor = SystemColors.WindowText;
            this.textBox.Font = this.defaultFont;
            this.pictureBoxSearch.Visible = false;
            this.buttonDelete.Visible = true;
            this.buttonDelete.Enabled = false;
            this.searchActive = true;
        }

        /// <summary>
        /// This switches back to the hint state: greyed italic text, the search icon, and the clear
        /// button hidden. It does nothing if already inactive.
        /// </summary>
        private void DeactivateSearch()
        {
            if (!this.searchActive)
            {
                return;
            }

            this.textBox.Text = this.DefaultText;
            this.textBox.ForeColor = SystemColors.ControlDark;
            this.textBox.Font = this.italicFont;
            this.pictureBoxSearch.Visible = true;
            this.buttonDelete.Visible = false;
            this.buttonDelete.Enabled = false;
            this.searchActive = false;
        }

        /// <summary>
        /// The selection is hidden and collapsed when focus leaves. An empty box returns to the
        /// hint state.
        /// </summary>
        private void textBox_Leave(object sender, EventArgs e)
        {
            this.textBox.HideSelection = true;
            this.textBox.SelectionLength = 0;
            if (string.IsNullOrEmpty(this.textBox.Text))
            {
                this.DeactivateSearch();
            }

            this.Enabled = false;
            this.Enabled = true;
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // Each change cancels the pending timer, so the search fires only once, 300 ms after
            // the last change. Typing "abc" quickly gives one search, not three.
            this.DisposeTimer();
            // While the hint is showing there is no timer, so writing the hint into the box starts
            // no search.
            if (!this.searchActive)
            {
                return;
            }

            // The due time is 300 ms and the period is 0, so the timer fires once and is not
            // repeated.
            this.timer = new System.Threading.Timer(this.TimerElapsed, null, 300, 0);
        }

        /// <summary>
        /// This runs on a thread-pool thread, not the UI thread.
        /// </summary>
        private void TimerElapsed(object obj)
        {
            // BeginInvoke needs a window handle. Without one, the elapsed tick is dropped instead
            // of throwing.
            if (this.IsHandleCreated)
            {
                // All control and event work is marshalled back to the UI thread.
                this.BeginInvoke((Action)delegate()
                {
                    if (this.SearchTextChanged != null)
                    {
                        this.SearchTextChanged(this, null);
                    }

                    this.textBox.ResetPreviousValue();
                    // If a parameter was just chosen, or focus left the control, the dropdown is
                    // reset instead of refiltered. The flag is then cleared, so it applies to one
                    // search only.
                    if (this.searchParameterSelected == true)
                    {
                        this.textBox.ResetListBox();
                    }
                    else
                    {
                        this.textBox.UpdateListBox();
                    }

                    this.searchParameterSelected = false;
                });
            }

            this.DisposeTimer();
        }

        private void DisposeTimer()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
                this.timer = null;
            }
        }

        private void SearchDialogTextBox_Resize(object sender, EventArgs e)
        {
            // This centers the parts vertically. The text box sits 2 px higher than the icons and
            // buttons; for Height 30, the text box Top is 5 and the others are 7.
            this.textBox.Top = (this.Height / 2) - 10;
            this.buttonDelete.Top = this.pictureBoxSearch.Top = this.buttonNext.Top = this.buttonPrevious.Top = this.lblCount.Top = (this.Height / 2) - 8;
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // The flag makes the next delayed search reset the dropdown instead of refiltering
                // it with the chosen value.
                this.searchParameterSelected = true;
                if (this.ParameterSelected != null)
                {
                    this.ParameterSelected(this, e);
                }
            }
        }

        private void textBox_MouseHover(object sender, EventArgs e)
        {
            this.toolTip1.SetToolTip(this.textBox, this.textBox.Text);
        }

        /// <summary>
        /// This method handles Mouse-Up event by capturing the left-click and right-click on TextBox.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void textBox_MouseUp(object sender, MouseEventArgs e)
        {
            // A left click first activates the search and closes any visibility warning.
            if (e.Button == MouseButtons.Left)
            {
                this.ActivateSearch();
                this.DisposeVisibilityTooltip();
                if (!string.IsNullOrWhiteSpace(this.textBox.Text) && this.textBox.Focused)
                {
                   // The selection highlight toggles with left clicks. The first click shows it
                   // and selects all text if nothing is selected. A later click with nothing
                   // selected hides it again.
                   if (this.textBox.HideSelection == true)
                   {
                       this.textBox.HideSelection = false;
                       if (this.textBox.SelectionLength == 0)
                       {
                           this.textBox.SelectAll();
                       }
                   }
                   else if (this.textBox.SelectionLength == 0)
                   {
                       this.textBox.HideSelection = true;
                   }
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A right click focuses the box before activating, so editing can start at once.
                this.textBox.Select();
                this.ActivateSearch();
            }
        }

        /// <summary>
        /// Selected value is sent to SearchDialog.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void textBox_ParameterSelected(object sender, EventArgs e)
        {
            // This is set for the same reason as on Return, so the chosen value does not refilter
            // the dropdown.
            this.searchParameterSelected = true;
            if (this.ParameterSelected != null)
            {
                this.ParameterSelected(this, e);
            }
        }

        /// <summary>
        /// Invokes the tooltip visibility closing method.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void TextBox_ParameterSelectedToolStripOverflow(object sender, EventArgs e)
        {
            this.DisposeVisibilityTooltip();
        }
        
        /// <summary>
        /// Initializes resources, such as images and icons, that need to be loaded when a specific class is loaded.
        /// </summary>
        /// <param name="sender">An object that is the source of the event.</param>
        /// <param name="e">Contains the event data.</param>
        [SuppressMessage("SonarQube", "S125: Sections of code should not be commented out.", Justification = "this is the right place to load resources.")]
        private void SearchDialogTextBox_Load(object sender, EventArgs e)
        {
            // These icons replace the images the designer assigned to the same controls.
            this.pictureBoxSearch.Image = Icons_16x16.ic_search_16x16; // icon for search
            this.buttonNext.Image = Icons_16x16.ic_scroll_down_16x16; // icon for next
            this.buttonPrevious.Image = Icons_16x16.ic_scroll_up_16x16; // icon for previous
        }

        /// <summary>
        /// Next Button is clicked and popup visibility is handled.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Navigating closes any open visibility warning before the host moves to the next
            // match.
            this.DisposeVisibilityTooltip();
            if (this.NextSearchClicked != null)
            {
                this.NextSearchClicked(this, e);
            }
        }

        /// <summary>
        /// Hovering over the Next button displays tooltip.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void buttonNext_MouseHover(object sender, EventArgs e)
        {
            this.toolTip1.SetToolTip(this.buttonNext, Lanrovel.GuiToolbox.Properties.Resources.NextDialogMessage);
        }

        /// <summary>
        /// Previous Button is clicked and popup visibility is handled.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            this.DisposeVisibilityTooltip();
            if (this.PreviousSearchClicked != null)
            {
                this.PreviousSearchClicked(this, e);
            }
        }

        /// <summary>
        /// Hovering over the Previous button displays tooltip.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void buttonPrevious_MouseHover(object sender, EventArgs e)
        {
            this.toolTip1.SetToolTip(this.buttonPrevious, Lanrovel.GuiToolbox.Properties.Resources.PreviousDialogMessage);
        }

        /// <summary>
        /// Cancel button clicked value is sent to Search Dialog.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, which starts the delayed search for the empty
            // query.
            this.textBox.Text = string.Empty;
            if (this.textBox.Focused == false)
            {
                this.textBox.Focus();
            }

            // The event is static, so every subscriber is told about every instance. It is raised
            // with a null sender and null arguments, so handlers cannot tell which control raised
            // it.
            if (CancelClicked != null)
            {
                CancelClicked(null, null);
            }

            this.DisposeVisibilityTooltip();
        }

        /// <summary>
        /// Method is used to handle the visibility messages for search control.
        /// </summary>
        /// <param name="messageType">Types of messages</param>
        public void DisplayNoParameterVisible(MessageType messageType)
        {
            // A new owner-drawn yellow tooltip is built for each call. It lives until
            // DisposeVisibilityTooltip runs, which happens on next, previous, clear, a left click,
            // or a toolstrip-overflow selection.
            this.visibilityToolTip = new ToolTip();
            this.visibilityToolTip.OwnerDraw = true;
            this.visibilityToolTip.ShowAlways = false;
            this.visibilityToolTip.Draw += new DrawToolTipEventHandler(this.Tooltip_Draw);
            this.visibilityToolTip.BackColor = Color.Yellow;
            this.textBox.ShowNotificationMessageBox(this.visibilityToolTip, this.ShowMessage(messageType));
        }
        
        /// <summary>
        /// Method is used to display visibility tooltip when parameter selected is not visible.
        /// </summary>
        /// <param name="messageType">Types of messages</param>
        /// <returns>Reurns Tooltip Text</returns>
        private string ShowMessage(MessageType messageType)
        {
            // Any other message type yields an empty string.
            switch (messageType)
            {
                case MessageType.ParameterNotVisible:
                    {
                        return Lanrovel.GuiToolbox.Properties.Resources.ParameterNotVisible;
                    }

                case MessageType.ParameterCurrentlyNotVisible:
                    {
                        return Lanrovel.GuiToolbox.Properties.Resources.ParameterCurrentlyHidden;
                    }

                default:
                    {
                        return string.Empty;
                    }
            }
        }

        /// <summary>
        /// Method is used to close tooltip visibility
        /// </summary>
        public void DisposeVisibilityTooltip()
        {
            // Calling this is harmless when no warning is open. The Draw handler is removed before
            // Dispose, and the field is nulled so a second call does nothing.
            if (this.visibilityToolTip != null)
            {
                this.visibilityToolTip.Draw -= new DrawToolTipEventHandler(this.Tooltip_Draw);
                this.visibilityToolTip.Dispose();
                this.visibilityToolTip = null;
            }
        }
        
        /// <summary>
        /// Customized drawing method for visibility tooltip.
        /// </summary>
        /// <param name="sender">Object instance of calling function.</param>
        /// <param name="e">Eventhandling indicator instance.</param>
        private void Tooltip_Draw(object sender, DrawToolTipEventArgs e)
        {
            // The background is drawn first so the text and border are painted over it.
            e.DrawBackground();
            e.DrawText();
            e.DrawBorder();
        }

        /// <summary>
        /// Method for disposing dispose the events and user defined fonts.
        /// </summary>
        /// <param name="disposing">Object instance of calling function.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handlers added in the constructor are removed before the child controls and
                // the owned fonts are disposed.
                this.textBox.ParameterSelected -= this.textBox_ParameterSelected;
                this.textBox.ParameterSelectedToolStripOverflow -= new EventHandler(this.TextBox_ParameterSelectedToolStripOverflow);
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                if (this.italicFont != null)
                {
                    this.italicFont.Dispose();
                }
                if (this.defaultFont != null)
                {
                    this.defaultFont.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void SearchDialogTextBox_Leave(object sender, EventArgs e)
        {
            // Leaving the whole control makes a pending search reset the dropdown instead of
            // reopening it.
            this.searchParameterSelected = true;
        }        
    }
}
