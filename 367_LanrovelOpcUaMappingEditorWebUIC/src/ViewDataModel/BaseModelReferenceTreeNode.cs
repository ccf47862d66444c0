/*
 * One base model identified by id, URI and version; Children nests further entries of the same
 * type to any depth.
 */
using System;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class BaseModelReferenceTreeNode
    {
        public string ModelId { get; set; }
        public string ModelUri { get; set; }
        public string Version { get; set; }
        public BaseModelReferenceTreeNode[] Children { get; set; }
    }
}
