/*
 * Holds an Engineer release's installation folder, variant and version as read from the registry.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.EngineerCatalogs
{
    public class EngineerReleaseDetails
    {
        public string InstallationFolder { get; set; }
        public string Variant { get; set; }
        public string Version { get; set; }
    }
}
