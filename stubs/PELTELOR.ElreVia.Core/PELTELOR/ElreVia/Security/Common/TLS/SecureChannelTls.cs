// Stand-in for the platform's TLS tunnel library (PELTELOR.ElreVia.Security.Common.TLS; not rebuilt): it
// carries the TLS records of an encrypted device channel inside the gateway's crypt requests. The record
// format of that tunnel is not part of this build, so this stand-in refuses the handshake with an
// IOException, which the gateway client reports as "encrypted communication not supported".
using System;
using System.IO;

namespace PELTELOR.ElreVia.Security.Common.TLS
{
   /// <summary>
   /// The header of one crypt reply: how many TLS records it holds and the length of the service data.
   /// </summary>
   public class CryptHeader
   {
      public int TlsBlockCount { get; set; }

      public int ServiceLength { get; set; }
   }

   /// <summary>
   /// The transport under the SslStream of an encrypted channel.
   /// </summary>
   public class InternalSecureStream : Stream
   {
      private readonly object _channel;

      public InternalSecureStream(object channel)
      {
         _channel = channel;
      }

      public override bool CanRead => true;

      public override bool CanSeek => false;

      public override bool CanWrite => true;

      public override long Length => throw new NotSupportedException();

      public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

      public override void Flush()
      {
      }

      public override int Read(byte[] buffer, int offset, int count) => throw NotAvailable();

      public override void Write(byte[] buffer, int offset, int count) => throw NotAvailable();

      public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

      public override void SetLength(long value) => throw new NotSupportedException();

      /// <summary>The stream to send the TLS records written so far under the given secure request id.</summary>
      public Stream CreateEncryptedSendStream(uint uiSecureRequestID) => throw NotAvailable();

      /// <summary>Reads the crypt header of the reply to an encrypted request.</summary>
      public CryptHeader ReadEncryptedResponseStart(IAsyncResult result) => throw NotAvailable();

      public void ReadEncryptedResponseFinish()
      {
      }

      private IOException NotAvailable() => new IOException("The TLS tunnel of the gateway channel is not available in this build (" + _channel?.GetType().Name + ").");
   }
}
