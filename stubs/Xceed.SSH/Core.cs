// Stand-in for the Xceed SSH core types (not served by a registry) that the firmware loader's
// SFTP download (604) calls: its exceptions and the PuTTY private key file, read through the
// served SSH.NET package.
using System;
using System.IO;
using Renci.SshNet;
using Xceed.FileSystem;

namespace Xceed.SSH.Core
{
    public class SSHException : Exception
    {
        public SSHException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public class SSHIncorrectPasswordException : SSHException
    {
        public SSHIncorrectPasswordException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public class SSHTimeoutException : SSHException
    {
        public SSHTimeoutException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public class SSHDisconnectedException : SSHException
    {
        public SSHDisconnectedException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public class PuTTYPrivateKeyFile
    {
        internal PrivateKeyFile Key { get; private set; }

        public void Read(AbstractFile file, string passphrase)
        {
            using (Stream stream = file.OpenRead())
            {
                Key = string.IsNullOrEmpty(passphrase) ? new PrivateKeyFile(stream) : new PrivateKeyFile(stream, passphrase);
            }
        }
    }
}
