/*
 * Abstract base for extended requests: after the request-ID header it carries the request name as
 * a UTF-8 string. Derived types append their own fields by calling these methods first. Size, read
 * and write all place the name directly after the header.
 */
using System;
using System.IO;
using System.Text;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public abstract class ExtendedRequestBasePayload : SFtpPayload
  {
    public const Byte PacketType = 200;

    /// <summary>
    /// Name that selects the extension; written as a UTF-8 SSH string right after RequestID.
    /// </summary>
    public String ExtendedRequest;

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.ExtendedRequest, Encoding.UTF8 ); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      this.ExtendedRequest = SSHString.Read( stream, Encoding.UTF8, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.ExtendedRequest, Encoding.UTF8, stream ); }

      return (int)sum;
    }
  } 
}
