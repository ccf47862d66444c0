using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace NordeVo.DocumentArchive.Model
{
 /// <summary>
 /// The archive document interface defines methods to read and write a document part of the
 /// NordeVo archive format.
 /// </summary>
 public interface IArchivePart
 {
     /// <summary>
     /// Gets the name of the document.
     /// </summary>
     string DocumentName { get; }

     /// <summary>
     /// Gets the description file of this archive document.
     /// </summary>
     IArchiveFile DescriptionFile { get; }

     /// <summary>
     /// Creates a standard string table with the specified culture contained in this archive document.
     /// </summary>
     /// <param name="culture">The culture of the string table.</param>
     /// <returns>The string table instance that was created.</returns>
     IStringTable CreateStringTable(CultureInfo culture);

     /// <summary>
     /// Creates a string table with the specified culture and type contained in this archive document.
     /// </summary>
     /// <param name="culture">The culture of the string table.</param>
     /// <param name="stringTableType">The type of string table to create.</param>
     /// <returns>The string table instance that was created.</returns>
     IStringTable CreateStringTable(CultureInfo culture, StringTableType stringTableType);

     /// <summary>
     /// Adds a standard string table with the specified culture to this archive document from
     /// disk.
     /// </summary>
     /// <param name="culture">The culture of the string table.</param>
     /// <param name="file">The file that contains the string table.</param>
     /// <returns>The string table instance that is contained in this archive document.</returns>
     IStringTable AddStringTable(CultureInfo culture, FileInfo file);

     /// <summary>
     /// Adds a string table with the specified culture to this archive document from disk.
     /// </summary>
     /// <param name="culture">The culture of the string table.</param>
     /// <param name="stringTableType">The type of string table to create.</param>
     /// <param name="file">The file that contains the string table.</param>
     /// <returns>The string table instance that is contained in this archive document.</returns>
     IStringTable AddStringTable(CultureInfo culture, StringTableType stringTableType, FileInfo file);

     /// <summary>
     /// Gets the standard string table with the specified culture from this archive document.
     /// </summary>
     /// <param name="culture">The culture of the string table to get.</param>
     /// <returns>The string table instance or null if not found.</returns>
     IStringTable GetStringTable(CultureInfo culture);

     /// <summary>
     /// Gets the string table with the specified culture and type from this archive document.
     /// </summary>
     /// <param name="culture">The culture of the string table to get.</param>
     /// <param name="stringTableType">The type of string table to get.</param>
     /// <returns>The string table instance or null if not found.</returns>
     IStringTable GetStringTable(CultureInfo culture, StringTableType stringTableType);

     /// <summary>
     /// Returns a collection of all string table cultures available in this archive document.
     /// </summary>
     ICollection<CultureInfo> AvailableStringTableCultures { get; }

     /// <summary>
     /// Determines if a standard string table exists that has the specified culture.
     /// </summary>
     /// <param name="culture">The culture of the string table to look for.</param>
     /// <returns>True if a string table as the specified culture, otherwise false.</returns>
     bool StringTableExists(CultureInfo culture);

     /// <summary>
     /// Determines if a string table exists that has the specified culture and type.
     /// </summary>
     /// <param name="culture">The culture of the string table to look for.</param>
     /// <param name="stringTableType">The type of string table to look for.</param>
     /// <returns>True if a string table as the specified culture and type, otherwise false.</returns>
     bool StringTableExists(CultureInfo culture, StringTableType stringTableType);

     /// <summary>
     /// Returns a collection of all string tables in this archive document.
     /// </summary>
     ICollection<IStringTable> StringTables { get; }

     /// <summary>
     /// Remove the specified standard string table from the document. A string table is identified
     /// by its culture (e.g. en-US) and its type, because you can have more than one string table
     /// for each culture. The removed string table is removed from the current document.
     /// </summary>
     /// <param name="culture">The culture to remove.</param>
     void RemoveStringTable(CultureInfo culture);

     /// <summary>
     /// Remove the specified string table from the document. A string table is identified
     /// by its culture (e.g. en-US) and its type, because you can have more than one string table
     /// for each culture. The removed string table is removed from the current document.
     /// </summary>
     /// <param name="culture">The culture to remove.</param>
     /// <param name="stringTableType">The type of string table to remove.</param>
     void RemoveStringTable(CultureInfo culture, StringTableType stringTableType);

     /// <summary>
     /// Creates a new additional file with the specified name contained in this archive document.
     /// </summary>
     /// <param name="fileName">The name of the file to create.</param>
     /// <returns>The archive file instance.</returns>
     IArchiveFile CreateAdditionalFile(string fileName);

     /// <summary>
     /// Adds a file from disk as additional file to this archive document.
     /// </summary>
     /// <param name="file">The file to as an additional file.</param>
     /// <returns>The archive file instance.</returns>
     IArchiveFile AddAdditionalFile(FileInfo file);

     /// <summary>
     /// Determines if an additional file exists in this archive document.
     /// </summary>
     /// <param name="fileName">The name of an additional file to look for.</param>
     /// <returns>True if the additional file exists, otherwise false.</returns>
     bool AdditionalFileExists(string fileName);

     /// <summary>
     /// Gets an additional file with the specified name in this archive document.
     /// </summary>
     /// <param name="fileName">The name of the additional file to get.</param>
     /// <returns>The archive file instance.</returns>
     IArchiveFile GetAdditionalFile(string fileName);

     /// <summary>
     /// Returns a collection of all archive files in this archive document.
     /// </summary>
     ICollection<IArchiveFile> AdditionalFiles { get; }

     /// <summary>
     /// Remove an additional file with the specified name from the archive document.
     /// </summary>
     /// <param name="fileName">The name of the additional file to remove.</param>
     void RemoveAdditionalFile(string fileName);
 }
}
