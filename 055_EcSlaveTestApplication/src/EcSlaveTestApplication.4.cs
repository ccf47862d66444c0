using System;
using System.Windows.Forms;
using System.Threading;
using System.Drawing.Design;
using EcWrapperDotNet;

namespace EcSlaveTestApplication
{
    public partial class EcSlaveTestApplication : Form
    {
        /********************/
        /* Private elements */
        /********************/

        private static readonly uint c_ATECAT_SIGNATURE = CEcWrapperDotNet.s_ATECAT_SIGNATURE;
        private static readonly uint c_MASTER_CFG_ECAT_CMD_MAX_RETRIES = 5;
        private static readonly uint c_MASTER_CFG_EOE_TIMEOUT = 1000;
        private static readonly uint c_MASTER_CFG_FOE_BUSY_TIMEOUT = 250;
        private static readonly uint c_MASTER_CFG_MAX_SENT_QUFRM_PER_CYC = 4;
        private static readonly uint c_MASTER_CFG_MAX_QUEUED_ETH_FRAMES = 32;
        private static readonly uint c_MASTER_CFG_MAX_SLAVECMD_PER_FRAME = 32;
        private static readonly ushort c_MASTER_CFG_ECAT_MAX_BUS_SLAVES = 512;

        /// <summary>
        /// Managed copy of the wrapper's DN_EC_T_COE_OBJ1018 fields, so callers do not have to keep
        /// the wrapper struct.
        /// </summary>
        public class COE_OBJ1018
        {
            public ushort wSubIndex0 = 0;
            public uint dwVendorID = 0;
            public uint dwProductcode = 0;
            public uint dwRevision = 0;
            public uint dwSerialnumber = 0;

            /// <summary>
            /// Never returns null. If bytes is shorter than SizeOf() or the conversion fails, every
            /// field stays zero. A null array throws.
            /// </summary>
            public static COE_OBJ1018 Create(byte[] bytes)
            {
                COE_OBJ1018 retItem = new COE_OBJ1018();

                if ((bytes.Length >= COE_OBJ1018.SizeOf()))
                {
                    // Held as Object because CreateObjectFromBytes fills it through a ref Object
                    // parameter. It is cast back only after the call succeeds.
                    Object oTempStruct = new DN_EC_T_COE_OBJ1018();

                    if (ECError.EC_E_NOERROR == CEcWrapperDotNet.CreateObjectFromBytes(bytes, ref oTempStruct))
                    {
                        DN_EC_T_COE_OBJ1018 oSource = (DN_EC_T_COE_OBJ1018)oTempStruct;

                        retItem.wSubIndex0 = oSource.wSubIndex0;
                        retItem.dwVendorID = oSource.dwVendorID;
                        retItem.dwProductcode = oSource.dwProductcode;
                        retItem.dwRevision = oSource.dwRevision;
                        retItem.dwSerialnumber = oSource.dwSerialnumber;
                    }
                }

                return retItem;
            }

            /// <summary>
            /// Returns the size the wrapper reports, or 0 when the query fails. With 0, the length
            /// check in Create accepts any array.
            /// </summary>
            public static uint SizeOf()
            {
                Object oTempStruct = new DN_EC_T_COE_OBJ1018();
                uint dwLength;

                if (ECError.EC_E_NOERROR != CEcWrapperDotNet.GetSizeOfObject(oTempStruct, out dwLength)) return 0;

                return dwLength;
            }
        }

        /// <summary>
        /// One slave entry for a list control. ToString returns the name so the list shows it.
        /// </summary>
        private class SlaveItem
        {
            private DN_EC_T_SLAVE_PROP m_oProp;
            private uint m_dwSlaveId;

            public SlaveItem(DN_EC_T_SLAVE_PROP oProp, uint dwSlaveId)
            {
                m_oProp = oProp;
                m_dwSlaveId = dwSlaveId;
            }

            public override string ToString()
            {
                return m_oProp.achName;
            }

            public ushort StationAddress
            {
                get { return m_oProp.wStationAddress; }
                set { m_oProp.wStationAddress = value;  }
            }

            public ushort AutoIncAddress
            {
                get { return m_oProp.wAutoIncAddr; }
                set { m_oProp.wAutoIncAddr = value; }
            }

            public string Name
            {
                get { return m_oProp.achName; }
                set { m_oProp.achName = value; }
            }

            public uint SlaveId
            {
                get { return m_dwSlaveId; }
                set { m_dwSlaveId = value; }
            }
        }

        private class PDItem
        {
            private uint m_dwPDOffs;
            private uint m_dwPDSize;
            private bool m_bOutput;

            public PDItem(uint dwPDOffs, uint dwPDSize, bool bOutput)
            {
                m_dwPDOffs = dwPDOffs;
                m_dwPDSize = dwPDSize;
                m_bOutput = bOutput;
            }
            public uint Offset
            {
                get { return m_dwPDOffs; }
                set { m_dwPDOffs = value; }
            }
            public uint Size
            {
                get { return m_dwPDSize; }
                set { m_dwPDSize = value; }
            }
            public bool IsOut
            {
                get { return m_bOutput; }
                set { m_bOutput = value; }
            }
        }

        /// <summary>
        /// One object dictionary entry. m_byAccess holds per-state access flags, which the
        /// properties below decode bit by bit.
        /// </summary>
        private class CoEItem
        {
            private ushort  m_wIndex;
            private byte    m_bySubIndex;
            private byte    m_byAccess;
            private ushort  m_wDataType;
            private ushort  m_wBitLen;

            public CoEItem(ushort wIndex, byte bySubIndex, byte byAccess, ushort wDataType, ushort wBitLen)
            {
                m_wIndex = wIndex;
                m_bySubIndex = bySubIndex;
                m_byAccess = byAccess;
                m_wDataType = wDataType;
                m_wBitLen = wBitLen;
            }

            public ushort Index
            {
                get { return m_wIndex; }
                set { m_wIndex = value; }
            }
            public byte SubIndex
            {
                get { return m_bySubIndex; }
                set { m_bySubIndex = value; }
            }
            /// <summary>
            /// Bits 0 to 2 grant read access in PREOP, SAFEOP and OP. Bits 3 to 5 grant write
            /// access in the same order. Bits 6 and 7 are ignored. For example, 0x07 is readable in
            /// all three states and writable in none, and 0x3F is readable and writable in all
            /// three.
            /// </summary>
            public bool RPreop
            {
                get { return (0 < ((1 << 0) & m_byAccess)); }
            }
            public bool RSafeop
            {
                get { return (0 < ((1 << 1) & m_byAccess)); }
            }
            public bool ROp
            {
                get { return (0 < ((1 << 2) & m_byAccess)); }
            }
            public bool WPreop
            {
                get { return (0 < ((1 << 3) & m_byAccess)); }
            }
            public bool WSafeop
            {
                get { return (0 < ((1 << 4) & m_byAccess)); }
            }
            public bool WOp
            {
                get { return (0 < ((1 << 5) & m_byAccess)); }
            }
            public ushort DataType
            {
                get { return m_wDataType; }
                set { m_wDataType = value; }
            }
            public ushort BitLen
            {
                get { return m_wBitLen; }
                set { m_wBitLen = value; }
            }
        }

        /// <summary>
        /// ToString returns szName so a list control shows the parameter name.
        /// </summary>
        private class MotionReadParam
        {
            public ushort wPn;
            public string szName;
            public string szDataType;
            public bool fWriteAccess;

            public MotionReadParam(ushort pn, string name, string dataType, bool writeAccess)
            {
                wPn = pn;
                szName = name;
                szDataType = dataType;
                fWriteAccess = writeAccess; 
            }

            public override string ToString()
            {
                return szName;
            }
        }

        public delegate void SetTextboxTextAsyncDelegate(TextBox oTextBox, string strText);
        public delegate void BusTopologyDelegate(uint dwTimeout);
        public delegate void MasterStateChangeDelegate(uint dwTimeout, DN_EC_T_STATE eReq);
        public delegate void SlaveStateChangeDelegate(uint dwSlaveId, EcDeviceState eReqState, uint dwTimeout);
        public delegate void ProcessDataUpdateDelegate();
        public delegate void ReadSlaveRegisterDelegate(ushort wSlaveAddress, ushort wRegisterOffset, ushort wLen, uint dwTimeout);
        public delegate void WriteSlaveRegisterDelegate(ushort wSlaveAddress, ushort wRegisterOffset, byte[] arrbyData, ushort wLen, uint dwTimeout);
        public delegate void ObjectDictionaryReadDelegate(ushort wSlaveAddress, uint dwTimeout);
        public delegate void SDOUploadDelegate(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, uint dwSize, bool bCompleteAccess, uint dwTimeout);
        public delegate void SDODownloadDelegate(ushort wSlaveAddress, ushort wIndex, byte bySubIndex, byte[] arrbyData, uint dwSize, bool bCompleteAccess, uint dwTimeout);
        public delegate void FOEDownloadDelegate(ushort wSlaveAddress, string strFileNameMaster, string strFileNameSlave, uint dwFileNameLen, uint dwPassWd, uint dwTimeout);
        public delegate void FOEUploadDelegate(ushort wSlaveAddress, string strFileNameMaster, string strFileNameSlave, uint dwFileNameLen, uint dwSize, uint dwPassWd, uint dwTimeout);
        public delegate void UploadDeviceNameDelegate(ushort wSlaveAddress, uint dwTimeout);
        public delegate void UploadDeviceIdentityDelegate(ushort wSlaveAddress, uint dwTimeout);
        /// <summary>
        /// These are state codes, not a sequence: BOOTSTRAP is 0x03 and OP is 0x08. Keep the values
        /// exactly as they are and do not renumber.
        /// </summary>
        public enum EcDeviceState : uint { INIT = 0x01, PREOP = 0x02, BOOTSTRAP = 0x03, SAFEOP = 0x04, OP = 0x08, Unknown = 0xFFEF}
        /// <summary>
        /// Bus scan results. Every code except SUCCESS is above int.MaxValue, so the enum is based
        /// on uint. A signed code has to be reinterpreted with unchecked((uint)x) before comparing.
        /// A code not listed here still converts but matches no member.
        /// </summary>
        public enum ECScanBus : uint
        {
            SUCCESS                 = 0x00000000,
            BUSY                    = 0x98110008,
            NOTREADY                = 0x98110007,
            BUSCONFIG_MISMATCH      = 0x9811001E,   // Number of connected slaves does not match defined slaves
            LINK_DISCONNECTED       = 0x9811002D,
            RED_LINEBREAK           = 0x98110126,
            /// <summary>
            /// This code's high word is 0x9813, unlike the others, so matching scan codes by the
            /// 0x9811 prefix alone misses it.
            /// </summary>
            JUNCTIONRED_LINEBREAK   = 0x98130026,
            LINE_CROSSED            = 0x9811017B,
            TIMEOUT                 = 0x98110010,   // Timeout during bus scan
            UNKNOWN                 = 0x9811000C,
        }
    }
}
