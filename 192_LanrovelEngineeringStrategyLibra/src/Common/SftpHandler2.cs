namespace Lanrovel.Engineering.StrategyLibrary.Common
{
    using Engineering.StrategyLibrary.Download;
    using Renci.SshNet;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Text;

    /// <summary>
    /// Wraps one SftpClient session. Every operation except OpenSession reports failure only
    /// through its return value; LastError is set only by OpenSession.
    /// </summary>
    public class SftpHandler2 {
        /// <summary>
        /// Last error that occured
        /// </summary>
        public int LastError { get; internal set; }

        /// <summary>
        /// Replaced on every OpenSession call without disconnecting the previous client, so call
        /// CloseSession first when reusing the handler.
        /// </summary>
        public SftpClient Sftp { get; set; }

        /// <summary>
        /// Open the SCP/SFTP session with user and authentication.<p/>
        /// It can be useful to verify if the <paramref name="user"/> and <paramref name="authentication"/> are correct prior to using it in the observer.
        /// </summary>
        /// <param name="ipAddress">IP-address</param>
        /// <param name="port">Port-number</param>
        /// <param name="user">User</param>
        /// <param name="authentication">The authentification to use, Password or Private Key/Passphrase</param>
        /// <returns>'True' if the session could be opened, otherwise 'False'</returns>
        public bool OpenSession(string ipAddress, int port, string user, SFftpAuthentification authentication)
        {
            try
            {
                // LastError codes set here: 0 opened, 2 missing user or authentication, 3 socket,
                // connection or authentication failure, 6 any other failure or not connected after
                // Connect.
                if (string.IsNullOrEmpty(user))
                {
                    this.LastError = 2;
                    return false;
                }

                if (authentication == null)
                {
                    this.LastError = 2;
                    return false;
                }

                switch (authentication.Type)
                {
                    case SftpAuthenticationType.UserPassword:
                        this.Sftp = new SftpClient(ipAddress, port, user, authentication.AuthenticationPassword);
                        break;
                    case SftpAuthenticationType.PrivateKeyPassphrase:
                        // The key text is read as ASCII, so it must be a plain-text key file.
                        MemoryStream keyFileStream = new MemoryStream(Encoding.ASCII.GetBytes(authentication.PrivateKey));

                        // With host user
                        IPrivateKeySource[] keyFiles = new IPrivateKeySource[] { new PrivateKeyFileEx(keyFileStream, authentication.Passphrase) };

                        // Closing is possible here because PrivateKeyFileEx is built from the
                        // stream on the previous line, before the stream is closed.
                        keyFileStream.Close();

                        var methods = new List<AuthenticationMethod>();
                        // The passphrase only unlocks the key; it is not sent to the server.
                        methods.Add(new PrivateKeyAuthenticationMethod(user, keyFiles));

                        var con = new ConnectionInfo(ipAddress, port, user, methods.ToArray());

                        this.Sftp = new SftpClient(con);
                        break;
                    default:
                        // Type None lands here and is caught by the general handler below, giving
                        // LastError 6 rather than 3.
                        throw new AuthenticationException("Authentification Type is invalid");
                }
                
                this.Sftp.Connect();
            }
            catch (SocketException)
            {
                // Network and SSH failures share code 3 so callers can tell them apart from bad
                // input (2) and unexpected errors (6).
                this.LastError = 3;
                return false;
            }
            catch (Renci.SshNet.Common.SshConnectionException)
            {
                this.LastError = 3;
                return false;
            }
            catch (Renci.SshNet.Common.SshAuthenticationException)
            {
                this.LastError = 3;
                return false;
            }
            catch (Exception)
            {
                this.LastError = 6;
                return false;
            }

            // Connect may return without throwing; the state is checked again so a true result
            // always means a live connection.
            if (!this.Sftp.IsConnected)
            {
                this.LastError = 6;
                return false;
            }

            this.LastError = 0;
            return true;
        }

        /// <summary>
        /// Closes the SCP/SFTP session.
        /// </summary>
        public void CloseSession()
        {
            if (this.Sftp == null)
            {
                return;
            }

            // Disconnecting only a connected client avoids an exception from a client that never
            // connected or already dropped.
            if (!this.Sftp.IsConnected)
            {
                return;
            }

            this.Sftp.Disconnect();
        }

        /// <summary>
        /// Verifies if a folder exists on the server.
        /// </summary>
        /// <param name="storePath">Folder path on server</param>
        /// <param name="timeout">Timeout in seconds to wait for an answer from the server</param>
        /// <returns>'True' if the folder exists, otherwise 'False'</returns>
        public bool FolderExists(string storePath, int timeout)
        {
            // Every operation checks the session first because Sftp stays null until OpenSession
            // runs and may be disconnected afterwards.
            if (this.Sftp == null || !this.Sftp.IsConnected)
            {
                return false;
            }

            if (string.IsNullOrEmpty(storePath))
            {
                return false;
            }

            // The timeout is in whole seconds; 30 gives a 30-second wait per server request. It
            // stays on the client for later calls too.
            this.Sftp.OperationTimeout = new TimeSpan(0, 0, timeout);

            try
            {
                string filePath = storePath;
                // Unlike the other methods, the path is passed unchanged, so a relative path is
                // resolved by the server.
                return this.Sftp.Exists(filePath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a folder on the server if it doesn't exist yet.
        /// </summary>
        /// <param name="storePath">Folder path on server</param>
        /// <param name="timeout">Timeout in seconds to wait for an answer from the server</param>
        /// <returns>'True' if the folder was created, otherwise 'False'</returns>
        public bool CreateFolder(string storePath, int timeout)
        {
            if (this.Sftp == null || !this.Sftp.IsConnected)
            {
                return false;
            }

            if (string.IsNullOrEmpty(storePath))
            {
                return false;
            }

            this.Sftp.OperationTimeout = new TimeSpan(0, 0, timeout);
            // Path.Combine keeps storePath as it is when it is rooted, e.g. "/data", and otherwise
            // appends it to the working directory using the local separator.
            string filePath = Path.Combine(this.Sftp.WorkingDirectory, storePath);
            try
            {
                if (!this.Sftp.Exists(filePath))
                {
                    this.Sftp.CreateDirectory(filePath);
                    return true;
                }
                else
                {
                    // False also means the folder already exists, so false alone does not show
                    // whether the folder is present.
                    return false; // Already exists
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Test if a folder is empty
        /// </summary>
        /// <param name="storePath">Folder path on server</param>
        /// <param name="timeout">Timeout in seconds to wait for an answer from the server</param>
        /// <returns>'True' if the folder exists and holds no regular file, otherwise 'False'</returns>
        public bool FolderIsEmpty(string storePath, int timeout)
        {
            if (this.Sftp == null || !this.Sftp.IsConnected)
            {
                return false;
            }

            if (string.IsNullOrEmpty(storePath))
            {
                return false;
            }

            this.Sftp.OperationTimeout = new TimeSpan(0, 0, timeout);
            string filePath = Path.Combine(this.Sftp.WorkingDirectory, storePath);

            try
            {
                if (!this.Sftp.Exists(filePath))
                {
                    return false;
                }
                else
                {
                    var filelist = this.Sftp.ListDirectory(filePath, null);
                    var filelistArr = filelist as Renci.SshNet.Sftp.ISftpFile[] ?? filelist.ToArray();
                    if (filelistArr.Any())
                    {
                        foreach (var file in filelistArr)
                        {
                            // Only regular files count; subfolders, links and the "." and ".."
                            // entries do not make the folder non-empty.
                            if (file.Attributes.IsRegularFile)
                            {
                                return false; // folder not empty
                            }
                        }
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        

        /// <summary>
        /// Writes a file to the SCP/SFTP server. If <paramref name="storeFileName"/> is empty, the file is stored with original file name.
        /// </summary>
        /// <param name="storePath">FTP folder path. No top folder used.</param>
        /// <param name="filePath">Path to file on local machine</param>
        /// <param name="storeFileName">Store as this file name. If empty it remains unchanged</param>
        /// <param name="timeout">Timeout in seconds to wait for an answer from the server</param>
        /// <returns>'True' if the file was accepted by the server, otherwise 'False'</returns>
        public bool WriteFileToSftpServer(string storePath, string filePath, string storeFileName, int timeout)
        {
            if (this.Sftp == null || !this.Sftp.IsConnected)
            {
                return false;
            }

            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }

            this.Sftp.OperationTimeout = new TimeSpan(0, 0, timeout);

            // The local file is checked before any upload so a missing source returns false
            // without touching the server.
            var file = new Lanrovel.Engineering.Compression.FileSystem.File.MemoryFile(filePath);
            if (!file.Exists)
            {
                return false;
            }

            try
            {
                if (string.IsNullOrEmpty(storeFileName))
                {
                    storeFileName = file.Name;
                }

                // A null or empty storePath gives "/name", so the file goes to the server root.
                string dstPath = storePath + "/" + storeFileName;

                Stream uploadfileStream = file.OpenRead();
                this.Sftp.UploadFile(uploadfileStream, dstPath);
                // The stream is closed only on success; when UploadFile throws, the catch returns
                // without closing it.
                uploadfileStream.Close();                
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
