/*
 * Declares read access to a paint buffer: a validity flag, the raw bytes, a command count and
 * their byte order, plus a release call.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IGeneratedPaintResult)]
    public interface IGeneratedPaintResult 
    {
        bool IsPaintInformationValid { get; }
        void ReleasePaintInformation();
        byte[] PaintInformation { get; }
        int AvailableCommandCount { get; }
        bool IsIntelByteOrder { get; }
    }
}
