namespace Lanrovel.Engineering.Configuration.Contracts.Model
{
    /// <summary>
    /// Handle of one set of configuration values (one configuration file), which the
    /// configuration service reads and writes.
    /// </summary>
    public interface IConfigurationValues
    {
    }
}
