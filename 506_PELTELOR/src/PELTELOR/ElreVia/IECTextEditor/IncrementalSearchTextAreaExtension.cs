/*
 * Highlights every case-insensitive occurrence of a search string in the text area. A caller sets
 * SearchString, calls DetermineAllMatches to rebuild the match data, enables ActivateHighlight and
 * calls Redraw; painting then fills a rectangle behind each match on each line. Matches are kept
 * two ways: a sorted list of absolute document offsets, exposed through TotalMatchesInText and
 * GetMatchX, and a map from line to offsets that painting uses. When the matches exceed the limit,
 * highlighting is switched off and MatchesAreAboveMaximum reports it. The highlight brush is
 * static and shared by all instances.
 */
using System;
using System.ComponentModel; // Nicht entfernen
using System.Data; // Nicht entfernen
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.IECTextEditor
{
  internal class IncrementalSearchTextAreaExtension : TextAreaExtension
  {
    #region Attributes

    private IECTextEditor _textEditor;
    /// <summary>
    /// Absolute document offsets of all matches, in ascending order after a search.
    /// </summary>
    private readonly LList<int> _matchesInTextDoc = new LList<int>();
    /// <summary>
    /// Physical line index to the absolute offsets of matches that start on that line.
    /// </summary>
    private readonly LDictionary<int, LList<int>> _dictLineToEntries = new LDictionary<int, LList<int>>();
    /// <summary>
    /// Static, so UpdateHighlightColor recolors every instance; each call creates a new brush.
    /// </summary>
    private static Brush s_highlightBrush;
    private string _lastUsedSearchString = string.Empty;
    private const int MAX_MATCHES = 100;
    private bool _tooManyMatches = false;
    #endregion

    #region Initialize

    public void Initialize(IECTextEditor textEditor, Color cHighlightColor)
    {
      if (textEditor == null)
        throw new ArgumentNullException("textEditor");
      _textEditor = textEditor;
      ActivateHighlight = false;
      // Highlighting stays off until the caller enables it.
      UpdateHighlightColor(cHighlightColor);
    }

    public static void UpdateHighlightColor(Color col)
    {
      s_highlightBrush = new SolidBrush(col);
    }

    public void Uninitialize()
    { }

    #endregion

    #region Properties
    /// <summary>
    /// Used to determine if the additional search highlighting should be performed when 
    /// drawing the text.
    /// </summary>
    internal bool ActivateHighlight { get; set; }

    /// <summary>
    /// Gets or sets the current search string. 
    /// </summary>
    internal string SearchString
    {
      private get
      {
        return _lastUsedSearchString;
      }
      set
      {
        // Setting the string does not rerun the search; DetermineAllMatches has to be called.
        if (_lastUsedSearchString != value)
        {
          _lastUsedSearchString = value;
        }
      }
    }
    #endregion

    internal void Redraw()
    {
      _textEditor.SynEdControl.TextArea.Invalidate();
    }

    #region Methods
    public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
    {
      base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
      // An over-limit search suppresses painting even if ActivateHighlight is set again
      // afterwards.
      if (ActivateHighlight && !this.MatchesAreAboveMaximum)
      {
        this.DrawSearchHighlight(g, nPhysicalLine);
      }
    }

    public override string GetToolTipText(int x, int y)
    {
      return base.GetToolTipText(x, y);
    }

    private void DrawSearchHighlight(Graphics g, int physicalLine)
    {
      if (_dictLineToEntries.ContainsKey(physicalLine))
      {
        var arrayMatchesInLine = _dictLineToEntries[physicalLine];
        if (arrayMatchesInLine != null)
        {
          foreach (int startOffset in arrayMatchesInLine)
          {
            // All matches share the search string's length.
            DrawResults(g, startOffset, SearchString.Length);
          }
        }
      }
    }
    private void DrawResults(Graphics g, int startOffset, int length)
    {
      var lineHeight = _textEditor.SynEdControl.TextArea.LineHeight;

      // x,y coordinate of first character
      var point1 = _textEditor.SynEdControl.OffsetToXY(startOffset);
      // OffsetToXY returns an object; anything that is not a Point, such as null, skips drawing.
      if (point1 is Point)
      {
        var startPoint = (Point)point1;

        // x,y coordinate of first character without match
        var point2 = _textEditor.SynEdControl.OffsetToXY(startOffset + length);
        if (point2 is Point)
        {
          var endPoint = (Point)point2;

          // match only within a line (currently no matches which are distributed across multiple lines)
          if (startPoint.Y == endPoint.Y)
          {
            var startX = startPoint.X;
            var endX = endPoint.X;
            var startY = startPoint.Y;

            var rect = new Rectangle(startX, startY, (endX - startX), lineHeight);

            g.FillRectangle(s_highlightBrush, rect);
          }
        }
      }
    }
    #endregion
    private int MatchesLimit
    {
      get
      {
        return MAX_MATCHES;
      }
    }
    public bool MatchesAreAboveMaximum
    {
      get
      {
        return _tooManyMatches;
      }
    }
    public int TotalMatchesInText
    {
      get
      {
        return _matchesInTextDoc.Count;
      }
    }
    /// <summary>
    /// Returns the absolute offset of the match at that index in ascending order, or -1 when the
    /// index is past the end.
    /// </summary>
    public int GetMatchX(int index)
    {
      if (index < _matchesInTextDoc.Count)
        return _matchesInTextDoc[index];

      return -1; // not nice, but avoids exception while debugging
    }

    #region SearchAlgorithm
    internal void DetermineAllMatches()
    {
      // All results are reset first, so an empty search string leaves no matches and no over-limit
      // flag.
      _matchesInTextDoc.Clear();
      _dictLineToEntries.Clear();
      _tooManyMatches = false;
      try
      {
        if (string.IsNullOrEmpty(SearchString))
        {
          return;
        }
        var matchesInLine = new LList<int>();
        var strLine = "";
        // Lowercasing both the search string and each line makes matching case-insensitive.
        string searchString = SearchString.ToLowerInvariant();

        for (int i = 0; i < this._textEditor.SynEdControl.Buffer.LineCount; i++)
        { // compare each line for matches with search string
          ITextDocument document = _textEditor.GetTextDocument(false);
          // The line's start offset turns an index within the line into an absolute document
          // offset.
          int lineStartOffset = document.GetLineStartOffset(i);

          document.GetLineStartOffset(i);
          document.GetLineLength(i);

          strLine = _textEditor.SynEdControl.Buffer.GetLineText(i).ToLowerInvariant();

          if (strLine.Contains(searchString))
          {
            matchesInLine.Clear();
            // The search resumes at index + 1, so overlapping matches count: "aa" in "aaa" matches
            // at 0 and 1.
            int index = strLine.IndexOf(searchString);
            while (index != -1)
            {
              matchesInLine.Add(index);
              index = strLine.IndexOf(searchString, index + 1);
              // The count is checked after adding, so a single line stops at 101 matches and sets
              // the flag.
              if (matchesInLine.Count > MAX_MATCHES)
              {
                ActivateHighlight = false;
                _tooManyMatches = true;
                break;
              }
            }
            foreach (int startOffsetLine in matchesInLine)
            {
              int startOffsetText = lineStartOffset + startOffsetLine;
              // The duplicate check is a linear search of the collected list; once the flag is
              // set, no more entries are added even though scanning continues.
              if (!_matchesInTextDoc.Contains(startOffsetText) && !MatchesAreAboveMaximum)
              {
                _matchesInTextDoc.Add(startOffsetText);
                if (!_dictLineToEntries.ContainsKey(i))
                {
                  var entryList = new LList<int>();
                  entryList.Add(startOffsetText);
                  _dictLineToEntries.Add(i, entryList);
                }
                else
                {
                  _dictLineToEntries[i].Add(startOffsetText);
                }
              }
            }
          }
          // A document-wide check runs after each line, so the list can exceed 100: two lines of
          // 60 matches each hold 120 before the flag trips.
          if (_matchesInTextDoc.Count > MatchesLimit)
          {
            this.ActivateHighlight = false;
            this._tooManyMatches = true;
          }
        }
        // Offsets are appended line by line; sorting keeps the list ascending in any case.
        this._matchesInTextDoc.Sort();
      }
      catch
      {
        // After any exception both lists are empty; _tooManyMatches keeps whatever value it had
        // reached.
        _matchesInTextDoc.Clear();
        _dictLineToEntries.Clear();
      }
    }
    #endregion
  }
}
