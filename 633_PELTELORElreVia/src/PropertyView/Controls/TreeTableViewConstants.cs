/*
 * Internal namespace constants; here the Controls namespace equals the root itself, without
 * suffix.
 */
namespace PELTELOR.ElreVia.PropertyView.Controls
{
    internal static class TreeTableViewConstants
    {
        public const string NamespaceRoot = "PELTELOR.ElreVia.PropertyView";
        public const string NamespaceControls = NamespaceRoot;
    }
}
