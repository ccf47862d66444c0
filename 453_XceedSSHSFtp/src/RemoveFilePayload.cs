/*
 * Carries the one filename of a file-removal request, encoded as a UTF-8 SSH string after whatever
 * the base SFtpPayload contributes. Size, read and write follow the same base-then-filename order.
 * A change to one of the three needs the matching change in the other two.
 */
using System.IO;
using System.Text;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-8.2
    public class RemoveFilePayload : SFtpPayload
    {
        /* byte     SSH_FXP_REMOVE    (see SFtpConstans class) */
        public const byte PacketType = 13;
        public string Filename;                                     /* string    filename (UTF-8 encoded) */

        public override byte ID
        {
            get
            {
                return RemoveFilePayload.PacketType;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += ( uint )SSHString.GetSize( this.Filename, Encoding.UTF8 );
            return ( int )size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            // The filename is the only field after the base part. There is no version-dependent
            // tail like the one in the rename or realpath payloads.
            this.Filename = SSHString.Read( stream, Encoding.UTF8, ref count );
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += (uint)base.DoWrite( stream );
            count += ( uint )SSHString.Write( this.Filename, Encoding.UTF8, stream );
            return ( int )count;
        }
    }
}
