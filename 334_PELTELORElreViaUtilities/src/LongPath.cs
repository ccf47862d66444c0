using Microsoft.Win32.SafeHandles;
using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Static class <see cref="LongPath"/> wraps Path
   /// https://github.com/dotnet/corefx/blob/master/src/System.IO.FileSystem/src/System/IO/Path.cs
   /// to adapt to System.IO.PathTooLongException
   /// This is mostly done by setting the uncPrefix if needed and removing the prefix before returning a result to the user, since
   /// all of the methods are handled in Interop.GetFullPathName.
   /// </summary>
   public static class LongPath
   {
      /// <summary>
      /// Maximum length of a long path (incl. terminating null).
      /// https://msdn.microsoft.com/en-us/library/aa365247.aspx#maxpath
      /// </summary>
      public const int MaxLongPathLength = 32767;

      /// <summary>
      /// No real description in msdn except for:
      /// "...So this means that any individual path component can have a maximum of 255 characters (in the NT name space),
      /// assuming that the entire path is less than MAX_PATH characters in length."
      /// </summary>
      public const int MaxComponentLength = 255;

      /// <summary>
      /// Determines whether a path contains a root.
      /// </summary>
      public static bool IsPathRooted(string stPath)
      {
         return Path.IsPathRooted(stPath);
      }

      /// <summary>
      /// Combines two path strings.
      /// </summary>
      public static string Combine(string stFirstPart, string stSecondPart)
      {
         return Path.Combine(stFirstPart, stSecondPart);
      }

      /// <summary>
      /// Checks for invalid path characters and throws System.ArgumentException
      /// if a character not allowed in a path is encountered.
      /// Windows API Functions automatically check for such characters.
      /// </summary>
      public static void CheckForInvalidPathChars(string stPath)
      {
         foreach (var charcter in stPath)
         {
            int c = (int) charcter;
            // Control characters below 32 and the quote, angle bracket and pipe characters are
            // rejected; other characters pass unchecked here.
            if (c <= 31 || c == '"' || c == '<' || c == '>' || c == '|')
            {
               // Call GetFileName which throws an ArgumentException for the invalid character.
               Path.GetFileName(charcter.ToString());
            }
         }
      }
      /// <summary>
      /// Returns the file name and extension of the specified path string.
      /// </summary>
      public static string GetFileName(string stPath)
      {
         // Null and one- or two-character paths go straight to Path.GetFileName, which keeps its
         // own null and validation behaviour.
         if (stPath == null || stPath.Length <= 2)
         {
            return Path.GetFileName(stPath);
         }
         CheckForInvalidPathChars(stPath);

         // Forward slashes are treated as backslashes, so "a/b" and "a\b" give the same name.
         string stBackslashedPath = stPath.Replace('/', '\\');

         // A trailing separator means the path names a directory, so the file name is empty rather
         // than null.
         if (stBackslashedPath.EndsWith("\\"))
         {
            return "";
         }

         int nIndexDriveSeparator;
         int nIndexBackslash = stBackslashedPath.LastIndexOf('\\');

         // With no separator, a drive prefix is cut off: "C:foo" gives "foo".
         if (nIndexBackslash < 0 && stBackslashedPath.Length >= 2 && stBackslashedPath[1] == Path.VolumeSeparatorChar)
         {
            nIndexDriveSeparator = 1;
         }
         else
         {
            nIndexDriveSeparator = nIndexBackslash;
         }

         // When no separator and no drive exist the index is -1, so the whole string is returned.
         return stBackslashedPath.Substring(nIndexDriveSeparator + 1);
      }

      public static string GetDirectoryName(string stPath) //copied from corlib.dll's Path.Directoryname
      {
         if (string.IsNullOrWhiteSpace(stPath))
         {
            return Path.GetDirectoryName(stPath);   // argument null exception or other
         }
         else
         {
            string stBackslashedPath = stPath.Replace('/', '\\');
            // Paths starting with a colon are passed to Path after truncation to 255 characters so
            // the same exception as Path is raised.
            if (stBackslashedPath.StartsWith(":") || stBackslashedPath.StartsWith("\\:"))
            {
               // mimic behavior of Path (long file names are not allowed anyway)
               return Path.GetDirectoryName(stBackslashedPath.Substring(0, Math.Min(stBackslashedPath.Length, LongPath.MaxComponentLength)));
            }
            // from happy cases
            if ((stBackslashedPath.Length == 3 && stBackslashedPath[1] == Path.VolumeSeparatorChar && stBackslashedPath[2] == '\\') // "C:\"
                || (stBackslashedPath.Length == 2 && stBackslashedPath[1] == Path.VolumeSeparatorChar) // "C:"
                || (stBackslashedPath.Length == 1 && stBackslashedPath[0] == '\\')) // "\"
            {
               // Root-only paths have no parent directory, matching Path's null for "C:\", "C:"
               // and "\".
               return null;
            }
            // begin of stuff copied from corlib.dll
            CheckForInvalidPathChars(stPath);
            int length;
            // Special case UNC shares: "\\foo\bar\"
            if (stBackslashedPath.StartsWith("\\\\"))
            {
               // Normalize any extra slashes: "\\\\\foo\\bar" => "\\foo\bar"
               while (stBackslashedPath.StartsWith("\\\\\\"))
               {
                  // Leading separators are trimmed one at a time until exactly two remain before
                  // the server name.
                  stBackslashedPath = stBackslashedPath.Substring(1);
               }

               if (stBackslashedPath.Length == 2)
               {
                  // return null when path is just "\\" which is bogus anyway
                  return null;
               }

               // Find the end of the share name and start of the path portion: "foo\bar\"
               int indexPathStart = stBackslashedPath.IndexOf('\\', 2);
               // Server-only or share-level UNC paths such as "\\foo" or "\\foo\bar" have no
               // parent, so null is returned.
               if (indexPathStart == -1 || indexPathStart == 2 || stBackslashedPath.Length == indexPathStart - 1)
               {
                  return null; // We're already at the server or share name, there's intentionally no slash at the end of a UNC root: "\\foo" or "\\foo\bar"
               }

               int indexRemainingStart = stBackslashedPath.IndexOf('\\', indexPathStart + 1);
               if (indexRemainingStart == -1)
               {
                  return null; // Mimic Path - Everything after the server/share signifies the start of the Directory we're interested in, if there's no slash after that point: "\\foo\bar\" or "\\foo\bar\baz"
               }
            }

            // Now find the ending slash
            length = stBackslashedPath.LastIndexOf('\\');

            // Exact special cases involving slashes and colons
            if (length == -1 && stBackslashedPath.Length >= 2 && stBackslashedPath[1] == Path.VolumeSeparatorChar)
            {
               length = 2; // "C:foo" --> "C:"
            }
            else if (length == 2 && stBackslashedPath[1] == Path.VolumeSeparatorChar)
            {
               // Keeps the root separator: "C:\foo" gives "C:\" instead of "C:".
               length = 3;  // 2 --> "C:\"
            }
            else if (length == 0)
            {
               // A path rooted at "\" keeps that single backslash as its parent.
               length = 1; // "\" or "\foo"
            }

            if (length == -1)
            {
               return ""; // no slashes --> no directoryName
            }
            return stBackslashedPath.Substring(0, length);
         }
      }

      /// <summary>
      /// Returns the absolute path for the specified path string.
      /// </summary>
      public static string GetFullPath(string stPath)
      {
         // The path is normalized with the long path prefix so the API accepts it, and the prefix
         // is stripped before returning.
         return LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "stPath"));
      }

      /// <summary>
      /// Returns the file name of the specified path without the file name extension.
      /// </summary>
      public static string GetFileNameWithoutExtension(string stPath)
      {
         stPath = GetFileName(stPath);

         if (stPath != null)
         {
            int nIndex;
            // added check   if (... == -1):  if no dot exists  do not return null
            if ((nIndex = stPath.LastIndexOf('.')) == -1)
            {
               return stPath;
            }
            // Only the last dot splits: "a.tar.gz" gives "a.tar".
            return stPath.Substring(0, nIndex);
         }
         return null;
      }

      /// <summary>
      /// Returns the extension of the specified path string.
      /// </summary>
      public static string GetExtension(string stPath)
      {
         stPath = GetFileName(stPath);

         if (stPath != null)
         {
            int tempLength;
            // added check   if (... == -1):
            if ((tempLength = stPath.LastIndexOf('.')) == -1)
            {
               // In case no dot exists return an empty string and NOT null
               return string.Empty;
            }
            // The extension keeps its dot: "a.tar.gz" gives ".gz".
            return stPath.Substring(tempLength);
         }
         return null;
      }

      /// <summary>
      /// Gets the root directory information from the path contained in a string.
      /// </summary>
      public static string GetPathRoot(string stPath)
      {
         if (stPath == null)
         {
            return null;
         }
         string currentPath = stPath;
         // Path.GetPathRoot is only fed strings of at most 260 characters; the root of a long path
         // equals the root of any of its ancestors, so parents are taken until it fits.
         while (currentPath.Length > 260)
         {
            currentPath = LongPath.GetDirectoryName(currentPath);
         }

         // An empty result from a non-empty input means the directory walk found no separator;
         // that empty string is returned as is.
         if (currentPath == string.Empty && stPath != string.Empty)
         {
            // Possibly an invalid path or the default GetPathRoot method encounters an
            // exception therefore return GetDirectoryName as it is
            return currentPath;
         }
         return Path.GetPathRoot(currentPath);
      }

      /// <summary>
      /// Indicates whether the specified path is too long, so that it needs to be prefixed to be processed by a Windows System call.
      /// The same check is done in Windows API Functions anyway if no prefix is set.
      /// </summary>
      /// <param name="path">A relative or absolute path.</param>
      /// <returns>True if the specified file path  is greater than 32K chars (incl. null) or
      /// a long path component greater than MaxPath detected</returns>
      public static bool IsPathTooLong(string path)
      {
         if (path == null)
         {
            throw new ArgumentNullException("path");
         }
         // The limit of 32767 includes the terminating null, so a string of that length is already
         // too long.
         return path.Length >= MaxLongPathLength ||
            LongPath.HasTooLongComponent(path);
      }

      /// <summary>
      /// Helper to ensure one single long path component is < MaxPath (255 chars)
      /// see https://msdn.microsoft.com/en-us/library/aa365247.aspx#maxpath
      /// </summary>
      private static bool HasTooLongComponent(string path)
      {
         int start = 0;
         for (int i = 0; i < path.Length; i++)
         {
            if (path[i] == Path.DirectorySeparatorChar ||
                path[i] == Path.AltDirectorySeparatorChar)
            {
               // start sits on the previous separator, so i - start counts the component plus one
               // separator; components of up to 255 characters are allowed.
               if (i - start > MaxComponentLength)
               {
                  return true;
               }
               start = i;
            }
         }
         // Checks the last component, which has no trailing separator.
         return (path.Length - 1) - start > MaxComponentLength;
      }
   }
}
