/*
 * Declares asynchronous device file operations: directory change and listing, size and existence
 * checks, deletion, and chunked transfer. Each transfer starts with a call that can name a hash
 * algorithm, then moves its parts through a FileHandle, and a write ends by passing hash bytes.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Contracts.Devices.FileAccess;

public interface IDeviceFileAccess: IDisposable
{
    event EventHandler? BusyPulse;
    
    Task<string> ChangeCurrentDirectoryAsync(string directory);

    Task<bool> DeleteDirectoryAsync(string path);

    Task<bool> DeleteFileAsync(string filePath);

    Task<bool> EndWriteFileAsync(FileHandle file, byte[] hash);

    Task<bool> FileExistsAsync(string filePath);

    Task<DirectoryContent> GetDirectoryAsync(string path);

    Task<DirectorySizeResult> GetDirectorySizeAsync(string path);
    
    Task<FileSizeResult> GetFileSizeAsync(string path);

    Task<FilePartContent> ReadFilePartAsync(FileHandle handle);
    
    Task<FileReadStartContent> StartReadFileAsync(string file, string? hashName);
    
    /// <summary>
    /// fileSize is a uint, so one file written this way can be at most 4,294,967,295 bytes.
    /// </summary>
    Task<FileWriteStartContent> StartWriteFileAsync(string file, uint fileSize, string? hashName);
    
    Task WriteFilePartAsync(FileHandle file, byte[] data);
}
