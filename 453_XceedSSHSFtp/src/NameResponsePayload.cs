/*
 * Carries a list of directory entries: header, a 4-byte entry count, each FilenameAttributesPair
 * in turn, then an optional end-of-list flag. On read, every entry is built with the server
 * version from the SFtp property, or 6 when there is none, and that version decides whether the
 * entry has a long name. The flag is written and counted only when true. If the stream ends before
 * the flag, EndOfList is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class NameResponsePayload : SFtpPayload, IRequiresSFtp
  {
    public const Byte PacketType = 104;

    protected SFtp SFtpInternal = null;

    /// <summary>
    /// DoWrite takes the count from this array's Length and loops over it, so the array must be set
    /// before writing; DoGetCurrentSize treats null as no entries.
    /// </summary>
    public FilenameAttributesPair[] FilenameAttributesPairs;
    public bool EndOfList;

    public NameResponsePayload()
      : this( null )
    {
    }

    public NameResponsePayload( SFtp sftp )
    {
      this.SFtpInternal = sftp;
    }

    public override Byte ID
    {
      get { return PacketType; }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }
      unchecked { sum += 4; } // count is 4 bytes

      if( this.FilenameAttributesPairs != null )
      {
        foreach( FilenameAttributesPair filenameAttributesPair in this.FilenameAttributesPairs )
        {
          // Each entry sizes itself by its own version, so entries built for version 3 include
          // their long name here.
          unchecked { sum += (UInt32)filenameAttributesPair.GetCurrentSize(); }
        }
      }

      if( this.EndOfList )
      {
        unchecked { sum++; }
      }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      // The count is read as unsigned so a high-bit value is not treated as negative, and the loop
      // runs exactly that many times.
      UInt32 pairCount = (UInt32)SSHUInt32.Read( stream, ref count );

      // The version is fixed once per packet, so every entry in the list parses with the same
      // layout.
      int version = 6;
      if( this.SFtpInternal != null )
      {
        version = this.SFtpInternal.EffectiveServerVersion;
      }

      // The list grows with the entries actually present in the stream rather
      // than being sized up front from the announced count.
      List<FilenameAttributesPair> pairs = new List<FilenameAttributesPair>();

      for( UInt32 i = 0; i < pairCount; ++i )
      {
        FilenameAttributesPair pair = new FilenameAttributesPair( version );
        pair.ReadPayload( stream, ref count );
        pairs.Add( pair );
      }

      // Replaces any previous array, so a reused instance does not keep entries from an earlier
      // read.
      this.FilenameAttributesPairs = pairs.ToArray();

      try
      {
        this.EndOfList = SSHBool.Read( stream, ref count );
      }
      catch( EndOfStreamException )
      {
        // in some cases (E.G. somewhere inside of the SSHString
        // class), we need to check for the EOF while checking
        // for extended data which follows this packet. Should never
        // really happen.            
      }
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      // Example: three entries with EndOfList true give, after the header, 4 count bytes, the
      // three entries and one flag byte.
      unchecked { sum += (UInt32)SSHUInt32.Write( this.FilenameAttributesPairs.Length, stream ); }

      foreach( FilenameAttributesPair filenameAttributesPair in this.FilenameAttributesPairs )
      {
        unchecked { sum += (UInt32)filenameAttributesPair.WritePayload( stream ); }
      }

      if( this.EndOfList )
      {
        unchecked { sum += (UInt32)SSHBool.Write( this.EndOfList, stream ); }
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
