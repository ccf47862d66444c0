/*
 * Collects errors and warnings, each with a long source position, against a visualisation that is
 * set and removed separately as the current one. Initialize takes an int project handle and a
 * Guid.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
    using System;
    using PELTELOR.ElreVia.IECCodeConverter;
    using PELTELOR.ElreVia.ConvertedIECCode;

    
    // IVisuMessageManager
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    [PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiersAttribute(false)]
    public interface IVisuMessageManager
    {
        /// <summary>
        /// No member here takes a global context, and the registration attribute is given false
        /// rather than an ordinal.
        /// </summary>
        void Initialize(int iProjectHandle, System.Guid gdVisualObject);
        void SetCurrentVisualization(PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC visualization);
        void RemoveCurrentVisualization();
        /// <summary>
        /// Both report methods take the message text and a long source position, each marked in.
        /// </summary>
        void AddError([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stErrMsg, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long lSourcePosition);
        void AddWarning([PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] string stMsg, [PELTELOR.ElreVia.IECCodeConverter.ParameterUsageAttribute(PELTELOR.ElreVia.IECCodeConverter.ParameterUsageKind.@in)] long lSourcePosition);
        /// <summary>
        /// Filter is write-only; there is no getter to read the setting back.
        /// </summary>
        bool Filter
        {
            set;
        }
    }
}
