using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Interface for a target visu integrated input action
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(registerIdentifiers:false)]
    public interface IIntegratedVisuInputAction
    {
        /// <summary>
        /// Initializes the integrated Input Action
        /// </summary>
        /// <param name="visualElem">Visual element</param>
        /// <param name="variablePreprocessor">Variable preprocessor</param>
        /// <param name="guidApplication">GUID of the application</param>
        void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication);

        /// <summary>
        /// Gets a value indicating whether this IntegratedInputAction is available
        /// </summary>
        IIntegratedVisuInputActionAvailability Available { get; }

        /// <summary>
        /// Returns the variables required by the input action
        /// </summary>
        /// <param name="visualElem">Visual element</param>
        /// <param name="variablePreprocessor">Variable preprocessor</param>
        /// <param name="guidApplication">GUID of the application</param>
        IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication);

        /// <summary>
        /// Gets a message that describes if and why this Input Action is
        /// not available.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets a localized human readable name
        /// </summary>
        /// <returns>The Input Actiona's name</returns>
        string LocalizedName { get; }

        /// <summary>
        /// Executes the input action
        /// </summary>
        /// <param name="arguments">Input Action arguments</param>
        /// <param name="variables">All variables returned before</param>
        /// <param name="variablePreprocessor">The variable preprocessor</param>
        /// <param name="onlineManager">Interface for writing online variables</param>
        void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor,  IIntegratedVisuOnlineManager onlineManager);

        /// <summary>
        /// Gets a value indicating whether this IntegratedInputAction has input errors
        /// </summary>
        /// <param name="variables">Variables passed to <see cref="Execute(IIntegratedVisuInputActionExecuteArguments, IInputVariable[], IVariablePreprocessor, IIntegratedVisuOnlineManager)" />.</param>
        /// <param name="variablePreprocessor">The variable preprocessor</param>
        /// <returns>True if the action has any input errors, false otherwise.</returns>
        bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor);
    }

    /// <summary>
    /// Availability of Input Action
    /// </summary>
    [RegisterIdentifiers(registerIdentifiers: false)]
    public enum IIntegratedVisuInputActionAvailability
    {
        /// <summary>
        /// Always available
        /// </summary>
        [ReleasedEnumMember]
        Always,

        /// <summary>
        /// Never available
        /// </summary>
        [ReleasedEnumMember]
        Never,

        /// <summary>
        /// At the moment available but might not be available in the future
        /// </summary>
        [ReleasedEnumMember]
        Available,

        /// <summary>
        /// At the moment not available but might become available in the future
        /// </summary>
        [ReleasedEnumMember]
        NotAvailable,

        /// <summary>
        /// Will be implemented in a future release
        /// </summary>
        [ReleasedEnumMember]
        NotYetImplemented,

        /// <summary>
        /// The visu target doesn't support an action because of it's build configuration.
        /// </summary>
        [ReleasedEnumMember]
        WithDetailedMessage,

        /// <summary>
        /// The visu target doesn't support an action because a target visu feature is missing.
        /// </summary>
        [ReleasedEnumMember]
        NotSupportedTargetVisuFeatureMessage,
        // The availabilities 671's input checks tell apart: never, and the availability not checkable (on this target, or at all)
        NeverAvailable = Never, UnableToCheck = 7, UnableToCheckSystemTargetNotSupportedError = 8,
        // The ST snippet action's (663) names: a target visu feature missing, and its initialization failed
        NotAvailableFeatureNotSupportedByTarget = NotSupportedTargetVisuFeatureMessage, NotAvailableInitializingFailed = 9,
        // The input box action's (663) name of an action that is always available
        Enabled = Always
    }
}
