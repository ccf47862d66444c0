// Stand-in for the Xceed SFTP session, folder and file classes (not served by a registry) that
// the firmware loader's SFTP download (604) calls, on the SFTP client of the served SSH.NET
// package. Paths on the server are POSIX paths.
using System;
using System.IO;
using System.Linq;
using Renci.SshNet;
using Xceed.FileSystem;
using Xceed.SSH.Client;
using Xceed.SSH.Core;

namespace Xceed.SSH.Protocols
{
    public class SFtpSession
    {
        public SFtpSession(SSHClient sshClient)
        {
            SshClient = sshClient;
        }

        public SSHClient SshClient { get; }

        public bool Connected => SshClient.Authenticated;

        /// <summary>The operation timeout in seconds.</summary>
        public int Timeout
        {
            get { return (int)Client.OperationTimeout.TotalSeconds; }
            set { Client.OperationTimeout = TimeSpan.FromSeconds(value); }
        }

        internal SftpClient Client => SshClient.Sftp ?? throw new SSHDisconnectedException("The SFTP session is not connected.");

        public void Connect()
        {
            if (!Connected)
            {
                throw new SSHDisconnectedException("The SSH client is not authenticated.");
            }
        }

        public void Disconnect()
        {
            SshClient.Disconnect();
        }

        internal static string Normalize(string path)
        {
            return path.Replace('\\', '/');
        }

        internal static string Parent(string path)
        {
            var trimmed = path.TrimEnd('/');
            var index = trimmed.LastIndexOf('/');
            return index <= 0 ? "/" : trimmed.Substring(0, index);
        }
    }

    public class SFtpFolder : AbstractFolder
    {
        private readonly SFtpSession session;
        private readonly string path;

        /// <summary>The login folder.</summary>
        public SFtpFolder(SFtpSession session)
            : this(session, session.Client.WorkingDirectory)
        {
        }

        public SFtpFolder(SFtpSession session, string path)
        {
            this.session = session;
            this.path = SFtpSession.Normalize(path);
        }

        public override string Name => Path.GetFileName(path.TrimEnd('/'));

        public override string FullName => path;

        public override bool Exists => session.Client.Exists(path) && session.Client.Get(path).IsDirectory;

        public override bool IsRoot => path == "/";

        public override AbstractFolder ParentFolder => new SFtpFolder(session, SFtpSession.Parent(path));

        public override AbstractFile GetFile(string name) => new SFtpFile(session, path.TrimEnd('/') + "/" + name);

        public override AbstractFolder GetFolder(string name) => new SFtpFolder(session, path.TrimEnd('/') + "/" + name);

        public override AbstractFolder CreateFolder(string name)
        {
            var folder = (SFtpFolder)GetFolder(name);
            if (!folder.Exists)
            {
                session.Client.CreateDirectory(folder.path);
            }

            return folder;
        }

        /// <summary>
        /// The filters are passed down to subfolders but never applied, so every file is returned.
        /// The real GetFiles keeps only the files that match the filters.
        /// </summary>
        public override AbstractFile[] GetFiles(bool recursive, params object[] filters)
        {
            var entries = session.Client.ListDirectory(path).Where(entry => entry.Name != "." && entry.Name != "..").ToList();
            var files = entries.Where(entry => !entry.IsDirectory).Select(entry => (AbstractFile)new SFtpFile(session, entry.FullName));
            if (recursive)
            {
                files = files.Concat(entries.Where(entry => entry.IsDirectory).SelectMany(entry => new SFtpFolder(session, entry.FullName).GetFiles(true, filters)));
            }

            return files.ToArray();
        }

        public override AbstractFolder[] GetFolders(bool recursive)
        {
            var folders = session.Client.ListDirectory(path).Where(entry => entry.IsDirectory && entry.Name != "." && entry.Name != "..")
                .Select(entry => new SFtpFolder(session, entry.FullName)).ToList();
            return (recursive ? folders.Concat(folders.SelectMany(folder => folder.GetFolders(true))) : folders).ToArray();
        }
    }

    public class SFtpFile : AbstractFile
    {
        private readonly SFtpSession session;
        private readonly string path;

        public SFtpFile(SFtpSession session, string path)
        {
            this.session = session;
            this.path = SFtpSession.Normalize(path);
        }

        public override bool Exists => session.Client.Exists(path) && !session.Client.Get(path).IsDirectory;

        public override string Name => Path.GetFileName(path);

        public override Stream OpenRead() => session.Client.OpenRead(path);

        public override Stream OpenWrite(bool overwrite)
        {
            if (!overwrite && Exists)
            {
                throw new FileSystemIOException("The file exists already.", null);
            }

            return session.Client.Create(path);
        }

        public override void Delete()
        {
            session.Client.DeleteFile(path);
        }
    }
}
