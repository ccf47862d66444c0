/*
 * Plain data holder for one catalog entry: its name, version, installation folder, a status text
 * and a separate boolean CatalogStatus, all freely settable with no checks.
 */
using System.ComponentModel.Composition;


using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using Lanrovel.Engineering;

namespace Lanrovel.EASYPCDiagnostics.Sections.EngineerCatalogs
{
    public class Catalog
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string InstallationFolder { get; set; }
        public string Status { get; set; }
        public bool CatalogStatus { get; set; }
    }
}
