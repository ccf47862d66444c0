using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lanrovel.Engineering
{
    /// <summary>The arguments a later started instance hands over to the running one.</summary>
    public class ActivateApplicationArgs : EventArgs
    {
        public ActivateApplicationArgs(IEnumerable<string> arguments)
        {
            Arguments = new List<string>(arguments);
        }

        public IList<string> Arguments { get; }
    }

    /// <summary>
    /// Lets one instance of a program receive the requests of its later started instances: the
    /// receiver listens on a local socket whose port it writes to a file named after the receiver
    /// in the temporary folder; a later instance sends "close", or "activate" with its arguments.
    /// </summary>
    public class SingleApplicationManager
    {
        private const string CloseCommand = "close";
        private const string ActivateCommand = "activate";
        private TcpListener listener;

        /// <summary>Raised on the receiver's thread when a later instance hands over its arguments.</summary>
        public static event EventHandler<ActivateApplicationArgs> DoActivate;

        /// <summary>Raised on the receiver's thread when a later instance asks this one to close.</summary>
        public static event EventHandler DoClose;

        /// <summary>Starts receiving the requests sent to the name.</summary>
        public void InitializeReceiver(string receiverName)
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            File.WriteAllText(GetPortFile(receiverName), ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            new Thread(Receive) { IsBackground = true, Name = receiverName }.Start();
        }

        /// <summary>Asks the instance receiving under the name to close; false when none receives.</summary>
        public static bool CloseApplication(string receiverName)
        {
            return Send(receiverName, new[] { CloseCommand });
        }

        /// <summary>Hands the arguments to the instance receiving under the name; false when none receives.</summary>
        public static bool ActivateApplication(string receiverName, IEnumerable<string> arguments)
        {
            var lines = new List<string> { ActivateCommand };
            lines.AddRange(arguments);
            return Send(receiverName, lines);
        }

        private static string GetPortFile(string receiverName)
        {
            return Path.Combine(Path.GetTempPath(), receiverName + ".receiver");
        }

        private static bool Send(string receiverName, IEnumerable<string> lines)
        {
            int port;
            string portFile = GetPortFile(receiverName);
            if (!File.Exists(portFile) || !int.TryParse(File.ReadAllText(portFile), out port))
            {
                return false;
            }

            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    using (var writer = new StreamWriter(client.GetStream(), Encoding.UTF8))
                    {
                        writer.Write(string.Join("\n", lines));
                    }
                }

                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private void Receive()
        {
            while (true)
            {
                string[] lines;
                try
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                    {
                        lines = reader.ReadToEnd().Split('\n');
                    }
                }
                catch (SocketException)
                {
                    return;
                }

                if (lines[0] == CloseCommand)
                {
                    DoClose?.Invoke(this, EventArgs.Empty);
                }
                else if (lines[0] == ActivateCommand)
                {
                    var arguments = new List<string>(lines);
                    arguments.RemoveAt(0);
                    DoActivate?.Invoke(this, new ActivateApplicationArgs(arguments));
                }
            }
        }
    }
}
