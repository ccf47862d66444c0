/*
 * Root of the SFtp payloads. Write puts a 4-byte length in front of the payload, computed from
 * GetCurrentSize and excluding the length field itself, and then lets the base write the rest.
 * DoGetCurrentSize reserves those 4 bytes, so every derived size includes them.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public abstract class SFtpPayloadBase : SSHPacketPayload
  {
    public int Length;

    public override void Read( Stream stream, ref int count )
    {
      base.Read( stream, ref count );
    }

    public override int Write( Stream stream, ref int count )
    {
      UInt32 payloadLength = (UInt32)this.GetCurrentSize();

      unchecked { payloadLength -= 4; }; // remove the length of the 'length' itself

      // Example: if GetCurrentSize reports 17, the length written here is 13.
      SSHUInt32.Write( (int)payloadLength, stream, ref count );

      return base.Write( stream, ref count );
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += 4; } // Length is 4 bytes

      return (int)sum;
    }
  } 
}
