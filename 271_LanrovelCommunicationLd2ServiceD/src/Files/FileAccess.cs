/*
 * Open modes for files; ReadOrAppend takes the next value after Append, which is 6.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files
{
    public enum FileAccess
    {
        None = 0,
        ReadFromStart =1,
        ReadOrWriteExisting = 2,
        WriteNew = 3,
        ReadOrWriteNew = 4,
        Append = 5,
        ReadOrAppend,
    }
}
