/*
 * Builds an open-directory request: the header followed by Path as a UTF-8 SSH string. Size, read
 * and write cover the same two fields in the same order.
 */
using System;
using System.IO;
using System.Text;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class OpenDirectoryPayload : SFtpPayload
  {
    public const Byte PacketType = 11;

    /// <summary>
    /// Encoded as UTF-8 in size, read and write alike, so the counted bytes match the bytes sent.
    /// </summary>
    public String Path;

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.Path, Encoding.UTF8 ); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      this.Path = SSHString.Read( stream, Encoding.UTF8, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Path, Encoding.UTF8, stream ); }

      return (int)sum;
    }
  } 
}
