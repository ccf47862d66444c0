/*
 * Keeps the trigger delay and the trigger sources of a data set, and on each real change marks the
 * specification as changed and raises an event. Sources live in a dictionary keyed by byte, and
 * adding and updating share one path. That path moves this object's handler from the replaced
 * source to the new one, so only sources currently held forward their property changes as
 * TriggerPropertiesChanged. IsTriggerSpecificationChanged is only ever set to true here; clearing
 * it is left to callers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;

namespace Lanrovel.Datalogger.Implementation.Strategies.DomainModel
{
    /// <summary>
    /// Trigger delay and trigger sources of a datalogger data set, keyed by trigger source number.
    /// A change of a source's properties is handed on as TriggerPropertiesChanged.
    /// </summary>
    public class TriggerSpecifications : ITriggerSpecifications
    {
        /// <summary>
        /// Handed out as is through TriggerSources. Entries written there directly get no change
        /// handler and raise no events.
        /// </summary>
        private readonly Dictionary<byte, ITriggerSource> triggerSources = new Dictionary<byte, ITriggerSource>();

        private int triggerDelay;

        public event EventHandler<PropertyChangedEventArgs> TriggerSourceChanged;

        public event EventHandler<PropertyChangedEventArgs> TriggerDelayChanged;

        public event EventHandler<PropertyChangedEventArgs> TriggerPropertiesChanged;

        /// <summary>
        /// Gets or sets the trigger delay in percent of the recording (-100..400).
        /// </summary>
        public int TriggerDelay
        {
            get
            {
                return this.triggerDelay;
            }

            set
            {
                // An unchanged value returns before the range check and raises nothing.
                if (this.triggerDelay == value)
                {
                    return;
                }

                // Both bounds are allowed: -100 and 400 are accepted, while 401 throws and leaves
                // the old delay in place.
                if (value > 400 || value < -100)
                {
                    throw new StrategyException(Strings.TrigDelayLimits);
                }

                this.triggerDelay = value;
                this.IsTriggerSpecificationChanged = true;
                this.TriggerDelayChanged?.Invoke(this, new PropertyChangedEventArgs(Property.TriggerDelay, value));
            }
        }

        public long TriggerDelayPoint { get; set; }

        public Dictionary<byte, ITriggerSource> TriggerSources
        {
            get { return this.triggerSources; }
        }

        public bool IsTriggerSpecificationChanged { get; set; }

        public ITriggerSource GetTriggerSource(byte triggerSourceNumber)
        {
            ITriggerSource triggerSource;
            // A missing key gives null rather than KeyNotFoundException.
            return this.triggerSources.TryGetValue(triggerSourceNumber, out triggerSource) ? triggerSource : null;
        }

        public void AddTriggerSource(byte triggerSourceNumber, ITriggerSource triggerSource)
        {
            // Adding under a key already in use replaces that source exactly as an update does.
            this.UpdateTriggerSource(triggerSourceNumber, triggerSource);
        }

        public void UpdateTriggerSource(byte triggerSourceNumber, ITriggerSource triggerSource)
        {
            // Null is refused before anything changes, so the dictionary and all subscriptions
            // stay as they were.
            if (triggerSource == null)
            {
                throw new StrategyException(Strings.InvalidTriggerSource);
            }

            ITriggerSource oldTriggerSource = this.GetTriggerSource(triggerSourceNumber);
            if (oldTriggerSource != null)
            {
                // Unhooking stops a replaced source from still forwarding its changes here.
                // Passing the same instance again unhooks it and hooks it once more, so it stays
                // subscribed exactly once.
                oldTriggerSource.TriggerSourcePropertiesChanged -= this.TriggerPropertiesHaveChanged;
            }

            this.triggerSources[triggerSourceNumber] = triggerSource;
            triggerSource.TriggerSourcePropertiesChanged += this.TriggerPropertiesHaveChanged;
            this.IsTriggerSpecificationChanged = true;
            // The event carries both the old source, which is null for a new key, and the new one.
            this.TriggerSourceChanged?.Invoke(this, new PropertyChangedEventArgs(Property.TriggerSource, new TriggerSpecificationsChangedEventArgs(oldTriggerSource, triggerSource)));
        }

        public string GetClipboardData
        {
            get
            {
                string text = Strings.TriggerProperties + Environment.NewLine + Strings.TrigDelay + " [ms]: " + Convert.ToString(this.TriggerDelay, CultureInfo.CurrentCulture) + Environment.NewLine;
                foreach (ITriggerSource triggerSource in this.triggerSources.Values)
                {
                    // Appends each source's own ToString text. For a TriggerChannel that text
                    // already ends in a line break.
                    text += triggerSource;
                }

                return text;
            }
        }

        public override string ToString()
        {
            return this.GetClipboardData;
        }

        private void TriggerPropertiesHaveChanged(object sender, EventArgs e)
        {
            foreach (KeyValuePair<byte, ITriggerSource> keyValuePair in this.triggerSources)
            {
                // Sources are compared by reference to find the key of the sender. A sender no
                // longer held here raises nothing.
                if (keyValuePair.Value == sender)
                {
                    this.TriggerPropertiesChanged?.Invoke(this, new PropertyChangedEventArgs(Property.TriggerProperties, keyValuePair));
                    return;
                }
            }
        }
    }
}
