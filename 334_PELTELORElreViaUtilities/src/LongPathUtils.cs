/*
 * Adds and removes the \\?\ long-path prefix (the \\?\UNC\ form for network paths), reads and
 * clears file attributes through Kernel32, maps FileAccess to generic access rights and turns
 * Win32 error codes into .NET exceptions. Callers normalize a path once, pass that form to the
 * native calls, and get error messages that show the path without its prefix.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Helpers of LongPath and LongPathFile: the \\?\ long path prefix and Win32 error mapping.
   /// </summary>
   internal static class LongPathUtils
   {
      private const string LongPathPrefix = @"\\?\";
      private const string LongUncPrefix = @"\\?\UNC\";

      /// <summary>
      /// A path that already has the prefix is returned unchanged. Otherwise it is made absolute
      /// and prefixed, e.g. C:\a becomes \\?\C:\a and \\srv\share becomes \\?\UNC\srv\share.
      /// </summary>
      internal static string NormalizeLongPath(string stPath, string stParameterName)
      {
         if (stPath == null)
         {
            throw new ArgumentNullException(stParameterName);
         }
         if (stPath.StartsWith(LongPathPrefix))
         {
            return stPath;
         }
         string stFullPath = Path.GetFullPath(stPath);
         // Where '\' is not the directory separator, the full path is returned with no prefix.
         if (Path.DirectorySeparatorChar != '\\')
         {
            return stFullPath;
         }
         return stFullPath.StartsWith(@"\\") ? LongUncPrefix + stFullPath.Substring(2) : LongPathPrefix + stFullPath;
      }

      internal static string RemoveLongPathPrefix(string stPath)
      {
         // The UNC prefix is tested first because it also starts with the plain prefix, e.g.
         // \\?\UNC\srv\x gives back \\srv\x.
         if (stPath.StartsWith(LongUncPrefix))
         {
            return @"\\" + stPath.Substring(LongUncPrefix.Length);
         }
         return stPath.StartsWith(LongPathPrefix) ? stPath.Substring(LongPathPrefix.Length) : stPath;
      }

      internal static bool ExistsEntry(string stPath, out bool bIsDirectory, out int nUsedLength)
      {
         string stNormalizedPath = NormalizeLongPath(stPath, "path");
         // The length reported includes any prefix that was added.
         nUsedLength = stNormalizedPath.Length;
         FileAttributes attributes = Kernel32.GetFileAttributes(stNormalizedPath);
         // All bits set (-1) means the attributes could not be read; the entry then counts as
         // missing and not a directory.
         bIsDirectory = attributes != (FileAttributes)(-1) && (attributes & FileAttributes.Directory) != 0;
         return attributes != (FileAttributes)(-1);
      }

      /// <summary>
      /// Only the read-only bit is cleared and the other attributes are kept; stPath is not read.
      /// </summary>
      internal static void SetReadWrite(string stPath, string stNormalizedPath)
      {
         FileAttributes attributes = Kernel32.GetFileAttributes(stNormalizedPath);
         if (attributes != (FileAttributes)(-1) && (attributes & FileAttributes.ReadOnly) != 0)
         {
            Kernel32.SetFileAttributes(stNormalizedPath, attributes & ~FileAttributes.ReadOnly);
         }
      }

      internal static FileAccessFlags ToWin32Flags(FileAccess access)
      {
         switch (access)
         {
            case FileAccess.Read:
               return FileAccessFlags.GenericRead;
            case FileAccess.Write:
               return FileAccessFlags.GenericWrite;
            case FileAccess.ReadWrite:
               return FileAccessFlags.GenericRead | FileAccessFlags.GenericWrite;
            default:
               throw new ArgumentOutOfRangeException("access");
         }
      }

      internal static Exception CreateExceptionFromGetLastWin32Error(string stParameterName, string stPath)
      {
         // The last Win32 error has to be read right after the failing native call, before another
         // call overwrites it.
         return CreateException(Marshal.GetLastWin32Error(), stParameterName, stPath);
      }

      internal static Exception CreateException(int nWin32Error, string stParameterName, string stPath)
      {
         // The message leads with the unprefixed path, e.g. "C:\a: " followed by the system text.
         string stMessage = (stPath != null ? RemoveLongPathPrefix(stPath) + ": " : string.Empty) + new Win32Exception(nWin32Error).Message;
         switch (nWin32Error)
         {
            case 2: // ERROR_FILE_NOT_FOUND
               return new FileNotFoundException(stMessage, stPath);
            case 3: // ERROR_PATH_NOT_FOUND
               return new DirectoryNotFoundException(stMessage);
            case 5: // ERROR_ACCESS_DENIED
               return new UnauthorizedAccessException(stMessage);
            case 123: // ERROR_INVALID_NAME
               return new ArgumentException(stMessage, stParameterName);
            default:
               return new IOException(stMessage, nWin32Error);
         }
      }
   }
}
