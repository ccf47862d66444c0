/*
 * Adds the 4-byte RequestID that follows the length prefix in request and response payloads. It
 * also provides a helper that resolves the server version, defaulting to 6 when no session is
 * given. Derived payloads call these methods first and then append their own fields.
 */
using System;
using System.IO;
using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
  public abstract class SFtpPayload : SFtpPayloadBase
  {
    public int RequestID;

    protected override int DoGetCurrentSize()
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)base.DoGetCurrentSize(); }

      unchecked { sum += 4; } // RequestID is 4 bytes

      return (int)sum;
    }

    protected override void DoRead( Stream stream, ref int count )
    {
      this.RequestID = Xceed.SSH.Core.SSHUInt32.Read( stream, ref count );
    }

    protected override int DoWrite( Stream stream )
    {
      UInt32 sum = 0;

      unchecked { sum += (UInt32)SSHUInt32.Write( this.RequestID, stream ); }

      return (int)sum;
    }

    /// <summary>
    /// Used by the version-aware payloads so that they all fall back to 6 in the same way.
    /// </summary>
    public static int GetEffectiveSFtpVersion( SFtp sftp )
    {
      int effectiveVersion = 6;

      if( sftp != null )
      {
        effectiveVersion = sftp.EffectiveServerVersion;        
      }

      return effectiveVersion;
    }
  } 
}
