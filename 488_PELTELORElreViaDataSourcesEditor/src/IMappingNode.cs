/*
 * Shared tree-table node contract for mapping rows: local and remote names, mapping type, create
 * mode, identifier and base type, plus an empty state that MakeEmpty sets.
 */
#region USING

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;

#endregion


namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal interface IMappingNode: ITreeTableNode
    {
        bool IsEmpty { get; }
        void MakeEmpty();
        string LocalName { get; }
        MapCreateType MapCreateType { get; }
        string MappingType { get; set; }
        string RemoteName { get; }
        string OriginalRemoteName { get; }
        long MappingId { get; }
        string BaseTypeName { get; }
    }
}
