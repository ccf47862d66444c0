/*
 * Lets handlers report whether exporting the UA model succeeded.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsExportUaModel : System.EventArgs
    {
        public bool IsOperationSuccessful { get; set; }
    }
}
