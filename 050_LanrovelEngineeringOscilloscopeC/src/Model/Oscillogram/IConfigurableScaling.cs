/*
 * Scaling that a ConfigureScaling callback can set up. Flags set whether configuration is enabled
 * and whether it runs after upload. UpdateScalingValues reports a bool.
 */
namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IConfigurableScaling
    {
        ConfigureScaling ConfigureScaling { get; set; }
        bool ConfigureScalingAfterUpload { get; set; }
        bool IsConfigurationEnabled { get; set; }
        bool UpdateScalingValues();
    }
}
