// Stand-in for the IDE platform's file reference manager (the platform host is not rebuilt): the directory lists the
// visual editor's options (661) read and set, a list of directories (separated by semicolons) kept per system folder
// guid for the session. Called members only.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.External
{
   /// <summary>The directories of a system folder, as one string of directories separated by semicolons.</summary>
   public interface IDirectoryList
   {
      string DirectoriesString { get; set; }
   }

   /// <summary>The file reference manager's directory lists, kept per system folder guid.</summary>
   public static class FileReferenceManagerDirectoryLists
   {
      private sealed class DirectoryList : IDirectoryList
      {
         private string _stDirectories = string.Empty;

         public string DirectoriesString
         {
            get { return _stDirectories; }
            set { _stDirectories = value ?? string.Empty; }
         }
      }

      private static readonly Dictionary<Guid, IDirectoryList> s_lists = new Dictionary<Guid, IDirectoryList>();

      /// <summary>The directory list of the system folder (an empty list the first time it is asked for).</summary>
      public static IDirectoryList GetDirectoryList(this IFileReferenceManager manager, Guid systemFolderGuid)
      {
         lock (s_lists)
         {
            IDirectoryList list;
            if (!s_lists.TryGetValue(systemFolderGuid, out list))
            {
               list = new DirectoryList();
               s_lists.Add(systemFolderGuid, list);
            }
            return list;
         }
      }
   }
}
