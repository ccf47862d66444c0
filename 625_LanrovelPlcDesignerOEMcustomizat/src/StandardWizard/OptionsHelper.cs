using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>The wizard's last confirmed choice (device and language), kept per user under its own sub key.</summary>
    internal static class OptionsHelper
    {
        private const string SUB_KEY = "{8C4C52BC-F739-48ef-B3F7-598B58B029E6}";

        public static string DeviceId
        {
            get { return OptionKey.HasValue("DeviceId", typeof(string)) ? (string)OptionKey["DeviceId"] : null; }
            set { OptionKey["DeviceId"] = value; }
        }

        public static int DeviceType
        {
            get { return OptionKey.HasValue("DeviceType", typeof(int)) ? (int)OptionKey["DeviceType"] : 0; }
            set { OptionKey["DeviceType"] = value; }
        }

        public static string DeviceVersion
        {
            get { return OptionKey.HasValue("DeviceVersion", typeof(string)) ? (string)OptionKey["DeviceVersion"] : null; }
            set { OptionKey["DeviceVersion"] = value; }
        }

        public static Guid ImplementationObjectFactory
        {
            get { return OptionKey.HasValue("ImplementationObjectFactory", typeof(Guid)) ? (Guid)OptionKey["ImplementationObjectFactory"] : Guid.Empty; }
            set { OptionKey["ImplementationObjectFactory"] = value; }
        }

        private static IOptionKey OptionKey => ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IOptionStorage>().GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);
    }
}
