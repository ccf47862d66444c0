using System.Globalization;

namespace NordeVo.DocumentArchive.Model
{
 /// <summary>
 /// The string table interface provides access to the strings stored in the NordeVo
 /// archive document.
 /// </summary>
 public interface IStringTable : IArchiveFile
 {
     /// <summary>
     /// Returns the culture of the text file.
     /// </summary>
     CultureInfo Culture { get; }

     /// <summary>
     /// Gets the type of the string table that is included in the archive.
     /// </summary>
     StringTableType StringTableType { get; }
 }
}
