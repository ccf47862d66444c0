namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// Represents a topology node
    /// </summary>
    interface ITopologyNode
    {
        /// <summary>
        /// Gets the topology node key
        /// </summary>
        TopologyNodeKey Key { get; }

        /// <summary>
        /// Gets or sets whether the node is expanded
        /// </summary>
        bool Expanded { get; set; }
    }
}
