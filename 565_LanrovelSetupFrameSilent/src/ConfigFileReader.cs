/*
 * Parses a settings file of name = "value" lines into a ConfigFileContent. Known SI_ keys set its
 * fields through a table of setter actions, and every other matching line becomes a variable
 * override. Lines that do not match the pattern are ignored.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.Setup.Frame.Silent
{
    public class ConfigFileReader
    {
        private const int GroupName = 1;
        private const int GroupValue = 2;
        private const string KeyCompany = "SI_COMPANY";
        private const string KeyDirectory = "SI_DIRECTORY";
        private const string KeyNoRestart = "SI_NORESTART";
        private const string KeySerial = "SI_PID";
        private const string KeyUserName = "SI_NAME";

        private const string NoRestartValue = "1";

        private const string OverridePrefix = "VAR_";

        /// <summary>
        /// Matches a whole line of the form name = "value", with optional whitespace; the value
        /// must be non-empty and contain no quotes. Example: SI_PID = "ABC" gives group 1 SI_PID
        /// and group 2 ABC, while SI_PID = "" matches nothing.
        /// </summary>
        private static readonly Regex SettingExpression = new Regex("^\\s*([\\w]+)\\s*=\\s*\"([^\"]+)\"\\s*$", RegexOptions.IgnoreCase);

        private readonly Dictionary<string, Action<string, ConfigFileContent>> actions;

        public ConfigFileReader()
        {
            // Key lookup uses the default case-sensitive comparer, so si_pid becomes an override;
            // a repeated key runs its setter again and the later value wins. NoRestart is true
            // only for the exact value "1".
            actions = new Dictionary<string, Action<string, ConfigFileContent>>
            {
                { KeyDirectory, (val, e) => e.InstallPath = val },
                { KeySerial, (val, e) => e.LicenseKey = val},
                { KeyUserName, (val, e) => e.UserName = val },
                { KeyCompany, (val, e) => e.Company = val },
                { KeyNoRestart, (val, e) => e.NoRestart = val == NoRestartValue }
            };
        }

        public ConfigFileContent Read(string file)
        {
            var e = new ConfigFileContent();

            var overrides = new List<VariableOverride>();

            var matches = File.ReadAllLines(file)
                              .Select(line => SettingExpression.Match(line))
                              .Where(m => m.Success);

            foreach (var match in matches)
            {
                var key = match.Groups[GroupName].Value;
                var val = match.Groups[GroupValue].Value;

                if (actions.ContainsKey(key))
                {
                    actions[key].Invoke(val, e);
                }
                else
                {
                    // Unknown keys keep their name minus a leading VAR_: VAR_Port becomes override
                    // Port, while FOO stays FOO.
                    var outKey = key.StartsWith(OverridePrefix) ? key.Substring(OverridePrefix.Length).Trim() : key.Trim();

                    overrides.Add(new VariableOverride(outKey, val));
                }
            }

            e.Overrides = overrides.ToArray();

            return e;
        }
    }
}
