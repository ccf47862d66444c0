/*
 * Wraps System.IO.File so that files opened for reading go through AuthFileStream, which checks a
 * file's signature before its bytes are used. The signature sits beside the file under the same
 * name with .p7s appended. Open, OpenRead, OpenWrite, Create and the Read helpers build an
 * AuthFileStream with authentication on, and its constructor calls CheckAuthenticationLongPath. A
 * stream that was written through is signed when it is disposed, if a signer is set. WriteAllText,
 * AppendAllText, WriteAllLines, Copy and Move go straight to File, so they neither verify nor
 * sign.
 */
using System;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// File access of the platform: like System.IO.File, and a file that has a signature file beside
   /// it is verified through AuthFileStream.ActionVerifyBytes (set by the security manager) before
   /// it is read.
   /// </summary>
   public static class AuthFile
   {
      public static string GetSignatureFileName(string stPath)
      {
         // Example: data.xml has its signature in data.xml.p7s.
         return stPath + ".p7s";
      }

      public static System.Security.AccessControl.FileSecurity GetAccessControl(string stPath)
      {
         return File.GetAccessControl(stPath);
      }

      public static bool Exists(string stPath)
      {
         return File.Exists(stPath);
      }

      public static void Delete(string stPath)
      {
         File.Delete(stPath);
      }

      public static AuthFileStream OpenRead(string stPath)
      {
         // Opened for reading with authentication on, so a signed file is verified before the
         // first byte is returned.
         return new AuthFileStream(stPath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.None, false);
      }

      public static AuthFileStream Open(string stPath, FileMode mode)
      {
         // With two arguments, AuthFileStream opens Append with Write access and every other mode
         // with ReadWrite. A ReadWrite open of a signed file is therefore verified.
         return new AuthFileStream(stPath, mode);
      }

      public static AuthFileStream OpenWrite(string stPath)
      {
         // OpenOrCreate keeps the existing content, but the access is Write only, so no
         // verification runs. Any write marks the stream for signing when it is disposed.
         return new AuthFileStream(stPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 4096, FileOptions.None, false);
      }

      /// <summary>Opened as FileStream opens with mode and access only: others may read it meanwhile (035's converter).</summary>
      public static AuthFileStream Open(string stPath, FileMode mode, FileAccess access)
      {
         return Open(stPath, mode, access, FileShare.Read);
      }

      public static AuthFileStream Open(string stPath, FileMode mode, FileAccess access, FileShare share)
      {
         return new AuthFileStream(stPath, mode, access, share, 4096, FileOptions.None, false);
      }

      public static AuthFileStream Create(string stPath)
      {
         // FileMode.Create truncates the file, so no verification runs.
         return new AuthFileStream(stPath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.None, false);
      }

      public static FileAttributes GetAttributes(string stPath)
      {
         return File.GetAttributes(stPath);
      }

      public static void SetAttributes(string stPath, FileAttributes attributes)
      {
         File.SetAttributes(stPath, attributes);
      }

      public static void WriteAllBytes(string stPath, byte[] bytes)
      {
         // Going through Create lets the stream sign the new content on dispose. Even an empty
         // array calls Write, which marks the stream as written, so a signature is still made when
         // a signer is set.
         using (AuthFileStream stream = Create(stPath))
            stream.Write(bytes, 0, bytes.Length);
      }

      /// <summary>Writes a signature file; the signature itself is not signed again.</summary>
      public static void WriteAllSignatureBytes(string stPath, byte[] bytes)
      {
         File.WriteAllBytes(stPath, bytes);
      }

      /// <summary>Reads a signature file (not verified itself); null when there is none.</summary>
      public static byte[] ReadAllSignatureBytes(string stPath, out bool bExists)
      {
         bExists = File.Exists(stPath);
         // A missing file gives null with bExists false; an empty file gives an empty array with
         // bExists true.
         return bExists ? File.ReadAllBytes(stPath) : null;
      }

      public static DateTime GetLastWriteTime(string stPath)
      {
         return File.GetLastWriteTime(stPath);
      }

      public static void SetLastWriteTime(string stPath, DateTime timestamp)
      {
         File.SetLastWriteTime(stPath, timestamp);
      }

      public static void SetLastAccessTime(string stPath, DateTime timestamp)
      {
         File.SetLastAccessTime(stPath, timestamp);
      }

      public static DateTime GetCreationTimeUtc(string stPath)
      {
         return File.GetCreationTimeUtc(stPath);
      }

      public static DateTime GetLastAccessTimeUtc(string stPath)
      {
         return File.GetLastAccessTimeUtc(stPath);
      }

      public static DateTime GetLastWriteTimeUtc(string stPath)
      {
         return File.GetLastWriteTimeUtc(stPath);
      }

      public static void SetCreationTimeUtc(string stPath, DateTime timestamp)
      {
         File.SetCreationTimeUtc(stPath, timestamp);
      }

      public static void SetLastAccessTimeUtc(string stPath, DateTime timestamp)
      {
         File.SetLastAccessTimeUtc(stPath, timestamp);
      }

      public static void SetLastWriteTimeUtc(string stPath, DateTime timestamp)
      {
         File.SetLastWriteTimeUtc(stPath, timestamp);
      }

      public static void SetCreationTime(string stPath, DateTime timestamp)
      {
         File.SetCreationTime(stPath, timestamp);
      }

      public static string ReadAllText(string stPath)
      {
         // With no encoding given, StreamReader detects a byte-order mark and otherwise reads
         // UTF-8. Disposing the reader also disposes the AuthFileStream.
         using (StreamReader reader = new StreamReader(OpenRead(stPath)))
            return reader.ReadToEnd();
      }

      public static string ReadAllText(string stPath, System.Text.Encoding encoding)
      {
         using (StreamReader reader = new StreamReader(OpenRead(stPath), encoding))
            return reader.ReadToEnd();
      }

      public static byte[] ReadAllBytes(string stPath)
      {
         // Reading through OpenRead makes verification run first; CopyTo then collects all the
         // bytes in memory.
         using (var stream = OpenRead(stPath))
         using (var memory = new MemoryStream())
         {
            stream.CopyTo(memory);
            return memory.ToArray();
         }
      }

      public static string[] ReadAllLines(string stPath)
      {
         return ReadAllLines(stPath, System.Text.Encoding.UTF8);
      }

      public static string[] ReadAllLines(string stPath, System.Text.Encoding encoding)
      {
         var lines = new System.Collections.Generic.List<string>();
         // All lines are collected and the file is closed before the array is returned.
         using (StreamReader reader = new StreamReader(OpenRead(stPath), encoding))
            for (string stLine = reader.ReadLine(); stLine != null; stLine = reader.ReadLine())
               lines.Add(stLine);
         return lines.ToArray();
      }

      public static void WriteAllText(string stPath, string stContents)
      {
         // Goes to File directly, so no signer or verifier runs and any existing .p7s file is left
         // as it is.
         File.WriteAllText(stPath, stContents);
      }

      public static void AppendAllText(string stPath, string stContents)
      {
         File.AppendAllText(stPath, stContents);
      }

      public static void WriteAllLines(string stPath, System.Collections.Generic.IEnumerable<string> contents)
      {
         File.WriteAllLines(stPath, contents);
      }

      public static void WriteAllLines(string stPath, System.Collections.Generic.IEnumerable<string> contents, System.Text.Encoding encoding)
      {
         File.WriteAllLines(stPath, contents, encoding);
      }

      public static void WriteAllText(string stPath, string stContents, System.Text.Encoding encoding)
      {
         File.WriteAllText(stPath, stContents, encoding);
      }

      public static void Copy(string stSourcePath, string stDestPath, bool bOverwrite)
      {
         // Copies only the data file; its .p7s file is not copied.
         File.Copy(stSourcePath, stDestPath, bOverwrite);
      }

      public static void Copy(string stSourcePath, string stDestPath)
      {
         File.Copy(stSourcePath, stDestPath);
      }

      public static void Move(string stSourcePath, string stDestPath)
      {
         File.Move(stSourcePath, stDestPath);
      }

      public static System.Collections.Generic.IEnumerable<string> ReadLines(string stPath)
      {
         // Unlike File.ReadLines, this reads the whole file at once, because it returns the array
         // from ReadAllLines.
         return ReadAllLines(stPath);
      }

      /// <summary>
      /// Packs the files into a new zip archive, each under the name at the same index.
      /// </summary>
      public static void PackIntoZip(string stZipFile, string[] arrFiles, string[] arrNames, int nCompressionLevel = -1)
      {
         LongPathFile.PackIntoZip(stZipFile, arrFiles, arrNames, nCompressionLevel);
      }

      /// <summary>
      /// Verifies the signature of a file opened for reading, where a verifier is set and the file
      /// has a signature file.
      /// </summary>
      public static void CheckAuthenticationLongPath(string stPath, FileMode mode, FileAccess access, FileShare share)
      {
         // The path is normalized and stripped of its long-path prefix so that the File calls and
         // the .p7s name use the plain path; the verifier still receives stPath as given.
         string stPlainPath = LongPathUtils.RemoveLongPathPrefix(LongPathUtils.NormalizeLongPath(stPath, "path"));
         // Verification is skipped in any of these cases: no verifier is registered, the access
         // lacks Read, Create, CreateNew or Truncate discards the content, or no signature file
         // exists. Example: Open with FileMode.Open and ReadWrite on a signed file is verified,
         // while OpenOrCreate with Write only is not.
         if (AuthFileStream.ActionVerifyBytes == null || (access & FileAccess.Read) == 0 || mode == FileMode.Create
            || mode == FileMode.CreateNew || mode == FileMode.Truncate || !File.Exists(GetSignatureFileName(stPlainPath)))
         {
            return;
         }
         // Both files are read fully into memory. A verifier that throws makes the AuthFileStream
         // constructor throw before the base FileStream opens the file.
         AuthFileStream.ActionVerifyBytes(stPath, File.ReadAllBytes(stPlainPath), File.ReadAllBytes(GetSignatureFileName(stPlainPath)));
      }
   }
}
