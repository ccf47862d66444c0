/*
 * Carries a file-attribute reply: the request-ID header followed by one Attrs block. Size, read
 * and write each handle the base header first and then Attrs, so the computed size matches the
 * bytes on the wire. Assigning SFtp copies the server's effective version into Attributes.Version,
 * or 6 when the session is null, and Attrs uses that version to lay out its fields.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  /// <summary>
  /// Represents a file size, ownership, mod/access time, or any supported attributes in SFTP.
  /// </summary>
  public class AttrsResponsePayload : SFtpPayload, IRequiresSFtp
  {
    public const Byte PacketType = 105;

    protected SFtp SFtpInternal = null;

    public Attrs Attributes; 
    
    public AttrsResponsePayload()
    {
      this.Attributes = new Attrs();
    }

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      // Sums are kept in unchecked UInt32, so an oversized total wraps instead of throwing, and
      // the result is then cast back to int.
      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)Attrs.GetSize( this.Attributes ); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      this.Attributes.ReadPayload( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)this.Attributes.WritePayload( stream ); }

      return (int)sum;
    }

    public SFtp SFtp
    {
      get { return SFtpInternal; }
      set
      {
        this.SFtpInternal = value;

        int version = 6;
        if( value != null )
        {
          version = value.EffectiveServerVersion;
        }

        // Attributes is a public field and can be cleared, so the setter recreates it to give the
        // version a live object to land on.
        if( this.Attributes == null )
        {
          this.Attributes = new Attrs();
        }
        this.Attributes.Version = version;
      }
    }
  } 
}
