/*
 * Carries raw frames over one TCP connection to an endpoint that is fixed at construction. Connect
 * opens a client and stream, and Disconnect drops both. TransmitFrame and ReceiveFrame return
 * TcpNotConnected while no stream exists. Socket and stream exceptions are turned into driver
 * error results instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.ErrorCodes;
using Soltano.Logger.Contracts;
using Soltano.Protocol.Ip;

namespace Soltano.Protocol.TcpIp
{
    /// <summary>
    /// One TCP connection to a device; carries the frames of the link above it.
    /// </summary>
    public class ProtocolTcpIp : ProtocolIp
    {
        private readonly IPEndPoint _target;
        private TcpClient _client;
        private NetworkStream _stream;

        public ProtocolTcpIp(IPAddress ipAddress, int port, LinkCommon linkParent, Dictionary<string, string> configData,
            ISoltanoLog log, LogCat logMask)
            : base(linkParent, configData, log, logMask | LogCat.LCDProt)
        {
            _target = new IPEndPoint(ipAddress, port);
        }

        public override DriverResult Connect(int timeout = 0)
        {
            Log.RNeop?.Neop("enter", _target, timeout, LogMask);
            // Any earlier connection is closed first, so reconnecting does not leave the old
            // socket open.
            Disconnect();
            // NoDelay sends small frames at once instead of holding them back for coalescing.
            _client = new TcpClient { NoDelay = true };
            try
            {
                var task = _client.ConnectAsync(_target.Address, _target.Port);
                // A non-positive timeout waits without limit; on timeout the client is dropped and
                // IpUnaccessible is returned.
                if (!task.Wait(timeout > 0 ? timeout : -1))
                {
                    Log.ROn?.Abort("timeout", _target, timeout, SoltanoErrDrv.IpUnaccessible, LogMask);
                    Disconnect();
                    return new DriverResult(SoltanoErrDrv.IpUnaccessible);
                }
                // The stream is assigned only after a successful connect; its being non-null is
                // what the transfer methods treat as connected.
                _stream = _client.GetStream();
            }
            catch (Exception e)
            {
                Log.ROn?.Catch("ABORT", _target, e.ToString(), SoltanoErrDrv.IpUnaccessible, LogMask);
                Disconnect();
                return new DriverResult(SoltanoErrDrv.IpUnaccessible);
            }
            Log.RNeop?.Neop("leave", _target, _client.Client.LocalEndPoint, LogMask);
            return new DriverResult();
        }

        /// <summary>
        /// Errors while closing are only logged, and both fields are always cleared, so this can be
        /// called repeatedly.
        /// </summary>
        public DriverResult Disconnect()
        {
            try
            {
                _stream?.Dispose();
                _client?.Close();
            }
            catch (Exception e)
            {
                Log.ROn?.Catch("ignored", _target, e.ToString(), LogMask);
            }
            _stream = null;
            _client = null;
            return new DriverResult();
        }

        public TxFrameRes TransmitFrame(byte[] data, int timeout)
        {
            if (_stream == null)
                return new TxFrameRes(SoltanoErrDrv.TcpNotConnected, LanrovelExtErrorClass.Soltano);
            try
            {
                // A non-positive timeout means no write timeout.
                _stream.WriteTimeout = timeout > 0 ? timeout : Timeout.Infinite;
                _stream.Write(data, 0, data.Length);
            }
            catch (Exception e)
            {
                Log.ROn?.Catch("ABORT: TX", _target, e.ToString(), SoltanoErrDrv.TcpNotConnected, LogMask);
                return new TxFrameRes(SoltanoErrDrv.TcpNotConnected, LanrovelExtErrorClass.Soltano);
            }
            return new TxFrameRes((uint)data.Length);
        }

        /// <summary>
        /// Returns what arrives within the timeout, at most bufferSize bytes.
        /// </summary>
        public RxFrameRes ReceiveFrame(uint bufferSize, int timeout)
        {
            if (_stream == null)
                return new RxFrameRes(SoltanoErrDrv.TcpNotConnected);
            if (bufferSize == 0)
                return new RxFrameRes(SoltanoErrDrv.TcpInvalidBuffer);
            var buffer = new byte[bufferSize];
            int count;
            try
            {
                _stream.ReadTimeout = timeout > 0 ? timeout : Timeout.Infinite;
                // A read may return fewer bytes than requested; reassembly into a whole frame is
                // left to the caller.
                count = _stream.Read(buffer, 0, buffer.Length);
            }
            catch (IOException e) when (e.InnerException is SocketException se && se.SocketErrorCode == SocketError.TimedOut)
            {
                Log.ROn?.Abort("RX timeout", _target, timeout, SoltanoErrDrv.Timeout, LogMask);
                return new RxFrameRes(SoltanoErrDrv.Timeout);
            }
            catch (Exception e)
            {
                Log.ROn?.Catch("ABORT: RX", _target, e.ToString(), SoltanoErrDrv.TcpNotConnected, LogMask);
                return new RxFrameRes(SoltanoErrDrv.TcpNotConnected);
            }
            // A read of 0 bytes means the peer closed the stream.
            if (count == 0)
                return new RxFrameRes(SoltanoErrDrv.IpStreamClosed);
            return new RxFrameRes(buffer, count);
        }
    }
}
