using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Input delegate extended by functions to set event handling element
    /// and a configuration container.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers: false)]
    public interface IInputDelegateInitialized 
    {
        /// <summary>
        /// Element that receives the events; write only.
        /// </summary>
        IVisualElementIEC EventHandlingElement { set; }

        /// <summary>
        /// Element holding the input configuration; write only.
        /// </summary>
        IVisualElem ConfigurationContainingElement { set; }

        /// <summary>
        /// Preprocessor used to check variables; write only.
        /// </summary>
        IVariablePreprocessor VariablePreprocessor { set; }

        /// <summary>
        /// Input variables of the element; also readable.
        /// </summary>
        IInputVariables InputVariables { get; set; }
    }
}
