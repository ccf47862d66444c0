/*
 * Builds the open-file request and converts its flags between two wire layouts. At version 6 and
 * above, which is the default when no session is set, it sends separate DesiredAccess and Flags
 * words. Below 6 it packs both into one OpenFileFlagsV3 word with ToOpenFileFlagsV3 and unpacks
 * that word on read with FromOpenFileFlagsV3. The two conversions are not exact inverses, because
 * several access bits collapse into one read or write bit. The SFtp setter, which both
 * constructors also run, keeps Attributes present and stamped with the same version.
 */
using System;
using System.IO;
using System.Text;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class OpenFilePayload : SFtpPayload, IRequiresSFtp
  {
    public const Byte PacketType = 3;

    protected SFtp SFtpInternal = null;

    public String Filename;
    /// <summary>
    /// Sent unchanged only at version 6 and up; below that only its read and write bits survive,
    /// inside the packed word.
    /// </summary>
    public SFtpConstants.AccessFlags DesiredAccess;
    /// <summary>
    /// Holds an access disposition in the bits selected by SSH_FXF_ACCESS_DISPOSITION, plus option
    /// bits such as the append flags.
    /// </summary>
    public SFtpConstants.OpenFileFlags Flags;
    public Attrs Attributes;

    // when converting the AccessFlags to OpenFileFlagsV3 we must make sure 
    // we ignore these flags and not include them in the conversion
    protected const SFtpConstants.AccessFlags OpenFileFlagsV3ReadMask = SFtpConstants.AccessFlags.ACE4_READ_DATA | 
      SFtpConstants.AccessFlags.ACE4_READ_NAMED_ATTRS | 
      SFtpConstants.AccessFlags.ACE4_READ_ATTRIBUTES |
      SFtpConstants.AccessFlags.ACE4_READ_ACL;

    /// <summary>
    /// Any of these five access bits turns on the single write bit of the packed word; reading it
    /// back gives only ACE4_WRITE_DATA.
    /// </summary>
    protected const SFtpConstants.AccessFlags OpenFileFlagsV3WriteMask = SFtpConstants.AccessFlags.ACE4_WRITE_DATA |
      SFtpConstants.AccessFlags.ACE4_WRITE_NAMED_ATTRS |
      SFtpConstants.AccessFlags.ACE4_WRITE_ATTRIBUTES |
      SFtpConstants.AccessFlags.ACE4_WRITE_ACL | SFtpConstants.AccessFlags.ACE4_WRITE_OWNER;

    /// <summary>
    /// Either append variant maps to the one packed append bit; reading it back gives
    /// SSH_FXF_APPEND_DATA, never the atomic form.
    /// </summary>
    protected const SFtpConstants.OpenFileFlags OpenFileFlagsV3AppendMask = SFtpConstants.OpenFileFlags.SSH_FXF_APPEND_DATA |
      SFtpConstants.OpenFileFlags.SSH_FXF_APPEND_DATA_ATOMIC;


    public OpenFilePayload()
      : this( null )
    {
    }

    public OpenFilePayload( SFtp sftp )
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
      // Defaults to 6 when no session is set, the same default the setter gives Attributes.
      int effectiveVersion = 6;

      if( this.SFtpInternal != null )
      {
        effectiveVersion = this.SFtpInternal.EffectiveServerVersion;
      }

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.Filename, Encoding.UTF8 ); }

      // Example: version 6 spends 8 bytes on the two words and version 3 spends 4 on the packed
      // one; the string and Attrs sizes are the same in both cases.
      if( effectiveVersion >= 6 )
      {
        unchecked { sum += 4; } // DesiredAccess is 4 bytes
        unchecked { sum += 4; } // Flags is 4 bytes
      }
      else
      {
        unchecked { sum += 4; } // Flags is 4 bytes
      }

      unchecked { sum += (UInt32)Attrs.GetSize( this.Attributes ); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      int effectiveVersion = 6;

      if( this.SFtpInternal != null )
      {
        effectiveVersion = this.SFtpInternal.EffectiveServerVersion;
      }

      base.DoRead( stream, ref count );

      this.Filename = SSHString.Read( stream, Encoding.UTF8, ref count );

      // Below version 6 the single packed word is read back and mapped to DesiredAccess and Flags.
      if( effectiveVersion >= 6 )
      {
        this.DesiredAccess = (SFtpConstants.AccessFlags)SSHUInt32.Read( stream, ref count );
        this.Flags = (SFtpConstants.OpenFileFlags)SSHUInt32.Read( stream, ref count );
      }
      else
      {
        SFtpConstants.OpenFileFlagsV3 openFileFlags = (SFtpConstants.OpenFileFlagsV3)SSHUInt32.Read( stream, ref count );
        FromOpenFileFlagsV3( openFileFlags, out this.DesiredAccess, out this.Flags );
      }

      // Attrs parses by the version the SFtp setter stored, so the session has to be set before
      // reading.
      this.Attributes.ReadPayload( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;
      int effectiveVersion = 6;

      if( this.SFtpInternal != null )
      {
        effectiveVersion = this.SFtpInternal.EffectiveServerVersion;
      }

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Filename, Encoding.UTF8, stream ); }

      if( effectiveVersion >= 6 )
      {
        unchecked { sum += (UInt32)SSHUInt32.Write( (int)this.DesiredAccess, stream ); }
        unchecked { sum += (UInt32)SSHUInt32.Write( (int)this.Flags, stream ); }
      }
      else
      {
        // Example: ACE4_READ_DATA with SSH_FXF_OPEN_OR_CREATE packs to SSH_FXF_READ |
        // SSH_FXF_CREAT.
        SFtpConstants.OpenFileFlagsV3 openFileFlags = ToOpenFileFlagsV3( this.DesiredAccess, this.Flags );
        unchecked { sum += (UInt32)SSHUInt32.Write( (int)openFileFlags, stream ); }
      }


      unchecked { sum += (UInt32)this.Attributes.WritePayload( stream ); }

      return (int)sum;
    }

    /// <summary>
    /// Packs access and flags into the single word used before version 6. It sets the read bit if
    /// any read-mask access bit is set and the write bit likewise, the append bit for either append
    /// flag, and then the creation bits that match the access disposition.
    /// </summary>
    public static SFtpConstants.OpenFileFlagsV3 ToOpenFileFlagsV3( SFtpConstants.AccessFlags desiredAccess,
      SFtpConstants.OpenFileFlags flags )
    {
      SFtpConstants.OpenFileFlagsV3 openFileFlagsV3 = (SFtpConstants.OpenFileFlagsV3)0;

      if( ( desiredAccess & OpenFileFlagsV3ReadMask ) != 0 )
      {
        openFileFlagsV3 |= SFtpConstants.OpenFileFlagsV3.SSH_FXF_READ;
      }

      if( ( desiredAccess & OpenFileFlagsV3WriteMask ) != 0 )
      {
        openFileFlagsV3 |= SFtpConstants.OpenFileFlagsV3.SSH_FXF_WRITE;
      }

      if( ( flags & OpenFileFlagsV3AppendMask ) != 0 )
      {
        openFileFlagsV3 |= SFtpConstants.OpenFileFlagsV3.SSH_FXF_APPEND;
      }

      // The disposition is a value field, not a set of bits, so it is masked out and compared
      // whole; a value the switch does not list, such as SSH_FXF_OPEN_EXISTING, adds no creation
      // bits.
      SFtpConstants.OpenFileFlags accessDisposition = flags & @SFtpConstants.OpenFileFlags.SSH_FXF_ACCESS_DISPOSITION;

      switch( accessDisposition )
      {
        case SFtpConstants.OpenFileFlags.SSH_FXF_CREATE_NEW:
          openFileFlagsV3 |= SFtpConstants.OpenFileFlagsV3.SSH_FXF_CREAT | SFtpConstants.OpenFileFlagsV3.SSH_FXF_EXCL;
          break;
        // Truncating an existing file and create-or-truncate both become CREAT|TRUNC, so reading
        // the word back gives SSH_FXF_CREATE_TRUNCATE in both cases.
        case SFtpConstants.OpenFileFlags.SSH_FXF_CREATE_TRUNCATE:
        case SFtpConstants.OpenFileFlags.SSH_FXF_TRUNCATE_EXISTING:
          openFileFlagsV3 |= SFtpConstants.OpenFileFlagsV3.SSH_FXF_CREAT | SFtpConstants.OpenFileFlagsV3.SSH_FXF_TRUNC;
          break;
        case SFtpConstants.OpenFileFlags.SSH_FXF_OPEN_OR_CREATE:
          openFileFlagsV3 |= SFtpConstants.OpenFileFlagsV3.SSH_FXF_CREAT;
          break;
      }

      return openFileFlagsV3;
    }

    /// <summary>
    /// Unpacks the pre-version-6 word into the newer pair; access comes back only as ACE4_READ_DATA
    /// or ACE4_WRITE_DATA, and the disposition is chosen by the precedence below.
    /// </summary>
    private static void FromOpenFileFlagsV3( SFtpConstants.OpenFileFlagsV3 v3,
      out SFtpConstants.AccessFlags desiredAccess, out SFtpConstants.OpenFileFlags flags )
    {
      desiredAccess = (SFtpConstants.AccessFlags)0;
      flags = (SFtpConstants.OpenFileFlags)0;

      if( ( v3 & SFtpConstants.OpenFileFlagsV3.SSH_FXF_READ ) != 0 )
        desiredAccess |= SFtpConstants.AccessFlags.ACE4_READ_DATA;
      if( ( v3 & SFtpConstants.OpenFileFlagsV3.SSH_FXF_WRITE ) != 0 )
        desiredAccess |= SFtpConstants.AccessFlags.ACE4_WRITE_DATA;
      if( ( v3 & SFtpConstants.OpenFileFlagsV3.SSH_FXF_APPEND ) != 0 )
        flags |= SFtpConstants.OpenFileFlags.SSH_FXF_APPEND_DATA;

      bool creat = ( v3 & SFtpConstants.OpenFileFlagsV3.SSH_FXF_CREAT ) != 0;
      bool trunc = ( v3 & SFtpConstants.OpenFileFlagsV3.SSH_FXF_TRUNC ) != 0;

      // EXCL counts only together with CREAT and takes priority over TRUNC; EXCL on its own falls
      // through to the later tests. Example: CREAT|TRUNC|EXCL gives SSH_FXF_CREATE_NEW, TRUNC
      // alone gives SSH_FXF_TRUNCATE_EXISTING, and no creation bits give SSH_FXF_OPEN_EXISTING.
      if( creat && ( v3 & SFtpConstants.OpenFileFlagsV3.SSH_FXF_EXCL ) != 0 )
        flags |= SFtpConstants.OpenFileFlags.SSH_FXF_CREATE_NEW;
      else if( creat && trunc )
        flags |= SFtpConstants.OpenFileFlags.SSH_FXF_CREATE_TRUNCATE;
      else if( creat )
        flags |= SFtpConstants.OpenFileFlags.SSH_FXF_OPEN_OR_CREATE;
      else if( trunc )
        flags |= SFtpConstants.OpenFileFlags.SSH_FXF_TRUNCATE_EXISTING;
      else
        flags |= SFtpConstants.OpenFileFlags.SSH_FXF_OPEN_EXISTING;
    }

    public SFtp SFtp
    {
      get { return this.SFtpInternal; }
      set
      {
        this.SFtpInternal = value;

        int version = 6;
        if( value != null )
        {
          version = value.EffectiveServerVersion;
        }

        // Recreates Attributes if it was cleared, so the version below has a target; both
        // constructors reach here with null, which gives version 6.
        if( this.Attributes == null )
        {
          this.Attributes = new Attrs();
        }
        this.Attributes.Version = version;
      }
    }
  } 
}
