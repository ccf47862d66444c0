using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// this interface is implemented by renderers that displays the columns of the treetable view fields;
    /// it has some additional functions to the base interfaces ITreeTableViewRenderer and ITreeTableViewRenderer2
    /// </summary>
    [ReleasedInterface]
    public interface ITreeTableViewRenderer3: ITreeTableViewRenderer2
    {
        /// <summary>
        /// Get the renderer type. It will be used to determine wether the copy paste is allowed between 
        /// two rows, by comparing their renderer type. This comparison can NOT be done by instance type because of the decorator pattern.
        /// </summary>
        string RendererType { get; }

        /// <summary>
        /// Get the serialized representation
        /// </summary>
        /// <param name="node">The node to get the representation from</param>
        /// <param name="nColumnIndex">The column index</param>
        /// <returns>Serialized representation</returns>
        Dictionary<string, string> GetSerializedRepresentation(ITreeTableViewNode node, int nColumnIndex);
    }
}
