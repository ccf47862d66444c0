// Stand-in for the IDE platform's language model (the host, not rebuilt): the scanner calls that the
// generic values (117) make, on the host's scanner.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static class GenericValueScannerExtensions
   {
      /// <summary>A scanner over the text, with the host's default settings.</summary>
      public static IScanner CreateScanner(this ILanguageModelManager manager, string stText)
      {
         return ((ILanguageModelManager21)manager).CreateScanner(stText, false, false, false, false);
      }

      /// <summary>
      /// The value of a boolean literal token: TRUE or 1, with or without the BOOL# prefix.
      /// </summary>
      public static bool GetBoolean(this IScanner scanner, IToken token)
      {
         string stText = scanner.GetTokenText(token);
         stText = stText.Substring(stText.IndexOf('#') + 1);
         return string.Equals(stText, "TRUE", StringComparison.OrdinalIgnoreCase) || stText == "1";
      }
   }
}
