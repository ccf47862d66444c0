/*
 * Holds the trigger delay, edge, type, delay point and one trigger source, and passes changes on
 * as events to listeners of this object. Only key 1 of the source dictionary is ever read or
 * written, whatever source number a caller passes. Adding or updating a source moves the
 * property-change subscription from the old source to the new one, so TriggerPropertiesHaveChanged
 * relays changes only from the stored source. Changing the delay or the source sets a dirty flag
 * that only an outside caller clears.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
using Lanrovel.Engineering.DataLogger.Contracts.Model.Specification;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Lanrovel.Engineering.Trend.Implementation.Strategies;

namespace Lanrovel.Engineering.Trend.Implementation.DomainModel
{
    public class TriggerSpecifications : ITriggerSpecifications, IClipboardData
    {
        private int edge;

        private int triggerDelay;

        private int triggerType;

        private long triggerDelayPoint;

        /// <summary>
        /// Set by a delay change or a source add or update; nothing here resets it, only the
        /// IsTriggerSpecificationChanged setter.
        /// </summary>
        private bool isTriggerChanged;

        /// <summary>
        /// Keyed by source number, yet every member uses the constant key 1, so it holds at most
        /// one entry.
        /// </summary>
        private readonly Dictionary<byte, ITriggerSource> triggerSources = new Dictionary<byte, ITriggerSource>();

        private const byte TRIGGER_SOURCE_1 = 1;

        public event EventHandler<PropertyChangedEventArgs> TriggerSourceChanged;

        public event EventHandler<PropertyChangedEventArgs> TriggerDelayChanged;

        public event EventHandler<PropertyChangedEventArgs> TriggerPropertiesChanged;

        #region overriden properties
        public int Edge { get => edge; set => edge = value; }

        public int TriggerDelay  { get => triggerDelay; 
            set
            {
                // The equality check comes before the range check, so re-assigning the current
                // value never throws. Any other value outside -100 to 400 inclusive throws
                // StrategyException and leaves the delay unchanged.
                if (triggerDelay == value) return;
                if (value > 400 || value < -100)
                {
                    throw new StrategyException(Strings.TrigDelayLimits);
                }
                triggerDelay = value;
                isTriggerChanged = true;
                if (TriggerDelayChanged != null)
                {
                    TriggerDelayChanged(this, new PropertyChangedEventArgs(Property.TriggerDelay, value));
                }
            }
        }

        public int TriggerType { get => triggerType; set => triggerType = value; }

        public long TriggerDelayPoint { get => triggerDelayPoint; set => triggerDelayPoint = value; }

        public Dictionary<byte, ITriggerSource> TriggerSources => triggerSources;

        public bool IsTriggerSpecificationChanged { get => isTriggerChanged; set => isTriggerChanged = value; }

        #endregion

        #region overridden methods
        /// <summary>
        /// The argument is ignored: the source under key 1 is returned, or null when none has been
        /// added.
        /// </summary>
        public ITriggerSource GetTriggerSource(byte triggerSourceNumber)
        {
            if (triggerSources.ContainsKey(TRIGGER_SOURCE_1))
            {
                return triggerSources[TRIGGER_SOURCE_1];
            }
            return null;
        }

        /// <summary>
        /// Unsubscribing the old source first stops its later property changes from being relayed
        /// after it is replaced; the event then carries both old and new source, with old null on
        /// the first add.
        /// </summary>
        public void AddTriggerSource(byte triggerSourceNumber, ITriggerSource triggerSource)
        {
            ITriggerSource oldTriggerSource = null;

            if (triggerSources.ContainsKey(TRIGGER_SOURCE_1))
            {
                //remove old trigger source
                oldTriggerSource = triggerSources[TRIGGER_SOURCE_1];

                oldTriggerSource.TriggerSourcePropertiesChanged -= TriggerPropertiesHaveChanged;
            }

            triggerSources[TRIGGER_SOURCE_1] = triggerSource;

            triggerSource.TriggerSourcePropertiesChanged += TriggerPropertiesHaveChanged;

            isTriggerChanged = true;

            if (TriggerSourceChanged != null)
            {
                TriggerSourceChanged(this, new PropertyChangedEventArgs(Property.TriggerSource, new TriggerSpecificationsChangedEventArgs(oldTriggerSource, triggerSource))); 
            }
        }

        /// <summary>
        /// Does the same as AddTriggerSource, but rejects a null source with StrategyException
        /// before touching the dictionary.
        /// </summary>
        public void UpdateTriggerSource(byte triggerSourceNumber, ITriggerSource triggerSource)
        {
            if (triggerSource == null)
            {
                throw new StrategyException(Strings.InvalidTriggerSource);
            }

            ITriggerSource oldTriggerSource = null;

            if (triggerSources.ContainsKey(TRIGGER_SOURCE_1))
            {
                oldTriggerSource = triggerSources[TRIGGER_SOURCE_1];

                oldTriggerSource.TriggerSourcePropertiesChanged -= TriggerPropertiesHaveChanged;
            }

            triggerSources[TRIGGER_SOURCE_1] = triggerSource;

            triggerSource.TriggerSourcePropertiesChanged += TriggerPropertiesHaveChanged;

            isTriggerChanged = true;

            if (TriggerSourceChanged != null)
            {
                TriggerSourceChanged(this, new PropertyChangedEventArgs(Property.TriggerSource, new TriggerSpecificationsChangedEventArgs(oldTriggerSource, triggerSource))); 
            }

        }

        /// <summary>
        /// With no source stored, the null operand adds nothing to the concatenation, so only the
        /// delay line remains.
        /// </summary>
        public override string ToString()
        {
            return Strings.TrigDelay + " [ms]: " + Convert.ToString(TriggerDelay, CultureInfo.CurrentCulture) + Environment.NewLine +
                this.GetTriggerSource(TRIGGER_SOURCE_1);
        }

        #endregion
        #region IClipboardData implementation
        public string GetClipboardData
        {
            get
            {
                StringBuilder clipboardText = new StringBuilder("");

                clipboardText.Append(Strings.TriggerProperties);
                clipboardText.Append(Environment.NewLine);

                clipboardText.Append(Strings.TrigDelay);
                clipboardText.Append(" [ms]: ");
                clipboardText.Append(Convert.ToString(TriggerDelay, CultureInfo.CurrentCulture));
                clipboardText.Append(Environment.NewLine);


                // StringBuilder.Append(object) uses the source's ToString and appends nothing for
                // null.
                clipboardText.Append(this.GetTriggerSource(1));

                return clipboardText.ToString();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Relays a source's change only if the sender is the same instance as a stored source, and
        /// passes that key/value pair as the event value; changes from any other sender are
        /// dropped.
        /// </summary>
        private void TriggerPropertiesHaveChanged(object sender, EventArgs e)
        {
            if (sender is ITriggerSource)
            {
                ITriggerSource triggerSource = sender as ITriggerSource;

                foreach (KeyValuePair<byte,ITriggerSource> keyValuePair in triggerSources)
                {
                    if (triggerSource == keyValuePair.Value)
                    {
                        if (TriggerPropertiesChanged != null)
                        {
                            TriggerPropertiesChanged(this, new PropertyChangedEventArgs(Property.TriggerProperty, keyValuePair));
                        }
                        return;
                    }
                }
            }
        }

        #endregion
    }
}
