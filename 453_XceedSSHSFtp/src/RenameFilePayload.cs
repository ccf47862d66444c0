/*
 * Encodes the rename request as old path, new path and, only for a version of 6 or higher, a
 * 32-bit flags word. The version comes from the SFtp setter, which has to run before sizing,
 * reading or writing. Otherwise VersionInternal stays 0 and the flags are neither counted, read
 * nor written. Sizing and writing apply the same version test, so the computed size matches the
 * bytes produced.
 */
using System;
using System.IO;
using System.Text;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-6.5
    public class RenameFilePayload : SFtpPayload, IRequiresSFtp
    {
        /* byte      SSH_FXP_RENAME    (see SFtpConstans class) */
        public const byte PacketType = 18;
        
        protected int VersionInternal;
        public string OldPath;                                  /* string      oldpath */
        public string NewPath;                                  /* string      newpath */
        public SFtpConstants.RenameFlags Flags;                         /* uint32      flags*/

        public override byte ID
        {
            get
            {
                return RenameFilePayload.PacketType;
            }
        }

        public SFtp SFtp
        {
            set
            {
                // With no session the version defaults to 6, which includes the flags field. A
                // session reporting version 3 yields the two path strings only.
                int version = value != null ? value.EffectiveServerVersion : 6;

                this.VersionInternal = version;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += (uint)SSHString.GetSize(this.OldPath, Encoding.UTF8); //required
            size += (uint)SSHString.GetSize(this.NewPath, Encoding.UTF8); //required

            if (this.VersionInternal >= 6)
            {
                size += (uint)SSHUInt32.Size;
            }
            return (int)size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            this.OldPath = SSHString.Read( stream, Encoding.UTF8, ref count);
            this.NewPath = SSHString.Read( stream, Encoding.UTF8, ref count);

            if ( this.VersionInternal >= 6 )
            {
                // The uint32 is cast straight to RenameFlags without validation, so unknown bits
                // from the peer are kept as they are.
                this.Flags = ( SFtpConstants.RenameFlags )SSHUInt32.Read( stream, ref count );
            }
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += ( uint )base.DoWrite( stream );
            count += ( uint )SSHString.Write(this.OldPath, Encoding.UTF8, stream );
            count += (uint)SSHString.Write(this.NewPath, Encoding.UTF8, stream );

            if( this.VersionInternal >= 6 )
            {
                // If Flags was never assigned, it holds the enum's zero value and is written as 0.
                count += ( uint )SSHUInt32.Write( ( int )this.Flags, stream );
            }
            return ( int )count;
        }
    }
}
