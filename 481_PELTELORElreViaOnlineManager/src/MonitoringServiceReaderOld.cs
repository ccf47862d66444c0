/*
 * Parses monitoring replies in the older format, where each value's length is derived from its
 * address description. Values read through bit addresses are reduced in place to a single 0 or 1
 * byte. GetValues walks the value tag entry by entry: it looks up the description for each id,
 * reads the computed number of bytes, and passes them to EvaluateBitAccess. That method dispatches
 * on the description type to the matching bit-extraction helper. The target byte order, converted
 * once in the constructor, matters only for bit-address values.
 */
using System;  
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
	internal class MonitoringServiceReaderOld : IMonitoringServiceReader
    {
    	public MonitoringServiceReaderOld(Func<ushort, IAddressInfo> getAddressInfo, bool bByteSupport, TargetByteOrder byteOrderTarget)
    	{
            Debug.Assert(getAddressInfo != null);
    		m_errorCode = MonitoringErrorCode.OK;
    		m_getAddressInfo = getAddressInfo;
    		m_bByteSupport = bByteSupport;
            m_byteOrderTarget = MonH.TargetByteOrderToByteOrder(byteOrderTarget);
    	}

            #region IMonitoringServiceReader

        public IEnumerable<MonitoringReadResult> GetValues(IServiceReader reply)
        {
            Debug.Assert(reply != null);
            // A header other than group 131, command 1 sets Unknown. A later tag 1 sets OK again.
            if (reply.Header.CommandGroup != 131 || reply.Header.Command != 1)
                m_errorCode = MonitoringErrorCode.Unknown;
            foreach (IServiceTagReader tag in reply)
            {
                if (tag.TagId == 1)
                {
                    m_errorCode = MonitoringErrorCode.OK;
                    // Each entry is a ushort id followed by the value. The loop stops at an id of
                    // 0, and also at an id with no description, since the size needed to skip its
                    // value is then unknown.
                    while (tag.UnreadContentSize >= 2)
                    {
                        ushort usRaw = (ushort)tag.ReadShort();
                        if (usRaw == 0)
                            break;
                        // The top bit is an error flag, not part of the id: 0x8003 gives id 3.
                        ushort usId = (ushort)(usRaw & ~0x8000);
                        IAddressInfo ai = m_getAddressInfo(usId);
                        if (ai == null)
                            break;
                        int size = MonH.GetByteSize(ai, m_bByteSupport);
                        byte[] valueData = tag.ReadBytes(size);
                        if (valueData.Length != size)
                            yield return new MonitoringReadResult(MonitoringErrorCode.Unknown, usId, valueData);
                        else if( !EvaluateBitAccess(ai, valueData, m_bByteSupport, m_byteOrderTarget)) {
                            yield return new MonitoringReadResult(MonitoringErrorCode.Unknown, usId, valueData);            
                        }else {
                            // With the error flag set, the first value byte is taken as the error
                            // code.
                            MonitoringErrorCode error = (usRaw < 0x8000) ? MonitoringErrorCode.OK : (MonitoringErrorCode)valueData[0];
                            yield return new MonitoringReadResult(error, usId, valueData);
                        }
                    }
                }
                else if (tag.TagId == 65407 && tag.UnreadContentSize == 2)
                {
                    // Tag 65407 sets the status only when it holds exactly two bytes; otherwise
                    // the else branch marks it Unknown.
                    m_errorCode = (MonitoringErrorCode)tag.ReadShort();
                }
                else
                {
                    m_errorCode = MonitoringErrorCode.Unknown;
                }
            }
        }

    	/// <summary>
    	/// Checks in a fixed order (single-bit parameter, absolute address with a bit offset, bit
    	/// address) and leaves the result in value[0]. The method returns false only when a bit
    	/// address points past the data, and other descriptions pass through unchanged.
    	/// </summary>
    	public static bool EvaluateBitAccess(IAddressInfo ai, byte[] value, bool bByteSupport, ByteOrder boTarget) {
            IParameterAddressInfo param = ai as IParameterAddressInfo;
            // Only value[0] is used here, so BitOffset 13 selects bit 13 % 8 = 5 of the first
            // byte.
            if (param != null && param.BitSize == 1) {
                int bit = param.BitOffset % 8;
                value[0] = (byte)(((value[0]) >> bit) & 0x01);
                return true;	
            }
            IAbsoluteAddressInfo ai_abs = ai as IAbsoluteAddressInfo;
            if (ai_abs != null && ai_abs.BitOffset != 255 ) {
            	ConvertAbsoluteBitValue( bByteSupport , ai_abs, value);
            	return true;
            }
            IBitAddressInfo ai_bit = ai as IBitAddressInfo;
            if (ai_bit == null) {
                return true;
            }
        	return ConvertBitAddressValue(boTarget, ai_bit, value);
    	}

    	/// <summary>
    	/// Expects value to hold at least two bytes without byte support and at least one with it,
    	/// as the absolute writer's write-size rule gives.
    	/// </summary>
    	private static void ConvertAbsoluteBitValue( bool bByteSupport, IAbsoluteAddressInfo aiAbs, byte[] value) {
    		if (!bByteSupport) {
	            Debug.Assert(aiAbs.BitOffset < 16, "Invalid bit offset");
	    		if (aiAbs.BitOffset > 7) {
	    			// Offsets 8 to 15 live in the second byte: BitOffset 10 with value[1] = 0x04
	    			// gives (0x04 >> 2) & 1 = 1.
	    			value[0] = (byte)(((value[1]) >> (aiAbs.BitOffset-8)) & 0x01);
	    		}
	    		else {
	    			value[0] = (byte)(((value[0]) >> (aiAbs.BitOffset)) & 0x01);
	    		}
	            // Clearing the high byte leaves the 16-bit word equal to 0 or 1.
	            value[1] = 0;		  			
    		}
    		else {
	            Debug.Assert(aiAbs.BitOffset < 8, "Invalid bit offset");
    			value[0] = (byte)(((value[0]) >> aiAbs.BitOffset) & 0x01);
    		}  
    	}

        /// <summary>
        /// Reverses the bytes for big-endian targets, then extracts the bit: BitOffset 19 reads
        /// byte 19 / 8 = 2, bit 19 % 8 = 3.
        /// </summary>
        private static bool ConvertBitAddressValue(ByteOrder bo, IBitAddressInfo aiBit, byte[] value) {
            if (bo == ByteOrder.BigEndian && !(aiBit.Base is ICompoAddressInfo)) {
                // We get Pritatro ordered data but we want to evaluate them INTEL-wise -> conversion neccessary.
                // Do not Reverse if we go it as compounded data (ICompoAddressInfo) 
                Reverse(value);
            }
            int byteOffset = aiBit.BitOffset / 8;
            int bitOffset = aiBit.BitOffset % 8;
            if (byteOffset < value.Length) {
                value[0] = (byte)(((value[byteOffset]) >> bitOffset) & 0x01);
				return true;
            }
			// An offset beyond the received bytes returns false, which the caller reports as
			// Unknown.
			return false;
        }

	    /// <summary>
	    /// In-place swap from both ends toward the middle; empty and single-element arrays stay as
	    /// they are.
	    /// </summary>
	    private static void Reverse<T>(T[] ts) {
			for (int i = 0, j = ts.Length - 1; i < j; ++i, --j) {
				T ti = ts[i];
				ts[i] = ts[j];
				ts[j] = ti;
			}
		}
        #endregion

        #region internal
        public MonitoringErrorCode ErrorCode
        {
            get { return m_errorCode; }
        }
        public int GetResultValueSize(IAddressInfo ai)
        {
            return MonH.GetByteSize(ai, m_bByteSupport);
        }

        #endregion

        #region private

        private MonitoringErrorCode m_errorCode;
        private readonly Func<ushort, IAddressInfo> m_getAddressInfo;
        private readonly bool m_bByteSupport;
		private readonly ByteOrder m_byteOrderTarget;
        #endregion   

    }
}
