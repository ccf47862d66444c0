using System.Collections.Generic;

namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Describes a list of events text ref ids and mapping texts.
    /// </summary>
    public interface IEventDescriptionList
    {
        /// <summary>
        /// Gets the items.
        /// </summary>
        IEnumerable<IEventDescription> Items { get; }

        /// <summary>
        /// Gets the event text.
        /// </summary>
        /// <param name="textRefId">The text ref id.</param>
        /// <param name="eventId">The event id.</param>
        string GetEventText(ushort textRefId, ushort eventId);
    }
}
