using System;  
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    internal class MonitoringServiceReaderNew : IMonitoringServiceReader
    {
    	public MonitoringServiceReaderNew(Func<ushort, IAddressInfo> getAddressInfo, Version vRuntimIdentification, bool bByteSupport)
    	{
            Debug.Assert(getAddressInfo != null);
            m_errorCode = MonitoringErrorCode.OK;
            m_getAddressInfo = getAddressInfo;
    		m_bByteSupport = bByteSupport;
            m_vRTI = vRuntimIdentification;
            // The version threshold fixes once per instance whether each value is preceded by an
            // int length field.
            this.bUseReadExpListV2 = m_vRTI >= new Version(3, 5, 12, 0);
    	}

        #region IMonitoringServiceReader

        /// <summary>
        /// Because this is an iterator, nothing, including the error reset, runs until enumeration
        /// starts. ErrorCode is complete only after the sequence has been fully consumed.
        /// </summary>
        public IEnumerable<MonitoringReadResult> GetValues(IServiceReader reply)
        {
            Debug.Assert(reply != null);
            m_errorCode = MonitoringErrorCode.OK;
            // A header other than group 155, command 1 is recorded as Unknown, but the tags are
            // still parsed.
            if (reply.Header.CommandGroup != 155 || reply.Header.Command != 1)
                m_errorCode = MonitoringErrorCode.Unknown;
            foreach (IServiceTagReader tag in reply)
            {
                switch (tag.TagId)
                {
                    case 64:
                        // Entries are read while more than two bytes remain, and a raw id of 0
                        // ends the tag early.
                        while (tag.UnreadContentSize > 2)
                        {
                            // VarId / Length: bit1...bit14 VarId, bit15 Error, bit16 ExtendedEntry
                            ushort usVarIdRaw = (ushort)tag.ReadShort();
                            if (usVarIdRaw == 0)
                                break;

                            yield return ReadValueOrError(usVarIdRaw, tag);
                            
                        }
                        break;
                    case 65:
                        // The error tag needs four bytes; a shorter one yields Unknown.
                        if (tag.UnreadContentSize >= 4)
                            m_errorCode = (MonitoringErrorCode)tag.ReadInt();
                        else
                            m_errorCode = MonitoringErrorCode.Unknown;
                        break;
                    // Any tag other than 64 or 65 marks the reply Unknown and is not read.
                    default:
                        m_errorCode = MonitoringErrorCode.Unknown;
                        break;
                }
            }
        }



        #endregion

        #region internal
        public int GetResultValueSize(IAddressInfo ai)
        {
            return MonitoringServiceWriterNew.GetAddressInfoByteSize(ai, m_bByteSupport);
        }

        // Assuming: Input value given in usVarIdRaw, Output either error info from
        // <code>usVarIdRaw</code> or read info from <code>tag</code>
        private MonitoringReadResult ReadValueOrError(ushort usVarIdRaw, IServiceTagReader tag)
        {
            // An id with nothing after it yields Unknown with id 0.
            if (tag.UnreadContentSize < 1)
            {
                return new MonitoringReadResult(MonitoringErrorCode.Unknown, 0, null);
            }
            
            // The mask keeps the low 14 bits: for example, a raw 0x4005 gives id 5 and takes the
            // error path below.
            ushort usVarId = (ushort)(usVarIdRaw & 0x3FFF);

            if (usVarIdRaw <= 0x3FFF)
            { // usVarIdRaw < 0x4000 <=> No error bits and no size extension 
                IAddressInfo ai = m_getAddressInfo(usVarId);
                if (ai == null)
                {
                    return new MonitoringReadResult(MonitoringErrorCode.Unknown, usVarId, null);
                }
                // In the newer layout the reply states each length. Otherwise the size must match
                // what the request side computed for the same description.
                int size = bUseReadExpListV2 
                    ? tag.ReadInt()
                    : MonitoringServiceWriterNew.GetAddressInfoByteSize(ai, m_bByteSupport);

                // A negative or oversized length gives Unknown without consuming the value bytes.
                if (size < 0 || size > tag.UnreadContentSize)
                {
                    return new MonitoringReadResult(MonitoringErrorCode.Unknown, usVarId, null);
                }

                byte[] valueData = tag.ReadBytes(size);
                if (valueData.Length > size)
                {
                    return new MonitoringReadResult(MonitoringErrorCode.Unknown, usVarId, valueData);
                }
                return new MonitoringReadResult(MonitoringErrorCode.OK, usVarId, valueData);
            }

            // Any set flag bit leads to a uint error code when four bytes remain, and to Unknown
            // otherwise.
            if (tag.UnreadContentSize >= 4)
            {
                return new MonitoringReadResult((MonitoringErrorCode)tag.ReadUInt(), usVarId, null);
            }

            return new MonitoringReadResult(MonitoringErrorCode.Unknown, usVarId, null);
        }

		#endregion

        #region private
        /// <summary>
        /// Reply-level status; it is Unknown when the header or a tag was unexpected, or carries
        /// the code from an error tag.
        /// </summary>
        public MonitoringErrorCode ErrorCode
        {
            get { return m_errorCode; }
        }

        private MonitoringErrorCode m_errorCode;
        private readonly Func<ushort, IAddressInfo> m_getAddressInfo;
    	private readonly bool m_bByteSupport;
    	private readonly Version m_vRTI;
        private readonly bool bUseReadExpListV2;
        #endregion

    }
}
