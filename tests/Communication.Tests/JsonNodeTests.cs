/*
 * Prints a named JSON array of two value lists, the second holding a nested object, and pins the
 * exact text, whitespace included.
 */
using System.Text;
using Lanrovel.PackageManager.LicenseUpload;
using Xunit;

public class JsonNodeTests
{
    [Fact]
    public void ArrayOfValueListsPrintsCommaSeparatedObjects()
    {
        var array = new JsonArray("licenses");
        var first = new JsonValueList();
        first.Add("id", "A1");
        var second = new JsonValueList();
        second.Add("id", "B2");
        var nested = new JsonObject("device");
        nested.Values.Add("serial", "42");
        second.Add(nested);
        array.Add(first);
        array.Add(second);

        var sb = new StringBuilder();
        array.Print(sb);

        string nl = System.Environment.NewLine;
        // Array items are separated by a comma right after their closing " }". The nested object's
        // name is followed by "{" with no space, and the array ends with " ]" and a newline.
        Assert.Equal("\"licenses\": [" + nl + "{" + nl + "\"id\": \"A1\" }," + nl + "{" + nl + "\"id\": \"B2\"," + nl
                     + "\"device\":{" + nl + "\"serial\": \"42\" }" + nl + " }" + " ]" + nl, sb.ToString());
    }
}
