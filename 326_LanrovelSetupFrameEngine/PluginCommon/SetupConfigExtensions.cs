using System;
using System.Linq;
using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Plugin.Common
{
    public static class SetupConfigExtensions
    {
        private static readonly string[] TruthyValues = { "true", "1", "yes", "on" };

        /// <summary>Writes a plugin's line to the setup log, named after the plugin; the message is a format when arguments follow.</summary>
        public static void LogMsg(this ISetupConfig config, IPlugin plugin, string message, LogLevelType level, params object[] args)
        {
            var text = args == null || args.Length == 0 ? message : string.Format(message, args);
            config.Log($"[{plugin?.Name}] {text}", level);
        }

        /// <summary>True when the setup installs, changes or repairs the product, not when it removes it.</summary>
        public static bool IsAnyInstallationOrRepair(this ISetupConfig config)
        {
            var action = config.BootstrapperAction;
            return action == LaunchActionType.Install || action == LaunchActionType.Modify || action == LaunchActionType.Repair;
        }

        /// <summary>A setting value that means yes: true, 1, yes or on, in any case.</summary>
        public static bool IsTruthy(this string value)
        {
            return TruthyValues.Contains(value?.Trim(), StringComparer.OrdinalIgnoreCase);
        }
    }
}
