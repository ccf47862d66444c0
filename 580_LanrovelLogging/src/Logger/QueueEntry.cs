/*
 * Pairs a log row with the meta info table it must be written with.
 */
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Logger;

internal class QueueEntry
{
    public QueueEntry (LogRow row, IMetaInfoTable metaInfoTable)
    {
        Row = row;
        MetaInfoTable = metaInfoTable;
    }

    public IMetaInfoTable MetaInfoTable { get; }
    public LogRow Row { get; }
}
