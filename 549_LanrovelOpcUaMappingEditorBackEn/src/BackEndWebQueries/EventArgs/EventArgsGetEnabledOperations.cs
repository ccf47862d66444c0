/*
 * Lets handlers report which operations are enabled, along with an online flag.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsGetEnabledOperations : System.EventArgs
    {
        public string[] EnabledOperations { get; set; }

        public bool IsOnline { get; set; }
    }
}
