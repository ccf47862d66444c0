/*
 * Returns a data node writer for a tag id and alignment, taking an earlier writer as input.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal interface IComplexNodeWriterWithRecyclingSupport
    {
        IDataNodeWriter AddOrRecycleDataTag(IDataNodeWriter tag, int nTagId, ContentAlignment align);
    }
}
