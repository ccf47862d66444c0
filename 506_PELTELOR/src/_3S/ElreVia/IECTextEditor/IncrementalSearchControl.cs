/*
 * A search bar overlaid on an IEC text editor. Initialize binds it to the editor, subscribes to
 * the editor's Leave and TextChanged events and to its own child controls, and applies the theme.
 * Button clicks, search text changes and key-ups are only forwarded through the public events, so
 * the listener performs the actual search and reports results back through SetLabelParams.
 * ToggleControl and CloseControl show and hide the bar and ask the editor to redraw or clear its
 * results. OnHandleDestroyed removes every subscription.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace _3S.ElreVia.IECTextEditor
{
    // The editor class, not the namespace _3S.ElreVia.IECTextEditor names from here.
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor.IECTextEditor;

    public partial class IncrementalSearchControl : UserControl
    {
        /// <summary>
        /// Set by Initialize, which must run before ToggleControl, since ToggleControl dereferences
        /// this field.
        /// </summary>
        private IECTextEditor _textEditor;

        public event EventHandler<KeyEventArgs> ControlsKeyUp;
        public event EventHandler<EventArgs> BtnPrevClick;
        public event EventHandler<EventArgs> BtnNextClick;
        public event EventHandler<EventArgs> SearchFieldTextChanged;

        /// <summary>
        /// Starting hidden means the first ToggleControl opens the bar rather than closing it.
        /// </summary>
        public IncrementalSearchControl()
        {
            InitializeComponent();
            //Ensure that the IncrementalSearchControl is initialized properly
            Visible = false;
        }

        internal void Initialize(IECTextEditor textEditor, IncSearchThemeProperties themeProperties)
        {
            _textEditor = textEditor;

            _textEditor.Leave += OnTextEditor_Leave;
            _textEditor.TextChanged += OnTextEditor_TextChanged;
            _tbSearchText.TextChanged += OnSearchFieldTextChanged;
            _btnPrev.Click += OnBtnPrevClicked;
            _btnNext.Click += OnBtnNextClicked;

            // Key-ups from all four children feed the single ControlsKeyUp event, with the child
            // as sender.
            _btnNext.KeyUp += OnControlsKeyUp;
            _btnPrev.KeyUp += OnControlsKeyUp;
            _btnClose.KeyUp += OnControlsKeyUp;
            _tbSearchText.KeyUp += OnControlsKeyUp;

            InitializeTheme(themeProperties);
        }

        private void InitializeTheme(IncSearchThemeProperties themeProperties)
        {
            // Colors are applied only when both are set; otherwise the designer colors remain, and
            // later UpdateTheme calls follow the same rule.
            if (themeProperties != null && themeProperties.IsInitialized())
            {
                _tbSearchText.BackColor = themeProperties.BackColor;
                _tbSearchText.ForeColor = themeProperties.ForeColor;
            }
        }

        internal void UpdateTheme(IncSearchThemeProperties themeProperties)
        {
            InitializeTheme(themeProperties);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            // Guarded because the handle can be destroyed without Initialize having run.
            if (_textEditor != null)
            {
                _textEditor.Leave -= OnTextEditor_Leave;
                _textEditor.TextChanged -= OnTextEditor_TextChanged;
            }
            _tbSearchText.TextChanged -= OnSearchFieldTextChanged;
            _btnPrev.Click -= OnBtnPrevClicked;
            _btnNext.Click -= OnBtnNextClicked;

            _tbSearchText.KeyUp -= OnControlsKeyUp;
            _btnNext.KeyUp -= OnControlsKeyUp;
            _btnPrev.KeyUp -= OnControlsKeyUp;
            _btnClose.KeyUp -= OnControlsKeyUp;
        }

        private void OnControlsKeyUp(object sender, KeyEventArgs e)
        {
            if (ControlsKeyUp != null)
            {
                ControlsKeyUp(sender, e);
            }
        }

        private void OnBtnPrevClicked(object sender, EventArgs e)
        {
            if (BtnPrevClick != null)
            {
                BtnPrevClick(sender, e);
            }
        }

        private void OnBtnNextClicked(object sender, EventArgs e)
        {
            if (BtnNextClick != null)
            {
                BtnNextClick(sender, e);
            }
        }

        private void OnSearchFieldTextChanged(object sender, EventArgs e)
        {
            if (SearchFieldTextChanged != null)
            {
                SearchFieldTextChanged(sender, e);
            }
        }

        private void OnTextEditor_TextChanged(object sender, EventArgs e)
        {
            // Results are redrawn after edits only while the bar is shown.
            if (Visible)
            {
                _textEditor.RedrawIncSearchResults(true);
            }
        }

        public void ToggleControl()
        {
            if (Visible)
            {
                CloseControl(true);
            }
            else
            {
                String stPreselection = String.Empty;
                int[] nrSelectedLines = _textEditor.SynEdControl.SelectedLines;
                // Search text is preset only from a non-empty selection on exactly one line, so a
                // multi-line selection leaves the previous search text in place.
                if (nrSelectedLines != null && nrSelectedLines.Length == 1)
                {
                    if (!String.IsNullOrEmpty(_textEditor.SynEdControl.SelectedText))
                    {
                        stPreselection = _textEditor.SynEdControl.SelectedText;
                    }
                }
                OpenControl(stPreselection);
            }
        }

        private void OnTextEditor_Leave(object sender, EventArgs e)
        {
            // Closing on leave only hides the bar and redraws when the bar was actually showing.
            CloseControl(Visible);
        }

        private void OpenControl(String stPreselection)
        {
            // Places the bar 3 pixels from the left and bottom of the text area. With a text area
            // 400 high and a bar 30 high, its top is at 367.
            Location = new Point(3, _textEditor.SynEdControl.TextArea.Height - Height - 3);
            Visible = true;
            BringToFront();
            // An empty preselection keeps the text from the last search.
            if (stPreselection != String.Empty)
            {
                _tbSearchText.Text = stPreselection;
            }
            _tbSearchText.Focus();
            // Results are redrawn at once for reused or preselected search text, while an empty
            // box triggers nothing.
            if (_tbSearchText.Text != "")
            {
                _textEditor.RedrawIncSearchResults(true);
            }
        }

        internal void CloseControl()
        {
            CloseControl(Visible);
        }
        private void CloseControl(bool bWasVisible)
        {
            // Hiding and clearing the results happen only for a visible bar, so repeated closes do
            // nothing.
            if (bWasVisible)
            {
                Visible = false;
                _textEditor.RedrawIncSearchResults(false);
            }
        }

        internal void SetLabelParams(bool bTooMany, int nCurrentmMatch, int nTotalMatches)
        {
            // Priority is too many matches, then none, then "current of total". For example,
            // (false, 2, 5) formats 2 and 5, while any total below 1 shows the no-match text.
            if (bTooMany)
            {
                _lblMatchesInfo.Text = Strings.IncSearchControl_TooManyMatches;
                return;
            }
            if (nTotalMatches < 1)
            {
                _lblMatchesInfo.Text = Strings.IncSearchControl_NoMatches;
                return;
            }

            _lblMatchesInfo.Text = string.Format(Strings.IncSearchControl_XYMatches, nCurrentmMatch, nTotalMatches);
        }

        private void _btnClose_Click(object sender, EventArgs e)
        {
            CloseControl(true);
        }
    }
}
