/*
 * Bridges a local TCP connection from a separate COM server process to an FDT communication
 * channel for one Profinet controller. A starter creates the manager, which opens the channel and
 * checks that it supports the Profinet bus category. The manager then queues a pool thread that
 * writes the listening port to the COM server's ini file and listens on loopback. The first
 * pending client gets a dedicated thread that polls for framed requests and forwards them to the
 * channel under _lockOutgoing, sending at most one queued response per pass. Channel callbacks
 * queue responses into _outgoingExchanges under the same lock, and end of stream, a bad protocol
 * version or a failed send clears IsListening, which closes the client and stops the listener.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.TCI;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TCISupport.FDT;

namespace TCISupport
{
    /// <summary>
    /// The host picks up this factory through its type and system-interface attributes. Each call
    /// of CreateCommunicationManager builds a new manager, which starts its own listener thread in
    /// its constructor.
    /// </summary>
    [TypeGuid("{2FA27E9B-36BF-4E33-9938-33B13878F66E}")]
    [SystemInterface("_3S.ElreVia.ProfinetIO.TCI.IInterProcessCommunicationManager")]
    public class InterProcessCommunicationManagerInstance : IInterProcessCommunicationManagerStarter
    {
        #region IInterProcessCommunicationManagerStarter

        IInterProcessCommunicationManager IInterProcessCommunicationManagerStarter.CreateCommunicationManager(Guid profinetControllerGuid)
        {
            return new InterProcessCommunicationManager(profinetControllerGuid);
        }

        #endregion // IInterProcessCommunicationManagerStarter
    }

    public class InterProcessCommunicationManager : IFdtCommunicationEventsInternal, IInterProcessCommunicationManager
    {
        #region private members
        /// <summary>
        /// This bus category id is matched against the upper-cased supported-protocols string of
        /// the channel, and it is passed as the bus category on connect.
        /// </summary>
        private const string BUS_CAT_PROFINET = "DFC98364-DAB8-493B-BB92-23B3F92FEBCD";
        private readonly FdtCommunicationChannel _channel;
        /// <summary>
        /// Receive buffer for one payload. Its length is the largest frame length ReadMessage
        /// accepts, and every read on the client thread reuses it.
        /// </summary>
        private byte[] _buffer = new byte[8092];
        /// <summary>
        /// Guards _outgoingExchanges, and it also serialises requests forwarded to the channel
        /// against the responses that the channel queues.
        /// </summary>
        private object _lockOutgoing = new object();
        /// <summary>
        /// FIFO queue of responses from channel callbacks, drained one entry per pass of the client
        /// loop.
        /// </summary>
        private List<IpcExchangeContainer> _outgoingExchanges = new List<IpcExchangeContainer>();

        /// <summary>
        /// The client thread clears this on end of stream, on a bad protocol version or on a failed
        /// send. The accept loop in RunTcpServer also stops polling once it is false.
        /// </summary>
        public bool IsListening { get; set; } = true;

        const byte IPC_PROTOCOL_VERSION_1 = 1;
        const int GUID_LENGTH = 16;

        /// <summary>
        /// Loopback port used when the TciSupport.ComPort app setting is missing or is not an
        /// integer.
        /// </summary>
        const int TCI_COM_PORT_DEFAULT = 63551;
        TcpListener _tcpListener = null;
        const string INI_SECTION_PORT_NUMBER = "Configuration";
        const string INI_KEY_PORT_NUMBER = "ComPort";

        /// <summary>
        /// Fallback registry key for the COM server, used when the TciSupport.RegistryPath app
        /// setting is empty. The hive prefix is split off it before the key is opened.
        /// </summary>
        const string TCI_SUPPORT_REGISTRY_PATH = @"HKEY_CLASSES_ROOT\CLSID\{4632B824-566B-4097-A0FD-A666607389C5}\InprocServer32";
        #endregion

        public InterProcessCommunicationManager(Guid profinetController)
        {
            // An empty controller id is rejected before any channel or thread is created.
            if (profinetController == Guid.Empty)
            {
                throw new InvalidOperationException("Please provide a valid guid for the profinet controller.");
            }

            _channel = new FdtCommunicationChannel(profinetController.ToString());
            // This check runs before the server thread is queued, so a channel without Profinet
            // support throws from the constructor and no listener is started.
            CheckProtocolSupport();

            // Passes this manager as the state object, and RunTcpServer casts it back to watch its
            // IsListening.
            ThreadPool.QueueUserWorkItem(RunTcpServer, this);
        }

        #region IFdtCommunicationEventsInternal
        /// <summary>
        /// Each callback only queues a response container, and the client thread sends it later.
        /// </summary>
        public void OnConnectResponse(string invokeId, string response)
        {
            HandleReponse(invokeId, response, IpcExchangeType.Connection);
        }

        public void OnAbort(string communicationReference)
        {
            // An abort carries no invoke id, so the communication reference travels in the frame
            // field.
            HandleReponse(null, communicationReference, IpcExchangeType.Abort);
        }

        public void OnDisconnectResponse(string invokeId, string response)
        {
            HandleReponse(invokeId, response, IpcExchangeType.Disconnection);
        }

        public void OnTransactionResponse(string invokeId, string response)
        {
            HandleReponse(invokeId, response, IpcExchangeType.Transaction);
        }
        #endregion // IFdtCommunicationEventsInternal

        #region private members
        private void CheckProtocolSupport()
        {
            // Upper-casing makes the match independent of case; for example, a lower-case category
            // id in the protocol list still matches the upper-case constant.
            if (!_channel.GetSupportedProtocols().ToUpperInvariant().Contains(BUS_CAT_PROFINET))
            {
                throw new InvalidOperationException("No support for TCI Profinet!");
            }
        }

        private void HandleReponse(string invokeId, string response, IpcExchangeType exchangeType)
        {
            lock (_lockOutgoing)
            {
                // Every queued response is stamped with protocol version 1, the only version
                // SendMessage can write.
                IpcExchangeContainer ipc = new IpcExchangeContainer()
                {
                    ProtocolVersion = IPC_PROTOCOL_VERSION_1,
                    ExchangeType = exchangeType,
                    InvokeID = invokeId,
                    FieldbusFrame = response
                };
                _outgoingExchanges.Add(ipc);
            }
        }

        private void HandleMessage(IpcExchangeContainer ipc)
        {
            // Maps each request type to one channel call, and a type outside the four known values
            // is dropped without a reply.
            switch (ipc.ExchangeType)
            {
                case IpcExchangeType.Connection:
                    // Only connect passes this manager to the channel, together with the bus
                    // category. The other calls take just the invoke id or the frame.
                    _channel.ConnectRequest(this, ipc.InvokeID, BUS_CAT_PROFINET, ipc.FieldbusFrame);
                    break;
                case IpcExchangeType.Transaction:
                    _channel.TransactionRequest(ipc.InvokeID, ipc.FieldbusFrame);
                    break;
                case IpcExchangeType.Disconnection:
                    _channel.DisconnectRequest(ipc.InvokeID, ipc.FieldbusFrame);
                    break;
                case IpcExchangeType.Abort:
                    _channel.Abort(ipc.FieldbusFrame);
                    break;
            }
        }

        #region COM-Server
        private delegate void HandleMessageInPrimaryDelegate(IpcExchangeContainer ipc);

        private void RunTcpServer(object callback)
        {
            InterProcessCommunicationManager parent = (InterProcessCommunicationManager)callback;
            if (_tcpListener != null)
            {
                throw new InvalidOperationException("InterProcessCommunicationManager is already instanciated.");
            }

            // Any exception while reading settings, writing the ini, binding or polling is
            // swallowed here, for example when the port is already in use, and the manager is then
            // left with no server.
            try
            {
                // For example, a setting of "5000" listens on port 5000, while a missing or
                // non-numeric setting such as "abc" falls back to 63551.
                int comPort = 0;
                string comPortFromConfig = ConfigurationManager.AppSettings["TciSupport.ComPort"];
                if (string.IsNullOrEmpty(comPortFromConfig) || !int.TryParse(comPortFromConfig, out comPort))
                {
                    comPort = TCI_COM_PORT_DEFAULT;
                }

                // Configuration file
                WriteTCISupportCOMServerPortToIni(comPort);

                // Communication settings
                _tcpListener = new TcpListener(IPAddress.Loopback, comPort);
                // The port is written to the ini before the listener starts. The listener binds to
                // loopback, so only local processes can connect.
                _tcpListener.Start();

                // Polls Pending every 100 ms instead of blocking in Accept, so clearing
                // IsListening can end the wait.
                while (parent.IsListening)
                {
                    if (_tcpListener.Pending())
                    {
                        // Connect to known server
                        SpawnServer(parent);
                        // Only the first pending client is served: after handing it to
                        // SpawnServer, this thread leaves the loop and returns.
                        break;
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
            }
        }

        private void WriteTCISupportCOMServerPortToIni(int comPort)
        {
            // The ini file sits next to the server DLL with its extension swapped, so
            // C:\Tools\Server.dll becomes C:\Tools\Server.ini. When the server is not found, the
            // empty result stays empty and the method returns.
            string iniFileName = LocateTCISupportCOMServer().Replace(".dll", ".ini");
            if (string.IsNullOrEmpty(iniFileName))
            {
                return; // cannot locate COMServer
            }
            // With no existing ini and the default port, no file is created.
            if (!PELTELOR.ElreVia.Utilities.AuthFile.Exists(iniFileName) && (comPort == TCI_COM_PORT_DEFAULT))
            {
                return;
            }

            // Tracks the step in progress so that the console message after a failure says whether
            // reading, updating or creating the file failed.
            string currentAccess = "access";
            try
            {
                PELTELOR.ElreVia.IniFiles.IniFile configFile = new PELTELOR.ElreVia.IniFiles.IniFile();
                if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(iniFileName))
                {
                    currentAccess = "read";
                    configFile.Load(iniFileName);
                    currentAccess = "update";
                }
                else
                {
                    currentAccess = "create";
                }

                // Section
                Boolean sectionFound = false;
                PELTELOR.ElreVia.IniFiles.IniSection configSection;
                // Section names are compared case-insensitively, so an existing section spelled in
                // another case counts as found and none is added.
                foreach (PELTELOR.ElreVia.IniFiles.IniSection section in configFile.Sections)
                {
                    if (section.GetSectionName().ToLower() == INI_SECTION_PORT_NUMBER.ToLower())
                    {
                        sectionFound = true;
                    }
                }
                if (!sectionFound)
                {
                    configFile.AddSection(INI_SECTION_PORT_NUMBER);
                }

                // Value
                configSection = configFile.ReadSection(INI_SECTION_PORT_NUMBER);
                // Adds the port key when it is absent and overwrites it otherwise, so repeated
                // runs leave a single entry.
                if (!configSection.HasEntry(INI_KEY_PORT_NUMBER))
                {
                    configSection.AddSectionEntry(INI_KEY_PORT_NUMBER, $"{comPort}");
                }
                else
                {
                    configSection.SetSectionEntry(INI_KEY_PORT_NUMBER, $"{comPort}");
                }

                // Writes the whole file, creating it when it did not exist.
                configFile.Write(iniFileName);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Cannot {currentAccess} port configuration file: '{ex.Message}'");
            }
        }

        private string LocateTCISupportCOMServer()
        {
            string stCodeBase;
            // The TciSupport.RegistryPath app setting can override the registry location.
            string tciSupportRegistryPath = ConfigurationManager.AppSettings["TciSupport.RegistryPath"];
            if (string.IsNullOrEmpty(tciSupportRegistryPath))
            {
                tciSupportRegistryPath = TCI_SUPPORT_REGISTRY_PATH;
            }

            // The helper strips the hive prefix from the path in place and returns the matching
            // root key, or null for an unknown hive.
            Microsoft.Win32.RegistryKey localRegistryHandle = LocateTCISupportCOMServer_ComplexityReducingHelper(ref tciSupportRegistryPath);
            if (localRegistryHandle == null)
            {
                Console.WriteLine("LocateTCISupportCOMServer: 'Key not found'");
                return string.Empty;
            }

            Microsoft.Win32.RegistryKey TCISupportRegistryHandle = localRegistryHandle.OpenSubKey(tciSupportRegistryPath);
            if (TCISupportRegistryHandle == null)
            {
                Console.WriteLine("LocateTCISupportCOMServer: 'Key not found'");
                return string.Empty;
            }

            bool HasClass = false;
            bool HasCodeBase = false;
            // Both values must be present before either is read, and a missing one is logged and
            // yields an empty path.
            foreach (string valueName in TCISupportRegistryHandle.GetValueNames())
            {
                if (valueName == "Class")
                {
                    HasClass = true;
                }
                if (valueName == "CodeBase")
                {
                    HasCodeBase = true;
                }
            }
            if (!HasClass || !HasCodeBase)
            {
                Console.WriteLine($"Registry-key is missing values: Class:{HasClass}, CodeBase:{HasCodeBase}");
                return string.Empty;
            }

            object registryValueClass = TCISupportRegistryHandle.GetValue("Class");
            object registryValueCodeBase = TCISupportRegistryHandle.GetValue("CodeBase");
            // The Class value must equal the COM server class name exactly, and CodeBase must be a
            // string.
            if ((registryValueClass is string objClass) && (objClass == @"TCISupportCOMServer.ComServer"))
            {
                if (registryValueCodeBase is string str)
                {
                    stCodeBase = str.Replace("file:///", "").Replace('/', '\\');
                }
                else
                {
                    Console.WriteLine($"Invalid data for 'Class' and 'CodeBase' at '{tciSupportRegistryPath}'");
                    return string.Empty;
                }
            }
            else
            {
                Console.WriteLine($"Invalid data for 'Class' and 'CodeBase' at '{tciSupportRegistryPath}'");
                return string.Empty;
            }

            // The path is returned only if the file exists there. The checks above return
            // string.Empty rather than null.
            if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(stCodeBase))
            {
                return stCodeBase;
            }
            Console.WriteLine($"Server not found at: {stCodeBase}");
            return string.Empty;
        }

        /// <summary>
        /// For example, HKEY_CLASSES_ROOT\CLSID\... leaves CLSID\... in the ref argument and
        /// returns Registry.ClassesRoot. Prefixes are matched case-sensitively, and any other
        /// prefix leaves the path unchanged and returns null.
        /// </summary>
        static Microsoft.Win32.RegistryKey LocateTCISupportCOMServer_ComplexityReducingHelper(ref string stTciSupportRegistryPath)
        {
            Microsoft.Win32.RegistryKey result = null;
            if (stTciSupportRegistryPath.StartsWith(@"HKEY_LOCAL_MACHINE"))
            {
                stTciSupportRegistryPath = stTciSupportRegistryPath.Substring("HKEY_LOCAL_MACHINE\\".Length);
                result = Microsoft.Win32.Registry.LocalMachine;
            }
            else if (stTciSupportRegistryPath.StartsWith(@"HKEY_CURRENT_USER"))
            {
                stTciSupportRegistryPath = stTciSupportRegistryPath.Substring("HKEY_CURRENT_USER\\".Length);
                result = Microsoft.Win32.Registry.CurrentUser;
            }
            else if (stTciSupportRegistryPath.StartsWith(@"HKEY_CLASSES_ROOT"))
            {
                stTciSupportRegistryPath = stTciSupportRegistryPath.Substring("HKEY_CLASSES_ROOT\\".Length);
                result = Microsoft.Win32.Registry.ClassesRoot;
            }
            else if (stTciSupportRegistryPath.StartsWith(@"HKEY_CURRENT_CONFIG"))
            {
                stTciSupportRegistryPath = stTciSupportRegistryPath.Substring("HKEY_CURRENT_CONFIG\\".Length);
                result = Microsoft.Win32.Registry.CurrentConfig;
            }

            return result;
        }

        void SpawnServer(InterProcessCommunicationManager manager)
        {
            // The client gets its own thread so that the pool thread in RunTcpServer can return.
            // AcceptTcpClient is only reached after Pending reported a waiting connection.
            Thread thread = new Thread(() => {
                using (TcpClient client = _tcpListener.AcceptTcpClient())
                using(NetworkStream stream = client.GetStream())
                using(BinaryWriter writer = new BinaryWriter(stream, new UTF8Encoding(false), true))
                using(BinaryReader reader = new BinaryReader(stream, new UTF8Encoding(false), true)) {
                    // connected to com-server, nonblocking
                    stream.ReadTimeout = 10;
                    
                    // With the 10 ms read timeout, a read with no data throws IOException, which
                    // is ignored. Each pass therefore polls for a request, sleeps 50 ms and sends
                    // at most one queued response.
                    while (client.Connected)
                    {
                        // read from csharp-server
                        IpcExchangeContainer request = null;
                        try
                        {
                            request = ReadMessage(reader);
                            // Requests whose frame is empty are read and then discarded without
                            // reaching the channel.
                            if (!string.IsNullOrEmpty(request.FieldbusFrame))
                            {
                                lock (_lockOutgoing)
                                {
                                    // Because the lock is held while forwarding, a channel
                                    // callback on another thread waits in HandleReponse until the
                                    // request call returns.
                                    manager.HandleMessage(request);
                                }
                            }
                        }
                        catch (EndOfStreamException)
                        {
                            // End of stream means the peer closed the connection.
                            manager.IsListening = false;
                        }
                        catch (IOException)
                        {
                        }
                        catch (InvalidOperationException)
                        {
                            // ReadMessage raises this for an unknown protocol version, and the
                            // connection is then closed.
                            manager.IsListening = false;
                        }

                        // execute COM-Server stuff
                        Thread.Sleep(50);

                        // write to csharp-server
                        lock (_lockOutgoing)
                        {
                            if (_outgoingExchanges.Count > 0)
                            {
                                // Responses go out oldest first, at most one per pass. The entry
                                // is removed before sending, so a failed send drops it and closes
                                // the connection.
                                var oldestResponse = _outgoingExchanges[0];
                                _outgoingExchanges.RemoveAt(0);
                                try
                                {
                                    SendMessage(writer, oldestResponse);
                                }
                                catch
                                {
                                    manager.IsListening = false;
                                }
                            }
                        }

                        if (!manager.IsListening)
                        {
                            try
                            {
                                // Closing the client and stopping the listener ends this manager's
                                // server, and no code here starts it again.
                                client.Close();
                                _tcpListener.Stop();
                            }
                            catch { }
                            return;
                        }
                    }
                }
            });
            thread.Start();
        }

        /// <summary>
        /// Version 1 frames hold one version byte, one exchange-type byte, a four-byte length, a
        /// 16-byte GUID invoke id, and then that many UTF-8 payload bytes. For example, a 3-byte
        /// frame takes 1+1+4+16+3 = 25 bytes.
        /// </summary>
        IpcExchangeContainer ReadMessage(BinaryReader reader)
        {
            var ipc = new IpcExchangeContainer()
            {
                ProtocolVersion = reader.ReadByte()
            };
            if (ipc.ProtocolVersion == IPC_PROTOCOL_VERSION_1)
            {
                // The type byte is cast without a range check, and values outside the enum are
                // later ignored by HandleMessage.
                ipc.ExchangeType = (IpcExchangeType)reader.ReadByte();
                var length = reader.ReadInt32();
                var guid = reader.ReadBytes(GUID_LENGTH);
                Guid invokeId = new Guid(guid);
                ipc.InvokeID = invokeId.ToString();
                // Lengths from 0 up to the buffer size of 8092 are accepted, and any other length
                // throws IOException.
                if (length < 0 || length > _buffer.Length)
                {
                    throw new IOException($"Invalid frame length {length} for IPC to COM");
                }
                // Read may return fewer than length bytes, so it is repeated until the whole
                // payload has been received.
                int bytesRead = 0;
                while (bytesRead < length)
                {
                    int count = reader.Read(_buffer, bytesRead, length - bytesRead);
                    if (count == 0)
                    {
                        throw new EndOfStreamException();
                    }
                    bytesRead += count;
                }
                // A zero length yields an empty frame, which the client loop then skips.
                ipc.FieldbusFrame = UTF8Encoding.UTF8.GetString(_buffer, 0, bytesRead);
            }
            else
            {
                throw new InvalidOperationException("Invalid protocol version for IPC to COM");
            }
            return ipc;
        }

        private void SendMessage(BinaryWriter writer, IpcExchangeContainer ipc)
        {
            // Fields are written in the order ReadMessage reads them. The length is the UTF-8 byte
            // count, not the character count, so "ä" counts as 2.
            var bytes = UTF8Encoding.UTF8.GetBytes(ipc.FieldbusFrame);
            writer.Write(ipc.ProtocolVersion);
            if (ipc.ProtocolVersion == IPC_PROTOCOL_VERSION_1)
            {
                writer.Write((byte)ipc.ExchangeType);
                writer.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
                // The invoke ID must parse as a GUID here; an abort response carries a null ID, so
                // an empty GUID is sent for it.
                writer.Write((ipc.InvokeID == null ? Guid.Empty : new Guid(ipc.InvokeID)).ToByteArray(), 0, GUID_LENGTH);
                writer.Write(bytes, 0, bytes.Length);
            }
            else
            {
                throw new InvalidOperationException("Invalid protocol version for IPC to COM");
            }
        }
        #endregion // COM-Server

        #endregion // private members
    }

    /// <summary>
    /// In-memory form of one frame, used both for requests read from the socket and for responses
    /// queued from channel callbacks.
    /// </summary>
    public class IpcExchangeContainer
    {
        public byte ProtocolVersion { get; set; }

        public IpcExchangeType ExchangeType { get; set; }

        public string InvokeID { get; set; }

        public string FieldbusFrame { get; set; }
    }
}
