// Stand-in for the data classes of the platform's HTML help system: the table of contents, the keyword
// index and the settings for decoding (dumping) compiled help files.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.HtmlHelp
{
   /// <summary>
   /// An entry of the table of contents.
   /// </summary>
   public class TOCItem
   {
      internal TOCItem(string stName, string stLocal, string stUrl)
      {
         Name = stName;
         Local = stLocal;
         Url = stUrl;
      }

      public string Name { get; }

      /// <summary>
      /// The topic's path in its help file; empty for a heading without a topic.
      /// </summary>
      public string Local { get; }

      public string Url { get; }

      public ArrayList Children { get; } = new ArrayList();
   }

   /// <summary>
   /// The merged table of contents of a help system.
   /// </summary>
   public class TableOfContents
   {
      public ArrayList TOC { get; } = new ArrayList();
   }

   public enum IndexType
   {
      KLink,
      ALink
   }

   /// <summary>
   /// A topic that a keyword leads to.
   /// </summary>
   public class IndexTopic
   {
      internal IndexTopic(string stTitle, string stLocal, string stUrl)
      {
         Title = stTitle;
         Local = stLocal;
         URL = stUrl;
      }

      public string Title { get; }

      public string Local { get; }

      public string URL { get; }
   }

   /// <summary>
   /// A keyword of the index and its topics.
   /// </summary>
   public class IndexItem
   {
      internal IndexItem(string stKeyWord, string stKeyWordPath)
      {
         KeyWord = stKeyWord;
         KeyWordPath = stKeyWordPath;
      }

      public string KeyWord { get; }

      /// <summary>
      /// The keyword with the keywords it stands below, e.g. "motor, speed".
      /// </summary>
      public string KeyWordPath { get; }

      public ArrayList Topics { get; } = new ArrayList();
   }

   /// <summary>
   /// The merged index: keyword links (from the index files) and associative links.
   /// </summary>
   public class Index
   {
      public ArrayList KLinks { get; } = new ArrayList();

      public ArrayList ALinks { get; } = new ArrayList();

      internal ArrayList GetLinks(IndexType type)
      {
         return type == IndexType.KLink ? KLinks : ALinks;
      }
   }

   /// <summary>
   /// Settings for decoding compiled help files.
   /// </summary>
   public static class ChmDecoding
   {
      public enum DumpingFlags
      {
         All
      }

      public enum DumpCompression
      {
         Normal
      }

      /// <summary>
      /// Where the merged help files of an application are gathered.
      /// </summary>
      public class DumpingInfo
      {
         public DumpingInfo(DumpingFlags flags, string stOutputDir, DumpCompression compression)
         {
            OutputDir = stOutputDir;
         }

         public string OutputDir { get; }
      }
   }
}
