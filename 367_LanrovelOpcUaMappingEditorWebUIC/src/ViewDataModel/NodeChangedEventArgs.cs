/*
 * Event data for a node operation: an id, the addresses of the affected nodes, and whether the
 * operation succeeded.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class NodeChangedEventArgs : EventArgs
    {
        public string Id { get; set; }
        public string[] AffectedNodeAddresses { get; set; }        
        public bool IsOperationSuccessful { get; set; }
    }
}
