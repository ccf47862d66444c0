using System;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    // helper class working with a byte array received in an SOS server reply
    // that is a binary copy of a Parameters class of a ELREVIA Safety
    // ST function block once being read off the target.
    internal class SafetyServiceReader
	{
		/// <summary>
		/// Only checked for null in CreateReaderException, where both branches throw the same
		/// exception.
		/// </summary>
		SosActiveService _service;
		ushort _unCode;
		byte[] _abyData;
		BinaryReader _rdr;

        /// <summary>
        /// Reads start at offset 0 of the reply data, in little-endian order as BinaryReader reads.
        /// </summary>
        internal SafetyServiceReader(SosActiveService service, byte[] abyReplyData) 
        {
			_service = service;
            _abyData = abyReplyData;
            _rdr = new BinaryReader(new MemoryStream(_abyData));
		}
        internal SafetyServiceReader(byte[] abyReplyData)
        {
            _service = null;
            _abyData = abyReplyData;
            _rdr = new BinaryReader(new MemoryStream(_abyData));
        }

        internal ushort Code
        {
            get { return _unCode; }
            set { _unCode = value; }
        }

        internal int DataLength
		{
			get { return _abyData.Length; }
		}

		internal byte ReadByte()
		{
			return _rdr.ReadByte();
		}
		internal Int16 ReadInt16()
		{
			return _rdr.ReadInt16();
		}
		internal UInt16 ReadUInt16()
		{
			return _rdr.ReadUInt16();
		}
		internal UInt32 ReadUInt32()
		{
			return _rdr.ReadUInt32();
		}
		/// <summary>
		/// Returns fewer bytes than asked for at the end of the data; it does not throw.
		/// </summary>
		internal byte[] ReadBytes(UInt32 count)
		{
			return _rdr.ReadBytes((int) count);
		}


		// header of each data field looks like this:
		//		UInt16  unTag		identifying short for what comes next
		//		UInt16  unLength	overall length of this blob in bytes
		private const uint BLOB_HEADER_LENGTH = 4;
		internal UInt16 ReadBlobHead(UInt16 tagWanted)
		{
            int overallBlobLen = 0;
            return ReadBlobHead(tagWanted, out overallBlobLen);
		}
        /// <summary>
        /// Returns the content length without the 4-byte header, or 0 when fewer than 4 bytes are
        /// left. On 0, overallBlobLen stays 0 and nothing has been read.
        /// </summary>
        internal UInt16 ReadBlobHead(UInt16 tagWanted, out int overallBlobLen)
		{
            overallBlobLen = 0;
			// not enough data to be have one of our tags left
			if(_rdr.BaseStream.Position + BLOB_HEADER_LENGTH > _abyData.Length)
				return 0;

			UInt16 code = _rdr.ReadUInt16();
			if(code != tagWanted)
				CreateReaderException("Unexpected field in data (code "+code.ToString()+")");
			UInt16 tot = _rdr.ReadUInt16();
			// blob must at least contain its header
			if(tot < BLOB_HEADER_LENGTH)
				CreateReaderException("Illegal field length in data ("+tot.ToString()+")");
			// blob is not 4-byte aligned
			if(tot % BLOB_HEADER_LENGTH != 0)
				CreateReaderException("Illegal field length in data ("+tot.ToString()+")");
			// blob extends overall reply
			if( _abyData.Length < tot )
				CreateReaderException("Reply contains a cut-off field (code "+tagWanted.ToString()+")");

            overallBlobLen = tot;
            // A 12-byte blob gives 8 content bytes; the 2 header fields have already been read.
            return (ushort)(tot - BLOB_HEADER_LENGTH);
        }
        
        internal void ReadStrBlob(UInt16 tagExpected, out string str)
        {
            int overallBlobLength = 0;
            ReadStrBlob(tagExpected, out str, out overallBlobLength);
        }
        /// <summary>
        /// Padding bytes inside the content are NULs and are trimmed off. Line feeds become CR LF,
        /// the reverse of GetStringUTF8 in the writer.
        /// </summary>
        internal void ReadStrBlob( UInt16 tagExpected, out string str, out int overallBlobLength )
        {
            str = string.Empty;

            UInt16 len = ReadBlobHead(tagExpected, out overallBlobLength);
            if (len != 0)
            {
                byte[] buf = _rdr.ReadBytes(len);
                System.Diagnostics.Debug.Assert(buf.Length == len);
                string stInput = System.Text.Encoding.UTF8.GetString(buf);
                str = stInput.TrimEnd('\0').Replace("\n", "\r\n");
            }
        }

        // skips the given number of alignment bytes
        internal void ReadAlign40(int fill)
        {
            // fill is the number of padding bytes to skip, not the current offset modulo 4.
            switch (fill)
            {
                case 0:
                    break;
                case 1:
                    // 1 byte of alignment data
                    _rdr.ReadByte();
                    break;
                case 2:
                    // 2 bytes of alignment data
                    _rdr.ReadUInt16();
                    break;
                case 3:
                    // 3 bytes of alignment data
                    _rdr.ReadByte();
                    _rdr.ReadUInt16();
                    break;
                default:
                    CreateReaderException("Impossible alignment offset (" + fill.ToString() + ")");
                    break;
            }
        }

        /// <summary>
        /// Always throws, so callers never go on past a failed check.
        /// </summary>
        private void CreateReaderException(string stText)
        {
            if (_service != null)
                throw new SrtsParseValidReplyException(stText);
            else
                throw new SrtsParseValidReplyException(stText);
        }
        

    }
}
