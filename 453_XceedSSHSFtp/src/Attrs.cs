/*
 * Holds SFTP file attributes and converts them to and from the wire, using a version 3 layout when
 * Version is 3 or less and a richer layout otherwise. Writing and sizing pick their flag set the
 * same way: ForcedValidAttributeFlags when it holds a value, otherwise flags generated from
 * whichever properties are non-null. Because of this, GetSize agrees with the bytes DoWrite emits.
 * Reading fills the properties from the flags found on the stream and stores those flags in
 * ValidAttributeFlags. Static helpers turn times into counts relative to
 * SFtpConstants.ReferenceDateTime, and map V3 permission words to and from the item type and
 * readonly attribute used by later versions.
 */
using System;
using Xceed.SSH.Core;
using System.IO;
using Xceed.SSH.SFtp;
using System.Text;

namespace Xceed.SSH.SFtp
{
  /// <summary>
  /// Attributes live in public fields, and a null field means the attribute is absent. The flag
  /// generators rely on this, so setting a field to a value is what makes it go out on the next
  /// write.
  /// </summary>
  public class Attrs : SSHPayload, IRequiresSFtp
  {                  
    /// <summary>
    /// The only file attribute bit that a V3 permission word can express. DoReadV3 reports exactly
    /// this bit as valid, and DoWriteV3 assumes it is valid when ValidFileAttributes is null.
    /// </summary>
    public const SFtpConstants.FileAttributeBits ValidFileAttributesV3 = SFtpConstants.FileAttributeBits.SSH_FILEXFER_ATTR_FLAGS_READONLY;

    /// <summary>
    /// Starts at Version 6 with an unknown Type and every optional attribute null, so the generated
    /// flags stay None until a property is set.
    /// </summary>
    public Attrs( )
    {
      this.Initialize();
    }

    /// <summary>
    /// The flags given here are kept as forced flags. They replace generation from non-null
    /// properties whenever the object is sized or written.
    /// </summary>
    public Attrs( SFtpConstants.ValidAttributeFlags validAttributes )
    {
      this.Initialize();
      this.ForcedValidAttributeFlags = validAttributes;
    }

    /// <summary>
    /// Copies field by field. The Extensions array is cloned, but Array.Clone is shallow, so both
    /// instances share the same ExtensionPair objects. AccessControlList is copied as the same
    /// array reference. SFtpInternal is not copied and stays null.
    /// </summary>
    public Attrs( Attrs attrs )
    {
      this.Initialize();
      this.Version                   = attrs.Version;
      this.ForcedValidAttributeFlags = attrs.ForcedValidAttributeFlags;
      this.ValidAttributeFlags       = attrs.ValidAttributeFlags;
      this.Type                      = attrs.Type;
      this.Size                      = attrs.Size;
      this.AllocationSize            = attrs.AllocationSize;
      this.Owner                     = attrs.Owner;
      this.Group                     = attrs.Group;
      this.Permissions               = attrs.Permissions;
      this.AccessDateTime            = attrs.AccessDateTime;
      this.CreateDateTime            = attrs.CreateDateTime;
      this.ModifyDateTime            = attrs.ModifyDateTime;
      this.CDateTime                 = attrs.CDateTime;
      this.AccessControlList         = attrs.AccessControlList;
      this.FileAttributes            = attrs.FileAttributes;
      this.ValidFileAttributes       = attrs.ValidFileAttributes;
      this.TextHint                  = attrs.TextHint;
      this.MimeType                  = attrs.MimeType;
      this.LinkCount                 = attrs.LinkCount;
      this.UntranslatedName          = attrs.UntranslatedName;
      this.Uid                       = attrs.Uid;
      this.Gid                       = attrs.Gid;
      this.Extensions                = ( attrs.Extensions != null ) ? (ExtensionPair[])attrs.Extensions.Clone() : null;
    }

    /// <summary>
    /// Version 6 selects the V4-and-up paths. Any Version of 3 or less switches every read, write,
    /// size and ToString call to the V3 layout.
    /// </summary>
    private void Initialize()
    {
      this.Version = 6;
      this.Type = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_UNKNOWN;
    }

    /// <summary>
    /// Reads or toggles the sub-second bit in ValidAttributeFlags. DoWrite and DoGetCurrentSize
    /// take their flags from ForcedValidAttributeFlags or regenerate them, so changing this value
    /// does not by itself change what is written.
    /// </summary>
    public bool UsesSubSeconds
    {
      get
      {
        return ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES ) != 0;
      }
      set
      {
        if( value )
          this.ValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES;
        else
          this.ValidAttributeFlags &= ~SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES;
      }
    }

    /// <summary>
    /// Resets every attribute to absent and drops the forced flags, so later writes generate flags
    /// from scratch. Version, Uid, Gid and the SFtp link keep their values.
    /// </summary>
    public void Clear()
    {
      this.ForcedValidAttributeFlags    = null;
      this.ValidAttributeFlags          = SFtpConstants.ValidAttributeFlags.None;
      this.Type                         = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_UNKNOWN;
      this.Size                         = null;
      this.AllocationSize               = null;
      this.Owner                        = null;
      this.Group                        = null;
      this.Permissions                  = null;
      this.AccessDateTime               = null;
      this.CreateDateTime               = null;
      this.ModifyDateTime               = null;
      this.CDateTime                    = null;
      this.AccessControlList            = null;
      this.FileAttributes               = null;
      this.ValidFileAttributes          = null;
      this.TextHint                     = null;
      this.MimeType                     = null;
      this.LinkCount                    = null;
      this.UntranslatedName             = null;
      this.Extensions                   = null;
    }

    /// <summary>
    /// Builds V3 flags from the properties that hold values. Both Uid and Gid are needed to set
    /// UIDGID.
    /// </summary>
    protected SFtpConstants.ValidAttributeFlags GenerateValidAttributesFlagsValueV3()
    {
      SFtpConstants.ValidAttributeFlags result = SFtpConstants.ValidAttributeFlags.None;

      uint sizeToReturn = 0;

      if( this.Size != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE;
        sizeToReturn += 8;
      }

      // For example, Uid = 1000 with Gid null leaves UIDGID off, so DoWriteV3 writes neither id.
      if( ( this.Uid != null ) && ( this.Gid != null ) )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID;
        sizeToReturn += 8;
      }

      // Only Permissions decides this flag. DoWriteV3 then rebuilds the permission word from Type,
      // Permissions and FileAttributes; a null Permissions adds no rwx bits.
      if( this.Permissions != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS;
      }

      // Either time alone enables ACMODTIME. DoWriteV3 then writes both times, and a null time
      // goes out as 0 because ToSSHTime maps null to the reference time.
      if( ( this.AccessDateTime != null ) || ( this.ModifyDateTime != null ) )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME;
      }

      if( this.Extensions != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED;
      }
      
      return result;
    }

    protected SFtpConstants.ValidAttributeFlags GenerateValidAttributesFlagsValueV3( SFtpConstants.ValidAttributeFlags validAttributeFlags )
    {
      return this.GenerateValidAttributesFlagsValueV3( validAttributeFlags, true, null );
    }

    /// <summary>
    /// Turns any flag set, including one meant for later versions, into a V3 set in three steps.
    /// First it maps MODIFYTIME and BITS onto the V3 flags that carry them. Then it optionally
    /// drops flags whose backing property is null, tracing each drop. Finally it masks away every
    /// bit V3 has no field for. For example, MODIFYTIME | BITS | CREATETIME with FileAttributes set
    /// becomes ACMODTIME | PERMISSIONS.
    /// </summary>
    protected SFtpConstants.ValidAttributeFlags GenerateValidAttributesFlagsValueV3( SFtpConstants.ValidAttributeFlags validAttributeFlags
                                                                                   , bool filterPropertiesWithoutValues
                                                                                   , ISSHTraceWriter traceWriter )
    {
      SFtpConstants.ValidAttributeFlags result = validAttributeFlags;

      // make sure to set the flags for all properties that don't have their dedicated flag in V3
      if( ( result & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MODIFYTIME ) != 0 )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME;
      }

      // BITS maps to PERMISSIONS because V3 carries the readonly attribute inside the permission
      // word.
      if( ( result & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_BITS ) != 0 )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS;
      }

      // we need to filter out all flag for which the property doesn't have a value
      if( filterPropertiesWithoutValues )
      {
        if( ( ( result & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 ) && ( this.Size == null ) )
        {
          if( traceWriter != null )
          {
            traceWriter.WriteLine( "Attrs: Size is marked as valid but doesn't have a value" );
          }

          result &= ~SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE;
        }

        // A missing id on either side clears UIDGID, since V3 writes both ids together. Each
        // missing id gets its own trace line.
        if( ( result & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID ) != 0 )
        {
          if( this.Uid == null )
          {
            if( traceWriter != null )
            {
              traceWriter.WriteLine( "Attrs: Uid is marked as valid but doesn't have a value" );
            }

            result &= ~SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID;
          }

          if( this.Gid == null )
          {
            if( traceWriter != null )
            {
              traceWriter.WriteLine( "Attrs: Gid is marked as valid but doesn't have a value" );
            }
            result &= ~SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID;
          }
        }

        // The permission flag is kept only when FileAttributes holds a value, whether or not
        // Permissions does.
        if( ( ( result & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 ) && ( this.FileAttributes == null ) )
        {
          if( traceWriter != null )
          {
            traceWriter.WriteLine( "Attrs: FileAttributes is marked as valid but doesn't have a value" );
          }

          result &= ~SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS;
        }
      }
      
      // Masking runs after filtering, so it also strips bits with no V3 field, such as CREATETIME
      // or CTIME, that no mapping above consumed. ACMODTIME and EXTENDED are kept without checking
      // their properties.
      result = result & (   SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE 
                          | SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID 
                          | SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS 
                          | SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME 
                          | SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED );         

      return result;
    }

    /// <summary>
    /// Builds V4-and-up flags with one flag per non-null property. Owner or Group alone enables
    /// OWNERGROUP. Any of the four times also turns on SUBSECOND_TIMES, which makes each time 12
    /// bytes on the wire instead of 8.
    /// </summary>
    protected SFtpConstants.ValidAttributeFlags GenerateValidAttributesFlagsValue()
    {
      SFtpConstants.ValidAttributeFlags result = SFtpConstants.ValidAttributeFlags.None;

      uint sizeToReturn = 0;

      if( this.Size != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE;
        sizeToReturn += 8;
      }

      if( this.AllocationSize != null)
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ALLOCATION_SIZE;
        sizeToReturn += 8;
      }

      if( ( this.Owner != null ) || ( this.Group != null ) )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_OWNERGROUP;
        sizeToReturn += (uint)(SSHString.GetSize( this.Owner, Encoding.UTF8 ) );
      }

      if( this.Permissions != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS;
      }

      if( this.AccessDateTime != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME;
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES; // always use subseconds on producing
      }

      if( this.CreateDateTime != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CREATETIME;
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES; // always use subseconds on producing
      }

      if( this.ModifyDateTime != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MODIFYTIME;
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES; // always use subseconds on producing
      }

      if( this.CDateTime != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CTIME;
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES; // always use subseconds on producing
      }

      if( this.AccessControlList != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACL;
      }

      if( this.FileAttributes != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_BITS;
      }

      if( this.TextHint != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_TEXT_HINT;
      }

      if( this.MimeType != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MIME_TYPE;
      }

      if( this.LinkCount != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_LINK_COUNT;
      }

      if( this.UntranslatedName != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UNTRANSLATED_NAME;
      }

      if( this.Extensions != null )
      {
        result |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED;
      }

      return result;
    }

    /// <summary>
    /// Static form of the instance size. A null argument throws NullReferenceException.
    /// </summary>
    public static int GetSize( Attrs attrs )
    {
      return attrs.GetCurrentSize();
    }

    /// <summary>
    /// Sizes the V3 layout with the same flag derivation DoWriteV3 uses, so the count matches the
    /// bytes written. It counts 4 for the flags, 8 for size, 8 for both ids, 4 for permissions, 8
    /// for the two 32-bit times, and 4 plus each pair's size for extensions. For example, Size and
    /// Permissions alone give 4 + 8 + 4 = 16.
    /// </summary>
    protected int DoGetCurrentSizeV3()
    {
      SFtpConstants.ValidAttributeFlags computedValidAttributeFlags = SFtpConstants.ValidAttributeFlags.None;
      
      // ** Attributes ************
      SFtpConstants.ValidAttributeFlags actualValidAttributeFlags = SFtpConstants.ValidAttributeFlags.None;

      uint sizeToReturn = 0;

      // find out what attribues we need to write to the stream
      if( this.ForcedValidAttributeFlags != null )
      {
        // Forced flags still pass through V3 mapping, filtering and masking, so sizing never
        // counts a field that DoWriteV3 would leave out.
        actualValidAttributeFlags = this.GenerateValidAttributesFlagsValueV3( (SFtpConstants.ValidAttributeFlags)this.ForcedValidAttributeFlags );
      }
      else
      {
        actualValidAttributeFlags = this.GenerateValidAttributesFlagsValueV3();
      }

      sizeToReturn += 4; // UInt proper to V3

      // Size
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE;
        sizeToReturn += 8;
      }

      // Uid and Gid
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID;
        sizeToReturn += 8;
      }

      // Permissions
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS;
        sizeToReturn += 4;
      }

      // AccessDateTime and ModifyDateTime
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME;
        sizeToReturn += 8;
      }

      // Extensions
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED;
        sizeToReturn += 4; // count of extension pairs

        // When EXTENDED survives here, Extensions must be non-null, because the loop walks the
        // array to add each pair's own size.
        foreach( ExtensionPair extensionPair in this.Extensions )
        {
          sizeToReturn += (uint)ExtensionPair.GetSize( extensionPair );
        }
      }

      return (int)sizeToReturn;
    }

    /// <summary>
    /// V4-and-up layout: 4 bytes of flags plus 1 type byte, then each present field. Forced flags
    /// are taken as they are, without V3-style filtering. Every time field is counted as 8 bytes,
    /// plus 4 when the flags include sub-second times, as generated flags always do. For example,
    /// size plus modify time give 4 + 1 + 8 + 12 = 25 bytes.
    /// </summary>
    protected override int DoGetCurrentSize()
    {
      // Versions of 3 or less take the V3 size; every other version falls through to the layout
      // below.
      if( this.Version <= 3 )
      {
        return this.DoGetCurrentSizeV3();
      }

      SFtpConstants.ValidAttributeFlags computedValidAttributeFlags = SFtpConstants.ValidAttributeFlags.None;
      
      // ** Attributes ************
      SFtpConstants.ValidAttributeFlags actualValidAttributeFlags = SFtpConstants.ValidAttributeFlags.None;

      uint sizeToReturn = 0;

      // find out what attribues we need to write to the stream
      if( this.ForcedValidAttributeFlags != null )
      {
        // Forced flags are used unchanged in this layout, so each field they name must hold a
        // value for DoWrite, which reads the property's Value.
        actualValidAttributeFlags =  (SFtpConstants.ValidAttributeFlags)this.ForcedValidAttributeFlags;
      }
      else
      {
        actualValidAttributeFlags = this.GenerateValidAttributesFlagsValue();
      }

      sizeToReturn += 4; // UInt proper to V4 and up

      // Type
      sizeToReturn += 1; // byte

      // Size
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE;
        sizeToReturn += 8;
      }

      // AllocationSize
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ALLOCATION_SIZE ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ALLOCATION_SIZE;
        sizeToReturn += 8;
      }


      // Owner and Group
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_OWNERGROUP ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_OWNERGROUP;
        sizeToReturn += (uint)(SSHString.GetSize( this.Owner, Encoding.UTF8 ));
        sizeToReturn += (uint)(SSHString.GetSize( this.Group, Encoding.UTF8 ));
      }

      // Permissions
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS;
        sizeToReturn += 4;
      }

      // One flag sets the width of all four time fields together: 8 bytes each without it, 12 with
      // it.
      bool useSubSeconds = ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES ) != 0;

      // AccessDateTime
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME;
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES;
        sizeToReturn += 8;
        if( useSubSeconds )
          sizeToReturn += 4;
      }
      
      // CreateDateTime
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CREATETIME ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CREATETIME;
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES;
        sizeToReturn += 8;
        if( useSubSeconds )
          sizeToReturn += 4;
      }

      // ModifyDateTime
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MODIFYTIME ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MODIFYTIME;
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES;
        sizeToReturn += 8;
        if( useSubSeconds )
          sizeToReturn += 4;
      }

      // CDateTime
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CTIME ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CTIME;
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES;
        sizeToReturn += 8;
        if( useSubSeconds )
          sizeToReturn += 4;
      }

      // AccessControlList
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACL ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACL;
        sizeToReturn += (uint)(SSHString.GetSize( this.AccessControlList ));
      }

      // FileAttributes
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_BITS ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_BITS;
        // Two 32-bit words, FileAttributes followed by ValidFileAttributes, as DoWrite emits them.
        sizeToReturn += 4;
        sizeToReturn += 4;
      }

      // TextHint
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_TEXT_HINT ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_TEXT_HINT;
        // TextHint is a single raw byte.
        sizeToReturn += 1;
      }

      // MimeType
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MIME_TYPE ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MIME_TYPE;
        // MIME type is measured with ASCII, matching the encoding DoWrite and DoRead use for it.
        sizeToReturn += (uint)(SSHString.GetSize( this.MimeType, Encoding.ASCII ));
      }

      // LinkCount
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_LINK_COUNT ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_LINK_COUNT;
        sizeToReturn += 4; 
      }

      // UntranslatedName
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UNTRANSLATED_NAME ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UNTRANSLATED_NAME;
        sizeToReturn += (uint)(SSHString.GetSize( this.UntranslatedName, Encoding.UTF8 ));
      }

      // Extensions
      if( ( actualValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED ) != 0 )
      {
        computedValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED;
        sizeToReturn += 4; // count of extension pairs

        foreach( ExtensionPair extensionPair in this.Extensions )
        {
          sizeToReturn += (uint)ExtensionPair.GetSize( extensionPair );
        }
      }

      return (int)sizeToReturn;
    }

    /// <summary>
    /// Reads V3 attributes in wire order: flags, size, uid and gid, permissions, the two times,
    /// then extensions. Besides the raw values it derives V4-style data, Type and the readonly bit.
    /// It also adds BITS and MODIFYTIME to ValidAttributeFlags, so code checking those flags sees
    /// the converted values. Fields whose flag is absent keep their previous values.
    /// </summary>
    protected void DoReadV3( Stream stream, ref int count )
    {
      this.ValidAttributeFlags = (SFtpConstants.ValidAttributeFlags)SSHUInt32.Read( stream, ref count );

      // V3 has no type byte, so Type stays unknown unless a permission word supplies file-type
      // bits.
      this.Type = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_UNKNOWN;

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 )
        this.Size = SSHUInt64.Read( stream, ref count );
      
      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID ) != 0 )
      {
        this.Uid = SSHUInt32.Read( stream, ref count );
        this.Gid = SSHUInt32.Read( stream, ref count );
      }
      
      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 )
      {
        this.Permissions = SSHUInt32.Read( stream, ref count );
        // The file-type bits of the permission word decide Type; a word with no recognised type
        // bits gives REGULAR.
        this.Type = Attrs.ToItemType( (int)this.Permissions );

        SFtpConstants.AttributesPermissionsV3 permissions = (SFtpConstants.AttributesPermissionsV3)this.Permissions;

        // Readonly is set when the owner may read but not write. ValidFileAttributes then claims
        // only that bit, since V3 cannot express any other.
        this.FileAttributes = Attrs.ToFileAttributeBits( permissions );
        this.ValidFileAttributes = SFtpConstants.FileAttributeBits.SSH_FILEXFER_ATTR_FLAGS_READONLY;

        this.ValidAttributeFlags |= SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_BITS;
      }

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME ) != 0 )
      {
        // Access time comes first, then modify time, each as a 32-bit count of seconds with no
        // fraction.
        this.AccessDateTime = Attrs.FromSSHTimeV3( stream, ref count );
        this.ModifyDateTime = Attrs.FromSSHTimeV3( stream, ref count );

        this.ValidAttributeFlags |= (   SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME 
                                      | SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MODIFYTIME );
      }

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED ) != 0 )
      {
        // The count is a uint32. CreateExtensionPairs rejects counts the remaining stream cannot
        // hold before any array is allocated.
        uint extensionsCount = (uint)SSHUInt32.Read( stream, ref count );
        
        this.Extensions = Attrs.CreateExtensionPairs( stream, extensionsCount );
        foreach( ExtensionPair pair in this.Extensions )
        {
          pair.ReadPayload( stream, ref count );
        }
      }
    }

    /// <summary>
    /// Allocates empty pairs for the caller to fill with ReadPayload. On a seekable stream with 40
    /// bytes left after the count, up to 5 pairs pass and 6 throw InvalidDataException.
    /// Non-seekable streams only get the int.MaxValue bound.
    /// </summary>
    private static ExtensionPair[] CreateExtensionPairs( Stream stream, uint extensionsCount )
    {
      // each extension pair holds at least two length-prefixed strings (4 bytes each)
      if( ( extensionsCount > int.MaxValue )
        || ( stream.CanSeek && ( extensionsCount > ( stream.Length - stream.Position ) / 8 ) ) )
        throw new InvalidDataException( "The extension count exceeds the available attribute data." );

      ExtensionPair[] pairs = new ExtensionPair[ extensionsCount ];
      for( int i = 0; i < pairs.Length; i++ )
        pairs[ i ] = new ExtensionPair();

      return pairs;
    }

    /// <summary>
    /// Masks the word with S_IFMT and compares what remains against each file-type constant.
    /// Permission bits never affect the result, and unmatched type bits fall back to REGULAR.
    /// </summary>
    public static SFtpConstants.ItemType ToItemType( int v3Permissions )
    {
      SFtpConstants.ItemType result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_REGULAR;
      uint fileTypeBits = (uint)( v3Permissions & (int)SFtpConstants.AttributesPermissionsV3.S_IFMT );

      if( fileTypeBits == (uint)SFtpConstants.AttributesPermissionsV3.S_IFSOCK )
      {
        result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_SOCKET;
      }
      else if( fileTypeBits == (uint)SFtpConstants.AttributesPermissionsV3.S_IFLNK )
      {
        result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_SYMLINK;
      }
      else if( fileTypeBits == (uint)SFtpConstants.AttributesPermissionsV3.S_IFREG )
      {
        result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_REGULAR;
      }
      else if( fileTypeBits == (uint)SFtpConstants.AttributesPermissionsV3.S_IFBLK )
      {
        result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_BLOCK_DEVICE;
      }
      else if( fileTypeBits == (uint)SFtpConstants.AttributesPermissionsV3.S_IFDIR )
      {
        result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_DIRECTORY;
      }
      else if( fileTypeBits == (uint)SFtpConstants.AttributesPermissionsV3.S_IFCHR )
      {
        result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_CHAR_DEVICE;
      }
      else if( fileTypeBits == (uint)SFtpConstants.AttributesPermissionsV3.S_IFIFO )
      {
        result = SFtpConstants.ItemType.SSH_FILEXFER_TYPE_FIFO;
      }

      return result;
    }

    /// <summary>
    /// Inverse of ToItemType for the seven known types. UNKNOWN and any other type give 0, so no
    /// file-type bits are written.
    /// </summary>
    public static SFtpConstants.AttributesPermissionsV3 FromItemType( SFtpConstants.ItemType itemType )
    {
      SFtpConstants.AttributesPermissionsV3 result = (SFtpConstants.AttributesPermissionsV3)0;

      if( itemType == SFtpConstants.ItemType.SSH_FILEXFER_TYPE_SOCKET )
      {
        result = SFtpConstants.AttributesPermissionsV3.S_IFSOCK;
      }
      else if( itemType == SFtpConstants.ItemType.SSH_FILEXFER_TYPE_SYMLINK )
      {
        result = SFtpConstants.AttributesPermissionsV3.S_IFLNK;
      }
      else if( itemType == SFtpConstants.ItemType.SSH_FILEXFER_TYPE_REGULAR )
      {
        result = SFtpConstants.AttributesPermissionsV3.S_IFREG;
      }
      else if( itemType == SFtpConstants.ItemType.SSH_FILEXFER_TYPE_BLOCK_DEVICE )
      {
        result = SFtpConstants.AttributesPermissionsV3.S_IFBLK;
      }
      else if( itemType == SFtpConstants.ItemType.SSH_FILEXFER_TYPE_DIRECTORY )
      {
        result = SFtpConstants.AttributesPermissionsV3.S_IFDIR;
      }
      else if( itemType == SFtpConstants.ItemType.SSH_FILEXFER_TYPE_CHAR_DEVICE )
      {
        result = SFtpConstants.AttributesPermissionsV3.S_IFCHR;
      }
      else if( itemType == SFtpConstants.ItemType.SSH_FILEXFER_TYPE_FIFO )
      {
        result = SFtpConstants.AttributesPermissionsV3.S_IFIFO;
      }

      return result;
    }

    /// <summary>
    /// Reads a signed 64-bit second count and, when sub-seconds are on, a 32-bit nanosecond field.
    /// This is the layout the stream overload of ToSSHTime writes.
    /// </summary>
    public static DateTime FromSSHTime( Stream stream, ref int count, bool useSubSeconds )
    {
      DateTime dateTime;
      long seconds = SSHInt64.Read( stream, ref count );
      int nanoSeconds = 0;
      if( useSubSeconds )
      {
        nanoSeconds = SSHUInt32.Read( stream, ref count );
      }

      dateTime = Attrs.FromSSHTime( seconds, nanoSeconds );
      return dateTime;
    }

    /// <summary>
    /// V3 times are 32 bits wide. The int read here binds to the int overload of FromSSHTime, which
    /// treats the value as unsigned.
    /// </summary>
    public static DateTime FromSSHTimeV3( Stream stream, ref int count )
    {
      DateTime dateTime;
      int seconds = SSHUInt32.Read( stream, ref count );

      dateTime = Attrs.FromSSHTime( seconds );
      return dateTime;
    }

    public static DateTime FromSSHTime( long seconds )
    {
      return Attrs.FromSSHTime( seconds, 0 );
    }

    /// <summary>
    /// Adds the seconds plus the fraction to ReferenceDateTime and converts the UTC result to local
    /// time. Nanoseconds are checked as unsigned, so -1 becomes 4294967295 and is rejected with
    /// ArgumentOutOfRangeException. A value of 500000000 adds half a second.
    /// </summary>
    public static DateTime FromSSHTime( long seconds, int nanoseconds )
    {      
      uint tempNanoseconds = (uint)nanoseconds;
      if( tempNanoseconds > 999999999 )
        throw new ArgumentOutOfRangeException( "nanosecond value cannot be larger than 999,999,999" );

      double nano = 0.000000001 * tempNanoseconds;
      double seconds2 = seconds;
      seconds2 += nano;

      DateTime dateTime = SFtpConstants.ReferenceDateTime;
      dateTime = dateTime.AddSeconds( seconds2 );

      // convert to local time
      dateTime = TimeZoneInfo.ConvertTimeFromUtc( dateTime, TimeZoneInfo.Local );

      return dateTime;
    }

    /// <summary>
    /// The cast through uint reads the 32-bit field as unsigned. An int of -1 becomes 4294967295
    /// seconds after the reference time, not one second before it.
    /// </summary>
    public static DateTime FromSSHTime( int seconds )
    {      
      double seconds2 = (uint)seconds;

      DateTime dateTime = SFtpConstants.ReferenceDateTime;
      dateTime = dateTime.AddSeconds( seconds2 );

      // convert to local time
      dateTime = TimeZoneInfo.ConvertTimeFromUtc( dateTime, TimeZoneInfo.Local );

      return dateTime;
    }

    /// <summary>
    /// Writes int64 seconds, then the nanoseconds as uint32 only when sub-seconds are on. That is
    /// 12 or 8 bytes, matching DoGetCurrentSize.
    /// </summary>
    public static void ToSSHTime( DateTime? dateTime, bool useSubSeconds, Stream stream, ref int count )
    {
      long seconds;
      int  nanoseconds;

      ToSSHTime( dateTime, out seconds, out nanoseconds );

      SSHInt64.Write( seconds, stream, ref count );

      if( useSubSeconds )
      {
        SSHUInt32.Write( nanoseconds, stream, ref count );
      }
    }

    /// <summary>
    /// Writes one 32-bit second count, dropping any fraction of a second.
    /// </summary>
    public static void ToSSHTimeV3( DateTime? dateTime, Stream stream, ref int count )
    {
      int seconds;

      ToSSHTime( dateTime, out seconds );

      SSHUInt32.Write( seconds, stream, ref count );
    }

    /// <summary>
    /// Returns whole seconds only; the nanosecond part is discarded.
    /// </summary>
    public static long ToSSHTime( DateTime? dateTime )
    {
      long seconds;
      int nanoseconds;

      ToSSHTime( dateTime, out seconds, out nanoseconds );

      return seconds;
    }

    /// <summary>
    /// A null time maps to the reference time, giving 0 seconds and 0 nanoseconds. Local and
    /// unspecified times are treated as local and converted to UTC first. The fraction left after
    /// truncation becomes nanoseconds: 12.25 seconds gives seconds = 12 and nanoseconds =
    /// 250000000.
    /// </summary>
    public static void ToSSHTime( DateTime? dateTime, out long seconds, out int nanoseconds )
    {
      if( dateTime == null )
        dateTime = SFtpConstants.ReferenceDateTime;
      else if( dateTime.Value.Kind != DateTimeKind.Utc )
        dateTime = TimeZoneInfo.ConvertTimeToUtc( dateTime.Value );

      DateTime referenceDateTime = SFtpConstants.ReferenceDateTime;
      TimeSpan diff = dateTime.Value - referenceDateTime;
      double sec = diff.TotalSeconds;

      seconds = (long)sec;
      uint miliseconds = (uint)(  ( sec - seconds )
                                * 1000000000 ); //nanoseconds per second

      nanoseconds = (int)miliseconds;

      if( miliseconds > 999999999 )
        throw new ArgumentOutOfRangeException( "nanosecond value cannot be larger than 999,999,999" );

    }

    /// <summary>
    /// Same conversion as the long overload, but truncated through uint to fit the V3 32-bit field.
    /// A null time gives 0.
    /// </summary>
    public static void ToSSHTime( DateTime? dateTime, out int seconds )
    {
      if( dateTime == null )
        dateTime = SFtpConstants.ReferenceDateTime;
      else if( dateTime.Value.Kind != DateTimeKind.Utc )
        dateTime = TimeZoneInfo.ConvertTimeToUtc( dateTime.Value );

      DateTime referenceDateTime = SFtpConstants.ReferenceDateTime;

      TimeSpan diff = dateTime.Value - referenceDateTime;
      double sec = diff.TotalSeconds;

      uint s = (uint)sec;

      seconds = (int)s;
    }

    /// <summary>
    /// Only the readonly bit can be derived from a V3 word. S_IRUSR alone yields READONLY, while
    /// S_IRUSR | S_IWUSR yields 0.
    /// </summary>
    public static SFtpConstants.FileAttributeBits ToFileAttributeBits( SFtpConstants.AttributesPermissionsV3 v3Permissions )
    {
      SFtpConstants.FileAttributeBits result = (SFtpConstants.FileAttributeBits)0;

      // readonly only when the user can read but not write
      if( ( ( v3Permissions & SFtpConstants.AttributesPermissionsV3.S_IRUSR ) != 0 ) && ( ( v3Permissions & SFtpConstants.AttributesPermissionsV3.S_IWUSR ) == 0 ) )
      {
        result |= SFtpConstants.FileAttributeBits.SSH_FILEXFER_ATTR_FLAGS_READONLY;
      }

      // no other attributes are used setting the v3 permissions

      return result;
    }

    /// <summary>
    /// Builds the permission part of a V3 word. It keeps only the nine rwx bits of permissions, or
    /// 0 when null. If READONLY is both valid and set, it then grants group and others read access
    /// and removes their write access. Owner bits stay as given. For example, owner rw and group rw
    /// with readonly give owner rw, group r and others r.
    /// </summary>
    public static SFtpConstants.AttributesPermissionsV3 FromFileAttributeBits( SFtpConstants.FileAttributeBits validBits, int? permissions, SFtpConstants.FileAttributeBits bits )
    {
      SFtpConstants.AttributesPermissionsV3 result = (SFtpConstants.AttributesPermissionsV3)0;

      if( ( permissions != null ) )
      {
        result = (SFtpConstants.AttributesPermissionsV3)permissions;
      }

      // we only keep the bits that we can modify
      result = result & (   SFtpConstants.AttributesPermissionsV3.S_IRUSR 
                          | SFtpConstants.AttributesPermissionsV3.S_IWUSR 
                          | SFtpConstants.AttributesPermissionsV3.S_IXUSR 
                          | SFtpConstants.AttributesPermissionsV3.S_IRGRP 
                          | SFtpConstants.AttributesPermissionsV3.S_IWGRP 
                          | SFtpConstants.AttributesPermissionsV3.S_IXGRP 
                          | SFtpConstants.AttributesPermissionsV3.S_IROTH 
                          | SFtpConstants.AttributesPermissionsV3.S_IWOTH 
                          | SFtpConstants.AttributesPermissionsV3.S_IXOTH );

      // keep only the bits that are valid
      bits = validBits & bits;

      // only take the valid and useful bits, we ignore the rest
      if( ( bits & SFtpConstants.FileAttributeBits.SSH_FILEXFER_ATTR_FLAGS_READONLY ) != 0 )
      {
        result |= (   SFtpConstants.AttributesPermissionsV3.S_IRGRP 
                    | SFtpConstants.AttributesPermissionsV3.S_IROTH ); // if readonly, only read access

        // remove write access from group and others
        result &= ~(   SFtpConstants.AttributesPermissionsV3.S_IWGRP
                     | SFtpConstants.AttributesPermissionsV3.S_IWOTH );
      }

      return result;
    }

    /// <summary>
    /// Reads the V4-and-up layout in the field order DoWrite uses. Each field is read only when its
    /// flag is set; fields without a flag keep their previous values.
    /// </summary>
    protected override void DoRead( Stream stream, ref int count )
    {
      if( this.Version <= 3 )
      {
        this.DoReadV3( stream, ref count );
        return;
      }

      this.ValidAttributeFlags = (SFtpConstants.ValidAttributeFlags)SSHUInt32.Read( stream, ref count );
      // The type byte is always present in this layout, unlike in V3.
      this.Type = (SFtpConstants.ItemType)SSHByte.Read( stream, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 )
        this.Size = SSHUInt64.Read( stream, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ALLOCATION_SIZE ) != 0 )
        this.AllocationSize = SSHUInt64.Read( stream, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_OWNERGROUP ) != 0 )
      {
        this.Owner = SSHString.Read( stream, Encoding.UTF8, ref count );
        this.Group = SSHString.Read( stream, Encoding.UTF8, ref count );
      }

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 )
        this.Permissions = SSHUInt32.Read( stream, ref count );

      // One flag decides whether all four times carry a nanosecond field.
      bool useSubSeconds = ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES ) != 0;

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME ) != 0 )
        this.AccessDateTime = FromSSHTime( stream, ref count, useSubSeconds );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CREATETIME ) != 0 )
        this.CreateDateTime = FromSSHTime( stream, ref count, useSubSeconds );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MODIFYTIME ) != 0 )
        this.ModifyDateTime = FromSSHTime( stream, ref count, useSubSeconds );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CTIME ) != 0 )
        this.CDateTime = FromSSHTime( stream, ref count, useSubSeconds );

      // The access control list is read as raw bytes straight into the field.
      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACL ) != 0 )
        SSHString.Read( stream, out this.AccessControlList, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_BITS ) != 0 )
      {
        this.FileAttributes = (SFtpConstants.FileAttributeBits)SSHUInt32.Read( stream, ref count );
        this.ValidFileAttributes = (SFtpConstants.FileAttributeBits)SSHUInt32.Read( stream, ref count );
      }

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_TEXT_HINT ) != 0 )
        this.TextHint = SSHByte.Read( stream, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MIME_TYPE ) != 0 )
        this.MimeType = SSHString.Read( stream, Encoding.ASCII, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_LINK_COUNT ) != 0 )
        this.LinkCount = SSHUInt32.Read( stream, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UNTRANSLATED_NAME ) != 0 )
        this.UntranslatedName = SSHString.Read( stream, Encoding.UTF8, ref count );

      if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED ) != 0 )
      {
        uint extensionsCount = (uint)SSHUInt32.Read( stream, ref count );
        
        this.Extensions = Attrs.CreateExtensionPairs( stream, extensionsCount );
        foreach( ExtensionPair pair in this.Extensions )
        {
          pair.ReadPayload( stream, ref count );
        }
      }
    }

    /// <summary>
    /// Writes the V3 layout and returns the number of bytes written. Without forced flags, the
    /// generated set is also stored in ValidAttributeFlags. Forced flags are mapped and filtered
    /// for output but not stored. Fields follow the order DoReadV3 expects.
    /// </summary>
    protected int DoWriteV3( Stream stream )
    {
      int count = 0;

      SFtpConstants.ValidAttributeFlags validAttributes;
      if( this.ForcedValidAttributeFlags != null )
      {
        validAttributes = this.GenerateValidAttributesFlagsValueV3( ((SFtpConstants.ValidAttributeFlags)this.ForcedValidAttributeFlags) );
      }
      else
      {
        validAttributes = this.ValidAttributeFlags = this.GenerateValidAttributesFlagsValueV3();
      }

      SSHUInt32.Write( (int)validAttributes, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 )
        SSHUInt64.Write( this.Size.Value, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID ) != 0 )
      {
        SSHUInt32.Write( this.Uid.Value, stream, ref count );
        SSHUInt32.Write( this.Gid.Value, stream, ref count );
      }

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 )
      {
        // The permission word is rebuilt rather than copied: file-type bits from Type are OR'ed
        // with the rwx bits of Permissions, adjusted for readonly. With ValidFileAttributes null,
        // readonly counts as valid; with FileAttributes null, no readonly change is made. For
        // example, Type DIRECTORY with Permissions holding owner rwx gives S_IFDIR with owner rwx.
        SFtpConstants.AttributesPermissionsV3 v3Permissions = FromItemType( this.Type );
        SFtpConstants.AttributesPermissionsV3 v3Permissions2 = FromFileAttributeBits( this.ValidFileAttributes ?? SFtpConstants.FileAttributeBits.SSH_FILEXFER_ATTR_FLAGS_READONLY, this.Permissions, this.FileAttributes ?? (SFtpConstants.FileAttributeBits)0 );

        v3Permissions |= v3Permissions2;

        SSHUInt32.Write( (int)v3Permissions, stream, ref count );
      }

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME ) != 0 )
      {
        // Both times are written even when only one is set; the null one goes out as 0.
        ToSSHTimeV3( this.AccessDateTime, stream, ref count );
        ToSSHTimeV3( this.ModifyDateTime, stream, ref count );
      }

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED ) != 0 )
      {
        SSHUInt32.Write( this.Extensions.Length, stream, ref count );
        foreach( var extensionPair in this.Extensions )
        {
          extensionPair.WritePayload( stream, ref count );
        }
      }

      return count;
    }

    /// <summary>
    /// Writes the V4-and-up layout and returns the byte count. Forced flags go out unchanged, while
    /// generated flags are also stored in ValidAttributeFlags. Each field that the flags name must
    /// have its property set, because the writes read its Value or cast the nullable.
    /// </summary>
    protected override int DoWrite( Stream stream )
    {
      if( this.Version <= 3 )
      {
        return this.DoWriteV3( stream );
      }

      int count = 0;

      SFtpConstants.ValidAttributeFlags validAttributes;
      if( this.ForcedValidAttributeFlags != null )
      {
        validAttributes = (SFtpConstants.ValidAttributeFlags)this.ForcedValidAttributeFlags;
      }
      else
      {
        validAttributes = this.ValidAttributeFlags = this.GenerateValidAttributesFlagsValue();
      }

      SSHUInt32.Write( (int)validAttributes, stream, ref count );
      // Type is always written as one byte, even when it is UNKNOWN.
      SSHByte.Write( (byte)this.Type, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 )
        SSHUInt64.Write( this.Size.Value, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ALLOCATION_SIZE ) != 0 )
        SSHUInt64.Write( this.AllocationSize.Value, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_OWNERGROUP ) != 0 )
      {
        SSHString.Write( this.Owner, Encoding.UTF8, stream, ref count );
        SSHString.Write( this.Group, Encoding.UTF8, stream, ref count );
      }

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 )
        SSHUInt32.Write( this.Permissions.Value, stream, ref count );

      // As in sizing, one flag sets the width of all four times.
      bool useSubSeconds = ( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SUBSECOND_TIMES ) != 0 );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME ) != 0 )
        ToSSHTime( this.AccessDateTime, useSubSeconds, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CREATETIME ) != 0 )
        ToSSHTime( this.CreateDateTime, useSubSeconds, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MODIFYTIME ) != 0 )
        ToSSHTime( this.ModifyDateTime, useSubSeconds, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_CTIME ) != 0 )
        ToSSHTime( this.CDateTime, useSubSeconds, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACL ) != 0 )
        SSHString.Write( this.AccessControlList, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_BITS ) != 0 )
      {
        SSHUInt32.Write( (int)this.FileAttributes, stream, ref count );
        SSHUInt32.Write( (int)this.ValidFileAttributes, stream, ref count );
      }

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_TEXT_HINT ) != 0 )
        SSHByte.Write( (byte)this.TextHint, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_MIME_TYPE ) != 0 )
        SSHString.Write( this.MimeType, Encoding.ASCII, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_LINK_COUNT ) != 0 )
        SSHUInt32.Write( (int)this.LinkCount, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UNTRANSLATED_NAME ) != 0 )
        SSHString.Write( this.UntranslatedName, Encoding.UTF8, stream, ref count );

      if( ( validAttributes & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED ) != 0 )
      {
        SSHUInt32.Write( this.Extensions.Length, stream, ref count );
        foreach( ExtensionPair extensionPair in this.Extensions )
        {
          extensionPair.WritePayload( stream, ref count );
        }
      }

      return count;
    }

    /// <summary>
    /// Only traces. Without a trace writer it returns at once, and for versions above 3 it checks
    /// nothing.
    /// </summary>
    public void Validate( ISSHTraceWriter traceWriter )
    {
      if( traceWriter == null )
        return;

      if( this.Version <= 3 )
      {
        this.ValidateV3( traceWriter );
      }
    }

    protected void ValidateV3( ISSHTraceWriter traceWriter )
    {
      // Runs the filtering flag builder only for its trace lines; the result is discarded and no
      // field changes. With no forced flags it passes None, so no line is traced.
      this.GenerateValidAttributesFlagsValueV3( this.ForcedValidAttributeFlags ?? SFtpConstants.ValidAttributeFlags.None, true, traceWriter  );
    }

    /// <summary>
    /// Gives detail only for the V3 form, listing the fields whose flags are set in
    /// ValidAttributeFlags. For other versions the text is just the prefix.
    /// </summary>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder( "Attrs " );

      if( this.Version <= 3 )
      {
        stringBuilder.Append( "v3:" );

        stringBuilder.AppendFormat( " valid : '{0}'", this.ValidAttributeFlags );

        if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_SIZE ) != 0 )
          stringBuilder.AppendFormat( " size: '{0}'", this.Size );

        if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_UIDGID ) != 0 )
          stringBuilder.AppendFormat( " uid/gid: '{0}/{1}'", this.Uid, this.Gid );

        if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_PERMISSIONS ) != 0 )
        {
          SFtpConstants.AttributesPermissionsV3 permissions = (SFtpConstants.AttributesPermissionsV3)this.Permissions;

          stringBuilder.AppendFormat( " type: '{0}' p: '{1}'", this.Type, permissions );
        }

        if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_ACMODTIME ) != 0 )
          stringBuilder.AppendFormat( " ac: '{0}' mod: '{1}'", this.AccessDateTime, this.ModifyDateTime );

        if( ( this.ValidAttributeFlags & SFtpConstants.ValidAttributeFlags.SSH_FILEXFER_ATTR_EXTENDED ) != 0 )
        {
          foreach( var extension in this.Extensions )
          {
            stringBuilder.AppendFormat( " ext: '{0}'", extension.ExtensionName );
          }
        }
      }

      return stringBuilder.ToString();
    }

		/// <summary>
		/// Gets and sets the SFtp instance held in SFtpInternal. Neither Clear nor the copy
		/// constructor carries it over.
		/// </summary>
		public SFtp SFtp
		{
			get
			{
				return this.SFtpInternal;
			}
			set
			{
				this.SFtpInternal = value;
			}
		}
    
    protected SFtp SFtpInternal = null;

    /// <summary>
    /// 3 or less selects the V3 layout for reads, writes, sizing and ToString; any higher value
    /// selects the later layout.
    /// </summary>
    public int Version ;
    /// <summary>
    /// When non-null, decides which fields are sized and written, in place of the non-null
    /// properties.
    /// </summary>
    public SFtpConstants.ValidAttributeFlags? ForcedValidAttributeFlags;
    /// <summary>
    /// Holds the flags from the last read, or the last generated set stored by a write without
    /// forced flags.
    /// </summary>
    public SFtpConstants.ValidAttributeFlags ValidAttributeFlags ;
    public SFtpConstants.ItemType Type ;
    public Int64? Size;
    public Int64? AllocationSize;
    public string Owner;
    public string Group;
    /// <summary>
    /// Raw permission word. After a V3 read it still includes the file-type bits.
    /// </summary>
    public int? Permissions;
    public DateTime? AccessDateTime;
    public DateTime? CreateDateTime;
    public DateTime? ModifyDateTime;
    public DateTime? CDateTime;
    /// <summary>
    /// Written and read as an SSH byte string with no text encoding.
    /// </summary>
    public byte[] AccessControlList;
    /// <summary>
    /// Meaningful only together with ValidFileAttributes, which says which of these bits carry
    /// information.
    /// </summary>
    public SFtpConstants.FileAttributeBits? FileAttributes;
    public SFtpConstants.FileAttributeBits? ValidFileAttributes;
    public byte? TextHint;
    public string MimeType;
    public int? LinkCount;
    public string UntranslatedName;
    public ExtensionPair[] Extensions;

    /// <summary>
    /// Used only in V3, where the two ids are sized and written as a pair, so both must be set for
    /// either to go out.
    /// </summary>
    public int? Uid;
    public int? Gid;
    
  }
}
