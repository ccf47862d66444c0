/*
 * Builds the setstat request: a UTF-8 path followed by an Attrs block that sizes, reads and writes
 * itself. The SFtp setter stores the session and copies its effective server version into
 * Attributes.Version, using 6 when no session is given. It first creates an Attrs if none exists.
 * The version lives on the Attrs instance, so replacing Attributes after the setter runs leaves
 * the new instance with whatever Version it already had.
 */
using System;
using System.IO;
using System.Text;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-6.6
    public class SetFileAttributesPayload : SFtpPayload, IRequiresSFtp
    {
        /* byte    SSH_FXP_SETSTAT  (see SFtpConstans class) */
        public const byte PacketType = 9;
        
        protected SFtp SFtpInternal;
        public string Path;                     /* string    path (UTF-8 encoded) */
        public Attrs Attributes;

        public SetFileAttributesPayload()
        {
            Attributes = new Attrs();
        }

        /// <summary>
        /// The given Attrs reference is used as is. A null argument leaves Attributes null until
        /// the SFtp setter creates a fresh one.
        /// </summary>
        public SetFileAttributesPayload(Attrs attrs)
        {
            Attributes = attrs;
        }

        public override byte ID
        {
            get
            {
                return SetFileAttributesPayload.PacketType;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += (uint)SSHString.GetSize(this.Path, Encoding.UTF8); //required
            size += (uint)Attrs.GetSize(Attributes); //required
            return (int)size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            this.Path = SSHString.Read( stream, Encoding.UTF8, ref count );
            // The attributes are read into the existing Attrs instance rather than into a new one.
            this.Attributes.ReadPayload( stream, ref count );
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += (uint)base.DoWrite( stream );
            count += (uint)SSHString.Write( this.Path, Encoding.UTF8, stream );
            count += (uint)this.Attributes.WritePayload( stream );
            return ( int )count;
        }

        public SFtp SFtp
        {
            get
            {
                return this.SFtpInternal;
            }
            set
            {
                this.SFtpInternal = value;

                int version = value != null ? value.EffectiveServerVersion : 6;

                if (this.Attributes == null )
                    this.Attributes = new Attrs();

                this.Attributes.Version = version;
            }
        }
    }
}
