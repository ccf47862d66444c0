/*
 * Declares writing of online variable references, either one at a time or as an array in one call.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IIntegratedVisuOnlineManager
    {
        void WriteVariable(IOnlineVarRef variable);

        void WriteVariables(IOnlineVarRef[] variables);
    }
}
