using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.Simulation
{
    /// <summary>
    /// The simulation manager (declared by no part; written from its callers: the static analysis part, 649,
    /// reads the identification of the simulation device).
    /// </summary>
    [ReleasedInterface]
    public interface ISimulationManager
    {
        IDeviceIdentification SimulationDeviceIdentification { get; }
    }
}
