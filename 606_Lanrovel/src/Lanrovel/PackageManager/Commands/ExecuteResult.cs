/*
 * Holds the flags a command returns: error, cancellation, and whether messages stay shown.
 */
namespace Lanrovel.PackageManager.Commands
{
    internal class ExecuteResult
    {
        public bool ContinueToDisplayMessagesAfterFinish { get; set; }

        public bool HasError { get; set; }

        public bool IsCancelled { get; set; }
    }
}
