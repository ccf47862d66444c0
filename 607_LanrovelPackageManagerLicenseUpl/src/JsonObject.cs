/*
 * Writes an optional quoted key, then hands the body to its own JsonValueList, which the
 * constructor creates empty, and ends with a newline.
 */
using System.Text;

namespace Lanrovel.PackageManager.LicenseUpload
{
    public class JsonObject : JsonNode
    {
        public JsonObject(string key)
        {
            Key = key;
            Values = new JsonValueList();
        }

        public string Key { get; private set; }

        public JsonValueList Values { get; private set; }

        public override void Print(StringBuilder sb)
        {
            // A null key leaves out the name prefix.
            if (Key != null)
            {
                sb.Append("\"");
                sb.Append(Key);
                sb.Append("\":");
            }

            Values.Print(sb);
            sb.AppendLine();
        }
    }
}
