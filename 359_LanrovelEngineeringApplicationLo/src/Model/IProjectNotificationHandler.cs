namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Model
{

    /// <summary>
    /// Offers methods to inform the caller about the process.
    /// </summary>
    public interface IProjectNotificationHandler
    {
        /// <summary>
        /// Call to notify the current state or progress of the process.
        /// </summary>
        /// <param name="current">The current step.</param>
        /// <param name="max">The maximum amount of steps.</param>
        /// <param name="message">The message which informs the user about his process.</param>
        void NotifyProgress(int current, int max, string message);

        /// <summary>
        /// Call to notify errors of the process.
        /// </summary>
        /// <param name="message">The message which informs the user about his process.</param>
        void NotifyError(string message);

        /// <summary>
        /// Call to notify if the process is finished.
        /// </summary>
        void NotifyFinished();
    }
}
