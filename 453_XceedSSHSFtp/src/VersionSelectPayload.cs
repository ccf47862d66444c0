/*
 * Sends the version-select extended request. The constructor fixes the request name, and the
 * chosen version string follows the base extended-request fields as a UTF-8 SSH string.
 */
using System.IO;
using System.Text;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-5.5
    public class VersionSelectPayload : ExtendedRequestBasePayload
    {
        /* byte     SSH_FXP_VERSION_SELECT is handled as an SSH_FXP_EXTENDED request 
         * (see SFtpConstants class)  */
        public string VersionFromList;

        public VersionSelectPayload()
        {
            this.ExtendedRequest = "version-select";
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += (uint)SSHString.GetSize(this.VersionFromList, Encoding.UTF8); //required
            return (int)size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            // Reading follows the write order, base fields first and then the version string, so
            // it parses the same layout DoWrite produces.
            this.VersionFromList = SSHString.Read( stream, Encoding.UTF8, ref count ); //required
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += (uint)base.DoWrite( stream );
            count += ( uint )SSHString.Write( this.VersionFromList, Encoding.UTF8, stream );
            return ( int )count;
        }
    }
}
