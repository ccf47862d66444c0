// Stand-in for the types around the platform's text-editor control SynEdControl (the host that loads the plug-in
// parts is not rebuilt; no part holds them): tokens and the token marker that makes them, text-area extensions,
// selections, the display properties and syntax styles, intellisense items and quick tips, drag-and-drop event
// arguments and the print chunks. Called members only. The token ids are those the IEC token marker hands over.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A token of a line: its id, its offset in the line and its length; tokens of a line are chained.</summary>
   public class Token
   {
      public const byte DEFAULT = 0;
      public const byte NULL = 1;
      public const byte BRACKET = 2;
      public const byte LABEL = 3;
      public const byte BOOL = 10;
      public const byte BOOLEAN = 10;
      public const byte DATE = 11;
      public const byte DATE_AND_TIME = 12;
      public const byte DURATION = 13;
      public const byte TIME_OF_DAY = 14;
      public const byte DOUBLEBYTESTRING = 15;
      public const byte LITERAL2 = 15;
      public const byte SINGLEBYTESTRING = 16;
      public const byte LITERAL1 = 16;
      public const byte STRING = 16;
      public const byte INT = 17;
      public const byte INTEGER = 17;
      public const byte NUMBER = 17;
      public const byte REAL = 18;
      public const byte COMMENT = 19;
      public const byte PRAGMA = 20;
      public const byte DIRECT_VARIABLE = 21;
      public const byte DIRECTVARIABLE = 21;
      public const byte IDENTIFIER = 22;
      public const byte IDENT = 22;
      public const byte NAME = 22;
      public const byte OPERATOR = 23;
      public const byte KEYWORD = 24;
      public const byte COMMENT2 = 25;
      public const byte DOC_COMMENT = 25;
      public const byte REGION_PRAGMA = 26;
      public const byte ERROR = 100;
      public const byte UNUSED = 105;
      public const byte WHITESPACE = 253;
      public const byte TAB = 254;
      public const byte END = 255;

      public Token(byte nId, int nOffset, int nLength)
      {
         Id = nId;
         Offset = nOffset;
         Length = nLength;
      }

      public byte Id { get; }

      public int Offset { get; }

      public int Length { get; }

      public Token Next { get; internal set; }

      public Token Prev { get; internal set; }
   }

   /// <summary>A token that shows a box (a watch value) beside its text.</summary>
   public class Chunk : Token
   {
      public Chunk(byte nId, int nOffset, int nLength, IInlineTextBox inlineTextBox)
         : base(nId, nOffset, nLength)
      {
         InlineTextBox = inlineTextBox;
      }

      public IInlineTextBox InlineTextBox { get; }
   }

   /// <summary>A box drawn inline behind a token.</summary>
   public interface IInlineTextBox
   {
   }

   /// <summary>Takes the tokens of a line from the token marker; Token.END closes the line.</summary>
   public interface ITokenHandler
   {
      void HandleToken(byte nId, int nLineOffset, int nLength, Graphics graphics);

      void HandleToken(byte nId, int nLineOffset, int nLength, Graphics graphics, IInlineTextBox inlineTextBox);
   }

   /// <summary>Splits the lines of a buffer into tokens; the context of one line is handed to the next.</summary>
   public interface ITokenMarker
   {
      object MarkTokens(object prevContext, object currentContext, ITokenHandler tokenHandler, int nLine, string stLine, Graphics graphics, out bool bNextLineRequested);
   }

   /// <summary>Gives the fold level of a line.</summary>
   public interface IFoldHandler
   {
      int GetFoldLevel(Buffer buffer, int nLine);
   }

   /// <summary>Folds by indentation: a line's level is the width of its leading white space (-1 for a blank line).</summary>
   public class IndentFoldHandler : IFoldHandler
   {
      public int GetFoldLevel(Buffer buffer, int nLine)
      {
         string stLine = buffer.GetLineText(nLine);
         int nLevel = 0;
         foreach (char ch in stLine)
         {
            if (ch == ' ')
            {
               nLevel++;
            }
            else if (ch == '\t')
            {
               nLevel += buffer.TabSize - nLevel % buffer.TabSize;
            }
            else
            {
               return nLevel;
            }
         }
         return -1;
      }
   }

   /// <summary>Paints into the text area or margin line by line; gives tool tips.</summary>
   public abstract class TextAreaExtension
   {
      public virtual void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
      {
      }

      public virtual string GetToolTipText(int x, int y)
      {
         return null;
      }
   }

   /// <summary>A selected range of the buffer, with the lines it starts and ends on where the control knows them.</summary>
   public class Selection
   {
      public Selection(int nStart, int nEnd)
      {
         Start = nStart;
         End = nEnd;
      }

      public int Start { get; }

      public int End { get; }

      public int StartLine { get; internal set; }

      public int EndLine { get; internal set; }
   }

   public class RangeSelection : Selection
   {
      public RangeSelection(int nStart, int nEnd)
         : base(nStart, nEnd)
      {
      }
   }

   public enum Wrap
   {
      None,
      Soft,
      Hard,
      OFF = None
   }

   public enum Folding
   {
      None,
      IndentBased,
      Explicit,
      SELECT
   }

   public enum ClickAction
   {
      None,
      SelectFold,
      ToggleFold,
      ToggleFoldFully,
      TOGGLE_BOOKMARK,
      TOGGLE_BREAKPOINT,
      FOLD_ALL_EXCEPT,
      NONE = None,
      // The names the safety NWL editor (640) reads.
      ToggleBp = 7500,
      SelectLine = 7501,
      ToggleFirstBp = 7502,
   }

   /// <summary>The colours and font style of a token id.</summary>
   public class SyntaxStyle
   {
      public const int BOOLEAN = Token.BOOLEAN;
      public const int DATE = Token.DATE;
      public const int DATE_AND_TIME = Token.DATE_AND_TIME;
      public const int DURATION = Token.DURATION;
      public const int TIME_OF_DAY = Token.TIME_OF_DAY;
      public const int DOUBLE_BYTE_STRING = Token.DOUBLEBYTESTRING;
      public const int SINGLE_BYTE_STRING = Token.SINGLEBYTESTRING;
      public const int INTEGER = Token.INTEGER;
      public const int REAL = Token.REAL;
      public const int COMMENT = Token.COMMENT;
      public const int PRAGMA = Token.PRAGMA;
      public const int DIRECT_VARIABLE = Token.DIRECT_VARIABLE;
      public const int IDENTIFIER = Token.IDENTIFIER;
      public const int OPERATOR = Token.OPERATOR;
      public const int KEYWORD = Token.KEYWORD;
      public const int DOC_COMMENT = Token.DOC_COMMENT;
      public const int REGION_PRAGMA = Token.REGION_PRAGMA;
      public const int ERROR = Token.ERROR;
      public const int UNUSED = Token.UNUSED;

      public SyntaxStyle(Properties properties, Color foregroundColor, Color backgroundColor, FontStyle fontStyle)
      {
         ForegroundColor = foregroundColor;
         BackgroundColor = backgroundColor;
         FontStyle = fontStyle;
      }

      public Color ForegroundColor { get; }

      public Color BackgroundColor { get; }

      public FontStyle FontStyle { get; }
   }

   /// <summary>The display settings of a SynEdControl (kept; the text box shows the font and background colour).</summary>
   public class Properties
   {
      public event EventHandler Changed;

      private string _stFont = "Courier New";
      private float _fFontSize = 10F;
      private Color _backgroundColor = SystemColors.Window;

      public Dictionary<int, SyntaxStyle> SyntaxStyles { get; } = new Dictionary<int, SyntaxStyle>();

      public string Font
      {
         get { return _stFont; }
         set { _stFont = value; Changed?.Invoke(this, EventArgs.Empty); }
      }

      public float FontSize
      {
         get { return _fFontSize; }
         set { _fFontSize = value; Changed?.Invoke(this, EventArgs.Empty); }
      }

      public Color BackgroundColor
      {
         get { return _backgroundColor; }
         set { _backgroundColor = value; Changed?.Invoke(this, EventArgs.Empty); }
      }

      public int TabSize { get; set; } = 4;
      public int IndentSize { get; set; } = 4;
      public bool NoTabs { get; set; }
      public int UndoCount { get; set; }
      public Wrap Wrap { get; set; }
      public int MaxLineLength { get; set; }
      public Folding Folding { get; set; }
      public bool LineHighlight { get; set; }
      public Color LineHighlightColor { get; set; }
      public bool BracketHighlight { get; set; }
      public Color BracketHighlightColor { get; set; }
      public bool EolMarkers { get; set; }
      public Color EolMarkerColor { get; set; }
      public bool WrapGuide { get; set; }
      public Color WrapGuideColor { get; set; }
      public Color CaretColor { get; set; }
      public Color SelectionColor { get; set; }
      public Color InactiveSelectionColor { get; set; }
      public Color MarginBackgroundColor { get; set; }
      public Color MarginForegroundColor { get; set; }
      public Color MarginHighlightColor { get; set; }
      public bool MarginBracketHighlight { get; set; }
      public Color MarginBracketHighlightColor { get; set; }
      public Color MarginFocusBorderColor { get; set; }
      public Color MarginNoFocusBorderColor { get; set; }
      public string MarginFont { get; set; }
      public float MarginFontSize { get; set; }
      public FontStyle MarginFontStyle { get; set; }
      public bool MarginLineNumbers { get; set; }
      public bool MarginHighlightCurrentLine { get; set; }
      public ClickAction MarginClickAction { get; set; }
      public ClickAction MarginShiftClickAction { get; set; }
      public ClickAction MarginControlClickAction { get; set; }
      public ClickAction MarginAltClickAction { get; set; }
      public SyntaxStyle FoldLineStyle { get; set; }
      public bool ViewWhitespace { get; set; }
      public bool ViewIndentationGuides { get; set; }
   }

   /// <summary>An entry of the intellisense list: the text shown, its namespace (decoration), the text inserted, its description and scopes.</summary>
   public class IntelliSenseItem
   {
      public IntelliSenseItem(Icon icon, string stText, string stDescription)
         : this(icon, stText, null, stText, stDescription)
      {
      }

      public IntelliSenseItem(Icon icon, string stInsertionText, string stDecorationText, string stMainText, string stDescription)
         : this(icon, stInsertionText, stDecorationText, stMainText, stDescription, null)
      {
      }

      public IntelliSenseItem(Icon icon, string stInsertionText, string stDecorationText, string stMainText, string stDescription, string[] filterScopes)
      {
         Icon = icon;
         InsertionText = stInsertionText;
         DecorationText = stDecorationText;
         MainText = stMainText;
         Description = stDescription;
         FilterScopes = filterScopes;
      }

      public Icon Icon { get; }

      public string MainText { get; }

      public string DecorationText { get; }

      public string InsertionText { get; }

      public string Description { get; }

      public string[] FilterScopes { get; }
   }

   /// <summary>The open intellisense list: its items and the one selected (or preselected) by text.</summary>
   public class IntelliSenseWindow
   {
      private readonly IntelliSenseItem[] _items;

      public IntelliSenseWindow(IntelliSenseItem[] items)
      {
         _items = items ?? new IntelliSenseItem[0];
      }

      public IntelliSenseItem[] Items => _items;

      public IntelliSenseItem SelectedItem { get; private set; }

      public void SetSelection(string stText, bool bExact)
      {
         SelectedItem = Find(stText, bExact);
      }

      public void SetPreSelection(string stText, bool bExact)
      {
         SelectedItem = Find(stText, bExact) ?? SelectedItem;
      }

      private IntelliSenseItem Find(string stText, bool bExact)
      {
         if (string.IsNullOrEmpty(stText))
         {
            return null;
         }
         foreach (IntelliSenseItem item in _items)
         {
            if (bExact ? string.Equals(item.InsertionText, stText, StringComparison.OrdinalIgnoreCase)
               : item.InsertionText != null && item.InsertionText.StartsWith(stText, StringComparison.OrdinalIgnoreCase))
            {
               return item;
            }
         }
         return null;
      }
   }

   /// <summary>A line of a quick tip's head, in a font style.</summary>
   public class QuickTipHeaderLine
   {
      public QuickTipHeaderLine(string stText, FontStyle fontStyle)
      {
         Text = stText;
         FontStyle = fontStyle;
      }

      public string Text { get; }

      public FontStyle FontStyle { get; }
   }

   /// <summary>A cell of a quick tip's parameter line, in a font style.</summary>
   public class QuickTipParameterCell
   {
      public QuickTipParameterCell(string stText, FontStyle fontStyle)
      {
         Text = stText;
         FontStyle = fontStyle;
      }

      public string Text { get; }

      public FontStyle FontStyle { get; }
   }

   /// <summary>A parameter line of a quick tip: its cells side by side.</summary>
   public class QuickTipParameterLine
   {
      public List<QuickTipParameterCell> Cells { get; } = new List<QuickTipParameterCell>();

      public void AddParameterCell(QuickTipParameterCell cell) => Cells.Add(cell);
   }

   /// <summary>The lines of a quick tip: header lines, then parameter lines.</summary>
   public class QuickTipData
   {
      public List<QuickTipHeaderLine> HeaderLines { get; } = new List<QuickTipHeaderLine>();

      public List<QuickTipParameterLine> ParameterLines { get; } = new List<QuickTipParameterLine>();

      public void AddHeaderLine(QuickTipHeaderLine line) => HeaderLines.Add(line);

      public void AddParameterLine(QuickTipParameterLine line) => ParameterLines.Add(line);
   }

   /// <summary>The colours of the intellisense list where a theme sets them.</summary>
   public class ThemeProperties
   {
      public Color TextBackColor { get; set; }
      public Color TextForeColor { get; set; }
      public Color TextDecorationForeColor { get; set; }
      public Color SelectionColor { get; set; }
      public Color HighlightColor { get; set; }
   }

   /// <summary>The component text chosen from the intellisense list, to be offered first next time.</summary>
   public class RegisterRecentIntellisenseComponentEventArgs : EventArgs
   {
      public RegisterRecentIntellisenseComponentEventArgs(string stTextToRegister)
      {
         TextToRegister = stTextToRegister;
      }

      public string TextToRegister { get; }
   }

   /// <summary>A drag starts from the text area; the handler may put its own data into the data object.</summary>
   public class BeginDragDropEventArgs : EventArgs
   {
      public BeginDragDropEventArgs(DataObject dataObject, int nOffset, int nLength)
      {
         DataObject = dataObject;
         Offset = nOffset;
         Length = nLength;
      }

      public DataObject DataObject { get; }

      public int Offset { get; }

      public int Length { get; }
   }

   /// <summary>Text about to be dropped at an offset; the handler may change it.</summary>
   public class QueryTextToDropEventArgs : EventArgs
   {
      public QueryTextToDropEventArgs(string stTextToDrop, int nOffset)
      {
         TextToDrop = stTextToDrop;
         Offset = nOffset;
      }

      public string TextToDrop { get; set; }

      public int Offset { get; }
   }

   /// <summary>Text about to be dropped, with the data object it comes from.</summary>
   public class QueryTextToDropEventArgs2 : QueryTextToDropEventArgs
   {
      public QueryTextToDropEventArgs2(string stTextToDrop, int nOffset, IDataObject dataObject)
         : base(stTextToDrop, nOffset)
      {
         DataObject = dataObject;
      }

      public IDataObject DataObject { get; }
   }

   /// <summary>A piece of text to print in the style of its token id, on its line.</summary>
   public class SynPrintChunk
   {
      public SynPrintChunk(string stText, byte nId, int nLine)
      {
         Text = stText;
         Id = nId;
         Line = nLine;
      }

      public string Text { get; }

      public byte Id { get; }

      public int Line { get; }
   }

   /// <summary>Prints the chunks of a range of lines page by page, each in the colour and font style of its token id.</summary>
   public class SynPrint
   {
      private readonly SynPrintChunk[] _chunks;
      private readonly Properties _properties;
      private readonly int _nLastLine;
      private int _nNextLine;

      public SynPrint(SynPrintChunk[] chunks, Properties properties, int nFirstLine, int nLastLine)
      {
         _chunks = chunks;
         _properties = properties;
         _nNextLine = nFirstLine;
         _nLastLine = nLastLine;
      }

      /// <summary>Prints the next lines that fit on the page; true while lines are left for another page.</summary>
      public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
      {
         nConsumedHeight = 0;
         using (Font font = new Font(_properties.Font, _properties.FontSize))
         {
            int nLineHeight = font.Height;
            while (_nNextLine <= _nLastLine && nConsumedHeight + nLineHeight <= pageRect.Height)
            {
               float x = pageRect.Left;
               foreach (SynPrintChunk chunk in _chunks)
               {
                  if (chunk.Line != _nNextLine || chunk.Text == "\r\n")
                  {
                     continue;
                  }
                  _properties.SyntaxStyles.TryGetValue(chunk.Id, out SyntaxStyle style);
                  using (Font chunkFont = new Font(font, style?.FontStyle ?? FontStyle.Regular))
                  using (Brush brush = new SolidBrush(style?.ForegroundColor ?? Color.Black))
                  {
                     g.DrawString(chunk.Text, chunkFont, brush, x, pageRect.Top + nConsumedHeight, StringFormat.GenericTypographic);
                     x += g.MeasureString(chunk.Text, chunkFont, PointF.Empty, StringFormat.GenericTypographic).Width;
                  }
               }
               nConsumedHeight += nLineHeight;
               _nNextLine++;
            }
         }
         return _nNextLine <= _nLastLine;
      }
   }
}
