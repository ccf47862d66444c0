/*
 * Carries the method's parent reference node, as an id plus a display name.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.Models
{
    public class MethodTypeFormData
    {
        public String ParentReferenceNodeId { get; set; }
        public String ParentReferenceNodeName { get; set; }
    }
}
