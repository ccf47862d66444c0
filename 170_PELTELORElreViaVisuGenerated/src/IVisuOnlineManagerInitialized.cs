/*
 * Declares members to initialise with an application Guid, a generated visualisation instance and
 * a message manager, to write variables, and to dispose. A variable preprocessor can be supplied
 * through a write-only property.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using System;
    using PELTELOR.ElreVia.IECCodeConverter;

    
    // IVisuOnlineManagerInitialized
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(false)]
    public interface IVisuOnlineManagerInitialized
    {
        /// <summary>
        /// instance and messageManager are both marked in. The message manager passed here is the
        /// IVisuMessageManager interface declared alongside.
        /// </summary>
        void Initialize(System.Guid gdOnlineApplication, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IGeneratedVisualizationInstance instance, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager messageManager);
        void WriteVariables();
        void Dispose();
        /// <summary>
        /// Write-only, like IVisuMessageManager.Filter, so the assigned preprocessor cannot be read
        /// back through this interface.
        /// </summary>
        PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor VariablePreprocessor
        {
            set;
        }
    }
}
