using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter.Communication554
{
    /// <summary>
    /// Response to the ticket information request; result is null when the gateway returns an
    /// error.
    /// </summary>
    public class JsonTicketInformation:JsonMessage
    {
        public JsonTicketInformation.JsonTicketInformationResult result;
        public class JsonTicketInformationResult
        {
            /// <summary>
            /// Any of these arrays may be absent from the JSON and then stays null.
            /// </summary>
            public JsonCmContainerType[] cmcontainertypes ;//: List of matching container types (if passed, not applicable to JSON)
            public JsonCmContainer[] cmcontainers;//: List of containers with matching tickets
            public JsonTicket[] tickets ;//: List of matching tickets (if tickettype="softlicense")
        }

    }
}
