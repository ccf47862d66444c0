/*
 * Maps a namespace index number to its URL string.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class NodeNamespace
    {
        public int Number { get; set; }
        public string Url { get; set; }
    }
}
