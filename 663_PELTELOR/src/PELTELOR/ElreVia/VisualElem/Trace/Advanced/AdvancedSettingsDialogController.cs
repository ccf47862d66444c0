/*
 * Lets a user edit a trace packet's buffer size and sampling interval on a working copy, and
 * writes the copy back to the caller's packet only on save. The constructor clones the passed
 * packet into a fresh working copy. Initialize then derives the time-axis duration from the copy's
 * appearance and flags, sends the stored values and the fixed step list to the model listener, and
 * finishes through MeasurementCycleChanged. Each step change goes through that same method, which
 * recomputes the buffer size and the sample spacing from the stored duration and the optional task
 * cycle time.
 */
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    internal sealed class AdvancedSettingsDialogController : IAdvancedSettingsDialogViewListener
    {
        private IAdvancedSettingsDialogModelListener _advancedSettingsDialogModelListener = null;
        private ITraceMgrPacket _traceMgrPacketOriginal = null;
        private ITraceMgrPacket _traceMgrPacketWorkingCopy = null;

        /// <summary>
        /// Set only in Initialize and zero until then, so Initialize must run before
        /// CycleStepChanged for the buffer size calculation to get a real duration.
        /// </summary>
        private ulong m_ulTimeAxisDurationMicros = 0ul;
        private readonly ulong? m_ulTaskCycleTimeMicros = null;

        /// <summary>
        /// Choices offered for sampling every Nth cycle; the packet's current EveryNCycles is sent
        /// separately through ShowCycleStep.
        /// </summary>
        private static uint[] s_CycleSteps =
        {
            1,
            2,
            3,
            4,
            5,
            6,
            7,
            8,
            9,
            10,
            11,
            12,
            13,
            14,
            15,
            20,
            100,
            200,
            500,
            1000
        };

        internal AdvancedSettingsDialogController(IAdvancedSettingsDialogModelListener advancedSettingsDialogModelListener, ulong? ulTaskCycleTimeMicros, ITraceMgrPacket traceMgrPacket)
        {
            _advancedSettingsDialogModelListener = advancedSettingsDialogModelListener;
            m_ulTaskCycleTimeMicros = ulTaskCycleTimeMicros;
            _traceMgrPacketOriginal = traceMgrPacket;
            _traceMgrPacketWorkingCopy = TraceMgrPacket.CreateInstance();

            // The working copy starts equal to the original, and the original stays untouched
            // until SaveChanges.
            TraceConfigDialogController.CopyTo(this._traceMgrPacketOriginal, this._traceMgrPacketWorkingCopy);
        }

        #region IAdvancedSettingsDialogViewListener Members
        public void Initialize()
        {
            _advancedSettingsDialogModelListener.ShowBufferSize(_traceMgrPacketWorkingCopy.BufferPerVariable);
            _advancedSettingsDialogModelListener.ShowCycleSteps(s_CycleSteps);
            _advancedSettingsDialogModelListener.ShowCycleStep((uint)_traceMgrPacketWorkingCopy.EveryNCycles);

            IAxisSettings axisSettings = _traceMgrPacketWorkingCopy.Appearance.TimeAxis;
            // Bit 0x20 of PacketFlags selects both how the range is computed here and which string
            // format is used below.
            bool bLongTime = 0 != ((uint)_traceMgrPacketWorkingCopy.PacketFlags & 0x20u);
            m_ulTimeAxisDurationMicros = Utils.GetTimeAxisRange(axisSettings, bLongTime);

            string stTimeAxisRange = null;
            if (0 != ((uint)this._traceMgrPacketWorkingCopy.PacketFlags & 0x20u))
            {
                stTimeAxisRange = ((ITraceConfigurationUtilities)APEnvironment.TraceConfigurationUtilities).LTimeToStr(m_ulTimeAxisDurationMicros, 1.0);
            }
            else
            {
                // Integer division truncates to whole milliseconds, for example 2,500,999 µs
                // becomes 2500 ms.
                stTimeAxisRange = Utils.MillisToStr(m_ulTimeAxisDurationMicros/1000ul);
            }

            _advancedSettingsDialogModelListener.ShowTimeAxisRangeDescription(string.Format(Strings.TraceTimeAxisRangeDescription, stTimeAxisRange));
            _advancedSettingsDialogModelListener.ShowBufferDuration(stTimeAxisRange);

            // Replaces the buffer size shown above whenever a size can be computed, and fills in
            // the time between samples.
            MeasurementCycleChanged();
        }
        public void SaveChanges()
        {
            // Copying back is the only way edits reach the original packet; if this is never
            // called, the dialog's changes are discarded.
            TraceConfigDialogController.CopyTo(this._traceMgrPacketWorkingCopy, this._traceMgrPacketOriginal);
        }
        public void CycleStepChanged(ulong ulCycleStep)
        {
            _traceMgrPacketWorkingCopy.EveryNCycles = (uint)ulCycleStep;
            MeasurementCycleChanged();
        }

        #endregion

        private void MeasurementCycleChanged()
        {
            ulong? ulBufferSize = Utils.CalculateBufferSize(m_ulTimeAxisDurationMicros, m_ulTaskCycleTimeMicros, _traceMgrPacketWorkingCopy.EveryNCycles, _traceMgrPacketWorkingCopy);
            if (ulBufferSize.HasValue)
            {
                _advancedSettingsDialogModelListener.ShowBufferSize((uint)(ulBufferSize.Value));
            }

            string stTimeBetweeenSamples = String.Empty;
            if (m_ulTaskCycleTimeMicros.HasValue)
            {
                // Floating-point division keeps fractions: a 10,000 µs task cycle sampled every
                // 5th cycle gives 50,000 / 1000.0 = 50 ms; with no known cycle time the text stays
                // empty.
                stTimeBetweeenSamples = Utils.MillisToStr((m_ulTaskCycleTimeMicros.Value * _traceMgrPacketWorkingCopy.EveryNCycles)/1000.0);
            }
            _advancedSettingsDialogModelListener.ShowTimeBetweenSamples(stTimeBetweeenSamples);
        }
    }
}
