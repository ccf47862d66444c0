using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Interface for additional, released methods of the generated paint result.
    /// </summary>
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IGeneratedPaintResult2)]
    [ReleasedInterface]
    public interface IGeneratedPaintResult2 : IGeneratedPaintResult
    {
        /// <summary>
        /// Gets the used buffer size required for all commands that have been
        /// returned in this cycle.
        /// If the client is using this method it can overwrite the available command
        /// count to get only use the required space in the final protocol.
        /// </summary>
        int AvailableUsedBufferSize { get; }
    }
}
