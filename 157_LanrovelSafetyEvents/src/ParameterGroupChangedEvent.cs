/*
 * Prism event whose payload is an IParameterGroup; the class also holds a ParameterGroup property
 * that only the constructor sets.
 */
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class ParameterGroupChangedEvent : PubSubEvent<IParameterGroup>
    {
        public ParameterGroupChangedEvent(IParameterGroup parameterGroup)
        {
            ParameterGroup = parameterGroup;
        }

        /// <summary>
        /// Used by the aggregator's GetEvent, which needs a parameterless constructor;
        /// ParameterGroup stays null here.
        /// </summary>
        public ParameterGroupChangedEvent()
        {

        }

        public IParameterGroup ParameterGroup { get; private set; }
    }
}
