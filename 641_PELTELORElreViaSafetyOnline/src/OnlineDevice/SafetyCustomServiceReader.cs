/*
 * Wraps the raw body of a successful custom service reply so it can be handed out as an
 * IServiceReader; only GetContent and the ByteOrder getter give results, and the tag enumerator,
 * header and ByteOrder setter throw.
 */
using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
    internal class SafetyCustomServiceReader : IServiceReader
    {
        private byte[] _abyCstReplyData;

        internal SafetyCustomServiceReader(byte[] abyData)
        {
            _abyCstReplyData = abyData;
        }

        #region IServiceReader Members

        public IServiceTagEnumerator GetEnumerator()
        {
            throw new Exception("Safety does not support the standard communication tags.");
        }

        public IServiceHeader Header
        {
            get { throw new Exception("Safety does not support the standard communication header."); }
        }

        public byte[] GetContent()
        {
            // Returns the stored array itself; after Close or Dispose this is null.
            return (byte[])_abyCstReplyData;
        }

        public TargetByteOrder ByteOrder
        {
            get
            {
                // Always Intel byte order; assigning any value throws.
                return (TargetByteOrder.Intel);
            }
            set
            {
                throw new Exception("Safety only supports TargetByteOrder.Intel.");
            }
        }

        public void Close()
        {
            _abyCstReplyData = null;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            _abyCstReplyData = null;
        }

        #endregion
    }
}
