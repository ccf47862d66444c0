/*
 * An archive file tagged with a culture and a StringTableType.
 */
using System.Globalization;

namespace Lanrovel.Engineering.Ldp.DocumentArchive.Model;
public interface IStringTable : IArchiveFile
{
    CultureInfo Culture { get; }

    StringTableType StringTableType { get; }
}

public enum StringTableType
{
    Standard,
    SimpleTxt,
    ShortTxt
}
