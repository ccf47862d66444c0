using System;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    // helper class to create requests to a SOS server that is a binary copy of 
    // a Parameters class of a ELREVIA Safety ST function block being written to
    // the target.
    internal class SafetyServiceWriter
	{
        #region private fields
		// needed to encode strings
		BinaryWriter _wrAsUTF8;
		/// <summary>
		/// All writes go to the stream's current position; only Write(offset, value) moves it.
		/// </summary>
		MemoryStream _msReqData;
		// header of each data field looks like this:
		//		UInt16  unTag		identifying short for what comes next
		//		UInt16  unLength	overall length of this blob in bytes
		private const uint BLOB_HEADER_LENGTH = 4; 
        #endregion

        #region constructor
        internal SafetyServiceWriter()
		{
			_msReqData = new MemoryStream();
			_wrAsUTF8 = new BinaryWriter(_msReqData, System.Text.Encoding.UTF8);
		}		
        #endregion
        
        internal uint Length
		{
			get { return (uint) _msReqData.Length; }
		}

		internal byte[] GetBuffer()
		{
			return _msReqData.ToArray();
		}

		internal void Write(byte byVal)
		{
			_wrAsUTF8.Write(byVal);
		}

		internal void Write(UInt16 usVal)
		{
			_wrAsUTF8.Write(usVal);
		}
		internal void Write(UInt32 uiVal)
		{
			_wrAsUTF8.Write(uiVal);
		}
        // write a UInt32 and revert to current file position afterwards
        internal void Write(UInt32 uiOffset, UInt32 uiVal )
        {
            long n = _msReqData.Position;
            
            // Write(offset, value) leaves the position at the end of the new value if that is past
            // the old position, which can happen when the offset is near the end.
            _msReqData.Seek( uiOffset, SeekOrigin.Begin );
            _wrAsUTF8.Write( uiVal );
            if( _msReqData.Position < n )
                _msReqData.Seek( n, SeekOrigin.Begin );
        }

        internal void Write(byte[] buffer)
		{
			_wrAsUTF8.Write(buffer);
		}
		internal void Write(byte[] buffer, UInt32 uiLen)
		{
            _wrAsUTF8.Write(buffer, 0, (int)uiLen);
		}
		/// <summary>
		/// Pads to the stream length, not the position, with zeros. For example, length 5 gets 3
		/// zero bytes, making it 8.
		/// </summary>
		internal void WriteAlign40()
		{
			long nOffset = _msReqData.Length;
			switch(nOffset % BLOB_HEADER_LENGTH )
			{
				case 0: 
					// _msReqData.Length is aligned at 4*, nothing to do
					break;
				case 1: 
					// 3 bytes of alignment data needed
					_wrAsUTF8.Write(Convert.ToByte(0));
					_wrAsUTF8.Write(Convert.ToUInt16(0));;
					break;
				case 2: 
					// 2 bytes of alignment data needed
					_wrAsUTF8.Write(Convert.ToUInt16(0));;
					break;
				case 3: 
					// 1 byte of alignment data needed
					_wrAsUTF8.Write(Convert.ToByte(0));
					break;
			}
		}

		// a blob is a block of data that the ELREVIA SOS server writes into a 
		// ELREVIA Safety data area. Each blob has one header consisting of
		// two 16 bit fields, where the first indicates what type of blob 
		// it is (string, time, ...). The second field is set to the overall
		// size of the blob in bytes, header included, with the content
		// padded up to a 32 bit boundary.
        internal static UInt32 GetBlobSize(int contentsize)
        {
            int nContentOver = 0;
            // does the content planned to send end on a 32-bit boundary?
            if (contentsize % 4 == nContentOver)
                nContentOver = contentsize;
            else
                nContentOver = (int)(contentsize + (4 - (contentsize % 4)));
            UInt32 blobsize = (uint)(BLOB_HEADER_LENGTH + nContentOver);
            if (0xFFFF < blobsize)
                throw new SrtsParseValidReplyException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            return blobsize;
        }

		internal void WriteStrBlob(UInt16 tag, string s)
		{
			byte[] s8 = GetStringUTF8(s);

			_wrAsUTF8.Write(tag);
			// The +1 counts the NUL terminator written below; "abc" gives 3+1=4 content bytes and
			// a blob of 8.
			_wrAsUTF8.Write(Convert.ToUInt16(GetBlobSize(s8.Length + 1) ));
			_wrAsUTF8.Write((s8));
			_wrAsUTF8.Write(Convert.ToByte(0));
			WriteAlign40();
			return;
		}
		
        /// <summary>
        /// CR LF becomes LF before encoding; null and empty give an empty array.
        /// </summary>
        internal byte[] GetStringUTF8(string s)
		{
			if(s == null || s == string.Empty)
				s = "";
			else
				s = s.Replace("\r\n", "\n");
			byte[] aby = System.Text.Encoding.UTF8.GetBytes(s);
			return aby;
		}

		internal void WriteMemBlob(UInt16 tag, byte[] aby)
		{
			_wrAsUTF8.Write(tag);
			// length specified in block
			_wrAsUTF8.Write(Convert.ToUInt16(GetBlobSize(aby.Length) ));
			// should this block be empty
			if(aby.Length != 0)
			{
				// content
				_wrAsUTF8.Write(aby);
				WriteAlign40();
			}
			return;
		}
        /// <summary>
        /// Writes only content and padding, with no header; the caller writes the header.
        /// </summary>
        internal void WriteMemBlob(byte[] aby)
        {
            // should this block be empty
            if (aby.Length != 0)
            {
                // content
                _wrAsUTF8.Write(aby);
                WriteAlign40();
            }
        }

    }
}
