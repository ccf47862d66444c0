namespace Lanrovel.PackageManager.Utilities.Gui
{
    /// <summary>
    /// The type of a message.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Ordered from most to least severe.
        /// </summary>
        Error,
        Warning,
        Information,
    }
}
