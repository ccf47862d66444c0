/*
 * Answers a save request without contacting the device. It reports full progress, passes a fixed
 * German hint text to the notification's error channel, and still returns true. EndingMessage
 * returns the same text, and Abort has nothing to stop.
 */
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary.SaveParameterSet
{
    [StrategyComponent]
    public class SaveParameterSetControllerHint : ISaveParameterSet
    {
        public IDevice Device { get; set; }

        #region ISaveParameterSet Members
        public bool CanSaveParameterSet
        {
            get 
            {
                return true;
            }
        }
        
        public bool SaveParameterSet(IParameterSetTransferNotification notification)
        {
            notification.NotifyProgress(100, 100, string.Empty);
            // The hint goes through NotifyError, yet the method returns true, so a caller that
            // checks only the return value sees success.
            notification.NotifyError("Hinweis: Der Parametersatz dieses Geräts kann nur im überlagerten Controller gespeichert werden.");
            return true;
        }
        #endregion

        #region IDeviceStrategy Members
        public void Abort()
        {
        }
        #endregion

        public string EndingMessage
        {
            get 
            {
                return "Hinweis: Der Parametersatz dieses Geräts kann nur im überlagerten Controller gespeichert werden.";
            }
        }
    }
}
