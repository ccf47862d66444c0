using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Static class <see cref="LongPathDirectory"/> wraps Directory like <see cref="LongPathFile"/> wraps File,
   /// working through the long path prefix.
   /// </summary>
   public static class LongPathDirectory
   {
      /// <summary>
      /// Tells whether the path names an existing directory.
      /// </summary>
      public static string GetCurrentDirectory()
      {
         return Directory.GetCurrentDirectory();
      }

      public static void SetCurrentDirectory(string stPath)
      {
         Directory.SetCurrentDirectory(stPath);
      }

      public static bool Exists(string stPath)
      {
         bool bIsDirectory;
         int nUsedLength;
         return LongPathUtils.ExistsEntry(stPath, out bIsDirectory, out nUsedLength) && bIsDirectory;
      }

      /// <summary>
      /// Creates the directory; with bCreateParentDirectories missing parents are created too, with
      /// bFailIfExists an existing directory is an error.
      /// </summary>
      public static void CreateDirectory(string stPath, bool bCreateParentDirectories, bool bFailIfExists)
      {
         string stNormalizedPath = LongPathUtils.NormalizeLongPath(stPath, "path");
         if (Exists(stPath))
         {
            if (bFailIfExists)
            {
               throw new IOException(LongPathUtils.RemoveLongPathPrefix(stNormalizedPath) + ": the directory exists already.");
            }
            return;
         }
         string stParent = Path.GetDirectoryName(LongPathUtils.RemoveLongPathPrefix(stNormalizedPath));
         if (!bCreateParentDirectories && stParent != null && !Exists(stParent))
         {
            throw new DirectoryNotFoundException(stParent);
         }
         Directory.CreateDirectory(LongPathUtils.RemoveLongPathPrefix(stNormalizedPath));
      }

      /// <summary>
      /// Deletes the directory (with bRecursive its contents too); a failure is not thrown but
      /// returned as false.
      /// </summary>
      public static bool SafeDeleteDir(string stPath, bool bRecursive)
      {
         try
         {
            Directory.Delete(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path")), bRecursive);
            return true;
         }
         catch (IOException)
         {
            return false;
         }
         catch (System.UnauthorizedAccessException)
         {
            return false;
         }
      }

      /// <summary>
      /// Creates the directory and its missing parents; an existing directory is no error.
      /// </summary>
      public static void CreateDirectory(string stPath)
      {
         CreateDirectory(stPath, true, false);
      }

      /// <summary>
      /// Creates the directory; an existing directory is no error.
      /// </summary>
      public static void CreateDirectory(string stPath, bool bCreateParentDirectories)
      {
         CreateDirectory(stPath, bCreateParentDirectories, false);
      }

      /// <summary>
      /// Deletes the directory (with bRecursive its contents too); with bChangePermissions read-only
      /// files are made writable first.
      /// </summary>
      public static void Delete(string stPath, bool bRecursive, bool bChangePermissions = false)
      {
         string stPlainPath = LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path"));
         if (bChangePermissions)
         {
            foreach (string stFile in EnumerateFiles(stPlainPath, null, bRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
               LongPathUtils.SetReadWrite(stFile, LongPathUtils.NormalizeLongPath(stFile, "path"));
            }
         }
         Directory.Delete(stPlainPath, bRecursive);
      }

      /// <summary>
      /// Deletes the directory like Delete, trying up to nTries times a tenth of a second apart while files in it are
      /// still held; with bIgnoreMissing a directory that is not there is no failure, and the last failure is thrown
      /// only with bThrowOnFailure.
      /// </summary>
      public static bool DeleteStubbornly(string stPath, bool bRecursive, bool bChangePermissions, bool bIgnoreMissing, bool bThrowOnFailure, int nTries)
      {
         for (int nTry = 1; ; ++nTry)
         {
            try
            {
               if (bIgnoreMissing && !Exists(stPath))
               {
                  return true;
               }
               Delete(stPath, bRecursive, bChangePermissions);
               return true;
            }
            catch (System.Exception) when (nTry < nTries)
            {
               System.Threading.Thread.Sleep(100);
            }
            catch (System.Exception) when (!bThrowOnFailure)
            {
               return false;
            }
         }
      }

      /// <summary>
      /// Lists the subdirectories matching the pattern (null: all).
      /// </summary>
      public static System.Collections.Generic.IEnumerable<string> EnumerateDirectories(string stPath, string stSearchPattern, SearchOption searchOption)
      {
         return Directory.EnumerateDirectories(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path")), stSearchPattern ?? "*", searchOption);
      }

      /// <summary>
      /// Lists the files matching the pattern (null: all).
      /// </summary>
      public static System.Collections.Generic.IEnumerable<string> EnumerateFiles(string stPath, string stSearchPattern, SearchOption searchOption)
      {
         return Directory.EnumerateFiles(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path")), stSearchPattern ?? "*", searchOption);
      }

      /// <summary>
      /// Lists the files and subdirectories matching the pattern (null: all).
      /// </summary>
      public static System.Collections.Generic.IEnumerable<string> EnumerateFileSystemEntries(string stPath, string stSearchPattern, SearchOption searchOption)
      {
         return Directory.EnumerateFileSystemEntries(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path")), stSearchPattern ?? "*", searchOption);
      }

      /// <summary>
      /// Gets the attributes of the directory.
      /// </summary>
      public static FileAttributes GetAttributes(string stPath)
      {
         return LongPathFile.GetAttributes(stPath);
      }

      /// <summary>
      /// Deletes the directory like the three-argument form; with bIgnoreMissing a directory that is not there is
      /// no error, with bIgnoreErrors a failed delete is not thrown.
      /// </summary>
      public static void Delete(string stPath, bool bRecursive, bool bChangePermissions, bool bIgnoreMissing, bool bIgnoreErrors)
      {
         if (bIgnoreMissing && !Exists(stPath))
         {
            return;
         }
         try
         {
            Delete(stPath, bRecursive, bChangePermissions);
         }
         catch (IOException) when (bIgnoreErrors)
         {
         }
      }

      /// <summary>
      /// The files matching the pattern (null: all).
      /// </summary>
      public static string[] GetFiles(string stPath, string stSearchPattern, SearchOption searchOption)
      {
         return System.Linq.Enumerable.ToArray(EnumerateFiles(stPath, stSearchPattern, searchOption));
      }

      /// <summary>
      /// The subdirectories matching the pattern (null: all).
      /// </summary>
      public static string[] GetDirectories(string stPath, string stSearchPattern, SearchOption searchOption)
      {
         return System.Linq.Enumerable.ToArray(EnumerateDirectories(stPath, stSearchPattern, searchOption));
      }

      /// <summary>
      /// The files and subdirectories matching the pattern (null: all).
      /// </summary>
      public static string[] GetFileSystemEntries(string stPath, string stSearchPattern, SearchOption searchOption)
      {
         return System.Linq.Enumerable.ToArray(EnumerateFileSystemEntries(stPath, stSearchPattern, searchOption));
      }

      public static void SetCreationTime(string stPath, System.DateTime timestamp)
      {
         Directory.SetCreationTime(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path")), timestamp);
      }

      public static void SetLastAccessTime(string stPath, System.DateTime timestamp)
      {
         Directory.SetLastAccessTime(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path")), timestamp);
      }

      public static void SetLastWriteTime(string stPath, System.DateTime timestamp)
      {
         Directory.SetLastWriteTime(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path")), timestamp);
      }
   }
}
