using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface encapsulating all input data needed for code generation of an input action
    /// as well as the list of variables to be declared and special variables.
    /// </summary>
    [ReleasedInterface]
    public interface IInputCodeGenerationData2 : IInputCodeGenerationData
    {
        /// <summary>
        /// Gets the list of the variables to be declared 
        /// (input action can indicate the required variables via <see cref="IInputActionHasDeclaration"/>).
        /// </summary>
        IVariableToDeclare[] DeclaredVariables { get; }

        /// <summary>
        /// Gets the special variables needed by input actions.
        /// </summary>
        IInputSpecialVariables SpecialVariables { get; }
    }

    /// <summary>
    /// Interface encapsulating all input data needed for code generation of input actions,
    /// variables to be declared,special variables and initial code generation type.
    /// </summary>
    [ReleasedInterface]
    public interface IInputCodeGenerationData3 : IInputCodeGenerationData2
    {
        /// <summary>
        /// Gets a value indicating whether singleton code shall be generated.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if singleton code shall be generated; otherwise, <c>false</c>.
        /// </value>
        bool GenerateSingletonCode { get; }
    }

    /// <summary>
    /// Interface encapsulating all input data needed for code generation of an input action
    /// as well as the list of variables to be declared, special variables, initial code generation type and language model version.
    /// </summary>
    [ReleasedInterface]
    public interface IInputCodeGenerationData4 : IInputCodeGenerationData3
    {
        /// <summary>
        /// Gets the major language model version.
        /// </summary>
        int MajorLanguageModelVersion { get; }

        /// <summary>
        /// Gets the minor language model version.
        /// </summary>
        int MinorLanguageModelVersion { get; }
    }

    /// <summary>
    /// Interface encapsulating all input data needed for code generation of an input action
    /// as well as the list of variables to be declared, special variables, initial code generation type, language model version
    /// and ownership information.
    /// </summary>
    [ReleasedInterface]
    public interface IInputCodeGenerationData5 : IInputCodeGenerationData4
    {
        /// <summary>
        /// Gets the project handle.
        /// </summary>
        int ProjectHandle { get; }

        /// <summary>
        /// Gets the owning object id.
        /// </summary>
        Guid OwningObject { get; }
    }

    /// <summary>
    /// Interface encapsulating all input data needed for code generation of an input action
    /// as well as the list of variables to be declared, special variables, initial code generation type, language model version,
    /// ownership and a leading list of variables with type FB Instance.
    /// </summary>
    [ReleasedInterface]
    public interface IInputCodeGenerationData6 : IInputCodeGenerationData5
    {
        /// <summary>
        /// Gets the list of the fb variables to be declared with type FB Instance
        /// (input action can indicate the required variables via <see cref="IInputActionHasDeclaration4"/>).
        /// </summary>
        IVariableToDeclare[] DeclaredFbVariables { get; }
    }

    /// <summary>
    /// Interface encapsulating all input data needed for code generation of an input action
    /// leading list of variables to be declared, special variables, initial code generation type,
    /// language model, version and ownership also with type FB Instance and visu element version.
    /// </summary>
    [ReleasedInterface]
    public interface IInputCodeGenerationData7 : IInputCodeGenerationData6
    {
        /// <summary>
        /// Gets the version of the visuelems of the visu which contains the element.
        /// </summary>
        Version VisuElemsVersion { get; }       
    }
    /// <summary>
    /// Interface encapsulating all input data needed for code generation of an input action
    /// leading list of variables to be declared, special variables, initial code generation type,
    /// language model, version and ownership also with type FB Instance and visu element version, input event.
    /// </summary>
    [ReleasedInterface]
    public interface IInputCodeGenerationData8 : IInputCodeGenerationData7
    {
        /// <summary>
        /// Gets or sets the input event.
        /// </summary>
        IInputEvent InputEvent { get; set; }
    }

}
