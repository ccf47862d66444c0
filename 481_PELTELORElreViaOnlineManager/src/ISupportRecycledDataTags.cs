/*
 * Holds data node writers for reuse: add, take the next, a settable index, and clean-up.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal interface ISupportRecycledDataTags
    {
        int NextRecycledTagIndex { get; set; }
        IDataNodeWriter GetNextRecycledTag();
        void AddTagForRecycling(IDataNodeWriter tag);
        void CleanUpRecycledTags();
    }
}
