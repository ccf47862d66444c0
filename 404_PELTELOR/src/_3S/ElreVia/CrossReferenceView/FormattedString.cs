/*
 * Renders a line of text built from style, color and text tokens, where each token can change the
 * font and color used by every token after it. FormattedString keeps the tokens in order. DrawText
 * passes bounds, font and color by ref through each token, so a StringToken draws with whatever
 * the earlier tokens set and then moves the bounds to the right. MeasureSubstrings walks the same
 * list to collect per-character widths and sums them into the pixel offsets of a highlighted
 * range. Token order therefore decides both how the text looks and how it is measured.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.CrossReferenceView
{
  /// <summary>
  /// Only changes the color that later tokens draw with; it draws nothing, has no text and adds no
  /// widths.
  /// </summary>
  internal sealed class ColorToken : IFormattedStringToken
  {
    private Color _color;

    internal ColorToken(Color color)
    {
      _color = color;
    }

    public bool HasStringRepresentation
    {
      get { return false; }
    }

    public void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
    {
      foreColor = _color;
    }

    public int[] MeasureString(ref Font font)
    {
      return null;
    }
  }

  internal sealed class FontStyleToken : IFormattedStringToken
  {
    private FontStyle _eFontStyle;

    internal FontStyleToken(FontStyle eFontStyle)
    {
      _eFontStyle = eFontStyle;
    }

    public bool HasStringRepresentation
    {
      get { return false; }
    }

    /// <summary>
    /// The incoming font is disposed and replaced, so after drawing, the caller's font variable
    /// refers to a new Font object created here.
    /// </summary>
    public void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
    {
      var newFont = new Font(font, _eFontStyle);
      font.Dispose();
      font = newFont;
    }

    public int[] MeasureString(ref Font font)
    {
      // Measuring follows the same style changes as drawing, so characters after a bold token are
      // measured bold; returns null because a style token has no characters.
      var newFont = new Font(font, _eFontStyle);
      font.Dispose();
      font = newFont;
      return null;
    }
  }

  internal sealed class StringToken : IFormattedStringToken
  {
    private string _stString;

    internal StringToken(string stString)
    {
      _stString = stString;
    }

    private int MeasureString(Font font, string stString)
    {
      // Bracketing the text cancels the fixed padding MeasureText adds and keeps leading and
      // trailing spaces counted; if "<ab>" measures 30 and "<>" measures 14, the text is 16 wide.
      return TextRenderer.MeasureText("<" + stString + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
    }

    public bool HasStringRepresentation
    {
      get { return true; }
    }
    
    public void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
    {
      int iWidth = MeasureString(font, _stString);
      
      TextRenderer.DrawText(g, _stString, font, bounds, foreColor, flags);
      // Moves the left edge past the drawn text and narrows the width by the same amount, so the
      // next StringToken starts where this one ended.
      bounds = new Rectangle(bounds.X + iWidth, bounds.Y, bounds.Width - iWidth, bounds.Height);
    }

    public int[] MeasureString(ref Font font)
    {
      // Null or empty text yields no widths, so it adds no character positions to
      // MeasureSubstrings.
      if (string.IsNullOrEmpty(_stString))
      {
        return null;
      }
      int iLen = _stString.Length;
      int[] iWidths = new int[iLen];

      // One width per character in string order, so an index into the joined widths matches the
      // character index into PlainString.
      for (int i = 0; i < iLen; ++i)
      {
        string temp = _stString.Substring(i, 1);
        iWidths[i] = MeasureString(font, temp);
      }

      return iWidths;
    }

    public override string ToString()
    {
      return _stString;
    }
  }

  internal sealed class FormattedString
  {
    private static readonly FontStyle EMPHASIZED_FONTSTYLE = FontStyle.Bold;
    private static readonly Color EMPHASIZED_COLOR = Color.Black;

    private static readonly FontStyle REGULAR_FONTSTYLE = FontStyle.Regular;
      private static readonly Color REGULAR_COLOR = Color.FromArgb(64, 64, 64);

    private ICollection<IFormattedStringToken> _tokens;

    internal FormattedString(ICollection<IFormattedStringToken> tokens)
    {
      _tokens = tokens;
    }

    internal static FormattedString CreateInstance(string stText)
    {
      var tokens = new List<IFormattedStringToken>() 
      {
        new FontStyleToken(REGULAR_FONTSTYLE),
        new ColorToken(REGULAR_COLOR),
        new StringToken(stText),
      };

      return new FormattedString(tokens);
    }

    internal static FormattedString CreateInstance(string stPrefix, string stMatch, string stSuffix)
    {
      // Prefix is regular gray, match is bold black, and the suffix is regular gray again; because
      // styles carry forward, the suffix looks regular only because of the two reset tokens just
      // before it.
      var tokens = new List<IFormattedStringToken>() 
      {
        new FontStyleToken(REGULAR_FONTSTYLE),
        new ColorToken(REGULAR_COLOR),
        new StringToken(stPrefix),
        new FontStyleToken(EMPHASIZED_FONTSTYLE),
        new ColorToken(EMPHASIZED_COLOR),
        new StringToken(stMatch),
        new ColorToken(REGULAR_COLOR),
        new FontStyleToken(REGULAR_FONTSTYLE),
        new StringToken(stSuffix),
      };

      return new FormattedString(tokens);
    }

    internal string PlainString
    {
      get 
      {
        var result = new System.Text.StringBuilder();

        foreach (var t in _tokens)
        {
          // Only StringToken reports a string representation, so style and color tokens add
          // nothing; a null text appends nothing.
          if (t.HasStringRepresentation)
          {
            result.Append(t.ToString());
          }
        }

        return result.ToString();
      }
    }

    internal IEnumerable<IFormattedStringToken> DecoratedString
    {
      get
      {
        // Returns the stored collection itself, not a copy.
        return _tokens;
      }
    }

    internal void DrawText(Graphics g, ref Rectangle bounds, ref Font font, ref Color foreColor, TextFormatFlags flags)
    {
      foreach (var t in _tokens)
      {
        t.DrawText(g, ref bounds, ref font, ref foreColor, flags);
      }
    }

    /// <summary>
    /// iIndex and iLength count characters in PlainString. For example, for an instance built from
    /// ("ab", "cd", "e"), iIndex 2 and iLength 2 give widthPrefix = width of a + width of b in
    /// regular style, and widthMatch = width of c + width of d measured bold.
    /// </summary>
    internal void MeasureSubstrings(Font font, int iIndex, int iLength, out int widthPrefix, out int widthMatch)
    {
      widthPrefix = 0;
      widthMatch = 0;
      var substringWidths = new List<int>();
      // Whatever font remains after all the style tokens have run is disposed once measuring ends.
      font = new Font(font, font.Style);
      foreach (var t in _tokens)
      {
        // Font is passed by ref, so style tokens replace and dispose this copy, not the caller's
        // font.
        int[] iWidths = t.MeasureString(ref font);
        if (iWidths != null)
        {
          substringWidths.AddRange(iWidths);
        }
      }
      font.Dispose();

      int i;
      // iIndex must not exceed the number of measured characters, because this loop does not
      // clamp.
      for (i = 0; i < iIndex; ++i)
      {
        widthPrefix += substringWidths[i];
      }

      // The end is clamped to the character count, so a match running past the end of the text
      // sums only the characters that exist.
      for (int iEnd = Math.Min(iIndex + iLength, substringWidths.Count); i < iEnd; ++i)
      {
        widthMatch += substringWidths[i];
      }
    }
  }
}
