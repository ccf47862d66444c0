namespace Lanrovel.Engineering.DataLogger.Contracts.Session
{
    /// <summary>
    /// A session context that wraps the host's automation object (the selected project elements).
    /// </summary>
    public interface IAutomationEntityImage
    {
        object AutomationObject { get; }
    }
}
