/*
 * Builds a stat-by-handle request: header, Handle as an SSH string, then a 4-byte Flags word. It
 * has no SFtp link, so unlike GetOpenFileAttributesPayload it reads and writes Flags whatever the
 * server version.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class GetHandleAttributesPayload : SFtpPayload
  {
    public const Byte PacketType = 8;

    public Byte[] Handle;
    public int Flags;

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.Handle ); }

      // Example: a 6-byte handle gives DoGetCurrentSize = 4 for the length, 4 for the request ID,
      // the handle string, and 4 for Flags.
      unchecked { sum += 4; } // Flags is 4 bytes

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      SSHString.Read( stream, out this.Handle, ref count );
      this.Flags = SSHUInt32.Read( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Handle, stream ); }

      unchecked { sum += (UInt32)SSHUInt32.Write( this.Flags, stream ); }

      return (int)sum;
    }
  } 
}
