// Stand-in for the sitemap reader of the platform's HTML help system: reads the contents (.hhc) and
// index (.hhk) files of a compiled help file, lists of <OBJECT type="text/sitemap"> entries nested in <UL>.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.HtmlHelp
{
   /// <summary>
   /// One sitemap entry: its parameters in the order written, and the entries nested below it.
   /// </summary>
   internal sealed class SitemapEntry
   {
      internal readonly List<KeyValuePair<string, string>> Params = new List<KeyValuePair<string, string>>();
      internal readonly List<SitemapEntry> Children = new List<SitemapEntry>();

      internal string Get(string stName)
      {
         foreach (KeyValuePair<string, string> param in Params)
         {
            if (string.Equals(param.Key, stName, StringComparison.OrdinalIgnoreCase))
               return param.Value;
         }
         return null;
      }
   }

   internal static class Sitemap
   {
      private static readonly Regex s_token = new Regex(
         @"<\s*(?<close>/)?\s*(?<tag>ul|object|param)\b(?<attrs>[^>]*)>",
         RegexOptions.IgnoreCase | RegexOptions.Singleline);

      private static readonly Regex s_attribute = new Regex(
         @"(?<name>\w+)\s*=\s*(?:""(?<value>[^""]*)""|'(?<value>[^']*)'|(?<value>[^\s>]+))",
         RegexOptions.Singleline);

      /// <summary>
      /// The top-level entries of a sitemap. Entries outside any list stand at the top level; a list
      /// nests below the entry just before it.
      /// </summary>
      internal static List<SitemapEntry> Parse(string stText)
      {
         List<SitemapEntry> top = new List<SitemapEntry>();
         Stack<List<SitemapEntry>> levels = new Stack<List<SitemapEntry>>();
         List<SitemapEntry> current = top;
         SitemapEntry last = null;
         SitemapEntry open = null;
         bool bSeenList = false;

         foreach (Match match in s_token.Matches(stText))
         {
            string stTag = match.Groups["tag"].Value.ToLowerInvariant();
            bool bClose = match.Groups["close"].Success;
            if (stTag == "ul")
            {
               if (!bClose)
               {
                  levels.Push(current);
                  // The first list is the top level itself.
                  if (bSeenList && last != null)
                     current = last.Children;
                  bSeenList = true;
                  last = null;
               }
               else if (levels.Count > 0)
               {
                  current = levels.Pop();
                  last = current.Count > 0 ? current[current.Count - 1] : null;
               }
            }
            else if (stTag == "object")
            {
               if (!bClose)
               {
                  Dictionary<string, string> attrs = ReadAttributes(match.Groups["attrs"].Value);
                  attrs.TryGetValue("type", out string stType);
                  open = string.Equals(stType, "text/sitemap", StringComparison.OrdinalIgnoreCase) ? new SitemapEntry() : null;
               }
               else if (open != null)
               {
                  current.Add(open);
                  last = open;
                  open = null;
               }
            }
            else if (stTag == "param" && open != null)
            {
               Dictionary<string, string> attrs = ReadAttributes(match.Groups["attrs"].Value);
               if (attrs.TryGetValue("name", out string stName) && attrs.TryGetValue("value", out string stValue))
                  open.Params.Add(new KeyValuePair<string, string>(stName, stValue));
            }
         }
         return top;
      }

      private static Dictionary<string, string> ReadAttributes(string stAttributes)
      {
         Dictionary<string, string> attrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
         foreach (Match match in s_attribute.Matches(stAttributes))
            attrs[match.Groups["name"].Value] = WebUtility.HtmlDecode(match.Groups["value"].Value);
         return attrs;
      }
   }
}
