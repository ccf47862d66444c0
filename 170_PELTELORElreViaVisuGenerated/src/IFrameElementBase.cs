/*
 * Declares a contract with one method that takes client data, a short index and the global
 * context, and returns a bool.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IFrameElementBase)]
    public interface IFrameElementBase
    {
        bool SetVisuIndex(IVisuStructClientData pClientData,
            short iIndex,
            IGlobalContext globalContext);
    }
}
