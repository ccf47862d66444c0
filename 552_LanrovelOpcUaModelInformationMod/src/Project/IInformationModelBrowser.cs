using Lanrovel.OpcUaModel.InformationModel.InformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    /// <summary>
    ///     Interface for navigating the currently loaded information model.
    /// </summary>
    public interface IInformationModelBrowser
    {
        /// <summary>
        /// Gives the next free numeric identifier in the main model namespace.
        /// </summary>
        int GetNextAvailableNumericNodeId();
        UaNodeModel GetUaNodeModel(NodeId nodeId);
        int MainModelNamespaceIndex { get; }
    }
}
