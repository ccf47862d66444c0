/*
 * Prism event used as its own payload, carrying the selected parameter value and a view model as
 * settable properties.
 */
using Lanrovel.Safety.Model;
using Prism.Events;

namespace Lanrovel.Safety.Events
{
    public class ParameterListSelectionChangedEvent : PubSubEvent<ParameterListSelectionChangedEvent>
    {
        public IParameterValue ParameterValue { get; set; }
        public object ParameterViewModel { get; set; }
    }
}
