namespace Lanrovel.EASYPCDiagnostics.Sections.DriveSolutionDesigner
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;

    #endregion

    /// <summary>
    /// A small INI parser. It keeps sections and key=value pairs. Lookups are case-sensitive
    /// because the dictionaries use the default comparer.
    /// </summary>
    internal class IniFileReader
    {
        /// <summary>
        /// This readonly collection holds all data present in the ini file.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> sections =
            new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Opens a new instance of <see cref="IniFileReader"/>.
        /// </summary>
        /// <param name="iniFile">
        /// The ini file to open.
        /// </param>
        /// <param name="allowKeysWithoutSection">
        /// A flag indicating whether or not to allow key = value pairs in the ini file
        /// that do no belong to a section.
        /// </param>
        /// <returns>
        /// A new instance of <see cref="IniFileReader"/> holding the data
        /// of the ini file.
        /// </returns>
        public static IniFileReader Open(FileInfo iniFile, bool allowKeysWithoutSection)
        {
            var iniFileReader = new IniFileReader();
            iniFileReader.Read(iniFile, allowKeysWithoutSection);
            return iniFileReader;
        }

        /// <summary>
        /// Reads ini file content into the internal data structure.
        /// </summary>
        /// <param name="iniFile">
        /// The ini file to read.
        /// </param>
        /// <param name="allowKeysWithoutSection">
        /// A flag indicating whether or not to allow key = value pairs in the ini file
        /// that do no belong to a section.
        /// </param>
        public void Read(FileInfo iniFile, bool allowKeysWithoutSection)
        {
            if (iniFile == null)
            {
                throw new ArgumentNullException("iniFile");
            }

            if (!iniFile.Exists)
            {
                throw new FileNotFoundException("INI file does not exist.");
            }

            var streamReader = iniFile.OpenText();

            string line;
            Dictionary<string, string> currentSection = null;

            // Keys before the first header go to the empty-named section. Without the flag they
            // are dropped, because currentSection is still null.
            if (allowKeysWithoutSection)
            {
                currentSection = new Dictionary<string, string>();
                this.sections.Add(string.Empty, currentSection);
            }

            while ((line = streamReader.ReadLine()) != null)
            {
                line = line.Trim();

                var sectionName = ParseSectionLine(line);

                if (sectionName != null)
                {
                    // A repeated section header continues filling the same dictionary.
                    if (!this.sections.ContainsKey(sectionName))
                    {
                        this.sections.Add(sectionName, new Dictionary<string, string>());
                    }

                    currentSection = this.sections[sectionName];
                }
                else
                {
                    var keyValuePair = ParseKeyValueLine(line);

                    // An empty pair marks a line that is not key=value. A repeated key keeps its
                    // last value.
                    if (!keyValuePair.Equals(new KeyValuePair<string, string>()) && currentSection != null)
                    {
                        currentSection[keyValuePair.Key] = keyValuePair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of a certain key within a certain section.
        /// </summary>
        /// <param name="sectionName">
        /// The section name.
        /// </param>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// The string value associated with the <paramref name="key"/> within
        /// the given <paramref name="sectionName"/>.
        /// </returns>
        public string GetValue(string sectionName, string key)
        {
            // Returns null when the section or the key is missing. A null sectionName throws from
            // ContainsKey.
            if (this.sections.ContainsKey(sectionName))
            {
                var section = this.sections[sectionName];

                if (section.ContainsKey(key))
                {
                    return section[key];
                }
            }

            return null;
        }

        private static string ParseSectionLine(string line)
        {
            // The line is already trimmed. At least one character is needed between the brackets,
            // so "[]" is not a section and, having no '=', is ignored.
            var regex = new Regex(@"^\[.+\]$");

            var match = regex.Match(line);

            if (match.Success)
            {
                return match.Value.Substring(1, match.Value.Length - 2);
            }
            
            return null;
        }

        private static KeyValuePair<string, string> ParseKeyValueLine(string line)
        {
            // The line is split at every '=', so "Key=a=b" gives the value "a". Keys and values
            // are not trimmed: "Key = v" gives the key "Key ".
            var keyValuePair = line.Split('=');

            if (keyValuePair.Length >= 2)
            {
                return new KeyValuePair<string, string>(keyValuePair[0], keyValuePair[1]);
            }

            return new KeyValuePair<string, string>();
        }
    }
}
