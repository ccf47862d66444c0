/*
 * A search box control that shows grey italic placeholder text until its inner text box gets
 * focus, then switches to a highlighted, editable state and raises SearchTextChanged as the user
 * types. The searchActive flag is the shared state: ActivateSearch and DeactivateSearch each
 * return early if already in their target state, and both SearchText and the TextChanged handler
 * check it so the placeholder is not reported as search text. Entering the box activates it;
 * leaving it empty, or clicking delete while unfocused, restores the placeholder.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Common.Resources;
using Lanrovel.Gui.Common;
using Lanrovel.GuiToolbox.Properties;

namespace Lanrovel.GuiToolbox.EditControls.Search
{
    public partial class SearchTextBox : UserControl
    {
        #region Variablen und Eigenschaften

        private string                   defaultText = "Search";
        private bool                     searchActive;
        private readonly Font            defaultFont;
        private readonly Font            italicFont;

        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue("")]
        public string SearchText
        {
            get
            {
                // While inactive the text box holds the placeholder, so an empty string is
                // returned instead.
                if (!searchActive) return string.Empty;
                return textBox.Text;
            }
        }

        [Browsable(true)]
        [Category("Appearance")]
        public Color SearchTextBackColor
        {
            get { return textBox.BackColor; }
            set { textBox.BackColor = value; }
        }

        [Browsable(true)]
        public AutoCompleteStringCollection SearchTextAutoCompleteStringCollection
        {
            set
            {
                // Setting a collection also switches the box to suggest-append completion from
                // that custom source.
                textBox.AutoCompleteCustomSource = value;
                textBox.AutoCompleteMode         = AutoCompleteMode.SuggestAppend;
                textBox.AutoCompleteSource       = AutoCompleteSource.CustomSource;
            }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [DefaultValue("Search")]
        [Localizable(true)]
        public string DefaultText
        {
            get { return defaultText; }

            set
            {
                defaultText = value;
                // Only rewrites the box while the placeholder is showing, so typed search text is
                // kept.
                if (!searchActive)
                    textBox.Text = defaultText;
            }
        }


        #endregion

        #region Konstruktoren

        public SearchTextBox()
        {
            InitializeComponent();
            defaultFont = this.Font;
            italicFont = new Font(defaultFont, FontStyle.Italic);

            // Set true first because DeactivateSearch returns early when already inactive; this
            // forces the placeholder look to be applied at startup.
            searchActive = true;
            DeactivateSearch();
        }

        #endregion

        #region Ereignisdefinitionen
        
        public event EventHandler SearchTextChanged;

        #endregion

        #region Methoden
        
        public void Clear()
        {
            // Emptying the text while active raises SearchTextChanged with empty text before the
            // placeholder returns.
            if (searchActive) textBox.Text = string.Empty;
            DeactivateSearch();
        }

        #endregion

        #region Hilfsmethoden

        private void ActivateSearch()
        {
            if(searchActive) return;

            // Runs while searchActive is still false, so clearing the placeholder does not raise
            // SearchTextChanged.
            textBox.Text = string.Empty;
            textBox.ForeColor = SystemColors.WindowText;
            textBox.BackColor = Colors.FilterActiveColor;
            textBox.Font = defaultFont;
            pictureBoxSearch.Visible = false;
            pictureBoxDelete.Visible = true;
            searchActive = true;
        }

        private void DeactivateSearch()
        {
            if (!searchActive) return;

            // Cleared before the placeholder is written so the TextChanged handler ignores that
            // change.
            searchActive = false;

            textBox.Text = DefaultText;
            textBox.ForeColor = SystemColors.ControlDark;
            textBox.BackColor = SystemColors.Window;
            textBox.Font = italicFont;
            pictureBoxSearch.Visible = true;
            pictureBoxDelete.Visible = false;
        }

        #endregion

        #region Ereignishandler

        private void pictureBoxDelete_Click(object sender, EventArgs e)
        {
            textBox.Text = string.Empty;
            
            // If focus remains, the box stays active and empty; textBox_Leave deactivates it later
            // if it is still empty.
            if (!textBox.Focused)
                DeactivateSearch();
        }

        private void textBox_Enter(object sender, EventArgs e)
        {
            ActivateSearch();
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBox.Text))
                DeactivateSearch();
        }

        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (!searchActive) return;
            if (SearchTextChanged != null)
                SearchTextChanged(this, e);
        }

        private void SearchTextBox_Resize(object sender, EventArgs e)
        {
            // Centres vertically: for a height of 30 the text box top is 5 and both icons' top is
            // 7.
            textBox.Top = this.Height/2 - 10;
            pictureBoxDelete.Top = pictureBoxSearch.Top = this.Height/2 - 8;
        }

        private void SearchTextBox_Load(object sender, EventArgs e)
        {
            pictureBoxSearch.Image = Icons_16x16.ic_search_16x16;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            // italicFont is created by this control in the constructor, so it is disposed here;
            // defaultFont is the control's own Font and is not disposed.
            if (italicFont != null) italicFont.Dispose();
            base.Dispose(disposing);
        }

        #endregion
    }
}
