/*
 * Holds the identity, state and row span shared by the alarm table stubs, and offers a checksum
 * helper for 64-bit values. Derived stubs fill _uiID and _stAlarmGroup, callers set the state
 * through SetState, and the getters hand these back unchanged without using the global context.
 */
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs
{
    /// <summary>
    /// An abstract meta object stub to serve as a data source for the alarm (storage) table
    /// Supports rowspan.
    /// </summary>
    internal abstract class AbstractAlarmMetaObjectStub : IAlarmMetaObjectStubSupportsMultiline
    {
        protected long _uiID;
        protected string _stAlarmGroup;
        /// <summary>
        /// Starts at one row, so a stub never given a span through __setRowSpan still spans a
        /// single row.
        /// </summary>
        private short _sRowspan = 1;
        
        protected short _sState;

        #region IAlarmMetaObjectStub Members

        public void SetState(short sState)
        {
            _sState = sState;
        }

        public long GetID(IGlobalContext globalcontext)
        {
            return _uiID;
        }

        public string GetAlarmGroup(IGlobalContext globalcontext)
        {
            return _stAlarmGroup;
        }

        public short GetState(IGlobalContext globalcontext)
        {
            return _sState;
        }

        // helper function
        protected long AddChecksum(long lValue, long lChecksum, IVisuGlobalContextProxy2 visuGlobalContextProxy2, IGlobalContext globalcontext)
        {
            // Feeds the 64-bit value as two 32-bit words, low word first; for 0x0000000100000002
            // the checksum is folded with 2 and then with 1.
            lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, lValue & 0xFFFFFFFF, globalcontext);
            lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, (lValue >> 32) & 0xFFFFFFFF, globalcontext);
            return lChecksum;
        }

        #endregion

        #region IAlarmMetaObjectStubSupportsRowSpan Members

        public bool __setRowSpan(short rowspan, IGlobalContext globalContext)
        {
            // Stores any value without checking it and always reports success.
            _sRowspan = rowspan;
            return true;
        }

        public short	__getRowSpan(IGlobalContext globalContext)
        {
            return _sRowspan;
        }

        #endregion
    }
}
