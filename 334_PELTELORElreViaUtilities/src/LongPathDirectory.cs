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
   }
}
