/*
 * Serves simulated device file reads from files on the local disk, using a list of handlers that
 * each map a device path to a disk file and a per-chunk delay. ReadFile and GetFileSize both look
 * up their path through GetMatchingFileHandler. An unknown path or a missing disk file gives a
 * result carrying a "File does not exist" message rather than an exception. ReadFile copies the
 * file in chunks of at most 1024 bytes, sleeping and reporting progress after each chunk to
 * imitate a slow transfer. The connection argument plays no part in these lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;

namespace Lanrovel.Adapters.Communication.Simulation.FileHandler
{
    internal class DeviceFileServicesAdapter : IDeviceFileServicesAdapter
    {
        /// <summary>
        /// Enumerated on every lookup, so when device paths repeat, the handler that comes first
        /// wins.
        /// </summary>
        private readonly IEnumerable<DiskFileHandler> diskFileHandlers;

        public DeviceFileServicesAdapter(IEnumerable<DiskFileHandler> diskFileHandlers)
        {
            this.diskFileHandlers = diskFileHandlers;
        }

        public Engineering.IResult<byte[]> ReadFile(IConnection connection, string path, IProgress<Percentage> progress)
        {
            // A null handler falls through to the same "File does not exist" result as a missing
            // disk file.
            var diskFileHandler = this.GetMatchingFileHandler(path);
            var file = diskFileHandler?.DiskFile;
            if (file == null || !file.Exists)
            {
                return new Engineering.Result<byte[]>(null, "File does not exist");
            }

            using (var fileStream = file.OpenRead())
            {
                // The buffer is sized to the whole file up front, and each chunk is written at the
                // running offset.
                var readBuffer = new byte[fileStream.Length];
                var residualBytes = (int)fileStream.Length;
                var offset = 0;

                while (residualBytes > 0)
                {
                    // For a 2500-byte file, this gives reads of 1024, 1024 and 452 bytes, reported
                    // as 40.96, 81.92 and 100 percent.
                    var bytesToRead = residualBytes < 1024 ? residualBytes : 1024;
                    var bytesRead = fileStream.Read(readBuffer, offset, bytesToRead);
                    // A zero-byte read means the stream ended early, so the loop stops and the
                    // unread tail of the buffer stays zero.
                    if (bytesRead == 0)
                    {
                        break;
                    }

                    offset += bytesRead;
                    residualBytes -= bytesRead;
                    // The handler's Delay is in milliseconds per chunk, so 2500 bytes with a Delay
                    // of 100 take at least 300 ms.
                    Thread.Sleep(diskFileHandler.Delay);
                    progress?.Report(new Percentage((double)offset / (double)fileStream.Length * 100));
                }

                return new Engineering.Result<byte[]>(readBuffer, null);
            }
        }

        public Engineering.IResult<uint> GetFileSize(IConnection connection, string path)
        {
            var file = this.GetMatchingFileHandler(path)?.DiskFile;
            if (file == null || !file.Exists)
            {
                return new Engineering.Result<uint>(0, "File does not exist");
            }

            // Reports the disk file's length in bytes.
            return new Engineering.Result<uint>(Convert.ToUInt32(file.Length), null);
        }

        public Engineering.IResult DeleteFile(IConnection connection, string path)
        {
            throw new System.NotImplementedException();
        }

        public Engineering.IResult<bool> FileExists(IConnection connection, string path)
        {
            throw new NotImplementedException();
        }

        public Engineering.IResult ChangeCurrentDirectory(IConnection connection, string directoryName)
        {
            throw new System.NotImplementedException();
        }

        public Engineering.IResult<string> ReadDirectory(IConnection connection)
        {
            throw new System.NotImplementedException();
        }

        public Engineering.IResult DeleteDirectory(IConnection connection, string path)
        {
            throw new System.NotImplementedException();
        }

        public DirectorySizeInfoResult GetDirectorySize(IConnection connection, string path)
        {
            throw new System.NotImplementedException();
        }

        public Engineering.IResult WriteFile(IConnection connection, string path, byte[] content, IProgress<Percentage> progress)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns the first handler whose DeviceFilePath matches under case-insensitive ordinal
        /// comparison, or null when none matches.
        /// </summary>
        private DiskFileHandler GetMatchingFileHandler(string deviceFilePath)
        {
            foreach (var fileHandler in this.diskFileHandlers)
            {
                if (fileHandler.DeviceFilePath.Equals(deviceFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    return fileHandler;
                }
            }

            return null;
        }
    }
}
