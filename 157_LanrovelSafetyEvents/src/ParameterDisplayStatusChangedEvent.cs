/*
 * Prism event that is also its own payload type: a publisher builds an instance holding
 * ParameterDisplayState items and publishes that instance.
 */
using Lanrovel.Safety.Model;
using Prism.Events;
using System.Collections.Generic;

namespace Lanrovel.Safety.Events
{
    public class ParameterDisplayStatusChangedEvent : PubSubEvent<ParameterDisplayStatusChangedEvent>
    {
        /// <summary>
        /// Needed because the aggregator's GetEvent creates events through a parameterless
        /// constructor; DisplayStates then stays null.
        /// </summary>
        public ParameterDisplayStatusChangedEvent() { }

        public ParameterDisplayStatusChangedEvent(IEnumerable<ParameterDisplayState> displayStates)
        {
            DisplayStates = displayStates;
        }


        /// <summary>
        /// Holds the sequence reference as given, so a lazy sequence is enumerated again by each
        /// subscriber that reads it.
        /// </summary>
        public IEnumerable<ParameterDisplayState> DisplayStates { get; private set; }
    }
}
