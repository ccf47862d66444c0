/*
 * Internal namespace strings: the shared root, and a Controls namespace formed by appending
 * ".Controls".
 */
namespace PELTELOR.ElreVia.PropertyView.Controls
{
    internal static class PropertyControlConstants
    {
        public const string NamespaceRoot = TreeTableViewConstants.NamespaceRoot;
        public const string NamespaceControls = NamespaceRoot + ".Controls";
    }
}
