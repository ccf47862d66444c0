/*
 * Event data reporting whether the operation with the given id succeeded.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class OperationResultEventArgs : EventArgs
    {
        public string Id { get; set; }
        public bool IsOperationSuccessful { get; set; }        
    }
}
