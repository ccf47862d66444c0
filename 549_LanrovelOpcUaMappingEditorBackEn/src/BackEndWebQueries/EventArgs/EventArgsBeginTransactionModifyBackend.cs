/*
 * Lets handlers report whether modifying the back end may begin.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsBeginTransactionModifyBackend : System.EventArgs
    {
        public bool ResultIsModifyPossible { get; set; }
    }
}
