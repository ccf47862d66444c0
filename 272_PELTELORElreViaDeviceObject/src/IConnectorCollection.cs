using System.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// This interface defines the collection of connectors belonging to a device
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IConnectorCollection : ICollection
    {
        /// <summary>
        /// Gets the connector at index position nIndex.
        /// </summary>
        IConnector this[int nIndex] { get; }
    }

    /// <summary>
    /// Lookup by connector id, not by position; ids need not match the indexer positions.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IConnectorCollection2 : IConnectorCollection
    {
        /// <summary>
        /// Call ContainsConnectorId first when the id may be absent, since the miss result here is
        /// not specified.
        /// </summary>
        IConnector GetById(int nConnectorId);
        bool ContainsConnectorId(int nConnectorId);
    }
}
