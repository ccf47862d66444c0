namespace Lanrovel.OSLoader.LocalDownloadStrategies {
    using System;
    using System.IO;
    using Xceed.FileSystem;

    /// <summary>
    /// Interface to partialize the file communication
    /// </summary>
    public interface IServerDownload {
        /// <summary>
        /// Type of download as string
        /// </summary>
        string DownloadCommunication { get; }

        /// <summary>
        /// Connect to Server
        /// </summary>
        /// <param name="ipAddress">Device IP</param>
        /// <param name="port">Sftp port</param>
        /// <param name="user">User name for login</param>
        /// <param name="authenticationObject">user password or private key for login</param>
        /// <returns>Connected</returns>
        bool ConnectServer(string ipAddress, int port, string user, object authenticationObject, int timeout, OldStyleLogFile oldStyleLogFile);

        /// <summary>
        /// Disconnect from Device
        /// </summary>
        void DisconnectServer();

        /// <summary>
        /// Deletes files from a folder.
        /// </summary>
        /// <param name="folderPath">folder path within the root folder</param>
        /// <param name="recursive">recursive boolean</param>
        /// <returns>delete status <see cref="bool"/></returns>
        bool EraseFolder(string targetDir, string folderPath, int timeout, bool recursive);

        /// <summary>
        /// Writes from Memory to file on Device       
        /// </summary>
        /// <param name="memory">buffer with the data to be written</param>
        /// <param name="targetDir">This is usually offload or plc or opt depending upon the file type being sent</param>
        /// <param name="relativeTargetPath">path relative to the target directory</param>
        /// <param name="targetFileName">name of the target file</param>
        /// <param name="timeout">timeout value</param>
        /// <returns>Bool value whether it is successfull in writing from memory to the file on the server</returns>
        bool WriteMemoryDataToServer(Stream memory, string targetDir, string relativeTargetPath, string targetFileName, int timeout, OldStyleLogFile oldStyleLogFile);

        /// <summary>
        /// Writes file to server
        /// </summary>
        /// <param name="filePath">Path is the path on the device where the file is to be stored</param>
        bool WriteFileToServer(string targetDir, string filePath, int timeout, OldStyleLogFile oldStyleLogFile);

        /// <summary>
        /// Percentage progress depends on-
        /// True - Generates percentage from min 0 to 100
        /// False-If false it sends increment progress
        /// </summary>
        bool UsePercentageProgress { get; }

        /// <summary>
        /// Percentage progress delegate
        /// </summary>
        EventHandler<int> PercentageProgress { get; set; }

        /// <summary>
        /// Increment progress delegate
        /// </summary>       
        EventHandler<long> IncrementProgress { get; set; }

        /// <summary>
        /// Gets the connection timeout.
        /// </summary>
        /// <value>
        /// The connection timeout.
        /// </value>
        int ConnectTimeout { get; }

        /// <summary>
        /// Gets the read timeout.
        /// </summary>
        /// <value>
        /// The read timeout.
        /// </value>
        int ReadTimeout { get; }

        /// <summary>
        /// Gets the write timeout.
        /// </summary>
        /// <value>
        /// The write timeout.
        /// </value>
        int WriteTimeout { get; }
    }
}
