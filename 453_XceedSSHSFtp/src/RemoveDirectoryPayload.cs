/*
 * Carries the single path of a remove-directory request. The size, read and write steps each
 * handle the base payload's part first and then the path as a UTF-8 SSH string. All three must
 * keep the same field order so that the computed size agrees with the bytes written and read.
 */
using System.IO;
using System.Text;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-8.3
    public class RemoveDirectoryPayload : SFtpPayload
    {
        /* byte     SSH_FXP_RMDIR    (see SFtpConstans class) */
        public const byte PacketType = 15;
        public string Path;                                         /* string    path */

        public override byte ID
        {
            get
            {
                return RemoveDirectoryPayload.PacketType;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += ( uint )SSHString.GetSize( this.Path, Encoding.UTF8 );
            return ( int )size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            this.Path = SSHString.Read( stream, Encoding.UTF8, ref count );
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += (uint)base.DoWrite( stream );
            // The byte total is summed as uint and cast back to int, the same pattern each payload
            // here uses for its reported count.
            count += ( uint )SSHString.Write( this.Path, Encoding.UTF8, stream );
            return ( int )count;
        }
    }
}
