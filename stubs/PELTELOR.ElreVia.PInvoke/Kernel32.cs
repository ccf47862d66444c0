// Stand-in for the platform's PInvoke assembly: the kernel32 file calls that the utilities make,
// done with System.IO so that they run under Mono. The long path prefix \\?\ is taken off first.
using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace PELTELOR.ElreVia.PInvoke
{
   [Flags]
   public enum FileAccessFlags : uint
   {
      GenericRead = 0x80000000,
      GenericWrite = 0x40000000
   }

   /// <summary>
   /// The flags and attributes of CreateFile. The FileOptions values are the same bits, so a
   /// FileOptions value converts to it.
   /// </summary>
   public struct FileFlagsAndAttributes
   {
      public static readonly FileFlagsAndAttributes FileAttributeTemporary = new FileFlagsAndAttributes(0x100);
      public static readonly FileFlagsAndAttributes FileFlagDeleteOnClose = new FileFlagsAndAttributes(0x04000000);
      public static readonly FileFlagsAndAttributes FileFlagOverlapped = new FileFlagsAndAttributes(0x40000000);

      private readonly uint _value;

      private FileFlagsAndAttributes(uint value)
      {
         _value = value;
      }

      public bool HasFlag(FileFlagsAndAttributes flag)
      {
         return (_value & flag._value) == flag._value;
      }

      public static implicit operator FileFlagsAndAttributes(FileOptions options)
      {
         return new FileFlagsAndAttributes((uint)options);
      }

      public static FileFlagsAndAttributes operator |(FileFlagsAndAttributes a, FileFlagsAndAttributes b)
      {
         return new FileFlagsAndAttributes(a._value | b._value);
      }

      public static bool operator ==(FileFlagsAndAttributes a, FileFlagsAndAttributes b)
      {
         return a._value == b._value;
      }

      public static bool operator !=(FileFlagsAndAttributes a, FileFlagsAndAttributes b)
      {
         return a._value != b._value;
      }

      public override bool Equals(object obj)
      {
         return obj is FileFlagsAndAttributes && ((FileFlagsAndAttributes)obj)._value == _value;
      }

      public override int GetHashCode()
      {
         return (int)_value;
      }
   }

   public static class Kernel32
   {
      // Global memory handed out here is fixed memory (Marshal.AllocHGlobal), whose lock is its own address.
      public static IntPtr GlobalLock(IntPtr hMem)
      {
         return hMem;
      }

      public static bool GlobalUnlock(IntPtr hMem)
      {
         return false;
      }

      public static IntPtr GlobalFree(IntPtr hMem)
      {
         System.Runtime.InteropServices.Marshal.FreeHGlobal(hMem);
         return IntPtr.Zero;
      }

      private static string Plain(string stPath)
      {
         if (stPath.StartsWith(@"\\?\UNC\"))
         {
            return @"\\" + stPath.Substring(8);
         }
         return stPath.StartsWith(@"\\?\") ? stPath.Substring(4) : stPath;
      }

      private static bool Try(Action action)
      {
         try
         {
            action();
            return true;
         }
         catch (IOException)
         {
            return false;
         }
         catch (UnauthorizedAccessException)
         {
            return false;
         }
      }

      public static FileAttributes GetFileAttributes(string stPath)
      {
         string stPlain = Plain(stPath);
         if (!File.Exists(stPlain) && !Directory.Exists(stPlain))
         {
            return (FileAttributes)(-1);
         }
         return File.GetAttributes(stPlain);
      }

      public static bool SetFileAttributes(string stPath, FileAttributes attributes)
      {
         return Try(() => File.SetAttributes(Plain(stPath), attributes));
      }

      public static bool DeleteFile(string stPath)
      {
         string stPlain = Plain(stPath);
         return File.Exists(stPlain) && Try(() => File.Delete(stPlain));
      }

      public static bool MoveFile(string stSource, string stDest)
      {
         return Try(() => File.Move(Plain(stSource), Plain(stDest)));
      }

      public static bool CopyFile(string stSource, string stDest, bool bFailIfExists)
      {
         return Try(() => File.Copy(Plain(stSource), Plain(stDest), !bFailIfExists));
      }

      /// <summary>
      /// The long form of a path: here every name is already long, so the path itself.
      /// </summary>
      public static uint GetLongPathName(string stShortPath, System.Text.StringBuilder sbLongPath, uint nBufferLength)
      {
         string stPlain = Plain(stShortPath);
         if (!File.Exists(stPlain) && !Directory.Exists(stPlain))
         {
            return 0;
         }
         if (stShortPath.Length >= nBufferLength)
         {
            return (uint)stShortPath.Length + 1;
         }
         sbLongPath.Clear().Append(stShortPath);
         return (uint)stShortPath.Length;
      }

      public static SafeFileHandle CreateFile(string stPath, FileAccessFlags access, FileShare share, IntPtr securityAttributes,
         FileMode mode, FileFlagsAndAttributes flags, IntPtr template)
      {
         FileAccess fileAccess = (access & FileAccessFlags.GenericWrite) == 0 ? FileAccess.Read
            : (access & FileAccessFlags.GenericRead) == 0 ? FileAccess.Write : FileAccess.ReadWrite;
         try
         {
            FileStream stream = new FileStream(Plain(stPath), mode, fileAccess, share);
            // The handle outlives this stream: the caller wraps it in its own stream.
            GC.SuppressFinalize(stream);
            return stream.SafeFileHandle;
         }
         catch (IOException)
         {
            return new SafeFileHandle(IntPtr.Zero, false);
         }
      }

      /// <summary>
      /// The short (8.3) form of the path; file systems here keep no short names, so it is the path
      /// itself. Returns the length written, or the buffer size needed where the buffer is too small.
      /// </summary>
      public static uint GetShortPathName(string stLongPath, System.Text.StringBuilder sbShortPath, uint uiBufferSize)
      {
         string stShort = Plain(stLongPath);
         if (stShort.Length + 1 > uiBufferSize)
         {
            return (uint)stShort.Length + 1;
         }
         sbShortPath.Clear().Append(stShort);
         return (uint)stShort.Length;
      }
   }
}
