/*
 * Builds a read request: header, Handle as an SSH string, a 64-bit Offset and a 32-bit ReadLength.
 * The fields always come in that order, and the layout does not depend on the server version.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class ReadFilePayload : SFtpPayload
  {
    public const Byte PacketType = 5;

    public Byte[] Handle;
    /// <summary>
    /// Byte position in the file where the read starts; it takes 8 bytes on the wire.
    /// </summary>
    public long Offset;
    public int ReadLength;

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.Handle ); }

      // Example: a 4-byte handle gives 4 for the length, 4 for the request ID, 8 for the handle
      // string, 8 for Offset and 4 for ReadLength, so DoGetCurrentSize returns 28.
      unchecked { sum += 8; } // Offset is 8 bytes

      unchecked { sum += 4; } // Length is 4 bytes

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      SSHString.Read( stream, out this.Handle, ref count );
      this.Offset = SSHUInt64.Read( stream, ref count );
      this.ReadLength = SSHUInt32.Read( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Handle, stream ); }

      unchecked { sum += (UInt32)SSHUInt64.Write( this.Offset, stream ); }

      unchecked { sum += (UInt32)SSHUInt32.Write( this.ReadLength, stream ); }

      return (int)sum;
    }
  } 
}
