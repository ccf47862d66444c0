// Stand-in for the platform's text-editor control SynEdControl with its buffer, text area and margin (the host
// that loads the plug-in parts is not rebuilt; no part holds the control). A plain control on a WinForms text box:
// the buffer keeps the text, the text box shows it, and what is typed into the box reaches the buffer as an
// insertion or removal with the control's events. The token marker the editor sets on the buffer splits a line
// into tokens when they are asked for. Called members only; painting, folding, zoom buttons and the intellisense
// popup are not rebuilt.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   public delegate void ContentInsertedEventHandler(object sender, ContentInsertedEventArgs e);

   public delegate void ContentRemovedEventHandler(object sender, ContentRemovedEventArgs e);

   public delegate void ContentModifyingEventHandler(object sender, CancelEventArgs e);

   public delegate void LineChangeCommittedEventHandler(object sender, LineChangeCommittedEventArgs e);

   public delegate void CaretUpdateEventHandler(object sender, EventArgs e);

   /// <summary>The line whose change was committed (the caret left it or a line break was typed).</summary>
   public class LineChangeCommittedEventArgs : EventArgs
   {
      public LineChangeCommittedEventArgs(int nLine)
      {
         Line = nLine;
      }

      public int Line { get; }
   }

   /// <summary>A change of the buffer: its offset and length, on the line where it starts.</summary>
   public class ContentChangedEventArgs : LineChangeCommittedEventArgs
   {
      public ContentChangedEventArgs(int nOffset, int nLength, int nLine)
         : base(nLine)
      {
         Offset = nOffset;
         Length = nLength;
      }

      public int Offset { get; }

      public int Length { get; }

      public int StartLine => Line;
   }

   /// <summary>Text inserted into the buffer; LineCount is the number of line breaks it holds.</summary>
   public class ContentInsertedEventArgs : ContentChangedEventArgs
   {
      public ContentInsertedEventArgs(int nOffset, int nLength, int nLine, int nLineCount)
         : base(nOffset, nLength, nLine)
      {
         LineCount = nLineCount;
      }

      public int LineCount { get; }
   }

   public class ContentRemovedEventArgs : ContentChangedEventArgs
   {
      public ContentRemovedEventArgs(int nOffset, int nLength, int nLine)
         : base(nOffset, nLength, nLine)
      {
      }
   }

   /// <summary>A marked range of the buffer.</summary>
   public class MarkRange
   {
      public MarkRange(int nOffset, int nLength)
      {
         Offset = nOffset;
         Length = nLength;
      }

      public int Offset { get; }

      public int Length { get; }

      /// <summary>The brush the range is painted with.</summary>
      public Brush Brush { get; set; }
   }

   /// <summary>The text area's context menu was asked for, by the mouse or the keyboard.</summary>
   public class ContextMenuEventArgs : EventArgs
   {
      public ContextMenuEventArgs(bool bInvokedByKeyboard)
      {
         InvokedByKeyboard = bInvokedByKeyboard;
      }

      public bool InvokedByKeyboard { get; }
   }

   /// <summary>The text of a SynEdControl, by offsets and lines (a line ends before its line break).</summary>
   public class Buffer
   {
      private readonly SynEdControl _control;
      private readonly StringBuilder _text = new StringBuilder();
      private readonly List<MarkRange> _marks = new List<MarkRange>();
      private int _nCompoundDepth;

      internal Buffer(SynEdControl control)
      {
         _control = control;
      }

      public ITokenMarker TokenMarker { get; set; }

      public bool ReadOnly { get; set; }

      public bool Dirty { get; set; }

      public int Length => _text.Length;

      internal int TabSize => _control.Properties.TabSize;

      internal string Text
      {
         get { return _text.ToString(); }
         set
         {
            _text.Clear();
            _text.Append(value ?? string.Empty);
         }
      }

      public int LineCount
      {
         get
         {
            int nCount = 1;
            for (int i = 0; i < _text.Length; i++)
            {
               if (_text[i] == '\n')
               {
                  nCount++;
               }
            }
            return nCount;
         }
      }

      public int GetLineStartOffset(int nLine)
      {
         int nOffset = 0;
         for (int n = 0; n < nLine; n++)
         {
            int nBreak = IndexOfLineFeed(nOffset);
            if (nBreak < 0)
            {
               return _text.Length;
            }
            nOffset = nBreak + 1;
         }
         return nOffset;
      }

      public int GetLineEndOffset(int nLine)
      {
         int nStart = GetLineStartOffset(nLine);
         int nBreak = IndexOfLineFeed(nStart);
         int nEnd = nBreak < 0 ? _text.Length : nBreak;
         if (nEnd > nStart && _text[nEnd - 1] == '\r')
         {
            nEnd--;
         }
         return nEnd;
      }

      public int GetLineLength(int nLine) => GetLineEndOffset(nLine) - GetLineStartOffset(nLine);

      public string GetLineText(int nLine) => GetText(GetLineStartOffset(nLine), GetLineLength(nLine));

      public string GetText(int nOffset, int nLength) => _text.ToString(nOffset, nLength);

      public int FindLineByOffset(int nOffset)
      {
         int nLine = 0;
         for (int i = 0; i < nOffset && i < _text.Length; i++)
         {
            if (_text[i] == '\n')
            {
               nLine++;
            }
         }
         return nLine;
      }

      /// <summary>Inserts the text, unless the buffer is read-only or a listener cancels the change.</summary>
      public void Insert(int nOffset, string stText)
      {
         if (string.IsNullOrEmpty(stText) || !_control.MayModify())
         {
            return;
         }
         _text.Insert(nOffset, stText);
         Dirty = true;
         _control.OnInserted(nOffset, stText);
      }

      public void InsertAtColumn(int nLine, int nColumn, string stText)
      {
         Insert(GetLineStartOffset(nLine) + nColumn, stText);
      }

      public void Remove(int nOffset, int nLength)
      {
         if (nLength <= 0 || !_control.MayModify())
         {
            return;
         }
         string stRemoved = _text.ToString(nOffset, nLength);
         _text.Remove(nOffset, nLength);
         Dirty = true;
         _control.OnRemoved(nOffset, stRemoved);
      }

      /// <summary>Changes between Begin and End are one action; the text box is brought up to date at the end.</summary>
      public void BeginCompoundAction()
      {
         _nCompoundDepth++;
      }

      public void EndCompoundAction()
      {
         if (_nCompoundDepth > 0 && --_nCompoundDepth == 0)
         {
            _control.ShowBufferText();
         }
      }

      public bool InsideCompoundAction => _nCompoundDepth > 0;

      public void ClearUndoHistory()
      {
         _control.TextArea.ClearUndo();
      }

      public MarkRange AddMark(int nOffset, int nLength)
      {
         MarkRange mark = new MarkRange(nOffset, nLength);
         _marks.Add(mark);
         return mark;
      }

      public void RemoveMark(int nOffset, int nLength)
      {
         _marks.RemoveAll(m => m.Offset == nOffset && m.Length == nLength);
      }

      private int IndexOfLineFeed(int nFrom)
      {
         for (int i = nFrom; i < _text.Length; i++)
         {
            if (_text[i] == '\n')
            {
               return i;
            }
         }
         return -1;
      }
   }

   /// <summary>The area that shows the text: a multi-line text box, with the extensions added to it.</summary>
   public class SynEdTextArea : TextBox
   {
      private readonly SortedList<int, List<TextAreaExtension>> _extensions = new SortedList<int, List<TextAreaExtension>>();

      public SynEdTextArea()
      {
         Multiline = true;
         AcceptsReturn = true;
         AcceptsTab = true;
         WordWrap = false;
         ScrollBars = ScrollBars.Both;
         Dock = DockStyle.Fill;
      }

      public int LineHeight => Font.Height;

      public void AddExtension(int nOrder, TextAreaExtension extension)
      {
         if (!_extensions.TryGetValue(nOrder, out List<TextAreaExtension> list))
         {
            _extensions.Add(nOrder, list = new List<TextAreaExtension>());
         }
         list.Add(extension);
      }

      public void RemoveExtension(TextAreaExtension extension)
      {
         foreach (List<TextAreaExtension> list in _extensions.Values)
         {
            list.Remove(extension);
         }
      }
   }

   /// <summary>The margin beside the text area (line numbers, bookmarks, breakpoints); holds its extensions.</summary>
   public class SynEdMarginArea : Panel
   {
      private readonly List<TextAreaExtension> _extensions = new List<TextAreaExtension>();

      public SynEdMarginArea()
      {
         Dock = DockStyle.Left;
         Width = 16;
      }

      public void AddExtension(TextAreaExtension extension)
      {
         _extensions.Add(extension);
      }

      public void Repaint()
      {
         Invalidate();
      }
   }

   /// <summary>The platform's text editor control, standing on a text box.</summary>
   public class SynEdControl : UserControl
   {
      private readonly Buffer _buffer;
      private readonly SynEdTextArea _textArea = new SynEdTextArea();
      private readonly SynEdMarginArea _marginArea = new SynEdMarginArea();
      private readonly Properties _properties = new Properties();
      private bool _bShowingBuffer;
      private float _fZoomFactor = 1F;

      public SynEdControl()
      {
         _buffer = new Buffer(this);
         Controls.Add(_textArea);
         Controls.Add(_marginArea);
         _textArea.TextChanged += OnTextAreaTextChanged;
         _textArea.KeyUp += (sender, e) => CaretUpdate?.Invoke(this, EventArgs.Empty);
         _textArea.MouseUp += (sender, e) => CaretUpdate?.Invoke(this, EventArgs.Empty);
      }

      public event ContentInsertedEventHandler ContentInserted;

      public event ContentRemovedEventHandler ContentRemoved;

      public event ContentModifyingEventHandler ContentModifying;

      public event LineChangeCommittedEventHandler LineChangeCommitted;

      public event CaretUpdateEventHandler CaretUpdate;

      public event EventHandler ZoomFactorChanged;

      public event EventHandler VisiblePartChanged;

      public event EventHandler<RegisterRecentIntellisenseComponentEventArgs> RegisterRecentIntellisenseComponent;

      public event EventHandler<BeginDragDropEventArgs> TextAreaBeginDragDrop;

      public event EventHandler<QueryTextToDropEventArgs> TextAreaQueryTextToDrop;

      public event EventHandler TextAreaContextMenu;

      public event EventHandler MarginContextMenu;

      public event EventHandler ScrollVertically;

      public event EventHandler ScrollHorizontally;

      public Buffer Buffer => _buffer;

      public SynEdTextArea TextArea => _textArea;

      public SynEdMarginArea MarginArea => _marginArea;

      public Properties Properties => _properties;

      public override string Text
      {
         get { return _buffer.Text; }
         set
         {
            _buffer.Text = value;
            ShowBufferText();
         }
      }

      public bool AcceptsEnter { get; set; }

      public bool AcceptsEscape { get; set; }

      public bool AcceptsTab
      {
         get { return _textArea.AcceptsTab; }
         set { _textArea.AcceptsTab = value; }
      }

      public bool ControlReturnForNewline { get; set; }

      public bool MultiSelect { get; set; }

      public bool Overwrite { get; set; }

      public bool PaintReadOnlyState { get; set; }

      public bool ShowZoomButtons { get; set; }

      public bool SingleLine
      {
         get { return !_textArea.Multiline; }
         set
         {
            _textArea.Multiline = !value;
            _textArea.ScrollBars = value ? ScrollBars.None : ScrollBars.Both;
            _marginArea.Visible = !value;
         }
      }

      public string SingleLineCueText { get; set; }

      public bool SingleLineCueEvenIfFocused { get; set; }

      public int FirstLine { get; set; }

      public int HorizontalOffset { get; set; }

      public float ZoomFactor
      {
         get { return _fZoomFactor; }
         set
         {
            if (_fZoomFactor != value)
            {
               _fZoomFactor = value;
               ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
            }
         }
      }

      /// <summary>The selection's length in the buffer (Mono's text box counts a line break in it twice).</summary>
      private int SelectionLength => _textArea.SelectedText.Replace("\r\n", "\n").Length;

      public int CaretPosition
      {
         get { return _textArea.SelectionStart + SelectionLength; }
         set { MoveCaretPosition(value); }
      }

      public int CaretLine => _buffer.FindLineByOffset(CaretPosition);

      public Selection[] Selection
      {
         get
         {
            if (SelectionLength == 0)
            {
               return new Selection[0];
            }
            int nStart = _textArea.SelectionStart;
            int nEnd = nStart + SelectionLength;
            return new Selection[] { new RangeSelection(nStart, nEnd) { StartLine = _buffer.FindLineByOffset(nStart), EndLine = _buffer.FindLineByOffset(nEnd) } };
         }
         set
         {
            if (value == null || value.Length == 0)
            {
               _textArea.SelectionLength = 0;
            }
            else
            {
               SetSelection(value[0]);
            }
         }
      }

      public int SelectionCount => SelectionLength == 0 ? 0 : 1;

      public string SelectedText
      {
         get { return SelectionLength == 0 ? string.Empty : _buffer.GetText(_textArea.SelectionStart, SelectionLength); }
         set
         {
            int nStart = _textArea.SelectionStart;
            _buffer.BeginCompoundAction();
            _buffer.Remove(nStart, SelectionLength);
            _buffer.Insert(nStart, value);
            _buffer.EndCompoundAction();
            MoveCaretPosition(nStart + (value ?? string.Empty).Length);
         }
      }

      /// <summary>The lines that the selection touches.</summary>
      public int[] SelectedLines
      {
         get
         {
            int nFirst = _buffer.FindLineByOffset(_textArea.SelectionStart);
            int nLast = _buffer.FindLineByOffset(_textArea.SelectionStart + SelectionLength);
            int[] lines = new int[nLast - nFirst + 1];
            for (int i = 0; i < lines.Length; i++)
            {
               lines[i] = nFirst + i;
            }
            return lines;
         }
      }

      public int FirstPhysicalLine => FirstLine;

      public int LastPhysicalLine => Math.Min(_buffer.LineCount - 1, FirstLine + VisibleLineCount - 1);

      public int VisibleLineCount => Math.Max(1, _textArea.ClientSize.Height / Math.Max(1, _textArea.LineHeight));

      /// <summary>No line is folded or wrapped: screen lines are physical lines.</summary>
      public int FindPhysicalLineByScreenLine(int nScreenLine) => nScreenLine;

      public int FindScreenLineByOffset(int nOffset) => _buffer.FindLineByOffset(nOffset);

      public int GetScreenLineStartOffset(int nScreenLine) => _buffer.GetLineStartOffset(nScreenLine);

      public string GetSelectedText() => SelectedText;

      public string GetSelectedText(Selection selection) => _buffer.GetText(Math.Min(selection.Start, selection.End), Math.Abs(selection.End - selection.Start));

      public void SetSelection(Selection selection)
      {
         _textArea.Select(Math.Min(selection.Start, selection.End), Math.Abs(selection.End - selection.Start));
      }

      public void MoveCaretPosition(int nPosition)
      {
         _textArea.Select(Math.Max(0, Math.Min(nPosition, _buffer.Length)), 0);
         CaretUpdate?.Invoke(this, EventArgs.Empty);
      }

      public new void SelectAll() => _textArea.SelectAll();

      public bool CanSelectAll => _buffer.Length > 0;

      public bool CanUndo => _textArea.CanUndo && !_buffer.ReadOnly;

      public bool CanRedo => false;

      public bool CanCut => SelectionLength > 0 && !_buffer.ReadOnly;

      public bool CanCopy => SelectionLength > 0;

      public bool CanPaste => !_buffer.ReadOnly && Clipboard.ContainsText();

      public bool CanDelete => !_buffer.ReadOnly && (SelectionLength > 0 || CaretPosition < _buffer.Length);

      public void Undo() => _textArea.Undo();

      public void Redo()
      {
      }

      public void Cut()
      {
         Copy();
         SelectedText = string.Empty;
      }

      public void Copy()
      {
         if (SelectionLength > 0)
         {
            Clipboard.SetText(SelectedText);
         }
      }

      public void Paste()
      {
         if (Clipboard.ContainsText())
         {
            SelectedText = Clipboard.GetText();
         }
      }

      public void Delete()
      {
         if (SelectionLength > 0)
         {
            SelectedText = string.Empty;
         }
         else if (CaretPosition < _buffer.Length)
         {
            _buffer.Remove(CaretPosition, 1);
         }
      }

      /// <summary>The point of the line's offset in the text area.</summary>
      public Point OffsetToXY(int nLine, int nLineOffset) => OffsetToXY(_buffer.GetLineStartOffset(nLine) + nLineOffset);

      /// <summary>The point of the buffer's offset in the text area.</summary>
      public Point OffsetToXY(int nOffset) => _textArea.GetPositionFromCharIndex(Math.Max(0, Math.Min(nOffset, _buffer.Length)));

      public int XYToOffset(int x, int y) => _textArea.GetCharIndexFromPosition(new Point(x, y));

      /// <summary>The offset at the point; no inline box is drawn by the text box, so none is hit.</summary>
      public int XYToOffset(int x, int y, bool bIncludeInlineTextBoxes, out IInlineTextBox inlineTextBox, out int nInlineTextBoxLeft, out int nInlineTextBoxWidth)
      {
         inlineTextBox = null;
         nInlineTextBoxLeft = 0;
         nInlineTextBoxWidth = 0;
         return XYToOffset(x, y);
      }

      public void InvalidateTokens() => _textArea.Invalidate();

      public void InvalidateLine(int nLine) => _textArea.Invalidate();

      public void InvalidateLineRange(int nFirstLine, int nLastLine) => _textArea.Invalidate();

      /// <summary>The token of the line that covers the line offset, as the buffer's token marker gives it (null without one).</summary>
      public Token GetToken(int nLine, int nLineOffset)
      {
         for (Token token = MarkLine(nLine); token != null; token = token.Next)
         {
            if (token.Offset <= nLineOffset && nLineOffset < token.Offset + token.Length)
            {
               return token;
            }
         }
         return null;
      }

      /// <summary>The token that covers the offset of the buffer.</summary>
      public Token GetToken(int nOffset)
      {
         int nLine = _buffer.FindLineByOffset(nOffset);
         return GetToken(nLine, nOffset - _buffer.GetLineStartOffset(nLine));
      }

      /// <summary>Runs the token marker over the lines up to this one (the scan context passes from line to line).</summary>
      private Token MarkLine(int nLine)
      {
         ITokenMarker marker = _buffer.TokenMarker;
         if (marker == null || nLine < 0 || nLine >= _buffer.LineCount)
         {
            return null;
         }
         object context = null;
         TokenCollector collector = null;
         for (int n = 0; n <= nLine; n++)
         {
            collector = new TokenCollector();
            context = marker.MarkTokens(context, context, collector, n, _buffer.GetLineText(n), null, out bool bNextLineRequested);
         }
         return collector.First;
      }

      public IntelliSenseWindow IntelliSense { get; private set; }

      public int IntelliSensePosition { get; private set; } = -1;

      /// <summary>Keeps the items offered at the position (the popup list is not rebuilt).</summary>
      public void OpenIntelliSense(int nPosition, IntelliSenseItem[] items, ThemeProperties theme)
      {
         IntelliSense = new IntelliSenseWindow(items);
         IntelliSensePosition = nPosition;
      }

      public void CloseIntelliSense(bool bCancel)
      {
         if (IntelliSense != null && !bCancel && IntelliSense.SelectedItem != null)
         {
            RegisterRecentIntellisenseComponent?.Invoke(this, new RegisterRecentIntellisenseComponentEventArgs(IntelliSense.SelectedItem.InsertionText));
         }
         IntelliSense = null;
         IntelliSensePosition = -1;
      }

      public QuickTipData QuickTip { get; private set; }

      public void DisplayQuickTip(QuickTipData quickTipData, int nPosition)
      {
         QuickTip = quickTipData;
      }

      internal bool MayModify()
      {
         if (_buffer.ReadOnly)
         {
            return false;
         }
         CancelEventArgs e = new CancelEventArgs();
         ContentModifying?.Invoke(this, e);
         return !e.Cancel;
      }

      internal void OnInserted(int nOffset, string stText)
      {
         if (!_buffer.InsideCompoundAction)
         {
            ShowBufferText();
         }
         int nLine = _buffer.FindLineByOffset(nOffset);
         int nLineCount = 0;
         foreach (char ch in stText)
         {
            if (ch == '\n')
            {
               nLineCount++;
            }
         }
         ContentInsertedEventArgs e = new ContentInsertedEventArgs(nOffset, stText.Length, nLine, nLineCount);
         ContentInserted?.Invoke(this, e);
         // A line break ends the line it was typed in: its change is committed.
         if (nLineCount > 0)
         {
            LineChangeCommitted?.Invoke(this, e);
         }
      }

      internal void OnRemoved(int nOffset, string stRemoved)
      {
         if (!_buffer.InsideCompoundAction)
         {
            ShowBufferText();
         }
         ContentRemoved?.Invoke(this, new ContentRemovedEventArgs(nOffset, stRemoved.Length, _buffer.FindLineByOffset(nOffset)));
      }

      /// <summary>Shows the buffer's text in the text box, keeping the caret where it can.</summary>
      internal void ShowBufferText()
      {
         if (_textArea.Text == _buffer.Text)
         {
            return;
         }
         _bShowingBuffer = true;
         try
         {
            int nCaret = _textArea.SelectionStart;
            _textArea.Text = _buffer.Text;
            _textArea.Select(Math.Min(nCaret, _buffer.Length), 0);
         }
         finally
         {
            _bShowingBuffer = false;
         }
         VisiblePartChanged?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>
      /// What was typed into the text box: the part between the common start and end of the old and new text was
      /// removed and the new part inserted. A refused change puts the buffer's text back.
      /// </summary>
      private void OnTextAreaTextChanged(object sender, EventArgs e)
      {
         if (_bShowingBuffer)
         {
            return;
         }
         string stOld = _buffer.Text;
         string stNew = _textArea.Text;
         int nStart = 0;
         while (nStart < stOld.Length && nStart < stNew.Length && stOld[nStart] == stNew[nStart])
         {
            nStart++;
         }
         int nEnd = 0;
         while (nEnd < stOld.Length - nStart && nEnd < stNew.Length - nStart && stOld[stOld.Length - 1 - nEnd] == stNew[stNew.Length - 1 - nEnd])
         {
            nEnd++;
         }
         string stInserted = stNew.Substring(nStart, stNew.Length - nStart - nEnd);
         int nRemoved = stOld.Length - nStart - nEnd;
         int nCaret = _textArea.SelectionStart;
         _buffer.BeginCompoundAction();
         _buffer.Remove(nStart, nRemoved);
         _buffer.Insert(nStart, stInserted);
         _buffer.EndCompoundAction();
         if (_textArea.Text != _buffer.Text)
         {
            ShowBufferText();
         }
         else
         {
            _textArea.Select(nCaret, 0);
         }
      }

      /// <summary>Collects the tokens the marker hands over into a chain.</summary>
      private sealed class TokenCollector : ITokenHandler
      {
         private Token _last;

         public Token First { get; private set; }

         public void HandleToken(byte nId, int nLineOffset, int nLength, Graphics graphics) => HandleToken(nId, nLineOffset, nLength, graphics, null);

         public void HandleToken(byte nId, int nLineOffset, int nLength, Graphics graphics, IInlineTextBox inlineTextBox)
         {
            if (nId == Token.END)
            {
               return;
            }
            Token token = inlineTextBox != null ? new Chunk(nId, nLineOffset, nLength, inlineTextBox) : new Token(nId, nLineOffset, nLength);
            token.Prev = _last;
            if (_last != null)
            {
               _last.Next = token;
            }
            else
            {
               First = token;
            }
            _last = token;
         }
      }
   }
}
