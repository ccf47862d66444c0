// Stand-in for the platform's HTML help system (not rebuilt): opens a root compiled help file and
// the files its contents merge in, and answers the merged contents, keyword index, default topic,
// full-text search and embedded documents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.HtmlHelp
{
   public class HtmlHelpSystem
   {
      /// <summary>
      /// Told once per file while OpenFile reads the root file (nCurrent 1) and each merged file;
      /// ex is the failure of that file, or null.
      /// </summary>
      public delegate void OpenFileProgressDelegate(string chmFile, string mergedFile, Exception ex, int nCurrent, int nTotal, object data);

      private readonly List<ChmFile> _files = new List<ChmFile>();
      private readonly TableOfContents _toc = new TableOfContents();
      private readonly Index _index = new Index();
      private readonly List<string> _bannedUrls = new List<string>();
      private List<Topic> _topics;
      private string _stDefaultTopic;

      private sealed class Topic
      {
         internal string Title;
         internal string Text;
         internal string Url;
         internal string Locale;
      }

      public string DefaultTopic
      {
         get { return _stDefaultTopic; }
      }

      public bool HasTableOfContents
      {
         get { return _toc.TOC.Count > 0; }
      }

      public TableOfContents TableOfContents
      {
         get { return _toc; }
      }

      public bool HasIndex
      {
         get { return HasKLinks || HasALinks; }
      }

      public bool HasKLinks
      {
         get { return _index.KLinks.Count > 0; }
      }

      public bool HasALinks
      {
         get { return _index.ALinks.Count > 0; }
      }

      public Index Index
      {
         get { return _index; }
      }

      /// <summary>
      /// Address prefixes of the merged files that could not be opened: index entries that lead
      /// there are not shown.
      /// </summary>
      public List<string> BannedUrls
      {
         get { return _bannedUrls; }
      }

      /// <summary>
      /// Opens the root file and merges the files that its contents name ("Merge" entries such as
      /// "Part.chm::/Part.hhc"). A merged file is looked for in the extension folder (first in the
      /// subfolder of the culture) and beside the root file, and is copied to the dumping folder,
      /// from where its topics are shown. A merged file that fails is told to the progress delegate
      /// and left out; a root file that fails throws.
      /// </summary>
      public void OpenFile(string chmFile, ChmDecoding.DumpingInfo dumpingInfo, OpenFileProgressDelegate progress, object data, string extensionFolder, CultureInfo culture)
      {
         ChmFile root = new ChmFile(chmFile);
         _files.Add(root);
         if (_stDefaultTopic == null && !string.IsNullOrEmpty(root.DefaultTopic))
            _stDefaultTopic = root.GetUrl(root.DefaultTopic);

         List<SitemapEntry> contents = ReadSitemap(root, root.ContentsFile, ".hhc");
         List<SitemapEntry> merges = new List<SitemapEntry>();
         CollectMerges(contents, merges);
         int nTotal = merges.Count + 1;
         progress?.Invoke(chmFile, chmFile, null, 1, nTotal, data);

         Dictionary<SitemapEntry, ChmFile> merged = new Dictionary<SitemapEntry, ChmFile>();
         for (int i = 0; i < merges.Count; i++)
         {
            string stMergedName = GetMergedFileName(merges[i].Get("Merge"));
            Exception failure = null;
            try
            {
               string stSource = FindMergedFile(stMergedName, Path.GetDirectoryName(root.FileName), extensionFolder, culture);
               if (stSource == null)
                  throw new FileNotFoundException("The merged help file was not found.", stMergedName);
               ChmFile file = new ChmFile(CopyToDumpingFolder(stSource, dumpingInfo));
               _files.Add(file);
               merged[merges[i]] = file;
            }
            catch (Exception ex)
            {
               failure = ex;
               _bannedUrls.Add("ms-its:" + Path.Combine(Path.GetDirectoryName(root.FileName), stMergedName) + "::/");
            }
            progress?.Invoke(chmFile, stMergedName, failure, i + 2, nTotal, data);
         }

         AddContents(root, contents, _toc.TOC, merged);
         foreach (ChmFile file in new[] { root }.Concat(merged.Values))
            AddIndex(file, ReadSitemap(file, file.IndexFile, ".hhk"), _index.KLinks, null);
         _topics = null;
      }

      /// <summary>
      /// Searches the topics' text (or their titles only) for the words, or for the phrase when the
      /// text is quoted. Without partial matches only whole words count. Rows: Title, Locale, URL and
      /// Rating (the number of hits), the best first, at most nMaxResults.
      /// </summary>
      public DataTable PerformSearch(string stWords, int nMaxResults, bool bPartialMatches, bool bTitlesOnly)
      {
         DataTable table = new DataTable("SearchResults");
         table.Columns.Add("Title", typeof(string));
         table.Columns.Add("Locale", typeof(string));
         table.Columns.Add("URL", typeof(string));
         table.Columns.Add("Rating", typeof(double));

         string stTrimmed = (stWords ?? string.Empty).Trim();
         List<string> terms = new List<string>();
         if (stTrimmed.Length >= 2 && stTrimmed.StartsWith("\"") && stTrimmed.EndsWith("\""))
            terms.Add(stTrimmed.Substring(1, stTrimmed.Length - 2).Trim());
         else
            terms.AddRange(stTrimmed.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
         terms.RemoveAll(string.IsNullOrEmpty);
         if (terms.Count == 0)
            return table;

         List<Regex> patterns = terms.Select(t => new Regex(
            bPartialMatches ? Regex.Escape(t) : @"\b" + Regex.Escape(t) + @"\b",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant)).ToList();

         List<KeyValuePair<Topic, int>> hits = new List<KeyValuePair<Topic, int>>();
         foreach (Topic topic in GetTopics())
         {
            string stText = bTitlesOnly ? topic.Title : topic.Title + " " + topic.Text;
            int nHits = 0;
            foreach (Regex pattern in patterns)
            {
               int nCount = pattern.Matches(stText).Count;
               if (nCount == 0)
               {
                  nHits = 0;
                  break;
               }
               nHits += nCount;
            }
            if (nHits > 0)
               hits.Add(new KeyValuePair<Topic, int>(topic, nHits));
         }

         foreach (KeyValuePair<Topic, int> hit in hits.OrderByDescending(h => h.Value).Take(Math.Max(0, nMaxResults)))
            table.Rows.Add(hit.Key.Title, hit.Key.Locale, hit.Key.Url, (double)hit.Value);
         return table;
      }

      /// <summary>
      /// A document (such as a PDF) that an opened help file holds, or null.
      /// </summary>
      public byte[] GetPDFData(string stChmFile, string stFileName)
      {
         string stFullPath = Path.GetFullPath(stChmFile);
         ChmFile file = _files.FirstOrDefault(f => string.Equals(f.FileName, stFullPath, StringComparison.OrdinalIgnoreCase));
         return file?.Read(stFileName);
      }

      #region Reading

      private static List<SitemapEntry> ReadSitemap(ChmFile file, string stName, string stExtension)
      {
         if (string.IsNullOrEmpty(stName))
            stName = file.GetContentFiles().FirstOrDefault(f => f.EndsWith(stExtension, StringComparison.OrdinalIgnoreCase));
         string stText = stName == null ? null : file.ReadText(stName);
         return stText == null ? new List<SitemapEntry>() : Sitemap.Parse(stText);
      }

      private static void CollectMerges(List<SitemapEntry> entries, List<SitemapEntry> merges)
      {
         foreach (SitemapEntry entry in entries)
         {
            if (!string.IsNullOrEmpty(entry.Get("Merge")))
               merges.Add(entry);
            CollectMerges(entry.Children, merges);
         }
      }

      /// <summary>
      /// "Part.chm::/Part.hhc" (or "ms-its:Part.chm::/Part.hhc") gives "Part.chm".
      /// </summary>
      private static string GetMergedFileName(string stMerge)
      {
         string stName = stMerge;
         int nPos = stName.IndexOf("::", StringComparison.Ordinal);
         if (nPos >= 0)
            stName = stName.Substring(0, nPos);
         if (stName.StartsWith("ms-its:", StringComparison.OrdinalIgnoreCase))
            stName = stName.Substring("ms-its:".Length);
         return Path.GetFileName(stName.Replace('\\', '/'));
      }

      private static string FindMergedFile(string stName, string stRootFolder, string stExtensionFolder, CultureInfo culture)
      {
         List<string> folders = new List<string>();
         if (!string.IsNullOrEmpty(stExtensionFolder))
         {
            if (culture != null && !string.IsNullOrEmpty(culture.Name))
            {
               folders.Add(Path.Combine(stExtensionFolder, culture.Name));
               folders.Add(Path.Combine(stExtensionFolder, culture.TwoLetterISOLanguageName));
            }
            folders.Add(stExtensionFolder);
         }
         folders.Add(stRootFolder);
         return folders.Select(f => Path.Combine(f, stName)).FirstOrDefault(File.Exists);
      }

      private static string CopyToDumpingFolder(string stSource, ChmDecoding.DumpingInfo dumpingInfo)
      {
         if (dumpingInfo == null || string.IsNullOrEmpty(dumpingInfo.OutputDir))
            return stSource;
         Directory.CreateDirectory(dumpingInfo.OutputDir);
         string stTarget = Path.Combine(dumpingInfo.OutputDir, Path.GetFileName(stSource));
         if (!File.Exists(stTarget) || File.GetLastWriteTimeUtc(stTarget) != File.GetLastWriteTimeUtc(stSource)
             || new FileInfo(stTarget).Length != new FileInfo(stSource).Length)
         {
            File.Copy(stSource, stTarget, true);
            File.SetLastWriteTimeUtc(stTarget, File.GetLastWriteTimeUtc(stSource));
         }
         return stTarget;
      }

      /// <summary>
      /// Turns sitemap entries into contents; a merge entry is replaced by the merged file's contents.
      /// </summary>
      private static void AddContents(ChmFile file, List<SitemapEntry> entries, ArrayList target, Dictionary<SitemapEntry, ChmFile> merged)
      {
         foreach (SitemapEntry entry in entries)
         {
            if (!string.IsNullOrEmpty(entry.Get("Merge")))
            {
               if (merged.TryGetValue(entry, out ChmFile mergedFile))
                  AddContents(mergedFile, ReadSitemap(mergedFile, mergedFile.ContentsFile, ".hhc"), target, merged);
               continue;
            }
            string stLocal = entry.Get("Local") ?? string.Empty;
            TOCItem item = new TOCItem(entry.Get("Name") ?? stLocal, stLocal, stLocal.Length > 0 ? ResolveUrl(file, stLocal) : string.Empty);
            AddContents(file, entry.Children, item.Children, merged);
            target.Add(item);
         }
      }

      /// <summary>
      /// An index entry: the first Name is the keyword, each Local a topic titled by the Name before
      /// it (or by the keyword when there is none). Nested entries are sub-keywords.
      /// </summary>
      private static void AddIndex(ChmFile file, List<SitemapEntry> entries, ArrayList target, string stParentPath)
      {
         foreach (SitemapEntry entry in entries)
         {
            string stKeyWord = entry.Get("Name");
            if (string.IsNullOrEmpty(stKeyWord))
               continue;
            string stPath = stParentPath == null ? stKeyWord : stParentPath + ", " + stKeyWord;
            IndexItem item = target.Cast<IndexItem>().FirstOrDefault(i => string.Equals(i.KeyWordPath, stPath, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
               item = new IndexItem(stKeyWord, stPath);
               target.Add(item);
            }
            string stTitle = null;
            bool bKeyWordRead = false;
            foreach (KeyValuePair<string, string> param in entry.Params)
            {
               if (string.Equals(param.Key, "Name", StringComparison.OrdinalIgnoreCase))
               {
                  if (bKeyWordRead)
                     stTitle = param.Value;
                  bKeyWordRead = true;
               }
               else if (string.Equals(param.Key, "Local", StringComparison.OrdinalIgnoreCase) && param.Value.Length > 0)
               {
                  item.Topics.Add(new IndexTopic(stTitle ?? stKeyWord, param.Value, ResolveUrl(file, param.Value)));
                  stTitle = null;
               }
            }
            AddIndex(file, entry.Children, target, stPath);
         }
      }

      /// <summary>
      /// A local path of the file, or "Other.chm::/topic.htm" for a topic of a file beside it.
      /// </summary>
      private static string ResolveUrl(ChmFile file, string stLocal)
      {
         int nPos = stLocal.IndexOf("::", StringComparison.Ordinal);
         if (nPos < 0)
            return file.GetUrl(stLocal);
         string stOther = GetMergedFileName(stLocal.Substring(0, nPos));
         return "ms-its:" + Path.Combine(Path.GetDirectoryName(file.FileName), stOther) + "::/" + stLocal.Substring(nPos + 2).Replace('\\', '/').TrimStart('/');
      }

      /// <summary>
      /// The HTML topics of all opened files with their titles and plain text, read on the first search.
      /// </summary>
      private List<Topic> GetTopics()
      {
         if (_topics != null)
            return _topics;
         List<Topic> topics = new List<Topic>();
         foreach (ChmFile file in _files)
         {
            foreach (string stPath in file.GetContentFiles())
            {
               string stExtension = Path.GetExtension(stPath).ToLowerInvariant();
               if (stExtension != ".htm" && stExtension != ".html")
                  continue;
               string stHtml = file.ReadText(stPath) ?? string.Empty;
               Match title = Regex.Match(stHtml, @"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
               string stBody = Regex.Replace(stHtml, @"<(script|style|title)[^>]*>.*?</\1>", " ", RegexOptions.IgnoreCase | RegexOptions.Singleline);
               stBody = Regex.Replace(stBody, "<[^>]*>", " ");
               topics.Add(new Topic
               {
                  Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : Path.GetFileNameWithoutExtension(stPath),
                  Text = WebUtility.HtmlDecode(stBody),
                  Url = file.GetUrl(stPath),
                  Locale = file.Culture.Name
               });
            }
         }
         _topics = topics;
         return topics;
      }

      #endregion
   }
}
