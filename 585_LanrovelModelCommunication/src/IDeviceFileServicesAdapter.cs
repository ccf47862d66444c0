/*
 * Declares file and directory operations on a device, each taking the IConnection to act on, and
 * ICommunicationAdapter.GetDeviceFileServicesAdapter returns an instance for a connection. File
 * reads and writes report progress as Percentage through IProgress. ReadDirectory takes only the
 * connection, with no path, and GetDirectorySize returns its own result type.
 */
using System;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;

namespace Lanrovel.Model.Communication
{
    public interface IDeviceFileServicesAdapter
    {
        IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress);
        IResult<uint> GetFileSize(IConnection connection, string path);
        IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress);
        IResult DeleteFile(IConnection connection, string path);
        IResult<bool> FileExists(IConnection connection, string path);
        IResult ChangeCurrentDirectory(IConnection connection, string directoryName);
        IResult<string> ReadDirectory(IConnection connection);
        IResult DeleteDirectory(IConnection connection, string path);
        DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path);
    }    
}
