using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade
{
    /// <summary>
    /// Interface for a notification that supports parameter set transfer
    /// </summary>
    public interface IParameterSetTransferNotification
    {
        /// <summary>
        /// Call this function to notify a progress of parameter set transfer
        /// </summary>
        /// <param name="current">current progress value</param>
        /// <param name="max">maximum progress value</param>
        /// <param name="message">other information about progress</param>
        void NotifyProgress(int current, int max, string message);
        
        /// <summary>
        /// Call this function to notify a serious error of transfer 
        /// </summary>
        /// <param name="transferError">a transfer error</param>
        void NotifyError(object transferError);
        
        /// <summary>
        /// Notifies a parameter related result that appears WHILE the transfer is running,
        /// Parameter results that appear after the transfer can be obtained via the transfer
        /// object.
        /// </summary>
        /// <param name="parameterResult">hint/warning/error data for a parameter</param>
        void NotifyError(IParameterResult parameterResult);
    }
}
