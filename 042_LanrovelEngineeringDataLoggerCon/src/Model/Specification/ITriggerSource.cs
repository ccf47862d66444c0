/*
 * One trigger source: its type, channel number and variable, the mapped .NET type, a trigger edge
 * and a trigger value held in internal and user form, with a change event.
 */
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using System;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Specification
{
    public interface ITriggerSource
    {
        TriggerType TriggerType { get; }
        int ChannelNumber { get; }
        Type SystemMappedDataType { get; }
        /// <summary>
        /// Both value forms are settable.
        /// </summary>
        double TriggerValueIntern { get; set; }
        double TriggerValueUser { get; set; }
        TriggerEdge TriggerEdge { get; set; }
        event System.EventHandler<EventArgs> TriggerSourcePropertiesChanged;
        IVariable Variable { get; }
    }
}
