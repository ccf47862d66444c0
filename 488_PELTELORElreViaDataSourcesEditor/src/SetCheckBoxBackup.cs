/*
 * Record of one access change: the browse node plus its access before and after, logged before the
 * change is applied.
 */
#region USING


#endregion

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal struct SetCheckBoxBackup
    {
        internal Browse.BrowseVariableTreeTableNode Node;
        internal PELTELOR.ElreVia.DataSourcesObject.Provider.BrowseAccess OldAccess;
        internal PELTELOR.ElreVia.DataSourcesObject.Provider.BrowseAccess NewAccess;
    }
}
