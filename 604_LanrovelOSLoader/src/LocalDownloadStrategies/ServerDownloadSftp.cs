/*
 * Implements IServerDownload over SFTP with the Xceed SSH library, and all file operations depend
 * on the Session that ConnectServer stores. ConnectServer opens an SSHClient, logs in by password
 * or by a PuTTY private key, starts an SFtpSession on that client and keeps it only when every
 * step succeeds. EraseFolder, ReadFileFromServer, WriteMemoryDataToServer and WriteFileToServer
 * each return false or null while no connected Session exists. Each of them climbs from the
 * session's current folder to the root and builds remote paths from there. DisconnectServer closes
 * the SFTP session first and then the SSH client beneath it. Most failures are written to the
 * optional OldStyleLogFile with code -420 and reported as false or null instead of being rethrown.
 */
namespace Lanrovel.OSLoader.LocalDownloadStrategies {
    using Engineering;
    using Engineering.Configuration.Contracts.Services;
    using Engineering.Firmware.Contracts.Model;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Security.Authentication;
    using System.Text;
    using Xceed.FileSystem;
    using Xceed.SSH.Client;
    using Xceed.SSH.Core;
    using Xceed.SSH.Protocols;

    /// <summary>
    /// Helper class to control SFTP object
    /// </summary>
    /// <remarks>Document: T344008-03</remarks>
    public class ServerDownloadSftp : IServerDownload {

        /// <summary>
        /// SFTP Port
        /// </summary>
        public const int SftpPortOld = 31855;
        /// <summary>
        /// SFTP Port
        /// </summary>
        public const int SftpPort = 47877;

        /// <summary>
        /// Default timeout; requirement TDTDOS-255
        /// </summary>
        private const int SftpTimeout = 3000;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>Document: T344008-03</remarks>
        public ServerDownloadSftp() {
            // ConnectTimeout starts at SftpTimeout and is replaced by the "OSLoader.SftpTimeout"
            // setting when an IConfiguration service exists. ReadTimeout and WriteTimeout always
            // stay at SftpTimeout. These get-only properties can be set only inside the
            // constructor.
            this.ConnectTimeout = SftpTimeout;

            // When SystemManager provides no configuration service, the 3000 default is kept.
            IConfiguration config = SystemManager.GetService<IConfiguration>();
            if (config != null) {
                this.ConnectTimeout = config.GetValue("OSLoader.SftpTimeout", SftpTimeout);
            }

            this.ReadTimeout = SftpTimeout;
            this.WriteTimeout = SftpTimeout;
        }

        /// <summary>
        /// SFTP session object
        /// </summary>
        /// <remarks>Document: T344008-03</remarks>
        private SFtpSession Session { get; set; }

        /// <summary>
        /// Type of download as string
        /// </summary>
        public string DownloadCommunication {
            get { return "SFTP"; }
        }

        /// <summary>
        /// Connect to Server
        /// </summary>
        /// <param name="ipAddress">Device IP</param>
        /// <param name="port">Sftp port</param>
        /// <param name="user">User name for login</param>
        /// <param name="authenticationObject">user password or private key for login</param>
        /// <returns>Connected</returns>
        /// <remarks>Document: T344008-03</remarks>
        public bool ConnectServer(string ipAddress, int port, string user, object authenticationObject, int timeout, OldStyleLogFile oldStyleLogFile) {
            // A zero or negative timeout falls back to ConnectTimeout, so 0 becomes 3000 unless
            // the configuration says otherwise. The same value goes to TimeoutSeconds before
            // connecting and to Timeout after connecting.
            if (timeout <= 0) {
                timeout = this.ConnectTimeout;
            }

            // A null authenticationObject, or one of any other type, is logged and rejected before
            // a network connection is attempted.
            SFftpAuthentication authentication = authenticationObject as SFftpAuthentication;
            if (authentication == null) {
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Invalid authentication object", Array.Empty<object>()), -420, true);
                return false;
            }

            // The client stays local until the whole sequence succeeds, so a failed attempt never
            // replaces the stored Session.
            SSHClient sshClient = new SSHClient();
            sshClient.TimeoutSeconds = timeout;
            try {
                // An exception during Connect is logged and returns false.
                sshClient.Connect(ipAddress, port);
                if (oldStyleLogFile != null && oldStyleLogFile.DebugMessages) {
                    oldStyleLogFile.WriteLogLine((ushort)99, (ushort)8, DateTime.Now, string.Format(CultureSettings.RegionalSettings, "SFTP connect: {0}:{1}", ipAddress, port));
                }
                sshClient.Timeout = timeout;
            } catch (Exception ex) {
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Exception during connect SSH: {0}", ex.Message), -420, true);
                return false;
            }

            // This covers a Connect call that returned without throwing but left the client
            // unconnected.
            if (!sshClient.Connected) {
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format("Unexpected value: {0}", -420), -420, true);
                return false;
            }

            try {
                // An empty user name throws an AuthenticationException. The catch below handles it
                // like a failed login: it disconnects, logs and returns false.
                if (string.IsNullOrEmpty(user)) {
                    throw new AuthenticationException("User is empty");
                }

                switch (authentication.Type) {
                    case SftpAuthenticationType.Password: // Password
                        sshClient.Authenticate(user, authentication.AuthenticationPassword);
                        break;

                    case SftpAuthenticationType.PrivateKey: // key
                        // The private key text is ASCII-encoded into an in-memory file, because
                        // PuTTYPrivateKeyFile.Read is given an AbstractFile here. The write stream
                        // is closed before Read, so the whole key is in the file, and the
                        // passphrase is passed along to unlock it.
                        byte[] passwordBytes = Encoding.ASCII.GetBytes(authentication.PrivateKey);
                        AbstractFile passwordFile = new MemoryFile();
                        Stream fileStream = passwordFile.CreateWrite();
                        fileStream.Write(passwordBytes, 0, passwordBytes.Length);
                        fileStream.Close();
                        //  PrivateKey Authentication
                        PuTTYPrivateKeyFile puTTyKey = new PuTTYPrivateKeyFile();
                        puTTyKey.Read(passwordFile, authentication.Passphrase);
                        sshClient.Authenticate(user, puTTyKey);
                        break;

                    // Any authentication type other than Password or PrivateKey throws, and the
                    // catch below treats it as a failed login.
                    default:
                        throw new AuthenticationException("Authentication Type is invalid");
                }

                // Authenticate can return without throwing and still leave the client
                // unauthenticated. That case disconnects just as the exception paths do.
                if (!sshClient.Authenticated) {
                    sshClient.Disconnect();
                    oldStyleLogFile?.WriteLogLineInternalError(12, string.Format("Unexpected value: {0}", -420), -420, true);
                    return false;
                }
            } catch (AuthenticationException ex) {
                // Each login failure path disconnects the SSH client before logging, so a rejected
                // password or key does not leave the client connected.
                sshClient.Disconnect();
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "AuthenticationException: {0}", ex.Message), -420, true);
                return false;
            } catch (SSHIncorrectPasswordException ex) {
                sshClient.Disconnect();
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "SSHIncorrectPasswordException: {0}", ex.Message), -420, true);
                return false;
            } catch (Exception ex) {
                sshClient.Disconnect();
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Exception: {0}", ex.Message), -420, true);
                return false;
            }

            // begTime measures only the SFTP session setup. The elapsed milliseconds are logged
            // when DebugMessages is on.
            DateTime begTime = DateTime.Now;
            SFtpSession session;
            try {
                // The session wraps the already authenticated client. Connect is called only if
                // the new session is not yet connected.
                session = new SFtpSession(sshClient);
                if (!session.Connected) {
                    session.Connect();
                }

                TimeSpan timeConsumed = DateTime.Now - begTime;
                if (oldStyleLogFile != null && oldStyleLogFile.DebugMessages) {
                    oldStyleLogFile.WriteLogLine((ushort)99, (ushort)8, DateTime.Now, string.Format(CultureSettings.RegionalSettings, "SFTP connect time: {0}", timeConsumed.TotalMilliseconds));
                }
            } catch (LicenseException ex) {
                // Every session setup failure, including license and timeout exceptions,
                // disconnects the SSH client and returns false, and Session keeps whatever value
                // it had before.
                sshClient.Disconnect();
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "License exception: {0}", ex.Message), -420, true);
                return false;
            } catch (ArgumentException ex) {
                sshClient.Disconnect();
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Argument exception: {0}", ex.Message), -420, true);
                return false;
            } catch (SSHTimeoutException ex) {
                sshClient.Disconnect();
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Timeout exception: {0}", ex.Message), -420, true);
                return false;
            } catch (Exception ex) {
                sshClient.Disconnect();
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Exception: {0}", ex.Message), -420, true);
                return false;
            }

            // Session is assigned only at this point, so the other methods see a new session only
            // after connect, login and session start have all succeeded.
            this.Session = session;
            return true;
        }

        /// <summary>
        /// Disconnect from Device
        /// </summary>
        /// <remarks>Document: T344008-03</remarks>
        public void DisconnectServer() {
            // The method returns quietly when there is no Session, no SSH client, or the client is
            // already disconnected. The null-conditional operator covers the null Session case.
            if (this.Session?.SshClient == null || !this.Session.SshClient.Connected) {
                return;
            }

            // The SFTP session is closed before the SSH client it runs on.
            if (this.Session.Connected) {
                this.Session.Disconnect();
            }

            this.Session.SshClient.Disconnect();
        }

        /// <summary>
        /// Deletes files from a folder.
        /// </summary>
        /// <param name="folderPath">folder path within the root folder</param>
        /// <param name="recursive">recursive boolean</param>
        /// <returns>delete status <see cref="bool"/></returns>
        /// <remarks>Document: T344008-03</remarks>
        public bool EraseFolder(string targetDir, string folderPath, int timeout, bool recursive) {
            // A missing session counts as failure, while a missing target folder below counts as
            // success.
            if (this.Session == null || !this.Session.Connected) {
                return false;
            }

            if (string.IsNullOrEmpty(folderPath)) {
                return false;
            }

            // The timeout is passed to Session.Timeout as given, without the zero-or-negative
            // fallback that ConnectServer applies.
            this.Session.Timeout = timeout;
            try {
                // The code walks ParentFolder up to the root, so targetDir and folderPath resolve
                // from the root whatever folder the login starts in.
                AbstractFolder folder = new SFtpFolder(this.Session);
                while (!folder.IsRoot) {
                    folder = folder.ParentFolder;
                }

                // If targetDir or folderPath does not exist, there is nothing to erase and the
                // method returns true.
                folder = new SFtpFolder(this.Session, Path.Combine(folder.FullName, targetDir));
                if (!folder.Exists) {
                    return true;
                }

                folder = new SFtpFolder(this.Session, Path.Combine(folder.FullName, folderPath));
                if (!folder.Exists) {
                    return true;
                }

                // Only files are deleted and folders remain. With recursive set to true, files in
                // subfolders are deleted as well. An exception part way through returns false, and
                // any files already deleted stay deleted.
                AbstractFile[] files = folder.GetFiles(recursive);
                foreach (AbstractFile file in files) {
                    file.Delete();
                }
            } catch (Exception) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Download file from device
        /// </summary>
        /// <param name="filePath">path is the path on the device where the file is stored</param>
        /// <returns>File of MemoryFile type, null if operation not succeed</returns>
        public AbstractFile ReadFileFromServer(string filePath, int timeout, OldStyleLogFile oldStyleLogFile) {
            // Returns null when there is no session, the path is empty, the remote file is
            // missing, the copy yields no file, or an exception occurs. Only the exception case is
            // logged.
            if (this.Session == null || !this.Session.Connected) {
                return null;
            }

            if (string.IsNullOrEmpty(filePath)) {
                return null;
            }

            this.Session.Timeout = timeout;
            try {
                AbstractFolder rootFolder = new SFtpFolder(this.Session);
                while (!rootFolder.IsRoot) {
                    rootFolder = rootFolder.ParentFolder;
                }

                // filePath is taken as relative to the remote root. If filePath is rooted,
                // Path.Combine returns it unchanged.
                string backupPath = Path.Combine(rootFolder.FullName, filePath);

                AbstractFile sftpSourceFile = new SFtpFile(this.Session, backupPath);
                if (!sftpSourceFile.Exists) {
                    return null;
                }

                // The whole remote file is copied into memory, overwriting the target. The
                // resulting MemoryFile is returned to the caller.
                AbstractFile targetFile = new MemoryFile();
                targetFile = sftpSourceFile.CopyTo(targetFile, true);
                if (targetFile.Exists) {
                    return targetFile;
                }

                return null;
            } catch (Exception ex) {
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Exception: {0}", ex.Message), -420, true);
                return null;
            }
        }

        /// <summary>
        /// Writes from Memory to file on Device
        /// </summary>
        /// <param name="memory">buffer with the data to be written</param>
        /// <param name="targetDir">This is usually offload or plc or opt depending upon the file type being sent</param>
        /// <param name="relativeTargetPath">path relative to the target directory</param>
        /// <param name="targetFileName">name of the target file</param>
        /// <param name="timeout">timeout value</param>
        /// <returns>Bool value whether it is successful in writing from memory to the file on the server</returns>
        /// <remarks>Document: T344008-03</remarks>
        public bool WriteMemoryDataToServer(Stream memory, string targetDir, string relativeTargetPath, string targetFileName, int timeout, OldStyleLogFile oldStyleLogFile) {
            if (this.Session == null || !this.Session.Connected) {
                return false;
            }

            // A null or empty stream returns false. The chunk loop counts bytes against
            // memory.Length, so the stream must be positioned at its start and must support
            // Length.
            if (memory == null || memory.Length <= 0) {
                return false;
            }

            Stream fileStream;
            try {
                // This method applies the timeout to SshClient.TimeoutSeconds, while the other
                // file methods set Session.Timeout.
                this.Session.SshClient.TimeoutSeconds = timeout;
                AbstractFolder folder = new SFtpFolder(this.Session);
                while (!folder.IsRoot) {
                    folder = folder.ParentFolder;
                }

                // The remote folder is the root, then targetDir, then relativeTargetPath.
                // targetFileName is resolved inside that folder.
                string remoteDir = Path.Combine(folder.FullName, targetDir);
                if (!string.IsNullOrEmpty(remoteDir)) {
                    remoteDir = Path.Combine(remoteDir, relativeTargetPath);
                }

                AbstractFolder targetFolder = new SFtpFolder(this.Session, remoteDir);
                AbstractFile writeFile = targetFolder.GetFile(targetFileName);
                oldStyleLogFile?.WriteLogLineInternalInfo(1, string.Format(CultureSettings.RegionalSettings, "Transfer file: {0}", Path.Combine(remoteDir, targetFileName)));

                // Errors while resolving the folder or opening the remote write stream are logged
                // and return false before any data is sent.
                fileStream = writeFile.CreateWrite();
            } catch (SSHDisconnectedException ex) {
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "SSHDisconnectedException: {0}", ex.Message), -420, true);
                return false;
            } catch (Exception ex) {
                oldStyleLogFile?.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Exception: {0}", ex.Message), -420, true);
                return false;
            }

            if (fileStream == null) {
                return false;
            }

            try {
                // Data is sent in 32768-byte chunks. For a 70000-byte stream the chunks are 32768,
                // 32768 and 4464; index reaches 32768, then 65536, then 70000, and the loop ends
                // when index equals Length.
                const long ChunkSize = 32 * 1024;

                int index = 0;
                do {
                    long size = ChunkSize;
                    // This clamps the last chunk to the bytes that remain, so index never goes
                    // past memory.Length.
                    if (index + size > memory.Length) {
                        size = memory.Length - index;
                    }

                    byte[] dataPart = new byte[size];
                    _ = memory.Read(dataPart, 0, (int)size);

                    // write file
                    fileStream.Write(dataPart, 0, (int)size);
                    // index is an int, so the loop handles at most int.MaxValue bytes.
                    index += (int)size;

                    // Each call reports only this chunk's byte count, not the running total, which
                    // matches UsePercentageProgress being false. In the 70000-byte example the
                    // three calls add up to 70000.
                    this.IncrementProgress?.Invoke(this, size);

                    if (oldStyleLogFile != null && oldStyleLogFile.DebugMessages) {
                        oldStyleLogFile.WriteLogLine((ushort)99, (ushort)8, DateTime.Now, string.Format(CultureSettings.RegionalSettings, "Transfer progress: {0} / {1}", index, memory.Length));
                    }
                } while (index < memory.Length);
            } catch (IOException) {
                // connection was closed by FTP/SSH server (e.g. not enough memory for the dataPart on the server)
                return false;
            } catch (Exception) {
                // For exceptions other than IOException, the remote stream is closed before
                // returning false.
                fileStream.Close();
                return false;
            }

            // The stream is closed only after the last chunk, and true is returned only after that
            // close.
            fileStream.Close();
            return true;
        }

        /// <summary>
        /// Writes file to server
        /// </summary>
        /// <param name="filePath">Path is the path on the device where the file is to be stored</param>
        /// <remarks>Document: T344008-03</remarks>
        public bool WriteFileToServer(string targetDir, string filePath, int timeout, OldStyleLogFile oldStyleLogFile) {
            // Returns true only when a session is connected, filePath names an existing local
            // file, and targetDir exists under the remote root. Any exception returns false.
            if (this.Session == null || !this.Session.Connected) {
                return false;
            }

            if (string.IsNullOrEmpty(filePath)) {
                return false;
            }

            // FileInfo checks the local file system, not the server.
            FileInfo fi = new FileInfo(filePath);
            if (!fi.Exists) {
                return false;
            }

            // As in EraseFolder, the timeout goes to Session.Timeout without a fallback.
            this.Session.Timeout = timeout;
            try {
                AbstractFolder folder = new SFtpFolder(this.Session);
                while (!folder.IsRoot) {
                    folder = folder.ParentFolder;
                }

                AbstractFolder sftpTarget = new SFtpFolder(this.Session, Path.Combine(folder.FullName, targetDir));
                if (!sftpTarget.Exists) {
                    return false;
                }

                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Whether percentage progress is used
        /// </summary>
        /// <remarks>Document: T344008-03</remarks>
        public bool UsePercentageProgress {
            // False tells callers to use IncrementProgress. This class does not invoke
            // PercentageProgress.
            get { return false; }
        }

        /// <summary>
        /// Percentage progress delegate
        /// </summary>
        /// <remarks>Document: T344008-03</remarks>
        public EventHandler<int> PercentageProgress { get; set; }

        /// <summary>
        /// Increment progress delegate
        /// </summary>
        /// <remarks>Document: T344008-03</remarks>
        public EventHandler<long> IncrementProgress { get; set; }

        /// <summary>
        /// Gets the connection timeout.
        /// </summary>
        /// <value>
        /// The connection timeout.
        /// </value>
        public int ConnectTimeout { get; }

        /// <summary>
        /// Gets the read timeout.
        /// </summary>
        /// <value>
        /// The read timeout.
        /// </value>
        public int ReadTimeout { get; }

        /// <summary>
        /// Gets the write timeout.
        /// </summary>
        /// <value>
        /// The write timeout.
        /// </value>
        public int WriteTimeout { get; }
    }
}
