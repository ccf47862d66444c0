using System;
using System.Net.NetworkInformation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;

namespace Lanrovel.Adapters.Communication.OpcUa
{
    /// <summary>
    /// Provides services for accessing file based data on devices.
    /// </summary>
    public class OpcUaFileAdapter : IDeviceFileServicesAdapter
    {
        /// <summary>
        /// Reads a specific file using a specific connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="path">The path of the file.</param>
        /// <returns>The result data / result state tuple.</returns>
        public IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress)
        {
            // A connection that is not an OpcUaConnection yields a null result rather than an
            // exception; the same holds for the other file methods.
            return (connection as OpcUaConnection)?.ReadFile(path, progress);
        }

        public IResult<uint> GetFileSize(IConnection connection, string path)
        {
            return (connection as OpcUaConnection)?.GetFileSize(path);
        }

        /// <summary>
        /// Writes a specific file using a specific connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="path">The path of the file.</param>
        /// <param name="content">The content.</param>
        /// <returns>The result state.</returns>
        public IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress)
        {
            return (connection as OpcUaConnection)?.WriteFile(path, content, progress);
        }

        /// <summary>
        /// Deletes a specific file using a specific connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="path">The path of the file.</param>
        /// <returns>The result state.</returns>
        public IResult DeleteFile(IConnection connection, string path)
        {
            return (connection as OpcUaConnection)?.DeleteFile(path);
        }

        /// <summary>
        /// Checks whether a specific file exists using a specific connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="path">The path of the file.</param>
        /// <returns>The result data / result state tuple.</returns>
        public IResult<bool> FileExists(IConnection connection, string path)
        {
            // Existence is taken from a non-zero size, so a zero-length file and a failed size
            // query both report false with an error message.
            var fileSize = (connection as OpcUaConnection)?.GetFileSize(path);
            
            if (fileSize != null && fileSize.ResultObject != 0)
            {
                return new Result<bool>(true);
            }

            return new Result<bool>(false, "Error in FileExists.");
        }

        /// <inheritdoc />
        /// <summary>Not implemented for OpcUa!</summary>
        public IResult ChangeCurrentDirectory(IConnection connection, string directoryName)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        /// <summary>Not implemented for OpcUa!</summary>
        public IResult<string> ReadDirectory(IConnection connection)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        /// <summary>Not implemented for OpcUa!</summary>
        public IResult DeleteDirectory(IConnection connection, string path)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc />
        /// <summary>Not implemented for OpcUa!</summary>
        public DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path)
        {
            throw new NotImplementedException();
        }
    }
}
