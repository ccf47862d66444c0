// ExtensionHelper is in no part: written from its callers (the repository's extension and HTML5 control installing),
// which look the name up among the sources' extensions by their display name ("Name, Version (Company)", as
// VisualizationExtension.DisplayName forms it).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal static class ExtensionHelper
    {
        internal static string GetCompleteExtensionName(string stCompany, string stName, string stVersion)
        {
            return stName + ", " + stVersion + " (" + stCompany + ")";
        }
    }
}
