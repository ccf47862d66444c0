/*
 * Trigger settings: a delay, trigger sources by number, a changed flag and three change events,
 * plus clipboard text from IClipboardData.
 */
using System;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using System.Collections.Generic;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Specification
{
    public interface ITriggerSpecifications : IClipboardData
    {
        event EventHandler<PropertyChangedEventArgs> TriggerSourceChanged;
        event EventHandler<PropertyChangedEventArgs> TriggerDelayChanged;
        event EventHandler<PropertyChangedEventArgs> TriggerPropertiesChanged;
        /// <summary>
        /// The delay is held twice, as an int TriggerDelay and a long TriggerDelayPoint, and both
        /// are settable.
        /// </summary>
        int TriggerDelay { get; set; }
        long TriggerDelayPoint { get; set; }
        /// <summary>
        /// Keyed by byte, so source numbers run 0 to 255, the same key GetTriggerSource,
        /// AddTriggerSource and UpdateTriggerSource take.
        /// </summary>
        Dictionary<byte, ITriggerSource> TriggerSources { get; }
        bool IsTriggerSpecificationChanged { get; set; }
        ITriggerSource GetTriggerSource(byte triggerSourceNumber);
        void AddTriggerSource(byte triggerSourceNumber, ITriggerSource triggerSource);
        void UpdateTriggerSource(byte triggerSourceNumber, ITriggerSource triggerSource);
    }
}
