namespace Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade
{
    /// <summary>
    /// Contract of Adapter to System Facade for notifications
    /// </summary>
    public interface IFactorySettingsNotification
    {
        /// <summary>
        /// Forwards a log line from the factory settings feature to the system facade.
        /// </summary>
        void NotifyLogMessage(string message);
    }
}
