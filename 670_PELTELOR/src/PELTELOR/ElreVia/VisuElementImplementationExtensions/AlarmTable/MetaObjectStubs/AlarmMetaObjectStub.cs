/*
 * Exposes one live alarm to the alarm table by forwarding reads to an AlarmMonitoringExpressions
 * instance. The ID and alarm group are copied from an AlarmVariableInfo once at construction.
 * Timestamps, current, trigger and latch values are fetched from the expressions on every call, so
 * the stub keeps no value snapshot of its own. Acknowledgement is passed through to the
 * expressions, while writing a latch value is accepted and ignored. GetChecksum combines state,
 * timestamps and values into one number so the table can tell whether a row changed.
 */
using System;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuInterfaceExtensions.AlarmTable;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.AlarmTable.MetaObjectStubs
{
    /// <summary>
    /// A meta object stub to serve as a data source for the alarm table
    /// Supports rowspan.
    /// </summary>
    sealed internal class AlarmMetaObjectStub : AbstractAlarmMetaObjectStub, IAlarmMetaObjectStub3, IAlarmMetaObjectStubSupportsAdditionalLatchVariables
    {
        /// <summary>
        /// Single source of all alarm values, set only in the constructor.
        /// </summary>
        private AlarmMonitoringExpressions _alarmMonitoringExpressions;

        internal AlarmMetaObjectStub(AlarmVariableInfo alarmVariableInfo, AlarmMonitoringExpressions alarmMonitoringExpressions)
        {
            // Copies only the identity; for an AlarmVariableInfo built from a group and index 3,
            // the stub's ID is 3.
            _uiID = alarmVariableInfo.GetId();
            _stAlarmGroup = alarmVariableInfo.GetAlarmGroup();
            _alarmMonitoringExpressions = alarmMonitoringExpressions;
        }

        #region IAlarmMetaObjectStub Members

        public void SetAcknowledge(bool bAcknowledgeMultiple, IGlobalContext globalcontext)
        {
            _alarmMonitoringExpressions.SetAcknowledge(bAcknowledgeMultiple, globalcontext);
        }

        /// <summary>
        /// Returns 0 when the context is not an IVisuGlobalContextProxy2, because folding needs
        /// that proxy. Otherwise the state comes first, then the acknowledge, active and inactive
        /// timestamps, the current and trigger values, and finally each latch value, each folded
        /// onto the running result. The last timestamp is not folded in.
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

                // call the various types of the functions and their values
                Int64 lValue = 0;

                {
                    lValue = _alarmMonitoringExpressions.GetTimestampAcknowledge(globalcontext);
                    lChecksum = AddChecksum(lValue, lChecksum, visuGlobalContextProxy2, globalcontext);
                }
                {
                    lValue = _alarmMonitoringExpressions.GetTimestampActive(globalcontext);
                    lChecksum = AddChecksum(lValue, lChecksum, visuGlobalContextProxy2, globalcontext);
                }
                {
                    lValue = _alarmMonitoringExpressions.GetTimestampInactive(globalcontext);
                    lChecksum = AddChecksum(lValue, lChecksum, visuGlobalContextProxy2, globalcontext);
                }
                {
                    ValueTypeBundle value = _alarmMonitoringExpressions.GetCurrentValue();
                    // ValueTypeBundle.GetChecksum hashes the value the bundle holds, and a missing
                    // value hashes as the text "null".
                    lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, ValueTypeBundle.GetChecksum(value), globalcontext);
                }

                {
                    ValueTypeBundle value = _alarmMonitoringExpressions.GetTriggerValue(globalcontext);
                    lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, ValueTypeBundle.GetChecksum(value), globalcontext);
                }

                // Latch numbers are 1-based and the bound is inclusive: with CountLatchVariables
                // at 2 the loop reads latch 1 and latch 2, and with 0 it adds nothing.
                for (int i = 1, iN = _alarmMonitoringExpressions.CountLatchVariables; i <= iN; i++)
                {
                    ValueTypeBundle value = _alarmMonitoringExpressions.GetLatchVariableValue(i, globalcontext);
                    lChecksum = visuGlobalContextProxy2.VisuFctAddChecksum(lChecksum, ValueTypeBundle.GetChecksum(value), globalcontext);
                }
            }

            return lChecksum;
        }

        public ITypedValue GetCurrentValue(IGlobalContext globalcontext)
        {
            // Unlike the other reads, the current value is fetched without the global context.
            return _alarmMonitoringExpressions.GetCurrentValue();
        }

        public ITypedValue GetTriggerValue(IGlobalContext globalcontext)
        {
            return _alarmMonitoringExpressions.GetTriggerValue(globalcontext);
        }

        public ITypedValue GetLatchVar1Value(IGlobalContext globalcontext)
        {
            // Fixed number 1 is the same first slot that the checksum loop and GetLatchVarValue
            // read.
            return _alarmMonitoringExpressions.GetLatchVariableValue(1, globalcontext);
        }

        public ITypedValue GetLatchVar2Value(IGlobalContext globalcontext)
        {
            return _alarmMonitoringExpressions.GetLatchVariableValue(2, globalcontext);
        }

        public long GetTimestampLast(IGlobalContext globalcontext)
        {
            return _alarmMonitoringExpressions.GetTimestampLast(globalcontext);
        }

        public long GetTimestampAcknowledge(IGlobalContext globalcontext)
        {
            return _alarmMonitoringExpressions.GetTimestampAcknowledge(globalcontext);
        }

        public long GetTimestampActive(IGlobalContext globalcontext)
        {
            return _alarmMonitoringExpressions.GetTimestampActive(globalcontext);
        }

        public long GetTimestampInactive(IGlobalContext globalcontext)
        {
            return _alarmMonitoringExpressions.GetTimestampInactive(globalcontext);
        }

        #endregion

        #region IAlarmMetaObjectStubSupportsAdditionalLatchVariables Members

        public ITypedValue2 GetLatchVarValue(Int16 iWhichLatchVar, IGlobalContext globalContext)
        {
            return _alarmMonitoringExpressions.GetLatchVariableValue(iWhichLatchVar, globalContext);
        }

        public Int16 GetCountLatchVariables(IGlobalContext globalContext)
        {
            // Reports the count held by the expressions, which is also the upper bound of the
            // checksum loop.
            return _alarmMonitoringExpressions.CountLatchVariables;
        }

        /// <summary>
        /// Latch values come from the expressions, so writes from the table are dropped.
        /// </summary>
        public void SetLatchVarValue(Int16 iWhichLatchVar, ITypedValue itfTypedValueLatchVar, IGlobalContext globalContext)
        {
            //nothing
        }

        #endregion
    }
}
