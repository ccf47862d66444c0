using System.Configuration;

namespace Lanrovel.Gui.ParameterDialogs
{
    /// <summary>
    /// Settings of the parameter search: the path of the English parameter mapping file, which the
    /// container uses until a device's mapper extension names its own.
    /// </summary>
    internal sealed class ParamSettings : ApplicationSettingsBase
    {
        public static ParamSettings Default { get; } = (ParamSettings)Synchronized(new ParamSettings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string XMLParamMapPathEN => (string)this["XMLParamMapPathEN"];
    }
}
