/*
 * An archive file that also records the culture and string table type identifying it within a
 * document part; both values are fixed when it is constructed, and file access is inherited from
 * ArchiveFile.
 */
using System.Globalization;
using Xceed.FileSystem;
using NordeVo.DocumentArchive.Model;

namespace NordeVo.DocumentArchive
{
    class StringTable : ArchiveFile, IStringTable
    {
        public StringTable(CultureInfo culture, StringTableType stringTableType,
                           AbstractFile archiveFile) : base(archiveFile)
        {
            Culture = culture;
            StringTableType = stringTableType;
        }

        public CultureInfo Culture { get; private set; }
        public StringTableType StringTableType { get; private set; }
    }
}
