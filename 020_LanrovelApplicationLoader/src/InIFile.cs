using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Read access to an ini file (command file, script file, systembus configuration). Lookups
    /// follow the profile-string rules: section and key names are compared case-insensitively,
    /// the first matching key counts, and a missing or empty value gives the default.
    /// </summary>
    [SuppressMessage(
        "StyleCop.CSharp.NamingRules",
        "SA1300:ElementMustBeginWithUpperCaseLetter",
        Justification = "Can only be 'InIFile' due to other developers.")]
    public class InIFile
    {
        private const string DeviceSectionPrefix = "DEVICE";

        public string Path { get; set; }

        public InIFile(string inIFileWithPath)
        {
            Path = inIFileWithPath;
        }

        public string InIReadValueWithDefault(string section, string key, string defaultValue)
        {
            string currentSection = null;
            foreach (string line in ReadLines())
            {
                string trimmed = line.Trim();
                if (trimmed.StartsWith("[", StringComparison.Ordinal) && trimmed.EndsWith("]", StringComparison.Ordinal))
                {
                    currentSection = trimmed.Substring(1, trimmed.Length - 2).Trim();
                    continue;
                }

                int equal = trimmed.IndexOf('=');
                if (equal <= 0 || string.Compare(currentSection, section, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }

                if (string.Compare(trimmed.Substring(0, equal).Trim(), key, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    string value = trimmed.Substring(equal + 1).Trim();
                    return value.Length > 0 ? value : defaultValue;
                }
            }

            return defaultValue;
        }

        public string InIReadValueTrimmed(string section, string key, string defaultValue)
        {
            string value = InIReadValueWithDefault(section, key, defaultValue).Trim();
            // Text from the first ';' onward is an inline comment; a ';' at position 0 is kept.
            // Whitespace before the comment is cut too, so "5 ;x" yields "5".
            int index = value.IndexOf(";", StringComparison.OrdinalIgnoreCase);
            if (index > 0)
            {
                value = value.Substring(0, index).TrimEnd();
            }

            return value;
        }

        /// <summary>
        /// The names of the device sections (DEVICE001, DEVICE002, ...) in file order.
        /// </summary>
        public List<string> ReadDeviceConfigSectionNames()
        {
            var names = new List<string>();
            foreach (string line in ReadLines())
            {
                string trimmed = line.Trim();
                if (trimmed.StartsWith("[", StringComparison.Ordinal) && trimmed.EndsWith("]", StringComparison.Ordinal))
                {
                    string name = trimmed.Substring(1, trimmed.Length - 2).Trim();
                    if (name.StartsWith(DeviceSectionPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        names.Add(name);
                    }
                }
            }

            return names;
        }

        private IEnumerable<string> ReadLines()
        {
            return File.Exists(Path) ? File.ReadAllLines(Path) : new string[0];
        }
    }
}
