/*
 * Declares a contract with one method that takes a frame path string, client data, a short index
 * and the global context, and returns a short.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IFrameManagerBase)]
    public interface IFrameManagerBase 
    {
        short SwitchToVisu(string stFramePath,
            IVisuStructClientData pClientData,
            short iIndex, 
            IGlobalContext globalContext);
    }
}
