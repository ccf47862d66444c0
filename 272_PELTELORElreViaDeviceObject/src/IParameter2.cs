using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter with its diagnosis kind (the PROFINET status page hides the component diagnosis parameters).</summary>
    [ReleasedInterface]
    public interface IParameter2 : IParameter
    {
        DiagType DiagType { get; }
    }
}
