using PELTELOR.ElreVia.Core.Options;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// The smart coding switches the input assistant reads, stored by the smart coding option page
    /// under its sub key of the current user's options; a value not stored counts as off.
    /// </summary>
    internal abstract class SmartCodingOptionsHelper
    {
        private const string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}";
        private const string ENABLE_SHOWALLINSTANCEVARS = "ShowAllInstanceVars";
        private const string ENABLE_SHOWSYSTEMSYMBOLS = "EnableShowSystemSymbols";

        public static bool ShowAllInstanceVars => GetFlag(ENABLE_SHOWALLINSTANCEVARS);

        public static bool ShowSystemSymbols => GetFlag(ENABLE_SHOWSYSTEMSYMBOLS);

        private static bool GetFlag(string name)
        {
            IOptionKey key = APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY);
            return key.HasValue(name, typeof(bool)) && (bool)key[name];
        }
    }
}
