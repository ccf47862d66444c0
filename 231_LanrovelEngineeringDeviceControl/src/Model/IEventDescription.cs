namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Maps an event ref id to an descriptive text.
    /// </summary>
    public interface IEventDescription
    {
        /// <summary>
        /// Gets the text ref id.
        /// </summary>
        ushort TextRefId { get; }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        ushort EventId { get; }

        /// <summary>
        /// Gets the text.
        /// </summary>
        string Text { get; }
    }
}
