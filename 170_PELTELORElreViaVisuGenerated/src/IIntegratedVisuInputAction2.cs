using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.IECCodeConverter;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Extends IntegratedVisuInputAction with integrated visu project and visu object guid
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers:false)]
    public interface IIntegratedVisuInputAction2 : IIntegratedVisuInputAction
    {
        /// <summary>
        /// Returns the types of the variables required by the input action
        /// </summary>
        /// <param name="visualElem">Visual element</param>
        /// <param name="variablePreprocessor">Variable preprocessor</param>
        /// <param name="visuProjectHandle">Handle to integrated visu project</param>
        /// <param name="visuObjectGuid">GUID of widget object</param>
        /// <param name="guidApplication">GUID of the applicaton</param>
        IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, int visuProjectHandle, Guid visuObjectGuid, Guid guidApplication);
    }
}
