/*
 * Converts NodeAccessLevelType flags to and from comma-separated text, and covers only the
 * CurrentRead and CurrentWrite flags. A shared Instance is provided. Formatting joins the names of
 * the set flags. Parsing ORs the matching names back together and reports unknown entries to an
 * optional error list.
 */
using System.Collections.Generic;
using System.Linq;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.IecTypeMapping
{
    [TypeGuid("{75E31667-F257-4538-973E-ADFD27CBBCEC}")]
    public class AttributeHandling : IAttributeHandling
    {
        public static IAttributeHandling Instance { get; } = new AttributeHandling();

        /// <summary>
        /// Yields names in a fixed order, read before write. Any other set bits produce no name, so
        /// they do not appear in the text.
        /// </summary>
        private IEnumerable<string> MemberAccessLevels(NodeAccessLevelType accessLevel)
        {
            if ((accessLevel & NodeAccessLevelType.CurrentRead) != 0) yield return "CurrentRead";
            if ((accessLevel & NodeAccessLevelType.CurrentWrite) != 0) yield return "CurrentWrite";
        }

        public string NodeAccessLevelToString(NodeAccessLevelType accessLevel)
        {
            var text = string.Join(", ", MemberAccessLevels(accessLevel));

            // A value with neither flag set gives "None". Both flags give "CurrentRead,
            // CurrentWrite".
            if (text.Length == 0)
                return "None";

            return text;
        }

        public NodeAccessLevelType NodeAccessLevelFromString(string text, List<string> errors)
        {
            // Entries are trimmed and compared ignoring case, so " currentwrite ,CurrentRead"
            // gives both flags.
            var elems = from elem in text.Split(',') select elem.Trim();

            var flags = (NodeAccessLevelType)0;

            foreach (var e in elems)
            {
                if (e.Equals("CurrentRead", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    flags |= NodeAccessLevelType.CurrentRead;
                }
                else if (e.Equals("CurrentWrite", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    flags |= NodeAccessLevelType.CurrentWrite;
                }
                else if (errors != null)
                {
                    errors.Add("Unsupported or unknown NodeAccessLevel '" + e + "'.");
                }
            }

            return flags;
        }
    }
}
