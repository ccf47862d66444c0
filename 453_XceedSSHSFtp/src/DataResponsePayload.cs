/*
 * Carries the file bytes returned by a read: header, Data as an SSH string and, at version 6 or
 * later, a trailing end-of-file flag. The version comes only from the write-only SFtp property. If
 * that property is never assigned, VersionInternal stays 0 and the flag is neither read nor
 * written. The flag is sent only when true, and the size adds its byte under the same condition.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public class DataResponsePayload : SFtpPayload, IRequiresSFtp
  {
    public const Byte PacketType = 103;

    protected int VersionInternal;

    public Byte[] Data;
    public bool EOF;
    public int Offset;

    public override Byte ID
    {
      get { return PacketType; }
    }

    public SFtp SFtp
    {
      set 
      {
        int version = 6;
        if( (value) != null )
        {
          version = value.EffectiveServerVersion;
        }

        VersionInternal = version;
      }
    }

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += (UInt32)SSHString.GetSize( this.Data ); }

      if( VersionInternal >= 6 )
      {
        if( EOF )
        {
          unchecked { sum++; } // booleans only take one byte
        }
      }

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      base.DoRead( stream, ref count );

      SSHString.Read( stream, out this.Data, ref count );
      // At version 6 the flag can be absent; when the stream ends right after Data, the exception
      // is swallowed and EOF keeps its previous value.
      if( VersionInternal >= 6 )
      {
        try
        {
          EOF = SSHBool.Read( stream, ref count );
        }
        catch( EndOfStreamException )
        {
          // in some cases (E.G. somewhere inside of the SSHString
          // class), we need to check for the EOF while checking
          // for extended data which follows this packet. Should never
          // really happen.
        }        
      }
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoWrite( stream ); }

      unchecked { sum += (UInt32)SSHString.Write( this.Data, stream ); }

      if( VersionInternal >= 6 )
      {
        // Writing nothing for a false flag keeps DoWrite in step with DoGetCurrentSize, which also
        // counts the byte only when EOF is true.
        if( EOF )
        {
          unchecked { sum += (UInt32)SSHBool.Write( EOF, stream ); }
        }
      }

      return (int)sum;
    }
  } 
}
