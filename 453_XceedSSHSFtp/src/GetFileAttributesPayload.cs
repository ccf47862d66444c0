/*
 * Builds a stat-by-path request: header, UTF-8 Path and, when the server version is 6 or more, a
 * 4-byte mask of wanted attributes. Each size, read and write call looks up the version from the
 * SFtp property through GetEffectiveSFtpVersion, which returns 6 when no session is set. Because
 * every call reads it again, the session must stay the same between sizing and writing a packet.
 */
using System;
using System.IO;
using System.Text;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class GetFileAttributesPayload : SFtpPayload, IRequiresSFtp
  {
    public const Byte PacketType = 17;

    protected SFtp SFtpInternal = null;

    public String Path;
    /// <summary>
    /// Sent only at version 6 and above; below that it is neither read nor written and keeps its
    /// current value.
    /// </summary>
    public SFtpConstants.ValidAttributeFlags Flags;

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      int effectiveSFtpVersion = GetEffectiveSFtpVersion( this.SFtpInternal );
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.Path, Encoding.UTF8 ); }

      // Example: at version 3 the mask is dropped, so the body is only the header plus the Path
      // string.
      if( effectiveSFtpVersion >= 6 )
      {
        unchecked { sum += 4; } // Flags is 4 bytes
      }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      int effectiveSFtpVersion = GetEffectiveSFtpVersion( this.SFtpInternal );
      base.DoRead( stream, ref count );

      this.Path = SSHString.Read( stream, Encoding.UTF8, ref count );

      if( effectiveSFtpVersion >= 6 )
      {
        this.Flags = (SFtpConstants.ValidAttributeFlags)SSHUInt32.Read( stream, ref count );
      }
    }

    protected override int DoWrite( Stream stream )
    {
      int effectiveSFtpVersion = GetEffectiveSFtpVersion( this.SFtpInternal );
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Path, Encoding.UTF8, stream ); }

      if( effectiveSFtpVersion >= 6 )
      {
        unchecked { sum += (UInt32)SSHUInt32.Write( (int)this.Flags, stream ); }
      }

      return (int)sum;
    }

    public SFtp SFtp
    {
      get { return this.SFtpInternal; }
      set { this.SFtpInternal = value; }
    }
  } 
}
