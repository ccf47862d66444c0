/*
 * Builds the make-directory request: header, UTF-8 Path, then an Attrs block for the new
 * directory. Both constructors go through the SFtp setter, so Attributes exists and carries a
 * version from the start; with no session that version is 6. Size, read and write visit the fields
 * in the same order, and each needs Attributes to be non-null.
 */
using System;
using System.IO;
using System.Text;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class CreateDirectoryPayload : SFtpPayload, IRequiresSFtp
  {
    public const Byte PacketType = 14;

    protected SFtp SFtpInternal = null;

    public String Path;
    public Attrs Attributes; 

    public CreateDirectoryPayload()
      : this( null )
    {
    }

    public CreateDirectoryPayload( SFtp sftp )
    {
      this.SFtp = sftp;
    }

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      // Path is sized with the same UTF-8 encoding that DoRead and DoWrite use, so non-ASCII names
      // are counted in encoded bytes, not characters.
      unchecked { sum += (UInt32)SSHString.GetSize( this.Path, Encoding.UTF8 ); }

      unchecked { sum += (UInt32)Attrs.GetSize( this.Attributes ); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      this.Path = SSHString.Read( stream, Encoding.UTF8, ref count );
      this.Attributes.ReadPayload( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Path, Encoding.UTF8, stream ); }

      unchecked { sum += (UInt32)this.Attributes.WritePayload( stream ); }

      return (int)sum;
    }

    public SFtp SFtp
    {
      get { return this.SFtpInternal; }
      // Changing the session later re-stamps Attributes.Version, so set it before sizing or
      // writing when the server version is not 6.
      set
      {
        this.SFtpInternal = value;

        int version = 6;
        if( value != null )
        {
          version = value.EffectiveServerVersion;
        }

        if( this.Attributes == null )
        {
          this.Attributes = new Attrs();
        }
        this.Attributes.Version = version;
      }
    }
  } 
}
