using PELTELOR.ElreVia.Core.Components;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Contracts
{
    /// <summary>
    /// The backplane bus plug-in as the host's system instance (its contracts assembly is in no part;
    /// the plug-in's callers name no members).
    /// </summary>
    [ReleasedInterface]
    public interface ILanrovelBackPlaneBus
    {
    }
}
