/*
 * Describes one directory entry: a file name, an optional long listing name and an Attrs block.
 * The version passed to the constructor sets the layout. At version 3 or below, Longname sits
 * between Filename and Attributes. Above 3 it is left out of the wire data and set to empty on
 * read. Size, read and write each apply the same test, so the counted and written bytes match.
 */
using System;
using System.IO;
using System.Text;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class FilenameAttributesPair : SSHPayload
  {
    public int Version;
    public String Filename;
    public String Longname;
    public Attrs Attributes;

    public FilenameAttributesPair( int version )
    {
      this.Version = version;
      this.Attributes = new Attrs();
    }

    public static int GetSize( FilenameAttributesPair filenameAttributesPair )
    {
      return filenameAttributesPair.GetCurrentSize();
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)SSHString.GetSize( this.Filename, Encoding.UTF8 ); }

      if( this.Version <= 3 )
      {
        unchecked { sum += (UInt32)SSHString.GetSize( this.Longname, Encoding.UTF8 ); }
      }

      unchecked { sum += (UInt32)this.Attributes.GetCurrentSize(); }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      this.Filename = SSHString.Read( stream, Encoding.UTF8, ref count );

      if( this.Version <= 3 )
      {
        this.Longname = SSHString.Read( stream, Encoding.UTF8, ref count );
      }
      else
      {
        this.Longname = String.Empty;
      }

      // Attrs parses according to its own Version, so that version is set to this entry's version
      // before reading; size and write use whatever version Attributes already holds.
      this.Attributes.Version = this.Version;
      this.Attributes.ReadPayload( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)SSHString.Write( this.Filename, Encoding.UTF8, stream ); }

      if( this.Version <= 3 )
      {
        unchecked { sum += (UInt32)SSHString.Write( this.Longname, Encoding.UTF8, stream ); }
      }

      unchecked { sum += (UInt32)this.Attributes.WritePayload( stream ); }

      return (int)sum;
    }
  } 
}
