namespace Lanrovel.AddIn.I700ControllerSettings
{
    /// <summary>
    /// The controller settings tab of a double-axis i700.
    /// </summary>
    public class ControllerSettingsDoubleAxis : ControllerSettingsSingleAxis
    {
    }
}
