/*
 * Describes a write request made of a handle, a 64-bit file offset and a data string. Writing
 * sends only the DataCount bytes that start at DataOffset in Data, so a larger buffer can be
 * reused, and the size counts DataCount bytes to match. Reading fills Handle, Offset and Data but
 * leaves DataOffset and DataCount unchanged.
 */
using System;
using System.IO;

using Xceed.SSH.Core;

namespace Xceed.SSH.SFtp
{
    // https://tools.ietf.org/html/draft-ietf-secsh-filexfer-13#section-6.4
    public class WriteFilePayload : SFtpPayload
    {
        /* byte         SSH_FXP_WRITE     (see SFtpConstans class) */
        public const byte PacketType = 6;
        public const int BaseSize = 13;

        public byte[] Handle;                                       /* string       handle */
        public long Offset;                                         /* uint64      offset */
        public byte[] Data;                                         /* string      data */
        public int DataOffset;
        public int DataCount;          

        public override byte ID
        {
            get
            {
                return WriteFilePayload.PacketType;
            }
        }

        protected override int DoGetCurrentSize()
        {
            uint size = 0;
            size += (uint)base.DoGetCurrentSize();
            size += ( uint )SSHString.GetSize( this.Handle );
            size += SSHUInt64.Size; // Uint64 Size
            // The size uses DataCount, not Data.Length. For example, a 32768-byte buffer with
            // DataCount 1000 is counted as a 1000-byte data string.
            size += ( uint )SSHString.GetSize( this.Data, this.DataCount );
            return ( int )size;
        }

        protected override void DoRead( Stream stream, ref int count )
        {
            base.DoRead( stream, ref count );
            SSHString.Read( stream, out this.Handle, ref count );
            this.Offset = SSHUInt64.Read(stream, ref count);
            SSHString.Read( stream, out this.Data, ref count);
        }

        protected override int DoWrite( Stream stream )
        {
            uint count = 0;
            count += ( uint )base.DoWrite( stream );
            count += ( ( UInt32 )SSHString.Write( this.Handle, stream ) );
            count += ( ( UInt32 )SSHUInt64.Write( this.Offset, stream ) );
            count += ( ( UInt32 )SSHString.Write( this.Data, this.DataOffset, this.DataCount, stream ) );
            return ( int )count;
        }
    }
}
