using System;
using System.IO;

namespace NordeVo.DocumentArchive.Model
{
 /// <summary>
 /// Prove parameters and ways to access an archive file contained in the
 /// NordeVo archive. This interface is used to access all files located
 /// in an archives so-called archive document.
 /// </summary>
 public interface IArchiveFile
 {
     /// <summary>
     /// Obtain the name of the archive file.
     /// </summary>
     string Name { get; }

     /// <summary>
     /// Gets a stream that allows writing to the archive file.
     /// </summary>
     /// <returns>A stream that can be used to write to the archive file.</returns>
     Stream OpenWrite();

     /// <summary>
     /// Gets a stream that allows read access to the archive file.
     /// </summary>
     /// <returns>A stream that can be used for reading binary archive file data.</returns>
     Stream OpenRead();

     /// <summary>
     /// Exports the contents of the archive file to the specified directory.
     /// </summary>
     /// <param name="destination">The directory to export the archive file to</param>
     void Export(DirectoryInfo destination);

     /// <summary>
     /// Return the size of the archive file.
     /// </summary>
     long Size { get; }

     /// <summary>
     /// Gets the date and time the archive file was created.
     /// </summary>
     DateTime CreationDateTime { get; }

     /// <summary>
     /// Gets the date and time of the last write to the archive file.
     /// </summary>
     DateTime LastWriteDateTime { get; }

     /// <summary>
     /// Gets the full name of the archive file.
     /// </summary>
     string FullName { get; }
 }
}
