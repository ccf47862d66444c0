/*
 * Prism event used as its own payload: a publisher creates an instance that says whether a check
 * passed, optionally with the collected plausibility errors.
 */
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class PlausibilityCheckEvent : PubSubEvent<PlausibilityCheckEvent>
    {
        /// <summary>
        /// Used by the aggregator's GetEvent; IsPlausible stays false and PlausibilityMessages
        /// stays null.
        /// </summary>
        public PlausibilityCheckEvent() { }

        /// <summary>
        /// PlausibilityMessages stays null here, so subscribers must handle a missing collection.
        /// </summary>
        public PlausibilityCheckEvent(bool isPlausible)
        {
            IsPlausible = isPlausible;
        }

        public PlausibilityCheckEvent(bool isPlausible, PlausibilityErrorCollection plausibilityMessages)
        {
            IsPlausible = isPlausible;
            PlausibilityMessages = plausibilityMessages;
        }


        public bool IsPlausible { get; private set; }

        public PlausibilityErrorCollection PlausibilityMessages { get; private set; }
    }
}
