/*
 * Derives the display-node path for an online help package from the folder that holds its revision
 * file. Create walks up from that folder's parent to the nearest ancestor named de or en, ignoring
 * case, and uses that name as the language. It records the folder names in between, prefixed by a
 * help root text and a %language% marker. The list is stored once for the invariant culture and
 * once for each culture in a fixed help-text table. Callers read Language, Cultures and
 * GetDisplayNodes on the returned object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Lanrovel.Implementations.PackageBuilder.Strategies.OnlineHelp
{
    internal class DirectoryStructure
    {
        /// <summary>
        /// Each culture's node list is replaced as a whole by AddDisplayNodes, never edited in
        /// place.
        /// </summary>
        private readonly Dictionary<CultureInfo, List<string>> displayNodeList = 
            new Dictionary<CultureInfo, List<string>>();

        /// <summary>
        /// Root node text per culture; Create stores one node list for each key of this table.
        /// </summary>
        private static readonly Dictionary<CultureInfo, string> OnlineHelpTexts =
            new Dictionary<CultureInfo, string>
            {
                { new CultureInfo("de-DE"), "Onlinehilfe" },
                { new CultureInfo("en-US"), "Online help" }
            };

        public DirectoryStructure(string language)
        {
            Language = language;
        }

        public void AddDisplayNodes(CultureInfo culture, IEnumerable<string> displayNodes)
        {
            // The nodes are copied, so the caller may change its own list afterwards without
            // touching what is stored here; Create relies on this when it rewrites the first entry
            // per culture.
            displayNodeList[culture] = new List<string>(displayNodes);
        }

        public IEnumerable<CultureInfo> Cultures => displayNodeList.Keys;

        public IEnumerable<string> GetDisplayNodes(CultureInfo culture)
        {
            // An unknown culture yields null rather than an empty sequence.
            if (displayNodeList.TryGetValue(culture, out var displayNodeForCulture))
            {
                return displayNodeForCulture;
            }
            return null;
        }

        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        public string Language { get; private set; }

        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo",
            MessageId = "System.String.ToUpper", Justification = "Fexible for different languages")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider",
            MessageId = "System.String.Format(System.String,System.Object)",
            Justification = "Format string has own invariant part")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison",
            MessageId = "System.String.Compare(System.String,System.String)", Justification = "Not used for test")]
        public static DirectoryStructure Create(DirectoryInfo importDirectory)
        {
            List<string> displayNodeList = new List<string>();

            DirectoryInfo ancestor = importDirectory.Parent;
            // For example, an import folder X\en\Drives\Motors\Import starts at Motors and then
            // adds Drives, giving [Drives, Motors] before stopping at en.
            while (ancestor != null && string.Compare("de", ancestor.Name, StringComparison.OrdinalIgnoreCase) != 0
                   && string.Compare("en", ancestor.Name, StringComparison.OrdinalIgnoreCase) != 0)
            {
                displayNodeList.Insert(0, ancestor.Name);
                ancestor = ancestor.Parent;
            }

            if (ancestor != null)
            {
                // Continuing the example, the list becomes ["Online Help", "%en%", "Drives",
                // "Motors"], stored for the invariant culture with Language "en".
                displayNodeList.Insert(0, String.Format(CultureInfo.InvariantCulture, "%{0}%", ancestor.Name));
                displayNodeList.Insert(0, "Online Help");

                DirectoryStructure path = new DirectoryStructure(ancestor.Name);
                path.AddDisplayNodes(CultureInfo.InvariantCulture, displayNodeList);

                // Only the first entry is swapped for each table culture; for example, de-DE gets
                // "Onlinehilfe" followed by the same remaining nodes.
                Array.ForEach(OnlineHelpTexts.Keys.ToArray(), culture =>
                    {
                        displayNodeList[0] = OnlineHelpTexts[culture]; 
                        path.AddDisplayNodes(culture, displayNodeList);
                    });

                return path;
            }

            // Without a de or en ancestor there is no language, so null is returned and the caller
            // reports an invalid structure.
            return null;
        }
    }
}
