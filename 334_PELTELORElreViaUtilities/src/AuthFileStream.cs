using System;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// A FileStream whose file is verified when opened (see AuthFile) and, when written and a
   /// signer is set, gets its signature file when closed.
   /// </summary>
   public class AuthFileStream : FileStream
   {
      /// <summary>Creates the signature file of a path from the file's bytes.</summary>
      public static Action<string, byte[]> ActionCreateSignatureFile;

      /// <summary>Verifies a file's bytes against its signature bytes; throws when they don't match.</summary>
      public static Action<string, byte[], byte[]> ActionVerifyBytes;

      /// <summary>Signs the bytes of a source; gives the signature bytes, null when nothing is signed.</summary>
      public static Func<string, byte[], byte[]> FuncSignBytes;

      private readonly string _stPath;
      private bool _bWritten;

      public AuthFileStream(string stPath, FileMode mode)
         : this(stPath, mode, mode == FileMode.Append ? FileAccess.Write : FileAccess.ReadWrite)
      {
      }

      public AuthFileStream(string stPath, FileMode mode, FileAccess access)
         : this(stPath, mode, access, FileShare.Read, 4096, FileOptions.None, false)
      {
      }

      public AuthFileStream(string stPath, FileMode mode, FileAccess access, FileShare share)
         : this(stPath, mode, access, share, 4096, FileOptions.None, false)
      {
      }

      public AuthFileStream(string stPath, FileMode mode, FileAccess access, FileShare share, bool bSkipAuthentication)
         : this(stPath, mode, access, share, 4096, FileOptions.None, bSkipAuthentication)
      {
      }

      public AuthFileStream(string stPath, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options, bool bSkipAuthentication)
         : base(Checked(stPath, mode, access, share, bSkipAuthentication), mode, access, share, bufferSize, options)
      {
         _stPath = stPath;
      }

      public AuthFileStream(string stPath, FileMode mode, FileAccess access, FileShare share, int bufferSize, bool useAsync, bool bSkipAuthentication)
         : base(Checked(stPath, mode, access, share, bSkipAuthentication), mode, access, share, bufferSize, useAsync)
      {
         _stPath = stPath;
      }

      public AuthFileStream(SafeFileHandle handle, FileAccess access, int bufferSize, bool isAsync, string stPath, bool bSkipAuthentication)
         : base(handle, access, bufferSize, isAsync)
      {
         _stPath = stPath;
      }

      /// <summary>The path the stream was opened with.</summary>
      public string FileName { get { return _stPath; } }

      private static string Checked(string stPath, FileMode mode, FileAccess access, FileShare share, bool bSkipAuthentication)
      {
         if (!bSkipAuthentication)
         {
            AuthFile.CheckAuthenticationLongPath(stPath, mode, access, share);
         }
         return stPath;
      }

      public override void Write(byte[] array, int offset, int count)
      {
         _bWritten = true;
         base.Write(array, offset, count);
      }

      public override void WriteByte(byte value)
      {
         _bWritten = true;
         base.WriteByte(value);
      }

      protected override void Dispose(bool disposing)
      {
         base.Dispose(disposing);
         if (disposing && _bWritten && ActionCreateSignatureFile != null)
         {
            _bWritten = false;
            ActionCreateSignatureFile(_stPath, File.ReadAllBytes(LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(_stPath, "path"))));
         }
      }
   }
}
