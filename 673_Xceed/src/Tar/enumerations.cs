/*
 * Enumerations for tar header entry types, stored as bytes, and Unix-style permission bits, stored
 * as an int.
 */
namespace Xceed.Tar
{
    /// <summary>
    /// Because the type is byte, each value fits in one byte of a header field.
    /// </summary>
    public enum HeaderType : byte
    {
        File = 48, // '0'
        LinkFile = 49, // '1'
        SymbolicLink = 50, // '2'
        CharacterSpecialDevice = 51, // '3'
        BlockSpecialDevice = 52, // '4'
        Directory = 53, // '5'
        FIFOSpecialFile = 54, // '6'
        ContiguousFile = 55, // '7'
    }

    /// <summary>
    /// The Flags attribute lets values be combined. For example, ReadByOwner, WriteByOwner,
    /// ReadByGroup and ReadByOther give 0x100 + 0x80 + 0x20 + 0x4 = 0x1A4, which is octal 644.
    /// </summary>
    [global::System.Flags()]
    public enum Permission : int
    {
        ExecuteByUserID = 0x00000800,
        ExecuteByGroupID = 0x00000400,
        RestrictedDeletion = 0x00000200,
        ReadByOwner = 0x00000100,
        WriteByOwner = 0x00000080,
        ExecuteByOwner = 0x00000040,
        ReadByGroup = 0x00000020,
        WriteByGroup = 0x00000010,
        ExecuteByGroup = 0x00000008,
        ReadByOther = 0x00000004,
        WriteByOther = 0x00000002,
        ExecuteByOther = 0x00000001,
        None = 0,
    }
}
