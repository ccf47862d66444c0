/*
 * Carries the URI of a deleted base model to handlers; the URI is fixed at construction.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Contracts.BackEndWebQueries.EventArgs
{
    public class EventArgsBaseModelDeleted : System.EventArgs
    {
        public EventArgsBaseModelDeleted(string modelUri)
        {
            ModelUri = modelUri;
        }

        public string ModelUri { get; }
    }
}
