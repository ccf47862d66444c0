namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Finds the bounds of an identifier-like word in a line of text (letters, digits, '_' and the
   /// caller's additional word characters).
   /// </summary>
   public static class TextUtilities
   {
      /// <summary>Index of the first character of the word that reaches up to nOffset.</summary>
      public static int FindWordStart(string stLine, int nOffset, string stAdditionalWordChars = null)
      {
         int nStart = System.Math.Min(nOffset, stLine.Length);
         while (nStart > 0 && IsWordChar(stLine[nStart - 1], stAdditionalWordChars))
            nStart--;
         return nStart;
      }

      /// <summary>Index just past the word that continues from nOffset.</summary>
      public static int FindWordEnd(string stLine, int nOffset, string stAdditionalWordChars = null)
      {
         int nEnd = System.Math.Max(nOffset, 0);
         while (nEnd < stLine.Length && IsWordChar(stLine[nEnd], stAdditionalWordChars))
            nEnd++;
         return System.Math.Min(nEnd, stLine.Length);
      }

      /// <summary>The number of white-space characters the text starts with.</summary>
      public static int GetLeadingWhitespace(string stText)
      {
         int n = 0;
         while (n < stText.Length && char.IsWhiteSpace(stText[n]))
            n++;
         return n;
      }

      /// <summary>The number of white-space characters the text ends with (none counted twice for a blank text).</summary>
      public static int GetTrailingWhitespace(string stText)
      {
         int nLimit = stText.Length - GetLeadingWhitespace(stText);
         int n = 0;
         while (n < nLimit && char.IsWhiteSpace(stText[stText.Length - 1 - n]))
            n++;
         return n;
      }

      /// <summary>The indent with each run of nTabSize spaces replaced by a tab.</summary>
      public static string SpacesToTabs(string stIndent, int nTabSize)
      {
         return nTabSize > 0 ? stIndent.Replace(new string(' ', nTabSize), "\t") : stIndent;
      }

      static bool IsWordChar(char c, string stAdditionalWordChars)
      {
         return char.IsLetterOrDigit(c) || c == '_' || (stAdditionalWordChars != null && stAdditionalWordChars.IndexOf(c) >= 0);
      }
   }
}
