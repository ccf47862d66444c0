/*
 * Adds two parameterless hooks, named for the start and end of a visu cycle, to the online write
 * interface.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IIntegratedVisuOnlineManager2 : IIntegratedVisuOnlineManager
    {
        void BeforeVisuCycle();
        void AfterVisuCycle();
    }
}
