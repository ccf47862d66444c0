using System;
using System.IO;
using PELTELOR.ElreVia.PInvoke;
using System.Text;
using System.Collections.Generic;
using System.IO.Compression;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Static class <see cref="LongPathFile"/> wraps File
   /// https://github.com/dotnet/corefx/blob/master/src/System.IO.FileSystem/src/System/IO/File.cs
   /// to adapt to System.IO.PathTooLongException
   /// This is mostly done by setting the uncPrefix if needed and removing the prefix before returning a result to the user, since
   /// all of the methods are handled in Interop.GetFullPathName.
   /// </summary>
   public static partial class LongPathFile
   {
      /// <summary>
      /// Gets a System.IO.FileAttributes of the file on the path.
      /// </summary>
      /// <param name="stFile">The path to the file.</param>
      /// <returns>Returns System.IO.FileAttributes</returns>
      public static FileAttributes GetAttributes(string stFile)
      {
         // The attributes are read through the long path prefix, so paths over the classic limit
         // work.
         FileAttributes attributes = Kernel32.GetFileAttributes(LongPathUtils.NormalizeLongPath(stFile, "path"));
         // GetFileAttributes signals failure with all bits set, which is -1 cast to
         // FileAttributes.
         if (attributes == (FileAttributes)(-1))
         {
            throw LongPathUtils.CreateExceptionFromGetLastWin32Error(stFile, stFile);
         }
         return attributes;
      }

      /// <summary>
      /// Sets a System.IO.FileAttributes of the file on the path.
      /// </summary>
      /// <param name="stFile">The path to the file.</param>
      /// <param name="attributes">System.IO.FileAttributes attributes to be set.</param>
      public static void SetAttributes(string stFile, FileAttributes attributes)
      {
         string normalizedPath = LongPathUtils.NormalizeLongPath(stFile, "path");
         if (!Kernel32.SetFileAttributes(normalizedPath, attributes))
         {
            int win32Error = Marshal.GetLastWin32Error();
            // ERROR_INVALID_PARAMETER is reported as an invalid attribute value instead of an I/O
            // error.
            if (win32Error == 87) // ERROR_INVALID_PARAMETER
            {
               throw new ArgumentException("Invalid File Attributes: " + attributes.ToString());
            }
            throw LongPathUtils.CreateException(win32Error, "stFile", normalizedPath);
         }
      }

      /// <summary>
      /// Gets a bool indicating if the path (file or directory) exists.
      /// </summary>
      /// <param name="stFilePath">The path to the file.</param>
      /// <returns><c>true</c> if the file exists; otherwise, <c>false</c>.</returns>
      public static bool Exists(string stFilePath)
      {
         // Null, empty and whitespace-only paths never exist, and no system call is made for them.
         if (string.IsNullOrWhiteSpace(stFilePath))
         {
            return false;
         }

         int nMaxUsedLength = stFilePath.Length;
         bool bIsDirectory;
         int nUsedLength;
         // Returns true only for files; an existing directory gives false.
         if (LongPathUtils.ExistsEntry(stFilePath, out bIsDirectory, out nUsedLength))
         {
            nMaxUsedLength = Math.Max(nMaxUsedLength, nUsedLength);
            // Debug-only cross-check against AuthFile for paths of at most 256 characters, the
            // range it handles.
            Debug.Assert(!(nMaxUsedLength <= 256 && AuthFile.Exists(stFilePath) == bIsDirectory));  // for tests if works with common API, too
            return !bIsDirectory;
         }
         else
         {
            nMaxUsedLength = Math.Max(nMaxUsedLength, nUsedLength);
            // When the long path lookup fails, AuthFile is asked instead, but only for paths of at
            // most 256 characters; longer ones report false.
            return (nMaxUsedLength <= 256) && AuthFile.Exists(stFilePath);
         }
      }

      /// <summary>
      /// Deletes the specified file.
      /// </summary>
      /// <param name="stFilePath">The name of the file to be deleted. The path is automatically converted to a UNC.</param>
      /// <param name="bChangePermissions">If access rights prevent the file from being deleted, try to change the permissions</param>
      /// <param name="bIgnoreNonExisting">If the file doesn't exists do not delete and do not throw an exception</param>
      /// <exception cref="System.UnauthorizedAccessException">The caller does not have the required permission.</exception>
      public static void Delete(string stFilePath, bool bChangePermissions = false, bool bIgnoreNonExisting = false)
      {
         // With bIgnoreNonExisting a missing file returns quietly; without it, DeleteFile fails
         // and its error is thrown.
         if (bIgnoreNonExisting && !Exists(stFilePath))
         {
            return;
         }
         string stNormalizedPath = LongPathUtils.NormalizeLongPath(stFilePath, "path");

         if (bChangePermissions)
         {
            // Permissions are relaxed before deleting so a read-only or access-restricted file can
            // be removed.
            LongPathUtils.SetReadWrite(stFilePath, stNormalizedPath);
         }

         if (!Kernel32.DeleteFile(stNormalizedPath))
         {
            throw LongPathUtils.CreateExceptionFromGetLastWin32Error("stFilePath", stNormalizedPath);
         }
      }
      /// <summary>
      /// Deletes a file without throwing any exception.
      /// </summary>
      /// <param name="stFile">The path to the file.</param>
      public static bool SafeDeleteFile(string stFile)
      {
         if (!Exists(stFile))
         {
            return true;
         }
         try
         {
            Delete(stFile);
            return true;
         }
         catch (Exception e)
         {
            Debug.WriteLine(string.Format("Exception while deleting {0}:", stFile));
            Debug.WriteLine(e);
            return false;
         }
      }

      /// <summary>
      /// Moves a specified file to a new location, providing the option to specify a new file name.
      /// </summary>
      /// <param name="stSourcePath">The name of the file to move. The path is automatically converted to a UNC.
      /// Can be a relative or absolute path.</param>
      /// <param name="stDestPath">The new path for the file. The path is automatically converted to a UNC.
      /// Can be a relative or absolute path.</param>
      /// <exception cref="System.UnauthorizedAccessException">The caller does not have the required permission.
      /// </exception>
      public static void Move(string stSourcePath, string stDestPath)
      {
         string stNormalizedSourcePath = LongPathUtils.NormalizeLongPath(stSourcePath, "sourcePath");
         string stNormalizedDestPath = LongPathUtils.NormalizeLongPath(stDestPath, "destinationPath");

         if (!Kernel32.MoveFile(stNormalizedSourcePath, stNormalizedDestPath))
         {
            // The file move must succeed before the signature file is touched; a failure throws
            // with no path in the exception.
            throw LongPathUtils.CreateExceptionFromGetLastWin32Error("path", null);
         }

         try
         {
            // The ".p7s" signature file travels with the file only when signature creation is
            // configured; its move result is not checked.
            if (AuthFileStream.ActionCreateSignatureFile != null)
            {
               string stNormalizedSignSourcePath = LongPathUtils.NormalizeLongPath(stSourcePath + ".p7s", "sourcePath");
               stNormalizedDestPath = LongPathUtils.NormalizeLongPath(stDestPath + ".p7s", "destinationPath");

               Kernel32.MoveFile(stNormalizedSignSourcePath, stNormalizedDestPath);
            }
         }
         catch
         {
            // do nothing, do not the move process, may be the signature file exists not
         }
      }

      /// <summary>
      /// Copies an existing file to a new file, disallowing the overwriting of an existing file.
      /// </summary>
      /// <param name="stSourcePath">The file to copy. The path is automatically converted to a UNC.</param>
      /// <param name="stDestPath">The name of the destination file. The path is automatically converted to a UNC.</param>
      /// <param name="bOverwrite">Optional; default value false; Boolean true if the destination file should be overwritten; otherwise,
      /// false.</param>
      /// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed the
      /// system-defined maximum length. For example, for
      /// a runtime on Windows-based platforms, paths must be less than 248 characters, and file names
      /// must be less than 260 characters.</exception>
      /// <exception cref="System.UnauthorizedAccessException">The caller does not have the required permission.
      /// </exception>
      public static void Copy(string stSourcePath, string stDestPath, bool bOverwrite = false)
      {
         string stNormalizedSourcePath = LongPathUtils.NormalizeLongPath(stSourcePath, "sourcePath");
         string stNormalizedDestPath = LongPathUtils.NormalizeLongPath(stDestPath, "destinationPath");

         // CopyFile takes "fail if exists", the inverse of bOverwrite.
         if (!Kernel32.CopyFile(stNormalizedSourcePath, stNormalizedDestPath, !bOverwrite))
         {
            throw LongPathUtils.CreateExceptionFromGetLastWin32Error("path", null);
         }

         try
         {
            // The signature copy follows the same overwrite rule; any failure here is swallowed so
            // a missing signature does not undo the file copy.
            if (AuthFileStream.ActionCreateSignatureFile != null)
            {
               string stNormalizedSignSourcePath = LongPathUtils.NormalizeLongPath(stSourcePath + ".p7s", "sourcePath");
               stNormalizedDestPath = LongPathUtils.NormalizeLongPath(stDestPath + ".p7s", "destinationPath");

               Kernel32.CopyFile(stNormalizedSignSourcePath, stNormalizedDestPath, !bOverwrite);
            }
         }
         catch
         {
            // do nothing, do not the copy process, may be the signature file exists not
         }
      }

      /// <summary>
      /// Opens a System.IO.FileStream on the specified path with read/write access with no sharing.
      /// </summary>
      /// <param name="stPath">The file to open.</param>
      /// <param name="mode">A System.IO.FileMode value that specifies whether a file is created if
      /// one does not exist, and determines whether the contents of existing files are
      /// retained or overwritten.</param>
      public static AuthFileStream Open(string stPath, FileMode mode)
      {
         // Append mode allows write access only, so ReadWrite is used for every other mode.
         FileAccess access = (mode == FileMode.Append) ? FileAccess.Write : FileAccess.ReadWrite;
         return Open(stPath, mode, access, FileShare.None, 1024, FileOptions.None);
      }

      /// <summary>
      /// Opens a System.IO.FileStream on the specified path, having the specified mode with
      /// read, write, or read/write access and the specified sharing option
      /// using default buffer size opting for random access.
      /// </summary>
      /// <param name="stPath">The file to open.</param>
      /// <param name="mode">A System.IO.FileMode value that specifies whether a file is created if
      /// one does not exist, and determines whether the contents of existing files are
      /// retained or overwritten.</param>
      /// <param name="access">A System.IO.FileAccess value that specifies the operations that
      /// can be performed on the file.</param>
      /// <param name="share">A System.IO.FileShare value specifying the type of access other
      /// threads have to the file.</param>
      /// <exception cref="System.ArgumentException">mode contains an invalid value.</exception>
      /// <exception cref="System.ArgumentNullException">The stPath parameter is null.</exception>
      /// <exception cref="System.ArgumentOutOfRangeException">The access parameter contains an
      /// invalid value</exception>
      /// <exception cref="System.IO.FileNotFoundException">The file cannot be found, such as when mode
      /// is Truncate or Open, and the file specified by stPath does not exist.
      /// The file must already exist in these modes</exception>
      public static AuthFileStream Open(string stPath, FileMode mode, FileAccess access, FileShare share = FileShare.None, int bufferSize = 1024, FileOptions options = FileOptions.None)
      {
         return LongPathFile.Open(stPath, mode, access, share, bufferSize, options, false);
      }

      /// <summary>
      /// Opens a System.IO.FileStream on the specified path with an FileOption DeleteOnClose
      /// </summary>
      public static AuthFileStream OpenTempFile(string stPath, int bufferSize = 1024)
      {
         // The file is created as temporary and deleted when its last handle closes.
         return LongPathFile.Open(stPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, bufferSize, FileFlagsAndAttributes.FileAttributeTemporary | FileFlagsAndAttributes.FileFlagDeleteOnClose);
      }

      /// <summary>
      /// Converts a file to an array of bytes
      /// </summary>
      /// <param name="stPath">The file to open for reading.</param>
      /// <returns>A byte array containing the contents of the file.</returns>
      /// <exception cref="System.IO.IOException">An I/O error occurred while opening the file.</exception>
      /// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed
      /// the system-defined maximum length. For example, for a runtime on Windows-based platforms,
      /// paths must be less than 248 characters, and file names must be less than 260 characters.</exception>
      /// <exception cref="System.UnauthorizedAccessException">The caller does not have the required permission.
      /// </exception>
      public static byte[] ReadAllBytes(string stPath)
      {
         return ReadAllBytes(stPath, false);
      }

      /// <summary>
      /// Converts a file to an array of bytes
      /// </summary>
      /// <param name="stPath">The file to open for reading.</param>
      /// <param name="bSkipAuthentication">Set parameter to <c>true</c> to avoid any possible encryption and authentication.
      /// Set parameter to <c>false</c> to allow encryption and authentication.</param>
      /// <returns>A byte array containing the contents of the file.</returns>
      /// <exception cref="System.IO.IOException">An I/O error occurred while opening the file.</exception>
      /// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed
      /// the system-defined maximum length. For example, for a runtime on Windows-based platforms,
      /// paths must be less than 248 characters, and file names must be less than 260 characters.</exception>
      /// <exception cref="System.UnauthorizedAccessException">The caller does not have the required permission.
      /// </exception>
      internal static byte[] ReadAllBytes(string stPath, bool bSkipAuthentication)
      {
         // A buffer size of 0 falls back to 1024 in Open.
         using (var fileStream = LongPathFile.Open(stPath, FileMode.Open, FileAccess.Read, FileShare.Read, 0, default(FileFlagsAndAttributes), bSkipAuthentication))
         {
            long nLength = fileStream.Length;
            // A byte array holds at most Int32.MaxValue bytes, so larger files are refused before
            // allocating.
            if (nLength > Int32.MaxValue)
            {
               throw new IOException(Strings.FileTooLong);
            }
            int nCount = (int)nLength;

            int nIndex = 0;
            byte[] bytes = new byte[nCount];
            while (nIndex < nCount)
            {
               // Read may return fewer bytes than asked, so it loops until the buffer is full.
               int nReadCount = fileStream.Read(bytes, nIndex, nCount - nIndex);
               // A zero read before the recorded length is reached means the file shrank while
               // being read.
               if (nReadCount == 0)
               {
                  throw new IOException("EndOfFile");
               }
               nIndex += nReadCount;
            }
            return bytes;
         }
      }

      /// <summary>
      /// Opens a System.IO.FileStream on the specified path, with the specified mode, access, share.
      /// </summary>
      /// <param name="stPath">The file to open.</param>
      /// <param name="mode">A System.IO.FileMode value that specifies whether a file is created if
      /// one does not exist, and determines whether the contents of existing files are
      /// retained or overwritten.</param>
      /// <param name="access">A System.IO.FileAccess value that specifies the operations that
      /// can be performed on the file.</param>
      /// <param name="share">A System.IO.FileShare value specifying the type of access other
      /// threads have to the file.</param>
      /// <param name="bufferSize">Size of the buffer.</param>
      /// <param name="options">File Flags, Attributes and SecurityQosFlags.</param>
      /// <exception cref="System.ArgumentException">mode contains an invalid value.</exception>
      /// <exception cref="System.ArgumentNullException">The stPath parameter is null.</exception>
      /// <exception cref="System.ArgumentOutOfRangeException">The access parameter contains an
      /// invalid value</exception>
      /// <exception cref="System.IO.FileNotFoundException">The file cannot be found, such as when mode
      /// is Truncate or Open, and the file specified by stPath does not exist.
      /// The file must already exist in these modes</exception>
      public static AuthFileStream Open(string stPath, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileFlagsAndAttributes options)
      {
         return LongPathFile.Open(stPath, mode, access, share, bufferSize, options, false);
      }

      /// <summary>
      /// Opens a System.IO.FileStream on the specified path, with the specified mode, access, share.
      /// </summary>
      /// <param name="stPath">The file to open.</param>
      /// <param name="mode">A System.IO.FileMode value that specifies whether a file is created if
      /// one does not exist, and determines whether the contents of existing files are
      /// retained or overwritten.</param>
      /// <param name="access">A System.IO.FileAccess value that specifies the operations that
      /// can be performed on the file.</param>
      /// <param name="share">A System.IO.FileShare value specifying the type of access other
      /// threads have to the file.</param>
      /// <param name="bufferSize">Size of the buffer.</param>
      /// <param name="options">File Flags, Attributes and SecurityQosFlags.</param>
      /// <param name="bSkipAuthentication">Set parameter to <c>true</c> to avoid any possible encryption and authentication.
      /// Set parameter to <c>false</c> to allow encryption and authentication.</param>
      /// <exception cref="System.ArgumentException">mode contains an invalid value.</exception>
      /// <exception cref="System.ArgumentNullException">The stPath parameter is null.</exception>
      /// <exception cref="System.ArgumentOutOfRangeException">The access parameter contains an
      /// invalid value</exception>
      /// <exception cref="System.IO.FileNotFoundException">The file cannot be found, such as when mode
      /// is Truncate or Open, and the file specified by stPath does not exist.
      /// The file must already exist in these modes</exception>
      internal static AuthFileStream Open(string stPath, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileFlagsAndAttributes options, bool bSkipAuthentication)
      {
         // Zero selects the default of 1024 bytes.
         if (bufferSize == 0)
         {
            bufferSize = 1024;
         }

         // Paths under 260 characters use the managed stream constructor; longer ones are opened
         // through CreateFile with the long path prefix.
         if (stPath.Length < 260)
         {
            // Only the exact temporary plus delete-on-close combination maps to
            // FileOptions.DeleteOnClose; other flags are reduced to the overlapped bit.
            if (options == (FileFlagsAndAttributes.FileAttributeTemporary | FileFlagsAndAttributes.FileFlagDeleteOnClose))
            {
               return new AuthFileStream(stPath, mode, access, share, bufferSize, FileOptions.DeleteOnClose, bSkipAuthentication); // FileStream cannot create a FileStream with FileOptions.DeleteOnClose with READWRITE access.
            }
            return new AuthFileStream(stPath, mode, access, share, bufferSize, options.HasFlag(FileFlagsAndAttributes.FileFlagOverlapped), bSkipAuthentication);  // comparision compiles FileOptions.Asynchronous against FileFlagsAndAttributes.FileFlagOverlapped
         }

         if (!bSkipAuthentication)
         {
            // For long paths the authentication check is made here, since the handle-based
            // constructor receives an already opened handle.
            AuthFile.CheckAuthenticationLongPath(stPath, mode, access, share);
         }

         string stNormalizedPath = LongPathUtils.NormalizeLongPath(stPath, "path");

         // The original path is passed along with the handle so the stream keeps the caller's
         // path, not the prefixed one.
         return new AuthFileStream(
            CreateFile(stNormalizedPath, mode, access, share, options), 
            access, bufferSize, options.HasFlag(FileFlagsAndAttributes.FileFlagOverlapped),
            stPath, bSkipAuthentication);
      }

      /// <summary>
      /// Opens a plain FileStream without authentication; the same 260-character split as Open
      /// applies.
      /// </summary>
      private static FileStream OpenStandard(string stPath, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileFlagsAndAttributes options)
      {
         if (bufferSize == 0)
         {
            bufferSize = 1024;
         }

         if (stPath.Length < 260)
         {
            return new FileStream(stPath, mode, access, share, bufferSize);
         }

         string stNormalizedPath = LongPathUtils.NormalizeLongPath(stPath, "path");

         // The stream takes over the handle and closes it when disposed.
         return new FileStream(CreateFile(stNormalizedPath, mode, access, share, options), access, bufferSize);
      }


      /// <summary>
      /// <para>Returns System.IO.FileStream opened with CreateFile</para>
      /// <para>https://msdn.microsoft.com/en-us/library/windows/desktop/aa363858.aspx</para>
      /// <para>https://msdn.microsoft.com/en-us/library/windows/desktop/aa365467.aspx#maxpath.</para>
      /// </summary>       
      [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
         Justification = "Orphaned handle due to thrown Exception is invalid")]
      private static SafeFileHandle CreateFile(string stNormalizedPath, FileMode mode, FileAccess access,
          FileShare share, FileFlagsAndAttributes options)
      {
         FileAccessFlags win32FileAccess = LongPathUtils.ToWin32Flags(access);
         SafeFileHandle fileHandle = Kernel32.CreateFile(stNormalizedPath,
                                                         win32FileAccess, // FileAccessFlags.MAXIMUM_ALLOWED detected as invalid argument
                                                         share,
                                                         IntPtr.Zero,
                                                         mode,
                                                         options,
                                                         IntPtr.Zero);
         // On failure CreateFile yields an invalid handle and the last Win32 error describes why.
         if (fileHandle.IsInvalid)
         {
            throw LongPathUtils.CreateExceptionFromGetLastWin32Error("stNormalizedPath", stNormalizedPath);
         }
         return fileHandle;
      }

      /// <summary>
      /// Opens a text file, reads all the text in the file into a string, and then closes the file.
      /// </summary>
      /// <param name="stPath">The file to open.</param>
      public static string ReadAllText(string stPath)
      {
         // StreamReader detects a byte order mark and otherwise reads UTF-8.
         using (var stream = LongPathFile.Open(stPath, FileMode.Open, FileAccess.Read, FileShare.Read, 0, default(FileFlagsAndAttributes)))
         using (var reader = new StreamReader(stream))
         {
            return reader.ReadToEnd();
         }
      }

        public static string ReadAllText(string stPath, Encoding encoding)
        {
            using (AuthFileStream stream = LongPathFile.Open(stPath, FileMode.Open, FileAccess.Read, FileShare.Read, 0, default(FileFlagsAndAttributes)))
            using (var reader = new StreamReader(stream, encoding))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Opens a text file, reads all lines of the file into a string array, and then closes the file.
        /// </summary>
        /// <param name="stPath">The file to open.</param>
        public static string[] ReadAllLines(string stPath)
        {
            return ReadAllLines(stPath, Encoding.UTF8);
        }

        /// <summary>
        /// Opens a text file, reads all lines of the file into a string array, and then closes the file.
        /// </summary>
        /// <param name="stPath">The file to open.</param>
        public static string[] ReadAllLines(string stPath, Encoding encoding)
        {
            using (AuthFileStream stream = LongPathFile.Open(stPath, FileMode.Open, FileAccess.Read, FileShare.Read, 0, default(FileFlagsAndAttributes)))
            using (StreamReader reader = new StreamReader(stream, encoding ?? Encoding.UTF8))
            {
                List<string> lstLines = new List<string>();
                string stLine = reader.ReadLine();
                // ReadLine returns null at end of file; an empty file yields an empty array.
                while (stLine != null)
                {
                    // add each line of the text file seperately to output-string  
                    lstLines.Add(stLine);
                    stLine = reader.ReadLine();
                }
                return lstLines.ToArray();
            }
        }

        /// <summary>
      /// Creates a new file, write the specified string to the file, and then closes the file.
      /// If the target file already exists, it is overwritten.
      /// </summary>
      /// <param name="stPath">The file to write to.</param>
      /// <param name="stContents">The string to write to the file.</param>
      public static void WriteAllText(string stPath, string stContents)
      {
         // FileMode.Create truncates an existing file; the writer uses UTF-8 without a byte order
         // mark.
         using (var stream = LongPathFile.Open(stPath, FileMode.Create, FileAccess.Write, FileShare.Write, 0, default(FileFlagsAndAttributes)))
         using (var writer = new StreamWriter(stream))
         {
            writer.Write(stContents);
         }
      }

      /// <summary>
      /// Creates a new file, writes the bytes array to the file and then closes the file.
      /// </summary>
      /// <param name="stPath">The file to write to.</param>
      /// <param name="bytes">The byte array to write.</param>
      public static void WriteAllBytes(string stPath, byte[] bytes)
      {
         using (var stream = LongPathFile.Open(stPath, FileMode.Create, FileAccess.Write, FileShare.Write, 0, default(FileFlagsAndAttributes)))
         {
            // A null array throws here, after the file has already been created or truncated.
            stream.Write(bytes, 0, bytes.Length);
         }
      }

      /// <summary>
      /// Appends the specified string to the end of the file.
      /// </summary>
      /// <param name="stPath">The file to append the string to.</param>
      /// <param name="stContents">The string to append to the file.</param>
      public static void AppendAllText(string stPath, string stContents)
      {
         // FileMode.Append creates the file if it is missing and writes at its end.
         using (var stream = LongPathFile.Open(stPath, FileMode.Append, FileAccess.Write, FileShare.Write, 0, default(FileFlagsAndAttributes)))
         using (StreamWriter writer = new StreamWriter(stream))
         {
            writer.Write(stContents);
         }
      }

      /// <summary>
      /// Sets the date and time that the specified file was last written to.
      /// Exception cases are ignored.
      /// </summary>
      public static void SetLastWriteTime(string stPath, DateTime timestamp)
      {
         // Only PathTooLongException is ignored; other exceptions reach the caller.
         try
         {
            AuthFile.SetLastWriteTime(stPath, timestamp);
         }
         catch (PathTooLongException)
         {
          // ignore, must not happen because AuthFile known that
         }
      }

      /// <summary>
      /// Sets the date and time that the file was last accessed.
      /// Exception cases are ignored.
      /// </summary>
      public static void SetLastAccessTime(string stPath, DateTime timestamp)
      {
         try
         {
            AuthFile.SetLastAccessTime(stPath, timestamp);
         }
         catch (PathTooLongException)
         {
            // ignore, must not happen because AuthFile known that
         }
      }

      /// <summary>
      /// Sets the time the file was created.
      /// Exception cases are ignored.
      /// </summary>
      public static void SetCreationTime(string stPath, DateTime timestamp)
      {
         try
         {
            AuthFile.SetCreationTime(stPath, timestamp);
         }
         catch (PathTooLongException)
         {
            // ignore, must not happen because AuthFile known that
         }
      }

      /// <summary>
      /// Gets the date and time the specified file was last written to.
      /// </summary>
      public static DateTime GetLastWriteTime(string stPath)
      {
         try
         {
            return AuthFile.GetLastWriteTime(stPath);
         }
         catch (PathTooLongException)
         {
            // For a path too long for AuthFile the current time is returned, not the file's time.
            return DateTime.Now;
         }
      }

      /// <summary>
      /// Creates a Zip-archive of the file with the given files.
      /// </summary>
      public static void PackIntoZip(string stZipFile, string[] arrFiles, string[] arrNames, int nCompressionLevel)
      {
         int i = 0;
         // Update mode needs a readable and seekable stream, hence ReadWrite; the archive is left
         // open, and the stream is closed by the outer using.
         using (AuthFileStream zipFile = LongPathFile.Open(stZipFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Write, 0, FileOptions.None))
         using (ZipArchive archive = new ZipArchive(zipFile, ZipArchiveMode.Update, true))
         {
            // arrNames is indexed in step with arrFiles, so it must hold at least as many entries.
            foreach (var stFile in arrFiles)
            {
               using (FileStream fs = LongPathFile.OpenStandard(stFile, FileMode.Open, FileAccess.Read, FileShare.Read, 0, default(FileFlagsAndAttributes)))
               {
                  string stEntryName = arrNames[i];
                  // A level of -1 uses the archive's default compression.
                  ZipArchiveEntry e = nCompressionLevel == -1 ? archive.CreateEntry(stEntryName)
                     : archive.CreateEntry(stEntryName, ConvertCompressionLevel(nCompressionLevel));
                  // The entry takes the source file's write time; for paths too long for AuthFile
                  // it gets the current time.
                  e.LastWriteTime = LongPathFile.GetLastWriteTime(stFile);
                  using (Stream s = e.Open())
                  {
                     fs.CopyTo(s);
                  }
                  ++i;
               }
            }
         }
      }

      /// <summary>
      /// Converts a .net 3.5 CompressionLevel to a .net 4.5.1 CompressionLevel
      /// </summary>
      /// <param name="nLevel">The compressionlevel in .net 3.5 defined in Utilities.IO.CFileUtils</param>
      /// <returns>
      /// new .net 4.5.1 parameter
      /// </returns>
      internal static CompressionLevel ConvertCompressionLevel(int nLevel)
      {
         // Level 0 means no compression, 1 to 6 map to Fastest and anything above to Optimal;
         // negative values other than -1 also give Fastest.
         if (nLevel == 0)
         {
            return CompressionLevel.NoCompression;
         }
         if (nLevel <= 6)
         {
            return CompressionLevel.Fastest;
         }
         return CompressionLevel.Optimal;
      }
   }
}
