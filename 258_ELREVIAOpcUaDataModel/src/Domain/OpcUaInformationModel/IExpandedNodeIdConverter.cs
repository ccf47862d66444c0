using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// <summary>Interface for converting node Ids to expression and back.</summary>
    [ReleasedInterface()]
    public interface IExpandedNodeIdConverter {
        /// <summary>
        /// Converts a formatted nodeId into an internal IEC type
        /// </summary>
        /// <param name="expandedNodeIdFormatted">The nodeId to convert formatted like "nsu=http://opcfoundation.org/UA/;i=1234".</param>
        /// <returns>A formatted nodeid like: ns=0;i=1234.</returns>
        string ToNodeIdFormatted(string expandedNodeIdFormatted);
    }
}
