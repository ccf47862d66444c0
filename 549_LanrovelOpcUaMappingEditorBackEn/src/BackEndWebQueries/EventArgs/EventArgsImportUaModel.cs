/*
 * Lets handlers report whether importing the UA model succeeded.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsImportUaModel : System.EventArgs
    {
        public bool IsOperationSuccessful { get; set; }
    }
}
