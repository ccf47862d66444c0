/*
 * Contract for asynchronous file and directory operations on a device. FileOpenAsync turns a
 * FileIdentification and a FileAccess mode into a FileHandle, which the close, prepare-write, read
 * and write calls then take, while the directory calls take a path string. Sizes, positions and
 * offsets are unsigned 32-bit byte counts.
 */
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files
{
    public interface IFileProtocol
    {
        int MaxByteCount { get; }

        Task DirectoryDeleteAsync(string directory);

        Task<string[]> DirectoryGetContentAsync(string directory);

        Task<DirectorySize> DirectoryGetSizeAsync(string directory);

        Task DirectorySetCurrentAsync(string directory);

        Task FileCloseAsync(FileHandle handle);

        Task FileDeleteAsync(FileIdentification file);

        Task<uint> FileGetSizeAsync(FileIdentification file);

        Task<FileHandle> FileOpenAsync(FileAccess mode, FileIdentification file);

        Task FilePrepareWriteAsync(FileHandle handle, uint size);

        Task<byte[]> FileReadAsync(FileHandle handle, uint position, uint size);

        Task FileWriteAsync(FileHandle handle, uint offset, byte[] data);
    }
}
