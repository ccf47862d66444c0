/*
 * Serializes and parses the realpath request. The original path is always handled; an optional
 * control byte and compose paths follow only when the version taken from the SFtp setter is 6 or
 * higher. DoGetCurrentSize, DoRead and DoWrite all apply the same version test, so the SFtp
 * property must be set before sizing, reading or writing. If it is never set, VersionInternal
 * stays 0 and only the original path is handled. The size counts the control byte whenever a
 * control value or any compose path exists, which matches what DoWrite emits.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-10.10
    public class RealPathPayload : SFtpPayload, IRequiresSFtp
    {
        /* byte     SSH_FXP_REALPATH                (see SFtpConstans class) */
        /*          ControlByte and compose-path are sent with VERSION 6 and higher */
        public const byte PacketType = 16;

        protected int VersionInternal;
        public string OriginalPath;                             /* string     original-path (UTF-8 encoded canonical string) */
        public Nullable<SFtpConstants.RealPathControl> ControlByte;
        public List<string> ComposePaths;                       /* string     compose path 1 (UTF-8 encoded canonical string)
                                                                   string     compose path 2 (UTF-8 encoded canonical string)
                                                                   string     compose path 2 (UTF-8 encoded canonical string)
                                                                   ... */

        public RealPathPayload()
        {
            this.ComposePaths = new List<string>();
        }

        public override byte ID
        {
            get
            {
                return RealPathPayload.PacketType;
            }
        }

        public SFtp SFtp
        {
            set
            {
                // A null SFtp falls back to version 6, so the extended fields are enabled unless a
                // session reports an older server version.
                int version = value != null ? value.EffectiveServerVersion : 6;

                this.VersionInternal = version;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += (uint)SSHString.GetSize( this.OriginalPath, Encoding.UTF8 );

            if( this.VersionInternal >= 6 )
            {
                if( this.ControlByte.HasValue || this.ComposePaths.Count > 0 )
                    size += (uint)SSHByte.Size;

                foreach( string s in this.ComposePaths )
                {
                    size += (uint)SSHString.GetSize( s, Encoding.UTF8 );
                }
            }

            return ( int )size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            this.OriginalPath = SSHString.Read( stream, Encoding.UTF8, ref count );

            if (this.VersionInternal >= 6)
            {
                // The byte is cast to RealPathControl without checking that it is a defined
                // member. ComposePaths is cleared so paths from an earlier read of this instance
                // don't carry over.
                this.ControlByte = (SFtpConstants.RealPathControl)SSHByte.Read(stream, ref count);
                this.ComposePaths.Clear();
                try
                {
                    // Only one compose path read is attempted, so at most one path ends up in the
                    // list. An EndOfStreamException from that read leaves the list empty.
                    string path = SSHString.Read(stream, Encoding.UTF8, ref count);
                    this.ComposePaths.Add(path);
                }
                catch (EndOfStreamException)
                {
                    //that's ok.   It just means that there is no extra paths to parse!
                }
            }

        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += (uint)base.DoWrite( stream );
            count += ( uint )SSHString.Write( this.OriginalPath, Encoding.UTF8, stream );

            if( this.VersionInternal >= 6 )
            {
                // When ControlByte is null but compose paths are present, the value 1 is written
                // in its place, so the paths are still preceded by a control byte. With neither,
                // nothing follows the original path, which matches DoGetCurrentSize.
                if( this.ControlByte.HasValue )
                    count += ( uint )SSHByte.Write( ( byte )this.ControlByte.Value, stream );
                else if( this.ComposePaths.Count > 0 )
                {
                    count += ( uint )SSHByte.Write( 1, stream );
                }

                foreach( string path in this.ComposePaths )
                {
                    count += ( uint )SSHString.Write( path, Encoding.UTF8, stream );
                }
            }

            return ( int )count;
        }
    }
}
