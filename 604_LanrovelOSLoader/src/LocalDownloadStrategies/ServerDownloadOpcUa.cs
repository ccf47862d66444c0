/*
 * Performs server file operations on a controller over OPC UA through a device file services
 * adapter. ConnectServer must succeed first. It reuses or opens a connection on the channel given
 * to the constructor and stores that connection and its adapter. EraseFolder and
 * WriteMemoryDataToServer then use them, returning false while no adapter is stored.
 * DisconnectServer closes the connection by channel and stored address, and write progress is
 * reported as percentages through PercentageProgress.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.OpcUaClient.Errors;
using System;
using System.IO;
using Xceed.FileSystem;

namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    public partial class ServerDownloadOpcUa : IServerDownload
    {
        string ChannelId { get; }

        public ServerDownloadOpcUa(string channelId)
        {
            this.ChannelId = channelId;
        }

        public string DownloadCommunication
        {
            get
            {
                return "OPCUA";
            }
        }

        IDeviceFileServicesAdapter FileAdapter { get; set; }
        IConnection Connection { get; set; }
        string Ip { get; set; }

        /// <summary>
        /// The authentication object is cast to IAuthenticationObject and its password read only
        /// when no active connection exists, so in that case it must implement that interface. A
        /// failed open is logged if a logger is given. Returns true once a file adapter is
        /// obtained.
        /// </summary>
        public bool ConnectServer(string ipAddress, int port, string user, object authenticationObject, int timeout, OldStyleLogFile oldStyleLogFile)
        {
            this.Ip = ipAddress;
            IDeviceFileServicesAdapter fadapt;
            IConnection connection = CommunicationHelper.GetActiveConnection(ChannelId, ipAddress);
            if (connection == null)
            {
                OpcUaError error;
                if (CommunicationHelper.OpenConnection(ChannelId, ipAddress, out error, new Credentials(user, ((IAuthenticationObject)authenticationObject).Password)))
                {
                    connection = CommunicationHelper.GetActiveConnection(ChannelId, ipAddress);
                }
                else
                {
                    if (error != null)
                    {
                        oldStyleLogFile?.WriteLogLineInternalInfo(1, error.GetErrorMessage(), 0, string.Empty);
                    }
                }
            }

            fadapt = connection?.Channel?.CommunicationAdapter?.GetDeviceFileServicesAdapter(connection);
            if (fadapt == null)
            {
                return false;
            }

            bool isOpen = connection.IsOpen;
            this.Connection = connection;
            this.FileAdapter = fadapt;

            return true;
        }

        public void DisconnectServer()
        {
            CommunicationHelper.CloseConnection(ChannelId, this.Ip, true);
        }

        public bool EraseFolder(string targetDir, string folderPath, int timeout, bool recursive)
        {
            if (this.FileAdapter == null)
            {
                return false;
            }

            // Deletes folderPath through the adapter; success means the result carries no error.
            var result = this.FileAdapter.DeleteDirectory(this.Connection, folderPath);
            return !result.HasError;
        }

        public bool WriteMemoryDataToServer(Stream memory, string targetDir, string relativeTargetPath, string targetFileName, int timeout, OldStyleLogFile oldStyleLogFile)
        {
            if (this.FileAdapter == null)
            {
                return false;
            }

            if (memory == null || memory.Length <= 0)
            {
                return false;
            }

            // Copies the whole stream, starting at position 0, in blocks of 0x19000 (102400) bytes
            // into one buffer. Example: 250000 bytes are read as 102400, 102400 and 45200 bytes.
            // They are placed at offsets 0, 102400 and 204800, since each offset is the total
            // length minus the bytes still to read.
            BinaryReader input = new BinaryReader(memory);
            input.BaseStream.Position = 0;
            int readCount = (int)memory.Length;
            byte[] byteData = new byte[readCount];

            int BlockSize = 0x19000;
            while (readCount > 0)
            {
                int blockSizeOfThis = Math.Min(BlockSize, readCount);
                byte[] dataParsed = input.ReadBytes(blockSizeOfThis);
                System.Buffer.BlockCopy(dataParsed, 0, byteData, byteData.Length - readCount, dataParsed.Length);
                readCount = readCount - blockSizeOfThis;
            }

            var filePath = Path.Combine(targetDir, targetFileName);

            oldStyleLogFile?.WriteLogLine(99, 8, DateTime.Now, String.Format("Write: {0} byte to '{1}'", byteData.Length, filePath), 0, String.Empty);

            // Progress<T> raises ProgressChanged through the synchronization context captured
            // here, or on the thread pool if there is none, and forwards each percentage to
            // PercentageProgress.
            var progress = new Progress<Percentage>();
            progress.ProgressChanged += (sender, percentage) =>
            {
                this.PercentageProgress?.Invoke(this, percentage.Value);
            };

            var result = this.FileAdapter.WriteFile(this.Connection, filePath, byteData, progress);

            return !result.HasError;
        }

        public bool UsePercentageProgress
        {
            get { return true; }
        }


        public EventHandler<int> PercentageProgress { get; set; }
        public EventHandler<long> IncrementProgress { get; set; }
        public int ConnectTimeout { get; }
        public int ReadTimeout { get; }
        public int WriteTimeout { get; }
    }
}
