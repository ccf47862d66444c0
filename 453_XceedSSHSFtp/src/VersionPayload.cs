/*
 * Handles the version message, which derives from SFtpPayloadBase; its DoRead and DoWrite call no
 * base method. Reading takes the version number, then collects extension name/data pairs into two
 * parallel lists until the stream ends. Sizing and writing cover only the version number; the
 * extension lists are filled by DoRead alone.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-4.1
    public class VersionPayload : SFtpPayloadBase
    {
        /* byte     SSH_FXP_VERSION  (see SFtpConstans class) */
        public const byte PacketType = 2;

        public int Version;                                         /* uint32       version */
        public List<string> Extensions;                             /* 
                                                                       string       extension-name
                                                                       string       extension-data
                                                                       ...
                                                                       string       extension-name
                                                                       string       extension-data
                                                                     * */
        public List<byte[]> ExtensionData;

        public VersionPayload()
        {
            this.Extensions = new List<string>();
            this.ExtensionData = new List<byte[]>();
        }

        public override byte ID
        {
            get
            {
                return VersionPayload.PacketType;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += SSHUInt32.Size; //required
            return ( int )size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            this.Version = SSHUInt32.Read( stream, ref count );

            // Both lists are cleared so that reading again into the same instance doesn't append
            // to earlier results. Index i of Extensions pairs with index i of ExtensionData.
            this.Extensions.Clear();
            this.ExtensionData.Clear();

            try
            {
                while( true )
                {
                    // Names are decoded as ASCII and the data is kept as raw bytes. The loop ends
                    // only through EndOfStreamException. If the stream ends between a name and its
                    // data, Extensions holds one more entry than ExtensionData.
                    string extensionName = SSHString.Read( stream, Encoding.ASCII, ref count );
                    this.Extensions.Add( extensionName );
                    byte[] extensionData;
                    SSHString.Read( stream, out extensionData, ref count );
                    this.ExtensionData.Add( extensionData );
                }
            }
            catch( EndOfStreamException )
            {
                //that's ok.   It just means that there is no extra extensions to parse!
            }
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += ( uint )SSHUInt32.Write( this.Version, stream );
            return ( int )count;
        }
    }
}
