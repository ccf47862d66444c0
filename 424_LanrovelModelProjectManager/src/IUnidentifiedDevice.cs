namespace Lanrovel.Model.ProjectManager
{
    /// <summary>
    /// Represents a device with unknown identification data.
    /// </summary>
    public interface IUnidentifiedDevice : IConnectableElement, IProjectElement
    {
        /// <summary>
        /// Gets the reason for unidentified connection state
        /// </summary>
        UnidentificationReason Reason { get; }
    }
}
