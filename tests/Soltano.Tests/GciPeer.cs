/*
 * Imitates a GCI device for the Ethernet driver tests: a background thread accepts one TCP client
 * on a loopback port and answers each request from the Values table. Every frame starts with an
 * 8-byte prefix whose bytes 4 to 7 give the length of the rest, and its first 28 bytes form a
 * header; Serve reads whole frames and Answer builds each reply. Tests fill Values before the
 * driver connects and read BlockReads afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Soltano.Tests
{
    /// <summary>
    /// A GCI device on a loopback TCP port: segment size 256, block read/write supported,
    /// parameters kept by index and subindex; unknown ones answer "unknown parameter".
    /// </summary>
    public sealed class GciPeer : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Keyed by index &lt;&lt; 8 | subindex, so index 0x5000 with subindex 1 is 0x500001.
        /// </summary>
        public readonly Dictionary<int, byte[]> Values = new Dictionary<int, byte[]>();
        public int BlockReads;
        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public GciPeer()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stores the string under subindex 0 of the index.
        /// </summary>
        public void SetString(ushort index, string value) => Values[index << 8] = Encoding.ASCII.GetBytes(value);

        private void Serve()
        {
            try
            {
                // Only one client is accepted; when it closes the connection, Read throws and the
                // thread ends.
                using (var client = _listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                    while (true)
                    {
                        var rq = Read(stream, 8);
                        var size = BitConverter.ToInt32(rq, 4);
                        var full = new byte[8 + size];
                        rq.CopyTo(full, 0);
                        Read(stream, size).CopyTo(full, 8);
                        var resp = Answer(full);
                        stream.Write(resp, 0, resp.Length);
                    }
            }
            catch (Exception) { /* connection closed */ }
        }

        private byte[] Answer(byte[] rq)
        {
            var head = new byte[28];
            Buffer.BlockCopy(rq, 0, head, 0, 28);
            // Every reply carries 0x80 in byte 2, and an unknown parameter adds 0x40 to it.
            head[2] = 0x80;
            byte[] data = new byte[0];
            int key = BitConverter.ToUInt16(rq, 12) << 8 | rq[16];
            switch (rq[1])
            {
                case 0xD1: BitConverter.GetBytes(256).CopyTo(head, 20); break;
                case 0xD3: BitConverter.GetBytes(0x00140000).CopyTo(head, 16); break;
                case 0x82:
                    // When byte 10 is 0x0A or 0x0B the value goes back as payload; otherwise it
                    // goes into the 8 header bytes from offset 20, so such a value must be at most
                    // 8 bytes long.
                    if (!Values.TryGetValue(key, out var value)) { head[2] |= 0x40; BitConverter.GetBytes((ushort)0x840E).CopyTo(head, 8); }
                    else if (rq[10] == 0x0A || rq[10] == 0x0B) data = value;
                    else value.CopyTo(head, 20);
                    break;
                case 0x83:
                    // A write with payload stores the payload, otherwise the 8 header bytes from
                    // offset 20; Sub pads either to at least 8 bytes.
                    Values[key] = rq.Length > 28 ? Sub(rq, 28, rq.Length - 28) : Sub(rq, 20, 8);
                    break;
                case 0xD0:
                case 0xD2:
                    if (rq[1] == 0xD0) BlockReads++;
                    // Byte 12 holds the entry count, and each entry gets 8 answer bytes: three
                    // echoed from the request, a 4 or 0x84 marker, then 4 value or error bytes, so
                    // three entries give 24 bytes.
                    data = new byte[rq[12] * 8];
                    // Block read entries take 4 request bytes and block write entries 8, the last
                    // 4 being the value to store.
                    var slot = rq[1] == 0xD0 ? 4 : 8;
                    for (var i = 0; i < rq[12]; i++)
                    {
                        Buffer.BlockCopy(rq, 28 + i * slot, data, i * 8, 3);
                        key = BitConverter.ToUInt16(rq, 28 + i * slot) << 8 | rq[30 + i * slot];
                        if (rq[1] == 0xD2) Values[key] = Sub(rq, 32 + i * 8, 4);
                        if (!Values.TryGetValue(key, out value)) { data[i * 8 + 3] = 0x84; BitConverter.GetBytes(0x840Eu).CopyTo(data, i * 8 + 4); }
                        else { data[i * 8 + 3] = 4; Buffer.BlockCopy(value, 0, data, i * 8 + 4, 4); }
                    }
                    break;
            }
            var resp = new byte[28 + data.Length];
            head.CopyTo(resp, 0);
            data.CopyTo(resp, 28);
            // The length field counts everything after the 8-byte prefix: 20 header bytes plus the
            // payload.
            BitConverter.GetBytes(20 + data.Length).CopyTo(resp, 4);
            return resp;
        }

        private static byte[] Sub(byte[] a, int start, int length)
        {
            // Results shorter than 8 bytes are zero-padded to 8.
            var r = new byte[Math.Max(length, 8)];
            Buffer.BlockCopy(a, start, r, 0, length);
            return r;
        }

        private static byte[] Read(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (var got = 0; got < count;)
            {
                var n = stream.Read(buffer, got, count - got);
                if (n == 0) throw new EndOfStreamException();
                got += n;
            }
            return buffer;
        }

        public void Dispose() => _listener.Stop();
    }
}
