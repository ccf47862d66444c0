namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Model
{
    /// <summary>
    /// Offers additional methods to inform the caller about the process.
    /// </summary>
    public interface ICancelProjectNotificationHandler : IProjectNotificationHandler
    {
        /// <summary>
        /// Gets a value indicating whether the user wants to cancel the process.
        /// </summary>
        /// <value><c>true</c> if user wants to cancel, otherwise <c>false</c>.</value>
        bool CancellationPending { get; }

        /// <summary>
        /// Call to notify if the process was cancelled.
        /// </summary>
        void NotifyCancelled();
    }
}
