/*
 * Writes a JSON array, either named or bare, into a shared StringBuilder. Value lists are kept in
 * the order Add received them, and Print writes each one on its own line.
 */
using System.Collections.Generic;
using System.Text;

namespace Lanrovel.PackageManager.LicenseUpload
{
    public class JsonArray : JsonNode
    {
        private readonly List<JsonValueList> valueLists = new List<JsonValueList>();

        public JsonArray(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }

        public void Add(JsonValueList jsonValueList)
        {
            valueLists.Add(jsonValueList);
        }

        public override void Print(StringBuilder sb)
        {
            // A null key leaves out the quoted name prefix.
            if (Key != null)
            {
                sb.Append("\"");
                sb.Append(Key);
                sb.Append("\":");
            }

            sb.Append(" [");
            bool first = true;
            foreach (var valueList in valueLists)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    // The comma goes before every list after the first, so no comma follows the
                    // last one.
                    sb.Append(",");
                }
                sb.AppendLine();
                valueList.Print(sb);
            }
            sb.AppendLine(" ]");
        }
    }
}
