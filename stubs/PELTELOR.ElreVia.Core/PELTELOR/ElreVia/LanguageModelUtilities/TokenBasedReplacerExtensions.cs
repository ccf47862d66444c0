// Stand-in for the IDE platform's host members that the element model's table delegate (663) calls and that the
// stand-in lacked. Called members only.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>The token replacer's question whether a text holds a token (the table delegate asks it of the row
   /// expressions' INDEX token), answered by the replacer's own token rule.</summary>
   public static class TokenBasedReplacerExtensions
   {
      public static bool ContainsTokenInString(this ITokenBasedReplacer replacer, string stOrg, string stToken)
      {
         if (string.IsNullOrEmpty(stOrg) || string.IsNullOrEmpty(stToken))
         {
            return false;
         }
         return replacer.ReplaceTokenInString(stOrg, stToken, stToken + "\0") != stOrg;
      }
   }
}
