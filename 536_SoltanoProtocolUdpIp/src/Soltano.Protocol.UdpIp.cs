/*
 * Provides a connectionless UDP transport for the driver layer with three operations: sending one
 * datagram, receiving one datagram from an expected sender, and listening for a fixed time while
 * collecting replies from many senders. Each operation builds its own UdpClient through
 * PrepareClient, bound to the caller's local endpoint, and releases it through CloseClient on
 * every exit path. Outcomes are wrapped in UdpResult, which carries either an error or the
 * received bytes. Listening runs an asynchronous receive chain on a separate UdpListener whose
 * callback fills a shared dictionary while the calling thread sleeps.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.ErrorCodes;
using Soltano.Logger.Contracts;
using Soltano.Protocol.Ip;

namespace Soltano.Protocol.UdpIp
{
    /// <summary>
    /// Helper class that extracts version information for the SOLTANO class lib.
    /// </summary>
    public static class SoltanoProtocolUdpIpInfo
    {
        /// <summary>
        /// Retrieves file path and version of this assembly
        /// </summary>
        /// <returns>Version string</returns>
        public static string Version()
        {
            var asm = Assembly.GetExecutingAssembly();

            // remove "file://" from file path
            return asm.GetName().CodeBase.Remove(0, 8) + " - " + asm.GetName().Version?.ToString();
        }
    }

    /// <summary>
    /// One result type serves every operation: error constructors leave all payload fields null,
    /// and each data constructor fills exactly one payload shape.
    /// </summary>
    public class UdpResult : DriverResult
    {
        /// <summary>
        /// Set only by the single-datagram constructors; null on error and listen results.
        /// </summary>
        public readonly List<byte> RxData;
        public readonly IPEndPoint ReceivedFrom;
        /// <summary>
        /// Filled only by Listen, mapping each sender endpoint to the first datagram it sent.
        /// </summary>
        public readonly Dictionary<IPEndPoint, byte[]> ListenResult;

        public UdpResult(DriverResult res)
            : base(res)
        {
            RxData = null;
        }

        public UdpResult(DriverError error)
            : base(error)
        {
            RxData = null;
        }

        public UdpResult(uint errorCode, LanrovelExtErrorClass errorClass = LanrovelExtErrorClass.CCdtProtocol)
            : base(errorCode, errorClass)
        {
            RxData = null;
        }

        public UdpResult(int errorCode, LanrovelExtErrorClass errorClass = LanrovelExtErrorClass.CCdtProtocol)
            : base(errorCode, errorClass)
        {
            RxData = null;
        }

        public UdpResult(List<byte> rxData)
        {
            RxData = rxData;
        }

        public UdpResult(List<byte> rxData, IPEndPoint receivedFrom)
            :this(rxData)
        {
            ReceivedFrom = receivedFrom;
        }

        public UdpResult(Dictionary<IPEndPoint, byte[]> rxData)
        {
            ListenResult = rxData;
        }
    }

    /// <summary>
    /// Collects datagrams for a fixed time window; an instance keeps its dictionary between calls,
    /// so ProtocolUdpIp.Listen creates a new one per call.
    /// </summary>
    public class UdpListener
    {
        private UdpClient _listenClient;

        /// <summary>
        /// Written on the receive-callback thread and read by Listen after the client is closed and
        /// the termination wait has returned.
        /// </summary>
        private readonly Dictionary<IPEndPoint, byte[]> _messages = new Dictionary<IPEndPoint, byte[]>();

        private IPEndPoint _target;

        private readonly ISoltanoLog _log;
        private readonly LogCat _logMask;
        /// <summary>
        /// Guards one instance against a second Listen while one is running; the second call gets
        /// an error result without touching the socket.
        /// </summary>
        private bool _listening;
        /// <summary>
        /// Set by OnReceive when the receive chain stops, letting Listen wait briefly for the last
        /// callback to finish.
        /// </summary>
        private AutoResetEvent RxTerminatedEvent;

        public UdpListener(ISoltanoLog log, LogCat logMask)
        {
            _log = log;
            _logMask = logMask;
            RxTerminatedEvent = new AutoResetEvent(false);
        }

        public UdpResult Listen(IPEndPoint target, IPEndPoint local, int timeout,
            IEnumerable<SocketOption> options = null)
        {
            if (_listening)
            {
                _log.ROn?.Abort("duplicated call", 3722514437u, _logMask, LogCat.DataSniff);
                return new UdpResult(new DriverResult(3722514437u));
            }
            _listening = true;
            _log.RNeop?.Neop("enter", target, local, timeout, _logMask, LogCat.DataSniff);
            _listening = true;

            _target = target;
            // A timeout of -1 makes socket timeouts infinite; the listen window is bounded by the
            // sleep below instead.
            _listenClient = ProtocolUdpIp.PrepareClient(local, -1, options);

            try
            {
                StartListen();
                // The calling thread blocks for the full timeout in milliseconds, however many
                // replies arrive meanwhile.
                Thread.Sleep(timeout);
                // Closing the socket makes the pending EndReceive fail, which ends the callback
                // chain; Listen then waits at most 100 ms for that signal before reading the
                // messages.
                ProtocolUdpIp.CloseClient(_listenClient);
                // wait for close 
                RxTerminatedEvent.WaitOne(100);
            }
            catch (Exception e)
            {
                _log.ROn?.Catch("Abort", local, target, e.ToString(), e.HResult, _logMask, LogCat.DataSniff);
                ProtocolUdpIp.CloseClient(_listenClient);
                _listening = false;
                return new UdpResult(new DriverResult(e.HResult, LanrovelExtErrorClass.CCdtSystem));
            }

            if (_log.StdReleased)
                foreach(var entry in _messages.Keys)
                    _log.Std("RX", entry.Address, _messages[entry], _logMask, LogCat.DataSniff);

            _log.RNeop?.Neop("leave", _messages.Count, _logMask, LogCat.DataSniff);
            _listening = false;
            return new UdpResult(_messages);
        }

        private void StartListen()
        {
            // Each call queues exactly one receive, and OnReceive calls it again, so at most one
            // receive is pending at a time.
            _listenClient.BeginReceive(OnReceive, new object());
        }

        private void OnReceive(IAsyncResult asyncResult)
        {
            // Seeds the ref argument; EndReceive overwrites it with the actual sender endpoint.
            var received = _target;
            try
            {
                var data = _listenClient.EndReceive(asyncResult, ref received);

                _log.RDbg?.Dbg("RX", received, data, _logMask, LogCat.DataSniff);

                // Only the first reply per sender is kept; a later datagram from the same
                // endpoint is ignored and the receive loop continues.
                if (!_messages.ContainsKey(received))
                    _messages.Add(received, data);
                // Re-arming happens only after a successful receive; any exception ends the chain
                // and signals the event instead.
                StartListen();
            }
            catch (ObjectDisposedException)
            {
                // The usual way the chain ends, once Listen has closed the client after the
                // timeout.
                _log.RNeop?.Neop("stop on timeout", _messages.Count, _logMask, LogCat.DataSniff);
                RxTerminatedEvent.Set();
            }
            catch (Exception e)
            {
                _log.ROn?.Catch(e.ToString(), e.HResult, _logMask, LogCat.DataSniff);
                RxTerminatedEvent.Set();
            }
        }
    }

    public class ProtocolUdpIp : ProtocolIp
    {
        public ProtocolUdpIp(LinkCommon linkParent, Dictionary<string, string> configData, ISoltanoLog log, LogCat logMask)
            : base(linkParent, configData, log, logMask | LogCat.UdpIp)
        {
            log.RNeop?.Neop("enter/leave", logMask, LogCat.DataSniff);
        }

        /// <summary>
        /// UDP has no connection, so Connect always returns an error result and opens no socket.
        /// </summary>
        public override DriverResult Connect(int timeout = 0)
        {
            Log.RDbg?.Dbg("ERROR: invalid call, connection-free protocol", 3722514437u, LogMask, LogCat.DataSniff);
            return new DriverResult(3722514437u);
        }

        /// <summary>
        /// Every client enables broadcast sending and turns off exclusive address use before
        /// binding to the given local endpoint.
        /// </summary>
        public static UdpClient PrepareClient(EndPoint local, int timeout, IEnumerable<SocketOption> options = null)
        {
            var client = new UdpClient()
            {
                EnableBroadcast = true,

                ExclusiveAddressUse = false
            };

            // Options are applied before Bind, since options that govern address reuse only take
            // effect when set before binding.
            if (options != null)
            {
                foreach (var socketOption in options)
                    socketOption.Set(client.Client);
            }

            // Timeouts are in milliseconds; 0 or -1 means the socket waits indefinitely.
            client.Client.SendTimeout = timeout;
            client.Client.ReceiveTimeout = timeout;

            // bind to local
            client.Client.Bind(local);
            return client;
        }

        /// <summary>
        /// Sends one datagram to target from a freshly bound client and closes it on every path;
        /// success returns a result built from a default DriverError.
        /// </summary>
        public UdpResult Transmit(IPEndPoint local, IPEndPoint target, byte[] txData, int timeout,
            ICollection<SocketOption> options = null)
        {
            Log.RNeop?.Neop("enter", local, target, options?.Count ?? 0, txData, timeout, LogMask, LogCat.DataSniff);

            var client = PrepareClient(local, timeout, options);

            try
            {
                client.Send(txData, txData.Length, target);
            }
            catch (SocketException e)
            {
                // This socket error code is the case handled as a timeout and mapped to a
                // protocol-class result; any other socket error is returned with its own code in
                // the system class.
                if (e.ErrorCode == 0x274c)
                {
                    Log.ROn?.Abort("timeout", local, target, timeout, e.ErrorCode, 3722516498u, LogMask, LogCat.DataSniff);
                    CloseClient(client);
                    return new UdpResult(3722516497u, LanrovelExtErrorClass.CCdtProtocol);
                }

                Log.ROn?.Catch("Abort", local, target, e.ErrorCode, e.ToString(), LogMask, LogCat.DataSniff);
                CloseClient(client);
                return new UdpResult(new DriverResult(e.ErrorCode, LanrovelExtErrorClass.CCdtSystem));
            }
            catch (Exception e)
            {
                Log.ROn?.Catch("Abort", local, target, e.ToString(), e.HResult, LogMask, LogCat.DataSniff);
                CloseClient(client);
                return new UdpResult(new DriverResult(e.HResult, LanrovelExtErrorClass.CCdtSystem));
            }

            Log.RStd?.Std("leave, TX", local, target, txData, local, LogMask, LogCat.DataSniff);
            CloseClient(client);
            return new UdpResult(new DriverError());
        }

        /// <summary>
        /// Blocks for one datagram up to timeout and returns its bytes together with the sender
        /// endpoint.
        /// </summary>
        public UdpResult Receive(IPEndPoint target, IPEndPoint local, int timeout, ICollection<SocketOption> options = null)
        {
            Log.RNeop?.Neop("enter", target, local, timeout, LogMask, LogCat.DataSniff);

            var client = PrepareClient(local, timeout, options);
            // Only a starting value; Receive replaces it with whoever actually sent the datagram.
            var received = target;

            byte[] data;

            try
            {
                data = client.Receive(ref received);
            }
            catch (SocketException e)
            {
                if (e.ErrorCode == 0x274c)
                {
                    Log.ROn?.Abort("timeout", target, local, timeout, e.ErrorCode, 3722516497u, LogMask, LogCat.DataSniff);
                    CloseClient(client);
                    return new UdpResult(3722516497u, LanrovelExtErrorClass.CCdtProtocol);
                }

                Log.ROn?.Catch("Abort", target, local, e.ErrorCode, e.ToString(), LogMask, LogCat.DataSniff);
                CloseClient(client);
                return new UdpResult(new DriverResult(e.ErrorCode, LanrovelExtErrorClass.CCdtSystem));
            }
            catch (Exception e)
            {
                Log.ROn?.Catch("Abort", target, local, e.ToString(), LogMask, LogCat.DataSniff);
                CloseClient(client);
                return new UdpResult(new DriverResult(e.HResult, LanrovelExtErrorClass.CCdtSystem));
            }

            if (!IsBroadcast(target.Address)
                && !IsBroadcast(received.Address)
                && !received.Equals(target))
            {
                Log.ROn?.Abort("unexpected address", received, target, local, 3722516481u, LogMask, LogCat.DataSniff);
                CloseClient(client);
                return new UdpResult(3722516481u, LanrovelExtErrorClass.CCdtProtocol);
            }

            Log.RStd?.Std("leave, RX", received, target, local, data, client.Client.LocalEndPoint, LogMask, LogCat.DataSniff);

            CloseClient(client);
            // The array is copied into a new list so the result owns its bytes.
            return new UdpResult(new List<byte>(data), received);
        }

        public UdpResult Listen(IPEndPoint target, IPEndPoint local, int timeout, ICollection<SocketOption> options = null)
        {
            // A new listener per call keeps results from earlier listens out of this one and lets
            // concurrent calls use separate state.
            var listener = new UdpListener(Log, LogMask);

            return listener.Listen(target, local, timeout, options);
        }

        /// <summary>
        /// Tolerates null and swallows any exception, so callers can close a client on every path
        /// without guarding the call.
        /// </summary>
        public static void CloseClient(UdpClient client)
        {
            if (client == null)
                return;

            try
            {
                client.Dispose();
                client.Close();
            }
            // usual connection problems
            catch (Exception)
            {
                // ignored
            }
        }
    }
}
