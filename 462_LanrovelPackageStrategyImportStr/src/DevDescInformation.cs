/*
 * Type, Id and Version are fixed by the constructor. Display names keyed by culture name and an
 * ordered list of file names can be added afterwards. The two LDP properties are freely settable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DorsaVo;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    internal class DevDescInformation
    {
        private readonly Dictionary<string, string> displayNames = new Dictionary<string, string>();

        private readonly List<String> fileNames = new List<string>();

        public DevDescInformation(String type, String id, String version)
        {
            Type = type;
            Id = id;
            Version = version;
        }

        public String Type
        {
            get;
        }

        public String Id
        {
            get;
        }

        public String Version
        {
            get;
        }

        /// <summary>
        /// The getter hands out the internal dictionary itself, not a copy, so later SetDisplayName
        /// calls appear in it. Changing it while a caller enumerates makes that enumeration throw;
        /// the same holds for FileNames.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> DisplayNames
        {
            get
            {
                return displayNames;
            }
        }

        public IEnumerable<string> FileNames
        {
            get
            {
                return fileNames;
            }
        }

        /// <summary>
        /// Keyed by CultureInfo.Name, so a second call for the same culture name overwrites the
        /// first.
        /// </summary>
        public void SetDisplayName(CultureInfo culture, String value)
        {
            displayNames[culture.Name] = value;
        }

        /// <summary>
        /// Returns String.Empty, never null, for a culture that has no entry.
        /// </summary>
        public string GetDisplayName(CultureInfo culture)
        {
            if (displayNames.ContainsKey(culture.Name))
                return displayNames[culture.Name];
            return String.Empty;
        }

        /// <summary>
        /// Duplicates are kept, and names stay in insertion order.
        /// </summary>
        public void AddFileName(string fileName)
        {
            fileNames.Add(fileName);
        }

        /// <summary>
        /// Gets or sets the LDP-encoded type.
        /// </summary>
        public String LdpEncodedType { get; set; }

        /// <summary>
        /// Gets or sets the LDP version.
        /// </summary>
        public String LdpVersion { get; set; }
    }
}
