/*
 * Nests license data three levels deep: License wraps a License1, which holds an id, a url and a
 * Text1 with content type, encoding and content. Each nested object and string is created at
 * construction, so a chain like license.text.content starts out non-null.
 */
namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM
{
    public class License
    {
        public License1 license { get; set; } = new License1();


    }

    public class License1
    {
        public string id { get; set; } = string.Empty;
        public Text1 text { get; set; } = new Text1();
        public string url { get; set; } = string.Empty;
    }

    public class Text1
    {
        public string contentType { get; set; } = string.Empty;
        public string encoding { get; set; } = string.Empty;
        public string content { get; set; } = string.Empty;
    }
}
