/*
 * Edits a property-view cell in place with a multi-line TextBox and offers completion from the
 * standard text list while typing. BeginEdit creates the box and hooks its KeyPress handler. A
 * letter, digit, underscore or line-leading space then fetches the texts from
 * TextIntellisenseHelper, finds the word around the caret with FindToken and opens an
 * IntelliSenseView filtered by that word. When the view reports a choice, OnIntelliSenseDone
 * replaces the word with the chosen text after decoding $-escapes. The fields _textBox,
 * _intellisense, _nStartIndex and _stIntellisenseToken carry this state between calls, so
 * BeginEdit must run before any key press.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Diag = System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// For in-place-editing of the text in a TextBox with
    /// LocalizableSingleLineStringContentEditor style.
    /// </summary>
    public class TextIntellisenseTreeTableViewEditor : IPropertyViewEditor2
    {
        public TextIntellisenseTreeTableViewEditor(int nProjectHandle, Guid owningObjectGuid, string stStandardTextFile)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = owningObjectGuid;
            _stStandardTextFile = stStandardTextFile;
        }

        #region IPropertyViewEditor

        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (nodeDescription == null) throw new ArgumentNullException("nodeDescription");

            Object value = nodeDescription.Value;
            Rectangle bounds = nodeDescription.Bounds;
            // The box is made four rows tall because it is multi-line with scroll bars.
            bounds.Height *= 4;

            TextBox oTextBox = new TextBox();
            oTextBox.BackColor  = nodeDescription.BackColor;
            oTextBox.BorderStyle = BorderStyle.FixedSingle;
            oTextBox.Bounds     = bounds;
            oTextBox.Font       = nodeDescription.Font;
            oTextBox.ForeColor  = nodeDescription.ForeColor;
            oTextBox.Multiline = true;
            oTextBox.ScrollBars = ScrollBars.Both;
            // A zero cImmediate means the edit started without a key, so the current value is
            // shown; otherwise the typed character replaces the whole value.
            oTextBox.Text       = (cImmediate == 0) ?
                (value != null ? value.ToString() : String.Empty) :
                (cImmediate.ToString());
            oTextBox.TextAlign  = nodeDescription.Alignment;
            // Tag keeps the original value's type, or null when there was no value; AcceptEdit
            // still returns plain text.
            oTextBox.Tag = (value != null ? value.GetType() : null);
            if (cImmediate == 0) {
                // @doc edit via enter or mouse selects all
                oTextBox.SelectAll();
            } else {
                // @doc quick edit by typing selects nothing and caret goes behind first character
                oTextBox.Select(1, 0);
            }

            // Each call creates a new box and points _textBox at it, so the key handler and the
            // completion code work on the latest one.
            this._textBox = oTextBox;
            this._textBox.KeyPress += new KeyPressEventHandler(_textBox_KeyPress);

            return oTextBox;
        }

        /// <summary>
        /// Converts masked strings
        /// </summary>
        /// <param name="stSource">masked string</param>
        /// <returns>unmasked string</returns>
        public static string UnmaskIECString(string stSource) {
            // Decodes $-escapes in one pass: $$ gives $, $L and $N a line feed, $R a carriage
            // return, $P a form feed, $T a tab, and $' and $" the quote itself. For an unknown
            // pair the index stays on the second character, which is then copied as plain text.
            // For example, "a$Nb$X" becomes "a", a line feed, then "bX".
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < stSource.Length) {
                if (stSource[i] == '$') {
                    // At the last character the index is not advanced, so a trailing $ is read by
                    // the $$ case and kept.
                    if (i + 1 < stSource.Length)
                        i++;
                    switch (stSource[i]) {
                        case '$':
                            i++;
                            sb.Append('$');
                            continue;
                        case 'L':
                        case 'l':
                            i++;
                            sb.Append('\n');
                            continue;
                        case 'N':
                        case 'n':
                            i++;
                            sb.Append('\n');
                            continue;
                        case 'R':
                        case 'r':
                            i++;
                            sb.Append('\r');
                            continue;
                        case 'P':
                        case 'p':
                            i++;
                            sb.Append('\f');
                            continue;
                        case 'T':
                        case 't':
                            i++;
                            sb.Append('\t');
                            continue;
                        case '\'':
                            i++;
                            sb.Append('\'');
                            continue;
                        case '"':
                            i++;
                            sb.Append('"');
                            continue;
                        default:
                            // ignore unknwon sequences:
                            continue;
                    }
                }
                else {
                    sb.Append(stSource[i]);
                    i++;
                }
            }
            return sb.ToString();
        }

        private string FindToken(string stLine, int nIndex, out int nStartIndex)
        {
            // Words are split at single spaces; nStart and nCount track the current word's start
            // and length within the line.
            int nStart = 0;
            int nCount = 0;
            for (int i = 0; i < stLine.Length; i++)
            {
                if (stLine[i] == ' ')
                {
                    nStartIndex = nStart;
                    // The end test is inclusive, so a caret just after a word still selects it: in
                    // "ab cd", index 2 gives "ab" and index 3 or 5 gives "cd", each with its start
                    // index.
                    if ((nStart <= nIndex) && ((nCount + nStart) >= nIndex))
                    {
                        return stLine.Substring(nStart, nCount);
                    }

                    // i is at the end of the current substring.
                    nStart = i + 1;
                    nCount = 0;
                }
                else
                {
                    nCount++;
                }
            }

            // Last substring of the string.
            nStartIndex = nStart;
            if ((nStart <= nIndex) && ((nCount + nStart) >= nIndex))
            {
                return stLine.Substring(nStart, nCount);
            }
            // No word spans nIndex, for example when it lies past the end of the line; nStartIndex
            // then holds the last word's start.
            return String.Empty;
        }

        private bool OpenIntelliSense(int nPosition, IntelliSenseItem[] isits, int nMaxWidth)
        {
            try
            {
                // Only one popup is kept: an open one is closed before a new one replaces it.
                if (this._intellisense != null)
                {
                    this._intellisense.Close(true);
                }
                this._intellisense = new IntelliSenseView();
                this._intellisensePosition = nPosition;
                this._intellisense.Initialize(this._textBox, isits, null);
                Point point = this._textBox.GetPositionFromCharIndex(nPosition);
                point.Y += 15;

                Point oScreen = APEnvironment.Engine.Frame.ActiveView.Control.PointToScreen(new Point(0, 0));
                // The width is the smaller of nMaxWidth and the active view's left edge in screen
                // coordinates.
                int nNecessaryWidth = Math.Min(oScreen.X, nMaxWidth);

                this._intellisense.Show(point, nNecessaryWidth);
                // Done is hooked only after Show succeeds, so a failed opening leaves no handler
                // behind.
                this._intellisense.Done += new IntelliSenseEventHandler(this.OnIntelliSenseDone);
                // Both paths return false; callers learn of success only through _intellisense
                // being non-null.
                return false;
            }
            catch
            {
                // Clearing the popup on failure keeps the next key press on the path that opens a
                // new one.
                this._intellisense = null;
                this._intellisensePosition = -1;
            }
            return false;
        }

        private void OnIntelliSenseDone(object sender, IntelliSenseEventArgs e)
        {
            try
            {
                Diag.Debug.Assert(this._intellisense != null);
                if (this._intellisense == null)
                    return;
                this._intellisense.Done -= new IntelliSenseEventHandler(this.OnIntelliSenseDone);
                if ((e.SelectedItem != null) && !String.IsNullOrEmpty(e.SelectedItem.MainText))
                {
                    string stResult = e.SelectedItem.MainText;
                    if (!String.IsNullOrEmpty(stResult) && stResult.IndexOf('$') >= 0) {
                        // unmask all IEC strings
                        stResult = UnmaskIECString(stResult);
                    }
                    string stSource = this._textBox.Text;
                    string stText = string.Empty;
                    if (!string.IsNullOrEmpty(stResult))
                    {
                        if (!string.IsNullOrEmpty(stSource))
                        {
                            // This step relies on the box holding the token at _nStartIndex: that
                            // many characters are cut there and the choice is inserted in their
                            // place. For example, typing "l" after "Hel" gives token "Hell" at
                            // index 0, and choosing "Hello" yields "Hello" with the caret at 5.
                            stText = stSource.Remove(this._nStartIndex, this._stIntellisenseToken.Length);
                        }
                        // When the box was empty nothing is removed, and the choice is inserted at
                        // _nStartIndex.
                        stText = stText.Insert(this._nStartIndex, stResult);
                        this._textBox.Text = stText;
                        this._textBox.SelectionStart = this._nStartIndex + stResult.Length;
                        this._textBox.SelectionLength = 0;
                    }
                }
                // State is reset whether or not an item was chosen, and also after any exception,
                // so the next key starts fresh.
                this._intellisense = null;
                this._intellisensePosition = -1;
                this._nStartIndex = -1;
            }
            catch (Exception)
            {
                this._intellisense = null;
                this._intellisensePosition = -1;
                this._nStartIndex = -1;
            }
        }

        private void _textBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;
            // Only word characters and space take part; any other key closes an open popup below.
            if (char.IsLetterOrDigit(keyChar) || (keyChar == '_') || (keyChar == ' '))
            {
                if (this._intellisense == null)
                {
                    int selectionStart = this._textBox.SelectionStart;
                    int firstCharIndexOfCurrentLine = this._textBox.GetFirstCharIndexOfCurrentLine();
                    int lineFromCharIndex = this._textBox.GetLineFromCharIndex(selectionStart);
                    // A space opens a popup only when the caret is at the start of its line;
                    // elsewhere it is simply typed.
                    if ((keyChar == ' ') && ((firstCharIndexOfCurrentLine - selectionStart) != 0))
                    {
                        return;
                    }
                    Icon[] icons;
                    string[] texts;
                    string[] descriptions;
                    bool flag;
                    // The helper reloads the standard text file when the configured name differs
                    // or none was set yet. It returns false when the text table is empty, in which
                    // case no popup opens.
                    if (TextIntellisenseHelper.Singleton.TextIntellisenseCallbackHelper(this._stIntellisenseToken, out icons, out texts, out descriptions, out flag, _nProjectHandle, _gdObject))
                    {
                        IntelliSenseItem[] isits = new IntelliSenseItem[icons.Length];
                        string[] lines = this._textBox.Lines;
                        this._stIntellisenseToken = string.Empty;
                        if (lines.Length > lineFromCharIndex)
                        {
                            // FindToken returns a start relative to the line; the next step turns
                            // it into an index into the whole text.
                            this._stIntellisenseToken = this.FindToken(lines[lineFromCharIndex], selectionStart - firstCharIndexOfCurrentLine, out this._nStartIndex);
                        }
                        else
                        {
                            this._nStartIndex = 0;
                        }
                        this._nStartIndex += firstCharIndexOfCurrentLine;
                        // With the caret at a word's start, the typed character will precede the
                        // word, so it is prepended; otherwise it is appended. Handled stays unset,
                        // so the character also reaches the box and the token matches its text.
                        if ((selectionStart == this._nStartIndex) && (this._stIntellisenseToken.Length > 0))
                        {
                            this._stIntellisenseToken = keyChar.ToString() + this._stIntellisenseToken;
                        }
                        else
                        {
                            this._stIntellisenseToken = this._stIntellisenseToken + keyChar.ToString();
                        }
                        for (int i = 0; i < icons.Length; i++)
                        {
                            isits[i] = new IntelliSenseItem(icons[i], texts[i], descriptions[i]);
                        }
                        OpenIntelliSense(selectionStart, isits, 800);
                        if (this._intellisense != null)
                        {
                            this._intellisense.SetSelection(this._stIntellisenseToken, false);
                        }
                    }
                }
                else
                {
                    // While the popup is open, each further word character extends the token and
                    // refilters the list.
                    this._stIntellisenseToken = this._stIntellisenseToken + keyChar.ToString();
                    this._intellisense.SetSelection(this._stIntellisenseToken, false);
                }
            }
            else if (this._intellisense != null)
            {
                if (keyChar == '\n')
                {
                    this._intellisense.Close(false);
                }
                else
                {
                    this._intellisense.Close(true);
                }
            }
        }

        /// <summary>
        /// Returns the edited text as a string whatever the original value's type; a control that
        /// is not a TextBox gives null.
        /// </summary>
        public Object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            TextBox oTextBox = control as TextBox;
            if (oTextBox != null)
            {
                return oTextBox.Text;
            }

            return null;
        }

        /// <summary>
        /// No node or column is edited by a single click.
        /// </summary>
        public Boolean OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }

        public void SetPositionOffset(Int64 lPositionOffset, Control control)
        {
            TextBox oTextBox = control as TextBox;
            if (oTextBox == null)
                oTextBox = control.Tag as TextBox;

            Int32 nStart;
            Int32 nLength;
            // The 64-bit offset packs a selection start and length, which ControlPositionHelper
            // splits and combines.
            ControlPositionHelper.SplitPosition(lPositionOffset, out nStart, out nLength);

            if (oTextBox != null)
                oTextBox.Select(nStart, nLength);
        }

        public Int64 GetPositionOffset(Control control)
        {
            TextBox oTextBox = control as TextBox;
            Int32 nStart = 0;
            Int32 nLength = 0;

            if (oTextBox != null)
            {
                nStart = oTextBox.SelectionStart;
                nLength = oTextBox.SelectionLength;
            }

            // A control that is not a TextBox reports start 0 and length 0.
            return ControlPositionHelper.CombinePosition(nStart, nLength);
        }

        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            TextBox oTextBox = (Control)sender as TextBox;
            if (oTextBox != null)
            {
                oTextBox.Focus();
            }
        }

        #endregion // IPropertyViewEditor

        #region Members
        /// <summary>
        /// The project in which the code is currently compiled to.
        /// </summary>
        private int _nProjectHandle;

        private TextBox _textBox;

        private Guid _gdObject = Guid.Empty;
        private string _stStandardTextFile = string.Empty;
        /// <summary>
        /// This is null whenever no popup is open, and KeyPress branches on that.
        /// </summary>
        private IntelliSenseView _intellisense;
        private int _intellisensePosition = -1;
        /// <summary>
        /// This is the absolute index in the box's text where the current token starts, or -1 after
        /// a popup is done.
        /// </summary>
        private int _nStartIndex = -1;
        // This stores all of the characters that we've typed from the time the intellisense view was brought up.
        private string _stIntellisenseToken = string.Empty;
        #endregion Members

        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            TextIntellisenseHelper.Singleton.TextIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject);
        }
    } // class TextIntellisenseTreeTableViewEditor
} // namespace
