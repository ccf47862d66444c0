/*
 * Represents a status reply: a 32-bit status code, a UTF-8 message and an ASCII language tag, in
 * that order after the base payload. All three fields are counted, read and written
 * unconditionally, with no dependence on the negotiated version. Sizing therefore assumes both
 * strings are present.
 */
using System.IO;
using System.Text;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-9.3
    public class StatusResponsePayload : SFtpPayload
    {
        /* byte    SSH_FXP_STATUS   (see SFtpConstans class) */
        public const byte PacketType = 101;
        public SFtpConstants.StatusResponse Code;                  /* uint32    error/status code */
        public string Message;                                  /* string    error message (UTF-8 encoded) */
        public string LanguageTag;                              /* string    language tag as defined in [RFC-3066] */

        public override byte ID
        {
            get
            {
                return StatusResponsePayload.PacketType;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += SSHUInt32.Size; //required
            size += (uint)SSHString.GetSize( this.Message, Encoding.UTF8 );    //required
            // The language tag uses ASCII here and in both read and write. Switching only one of
            // the three to another encoding would let the computed size and the written bytes
            // disagree for non-ASCII tags.
            size += (uint)SSHString.GetSize( this.LanguageTag, Encoding.ASCII );    //required
            return ( int )size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            // The code is cast to StatusResponse without checking that it is a defined member, so
            // codes outside the enum are kept as raw numeric values.
            this.Code = ( SFtpConstants.StatusResponse )SSHUInt32.Read( stream, ref count );
            this.Message = SSHString.Read( stream, Encoding.UTF8, ref count );
            this.LanguageTag = SSHString.Read( stream, Encoding.ASCII, ref count);
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += (uint)base.DoWrite( stream );
            count += ( uint )SSHUInt32.Write( (int)this.Code, stream);
            count += ( uint )SSHString.Write( this.Message, Encoding.UTF8, stream );
            count += (uint )SSHString.Write( this.LanguageTag, Encoding.ASCII, stream );
            return ( int )count;
        }
    }
}
