/*
 * Says whether a back-end modification transaction ends with a commit; the parameterless
 * constructor leaves Commit false.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsEndTransactionModifyBackend
    {
        public EventArgsEndTransactionModifyBackend()
        {
        }

        public EventArgsEndTransactionModifyBackend(bool commit)
        {
            Commit = commit;
        }

        public bool Commit { get; set; }
    }
}
