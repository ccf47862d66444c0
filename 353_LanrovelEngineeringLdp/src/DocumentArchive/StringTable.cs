/*
 * Wraps a compression-library file as an archive file and adds a culture and string table type
 * fixed at construction; all file behavior comes from the ArchiveFile base.
 */
using System.Globalization;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Ldp.DocumentArchive.Model;

namespace Lanrovel.Engineering.Ldp.DocumentArchive
{
    internal class StringTable : ArchiveFile, IStringTable
    {
        public StringTable(CultureInfo culture, StringTableType stringTableType, AbstractFile archiveFile) : base(archiveFile)
        {
            this.Culture = culture;
            this.StringTableType = stringTableType;
        }

        public CultureInfo Culture { get; }

        public StringTableType StringTableType { get; }
    }
}
