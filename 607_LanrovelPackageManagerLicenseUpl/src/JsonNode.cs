/*
 * Base type whose Print appends a node's JSON text to a caller-supplied builder.
 */
using System.Text;

namespace Lanrovel.PackageManager.LicenseUpload
{
    public abstract class JsonNode
    {
        public abstract void Print(StringBuilder sb);
    }
}
