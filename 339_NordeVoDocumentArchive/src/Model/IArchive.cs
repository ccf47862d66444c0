using System.Collections.Generic;
using System.IO;

namespace NordeVo.DocumentArchive.Model
{
 /// <summary>
 /// The archive interface defines properties and methods that allow the user to
 /// change the archive conents.
 /// </summary>
 public interface IArchive
 {
     /// <summary>
     /// Properties for this archive instance. Use this property to obtain the archives
     /// version, the archive file name or modify other properties of the archive.
     /// </summary>
     IArchiveProperties Properties { get; }

     /// <summary>
     /// Closes the archive.
     /// </summary>
     void Close();

     /// <summary>
     /// Create a new archive part, also called document, with the specified name.
     /// </summary>
     /// <param name="documentName">The document name of the new archive document.</param>
     /// <returns>The newly created archive document instance.</returns>
     IArchivePart CreatePart(string documentName);

     /// <summary>
     /// Adds an archive document to the current archive from the specified file and
     /// use the specified short name to store the archive document.
     /// </summary>
     /// <param name="documentName">The name of the document in the archive.</param>
     /// <param name="file">The file that holds the archive document data.</param>
     /// <returns>The newly created archive document instance.</returns>
     IArchivePart AddPart(string documentName, FileInfo file);

     /// <summary>
     /// Gets the existing archive document with the specified document name.
     /// </summary>
     /// <param name="documentName">The document name of the archive document.</param>
     /// <returns>The archive document instance with the specified document name.</returns>
     IArchivePart GetPart(string documentName);

     /// <summary>
     /// Determines if an archive document exists that has the specified document name.
     /// </summary>
     /// <param name="documentName">The document name to look for.</param>
     /// <returns>True if an archive document as the document name, otherwise false.</returns>
     bool PartExists(string documentName);

     /// <summary>
     /// Returns a collection of all archive documents in this archive.
     /// </summary>
     ICollection<IArchivePart> Parts { get; }

     /// <summary>
     /// Remove the specified archive document, also called document part, from the archive if it
     /// is contained in the archive.
     /// </summary>
     /// <param name="documentName">The document name of an archive document.</param>
     void RemovePart(string documentName);

 }
}
