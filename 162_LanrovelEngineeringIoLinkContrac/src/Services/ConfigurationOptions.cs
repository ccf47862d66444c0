/*
 * Carries one flag; a null argument leaves ConfigureWithoutIodd at its default of false.
 */
namespace Lanrovel.Engineering.IoLink.Contracts.Services;

public class ConfigurationOptions
{
    public ConfigurationOptions(bool? configureWithoutIodd)
    {
        if (configureWithoutIodd.HasValue)
        {
            this.ConfigureWithoutIodd = configureWithoutIodd.Value;
        }
    }
    public bool ConfigureWithoutIodd
    {
        get;
    }
}
