/*
 * Contract for one named document in an archive. It has a description file, string tables keyed by
 * culture and optionally by StringTableType, and freely named additional files. Each kind of file
 * has members to create, add from a file, get, check, list and remove. The overloads without a
 * StringTableType leave the choice of type to the implementation.
 */
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace Lanrovel.Engineering.Ldp.DocumentArchive.Model
{
    public interface IArchivePart
    {
        string DocumentName { get; }

        IArchiveFile DescriptionFile { get; }

        IStringTable CreateStringTable(CultureInfo culture);

        IStringTable CreateStringTable(CultureInfo culture, StringTableType stringTableType);

        IStringTable AddStringTable(CultureInfo culture, FileInfo file);

        IStringTable AddStringTable(CultureInfo culture, StringTableType stringTableType, FileInfo file);

        IStringTable GetStringTable(CultureInfo culture);

        IStringTable GetStringTable(CultureInfo culture, StringTableType stringTableType);

        ICollection<CultureInfo> AvailableStringTableCultures { get; }

        bool StringTableExists(CultureInfo culture);

        bool StringTableExists(CultureInfo culture, StringTableType stringTableType);

        ICollection<IStringTable> StringTables { get; }

        void RemoveStringTable(CultureInfo culture);

        void RemoveStringTable(CultureInfo culture, StringTableType stringTableType);

        IArchiveFile CreateAdditionalFile(string fileName);

        IArchiveFile AddAdditionalFile(FileInfo file);

        bool AdditionalFileExists(string fileName);

        IArchiveFile GetAdditionalFile(string fileName);

        ICollection<IArchiveFile> AdditionalFiles { get; }

        void RemoveAdditionalFile(string fileName);
    }
}
