/*
 * Adds an Initialize overload that also carries an int project handle.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using System;
    using PELTELOR.ElreVia.IECCodeConverter;

    
    // IVisuOnlineManagerInitialized2
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(false)]
    public interface IVisuOnlineManagerInitialized2 : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineManagerInitialized
    {
        /// <summary>
        /// Overloads the base Initialize by inserting an int after the Guid. Both overloads remain
        /// callable on an implementer, and how they relate is up to the implementation.
        /// </summary>
        void Initialize(System.Guid gdOnlineApplication, int iProjectHande, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IGeneratedVisualizationInstance instance, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager messageManager);
    }
}
