/*
 * A node that can take a mapping, given by its id and by its path from the root.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class EligibleMappingNode
    {
        public string NodeId { get; set; }
        public string NodePathFromRoot { get; set; }
    }
}
