/*
 * Declares a reset operation for generated visualizations that takes the global context and
 * reports its outcome as a bool.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Defines an reset function for generated visualizations.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IResettable)]
    public interface IResettable
    {
        bool Reset(IGlobalContext globalContext);
    }
}
