/*
 * Carries the version handshake: one 4-byte Version after the length prefix. It has no request ID,
 * because it derives from SFtpPayloadBase instead of SFtpPayload.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class InitPayload : SFtpPayloadBase
  {
    public const Byte PacketType = 1;

    public int Version;

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      // Example: 4 bytes from the base for the length prefix plus 4 for Version gives 8.
      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += 4; } // Version is 4 bytes

      return (int)sum;
    }

    /// <summary>
    /// Reads only Version; the base's length field is not read here.
    /// </summary>
    protected override void DoRead( Stream stream, ref int count )
    {
      this.Version = SSHUInt32.Read( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)SSHUInt32.Write( this.Version, stream ); }

      return (int)sum;
    }
  } 
}
