/*
 * Settings for an unattended install; strings default to empty and Overrides to an empty array, so
 * none start out null.
 */
using System;

namespace Lanrovel.Setup.Frame.Silent
{
    public class ConfigFileContent
    {
        public string Company { get; set; } = "";

        public string InstallPath { get; set; } = "";

        public string LicenseKey { get; set; } = "";

        public bool NoRestart { get; set; }

        public VariableOverride[] Overrides { get; set; } = Array.Empty<VariableOverride>();

        public string UserName { get; set; } = "";
    }
}
