/*
 * Pairs an algorithm name with hash content, both starting as empty strings.
 */
namespace Lanrovel.PlcDesigner.Essential.Plugin.SBOM
{
    public class Hash1
    {
        public string alg { get; set; } = string.Empty;
        public string content { get; set; } = string.Empty;
    }

}
