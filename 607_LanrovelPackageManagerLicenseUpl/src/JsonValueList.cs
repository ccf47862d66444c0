/*
 * Builds JSON object text into a StringBuilder: entries are kept in a list in the order they were
 * added, and Print writes "{", then each entry on its own line with commas between them, then "
 * }". Keyed strings become a private node that writes "key": "value", or "key": null for a null
 * value; other nodes are stored as given and print themselves. For example, Add("A", "x") followed
 * by Add("B", null) prints {, then "A": "x", then "B": null }, on three lines. Keys and values are
 * appended exactly as given.
 */
using System.Collections.Generic;
using System.Text;

namespace Lanrovel.PackageManager.LicenseUpload
{
    /// <summary>
    /// Prints its entries as one JSON object, "{ ... }", in the order they were added: keyed
    /// string values and nested nodes (objects and arrays, which print their own keys).
    /// </summary>
    public class JsonValueList : JsonNode
    {
        private readonly List<JsonNode> entries = new List<JsonNode>();

        public void Add(string key, string value)
        {
            entries.Add(new JsonStringValue(key, value));
        }

        public void Add(JsonNode node)
        {
            entries.Add(node);
        }

        public override void Print(StringBuilder sb)
        {
            sb.Append("{");
            // The flag puts a comma before every entry except the first, so there is no trailing
            // comma.
            bool first = true;
            foreach (var entry in entries)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    sb.Append(",");
                }
                sb.AppendLine();
                entry.Print(sb);
            }
            // An empty list prints "{ }".
            sb.Append(" }");
        }

        private class JsonStringValue : JsonNode
        {
            private readonly string key;
            private readonly string value;

            public JsonStringValue(string key, string value)
            {
                this.key = key;
                this.value = value;
            }

            public override void Print(StringBuilder sb)
            {
                sb.Append("\"");
                sb.Append(key);
                sb.Append("\": ");
                // A null value is written as the bare JSON literal null, without quotes.
                if (value == null)
                {
                    sb.Append("null");
                    return;
                }
                sb.Append("\"");
                sb.Append(value);
                sb.Append("\"");
            }
        }
    }
}
