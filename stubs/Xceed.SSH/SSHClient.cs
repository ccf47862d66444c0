// Stand-in for the Xceed SSH client (not served by a registry) that the firmware loader's SFTP
// download (604) calls: connecting, authenticating by password or PuTTY key, the library's
// licence key and exceptions; the SSH work is handed on to the served SSH.NET package.
using System;
using System.Net.Sockets;
using Renci.SshNet;
using Renci.SshNet.Common;
using Xceed.SSH.Core;

namespace Xceed.SSH.Client
{
    public static class Licenser
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>
    /// Connecting checks that the host answers on the port; authenticating opens the SFTP client
    /// there with the user's password or key.
    /// </summary>
    public class SSHClient
    {
        private string host;
        private int port;

        public int TimeoutSeconds { get; set; } = 30;

        public int Timeout
        {
            get { return TimeoutSeconds; }
            set { TimeoutSeconds = value; }
        }

        public bool Connected { get; private set; }

        public bool Authenticated => Sftp != null && Sftp.IsConnected;

        internal SftpClient Sftp { get; private set; }

        public void Connect(string hostName, int portNumber)
        {
            using (var client = new TcpClient())
            {
                if (!client.ConnectAsync(hostName, portNumber).Wait(TimeSpan.FromSeconds(TimeoutSeconds)))
                {
                    throw new SSHTimeoutException("No answer from " + hostName + ":" + portNumber);
                }
            }

            host = hostName;
            port = portNumber;
            Connected = true;
        }

        public void Authenticate(string userName, string password)
        {
            Open(new PasswordAuthenticationMethod(userName, password));
        }

        public void Authenticate(string userName, PuTTYPrivateKeyFile key)
        {
            Open(new PrivateKeyAuthenticationMethod(userName, key.Key));
        }

        public void Disconnect()
        {
            Sftp?.Dispose();
            Sftp = null;
            Connected = false;
        }

        private void Open(AuthenticationMethod method)
        {
            var info = new ConnectionInfo(host, port, method.Username, method) { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
            var client = new SftpClient(info);
            try
            {
                client.Connect();
            }
            catch (SshAuthenticationException ex)
            {
                client.Dispose();
                throw new SSHIncorrectPasswordException(ex.Message, ex);
            }
            catch (SshOperationTimeoutException ex)
            {
                client.Dispose();
                throw new SSHTimeoutException(ex.Message, ex);
            }

            Sftp = client;
        }
    }
}
