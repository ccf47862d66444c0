/*
 * Collects the payload of a custom service request in memory, together with the SRTS address and
 * service number that DeviceService.InitCustomService uses to create the service and attach
 * GetBuffer's bytes. Writes go through a BinaryWriter, so numbers are little-endian. Stream-based
 * writes, Parent and WriteTo throw.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using System.Text;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    internal class SafetyCustomServiceWriter : ICustomServiceWriter
    {
        private int _nMaxContentSize = 0;
        private byte _bySrtsAddress;
        private ushort _usCustomService;
        private MemoryStream _streamRequestData;
        private System.IO.BinaryWriter _writer;

        /// <summary>
        /// iMaxContentSize only sets the stream's starting capacity; a value above int.MaxValue
        /// turns negative in the cast and makes the MemoryStream constructor throw.
        /// </summary>
        internal SafetyCustomServiceWriter(byte bySrtsAddress, ushort usCstSrv, UInt32 iMaxContentSize)
        {
            _bySrtsAddress = bySrtsAddress;
            _usCustomService = usCstSrv;
            _nMaxContentSize = (int)iMaxContentSize;
            _streamRequestData = new MemoryStream(_nMaxContentSize);
            _writer = new BinaryWriter(_streamRequestData, Encoding.UTF8);
        }
        internal byte SrtsAddress
        {
            get
            {
                return _bySrtsAddress;
            }
        }
        internal ushort CustomService
        {
            get
            {
                return _usCustomService;
            }
        }
        /// <summary>
        /// Returns a copy of everything written so far.
        /// </summary>
        internal byte[] GetBuffer()
        {
            return this._streamRequestData.ToArray();
        }
        #region ICustomServiceWriter Members

        public int MaxContentSize
        {
            get { return _nMaxContentSize; }
        }

        public int Size
        {
            get { return (int)(_streamRequestData.Length); }
        }

        public int AvailableBytes
        {
            // Writes do not check the limit, so this becomes negative once Size exceeds
            // MaxContentSize.
            get { return (int)(_nMaxContentSize - _streamRequestData.Length); }
        }

        public IComplexNodeWriter Parent
        {
            get { throw new Exception("The method of ICustomServiceWriter is not implemented."); }
        }

        public void WriteTo(System.IO.BinaryWriter writer)
        {
            throw new Exception("The method of ICustomServiceWriter is not implemented.");
        }

        public void Write(byte b)
        {
            _writer.Write(b);
        }

        public void Write(short s)
        {
            _writer.Write(s);
        }

        public void Write(UInt16 us)
        {
            _writer.Write(us);
        }

        public void Write(int n)
        {
            _writer.Write(n);
        }

        public void Write(UInt32 un)
        {
            _writer.Write(un);
        }

        public void Write(long nLong)
        {
            _writer.Write(nLong);
        }

        public void Write(UInt64 ul)
        {
            _writer.Write(ul);
        }

        /// <summary>
        /// The encoding must be the Encoding.UTF8 instance itself, since the check compares
        /// references; the string is then written with BinaryWriter's length prefix followed by its
        /// UTF-8 bytes.
        /// </summary>
        public void Write(string st, System.Text.Encoding encoding)
        {
            if (encoding != System.Text.Encoding.UTF8)
            {
                throw new Exception("The encoding within ICustomServiceWriter is not implemented.");
            }
            _writer.Write(st);
        }

        public void Write(byte[] b)
        {
            _writer.Write(b);
        }

        public void Write(byte[] b, int nIndex, int nLength)
        {
            _writer.Write(b, nIndex, nLength);
        }

        public void Write(System.IO.Stream source)
        {
            throw new Exception("The method of ICustomServiceWriter is not implemented.");
        }

        public void Write(System.IO.Stream source, long length)
        {
            throw new Exception("The method of ICustomServiceWriter is not implemented.");
        }
        
        /// <summary>
        /// Pads with b up to the next multiple of 4; a length of 10 gets 4 - 10 % 4 = 2 fill bytes
        /// and becomes 12, while a length of 12 is left as it is.
        /// </summary>
        public void AlignWithFillByte(byte b)
        {
            if (_streamRequestData.Length % 4 != 0)
            {
                int nMissingBytes = 4 - (int)_streamRequestData.Length % 4;
                if (nMissingBytes != 0)
                {
                    for (int i = 0; i < nMissingBytes; i++)
                        _writer.Write(b);
                }
            }
        }

        /// <summary>
        /// Closing the writer also closes the MemoryStream: later writes and the Size and
        /// AvailableBytes getters throw ObjectDisposedException, but GetBuffer still returns the
        /// bytes because ToArray works on a closed MemoryStream.
        /// </summary>
        public void Reset()
        {
            _writer.Close();
        }
        #endregion
    }
}
