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

      static bool IsWordChar(char c, string stAdditionalWordChars)
      {
         return char.IsLetterOrDigit(c) || c == '_' || (stAdditionalWordChars != null && stAdditionalWordChars.IndexOf(c) >= 0);
      }
   }
}
