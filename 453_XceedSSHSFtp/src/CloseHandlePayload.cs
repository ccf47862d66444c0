/*
 * Serializes a close request: the request-ID header from SFtpPayload followed by the opaque Handle
 * bytes as an SSH string. Size, read and write walk the same two fields in the same order.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class CloseHandlePayload : SFtpPayload
  {
    public const Byte PacketType = 4;

    /// <summary>
    /// Opaque bytes, written as a length-prefixed SSH string, so an empty array still costs the
    /// 4-byte prefix.
    /// </summary>
    public Byte[] Handle;

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.Handle ); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      SSHString.Read( stream, out this.Handle, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Handle, stream ); }

      return (int)sum;
    }
  } 
}
