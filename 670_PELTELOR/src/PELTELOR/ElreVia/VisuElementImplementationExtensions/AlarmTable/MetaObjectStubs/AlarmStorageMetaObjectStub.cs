/*
 * Holds a stored alarm record for the alarm storage table as plain fields filled by setters,
 * instead of reading live values. A loader sets ID, group, timestamps, trigger value and latch
 * values. After that the getters return those copies, and GetChecksum folds them into one number
 * for change detection. Latch values live in a dictionary keyed by latch number, so the numbered
 * accessors and the generic ones share the same slots. Acknowledging does nothing here.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs
{
    /// <summary>
    /// A meta object stub to serve as a data source for the alarm storage control
    /// Supports rowspan.
    /// </summary>
    sealed internal class AlarmStorageMetaObjectStub : AbstractAlarmMetaObjectStub, IAlarmMetaObjectStub3, IAlarmStorageMetaObjectStub2, IAlarmMetaObjectStubSupportsAdditionalLatchVariables2, IAlarmMetaObjectStubSupportsAdditionalLatchVariables, IAlarmAdditionalLatchVariables
    {
        private long _lTimestampLast;
        private long _lTimestampAcknowledge;
        private long _lTimestampActive;
        private long _lTimestampInactive;
        private ITypedValue _triggerValue;
        /// <summary>
        /// Holds only values that implement ITypedValue2; a latch that was never set has no entry.
        /// </summary>
        private Dictionary<int, ITypedValue2> _htLatchVariables = new Dictionary<int, ITypedValue2>();

        #region IAlarmAdditionalLatchVariables Members

        public Int16 GetCountLatchVariables(IGlobalContext globalContext)
        {
            // Counts entries, not the highest number: after setting latches 1 and 3 the count is
            // 2.
            return (Int16)_htLatchVariables.Count;
        }

        public ITypedValue2 GetLatchVarValue(Int16 iWhichLatchVar, IGlobalContext globalContext)
        {
            ITypedValue2 typedValue2;
            // TryGetValue leaves the out value null for a missing key, so an unset latch reads as
            // null instead of throwing.
            _htLatchVariables.TryGetValue(iWhichLatchVar, out typedValue2);
            return typedValue2;
        }

        public void SetLatchVarValue(Int16 iWhichLatchVar, ITypedValue itfTypedValueLatchVar, IGlobalContext globalContext)
        {
            // A value that is not an ITypedValue2 is ignored, and any earlier entry for that latch
            // stays in place.
            ITypedValue2 itfTypedValueLatchVar2 = itfTypedValueLatchVar as ITypedValue2;
            if (itfTypedValueLatchVar2 != null)
            {
                // Removing first lets a repeated latch number overwrite its value, since
                // Dictionary.Add throws on an existing key.
                if (_htLatchVariables.ContainsKey(iWhichLatchVar))
                    _htLatchVariables.Remove(iWhichLatchVar);
                _htLatchVariables.Add(iWhichLatchVar, itfTypedValueLatchVar2);
            }
        }

        public void ResetAllLatchVarValues()
        {
            // After this the count reads 0 and every latch reads null.
            _htLatchVariables.Clear();
        }

        #endregion
        #region IAlarmStorageMetaObjectStub members

        public void SetTimestampLast(long lTimestamp)
        {
            _lTimestampLast = lTimestamp;
        }

        public void SetTimestampAcknowledge(long lTimestamp)
        {
            _lTimestampAcknowledge = lTimestamp;
        }

        public void SetTimestampActive(long lTimestamp)
        {
            _lTimestampActive = lTimestamp;
        }

        public void SetTimestampInactive(long lTimestamp)
        {
            _lTimestampInactive = lTimestamp;
        }

        public void SetID(long uiId)
        {
            _uiID = uiId;
        }

        public void SetAlarmGroup(string stId)
        {
            _stAlarmGroup = stId;
        }

        public void	SetTriggerValue(ITypedValue value)
        {
            _triggerValue = value;
        }

        public void SetLatchVar1Value(ITypedValue value)
        {
            // Maps the first fixed latch onto key 1; SetLatchVarValue does not use the context, so
            // null is passed.
            this.SetLatchVarValue(1, value, null);
        }

        public void SetLatchVar2Value(ITypedValue value)
        {
            this.SetLatchVarValue(2, value, null);
        }

        #endregion

        #region IAlarmMetaObjectStub members

        public long GetTimestampLast(IGlobalContext globalcontext)
        {
            return _lTimestampLast;
        }

        public long GetTimestampAcknowledge(IGlobalContext globalcontext)
        {
            return _lTimestampAcknowledge;
        }

        public long GetTimestampActive(IGlobalContext globalcontext)
        {
            return _lTimestampActive;
        }

        public long GetTimestampInactive(IGlobalContext globalcontext)
        {
            return _lTimestampInactive;
        }

        public void SetAcknowledge(bool bAcknowledgeMultiple, IGlobalContext globalcontext)
        {
            //nothing
        }

        /// <summary>
        /// Returns 0 unless the context is an IVisuGlobalContextProxy2. Otherwise it folds the
        /// state, the acknowledge, active and inactive timestamps, the trigger value and each
        /// stored latch value. The last timestamp is not part of it, and latch values are taken in
        /// the dictionary's enumeration order.
        /// </summary>
        public long GetChecksum(IGlobalContext globalcontext)
        {
            Int64 lChecksum = 0;

            // check for the global context proxy
            if (globalcontext is IVisuGlobalContextProxy2)
            {
                IVisuGlobalContextProxy2 visuGlobalContextProxy2 = (IVisuGlobalContextProxy2)globalcontext;

                // add the state of the alarm
                lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, _sState, globalcontext);

                //call the various types of functions and their values
                lChecksum = AddChecksum(lChecksum, _lTimestampAcknowledge, visuGlobalContextProxy2, globalcontext);
              
                lChecksum = AddChecksum(lChecksum, _lTimestampActive, visuGlobalContextProxy2, globalcontext);
              
                lChecksum = AddChecksum(lChecksum, _lTimestampInactive, visuGlobalContextProxy2, globalcontext);

                lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, ValueTypeBundle.GetChecksum(_triggerValue), globalcontext);

                foreach (ITypedValue value in _htLatchVariables.Values)
                    lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, ValueTypeBundle.GetChecksum(value), globalcontext);
            }
            return lChecksum;
        }

        public ITypedValue GetCurrentValue(IGlobalContext globalcontext)
        {
            // A stored record keeps no separate current value, so the trigger value stands in for
            // it.
            return _triggerValue;
        }

        public ITypedValue GetTriggerValue(IGlobalContext globalcontext)
        {
            return _triggerValue;
        }

        public ITypedValue GetLatchVar1Value(IGlobalContext globalcontext)
        {
            // Reads through the dictionary, so SetLatchVar1Value and SetLatchVarValue with number
            // 1 fill the same entry.
            return this.GetLatchVarValue(1, globalcontext);
        }

        public ITypedValue GetLatchVar2Value(IGlobalContext globalcontext)
        {
            return this.GetLatchVarValue(2, globalcontext);
        }

        #endregion
    }
}
