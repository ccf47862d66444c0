using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaInformationModelRepository;

namespace ELREVIA.OpcUaDataModel.Domain.LanguageModelProvision {
    /// \defgroup ReleasedInterfaceINodeSetLanguageModelCreationService INodeSetLanguageModelCreationService
    ///
    /// \ingroup ReleasedInterfaces
    ///
    /// \{

    /// <summary>
    /// Service to create language models and support information for interpretation from
    /// OPC UA Information Model (nodeset) structure nodes.
    /// </summary>
    [ReleasedInterface()]
    public interface INodeSetLanguageModelCreationService {
        /// <summary>
        /// Interprets an OPC UA Information Model and returns corresponding supporting
        /// informations for resolution and interpretation.
        /// </summary>
        /// <param name="modelId">The identification of the OPC UA Information Model</param>
        /// <returns>Supporting information for resolution and interpretation of the OPC UA Information Model</returns>
        INodeSetLanguageModelInformation GetLanguageModelInformation(IOpcUaInformationModelIdentification modelId);

        /// <summary>
        /// Creates and returns a new type to language model converter, using the given input as configuration.
        /// </summary>
        /// <param name="lmb">Language Model Builder</param>
        /// <param name="informationModel">Information Model to resolve nodeIds</param>
        /// <param name="stringTable">A string table used to put very long UA Strings into.</param>
        /// <returns></returns>
        IOpcUaTypeToIecLmConverter CreateOpcUaTypeToIecLmConverter(ILanguageModelBuilder lmb, IInformationModel informationModel, IStringTable stringTable);
    }

    /// <summary>
    /// Service to create language models and support information for interpretation from
    /// OPC UA Information Model (nodeset) structure nodes.
    /// </summary>
    [ReleasedInterface()]
    public interface INodeSetLanguageModelCreationService2 : INodeSetLanguageModelCreationService {
        /// <summary>
        /// Creates and returns a new type to language model converter, using the given input as configuration.
        /// </summary>
        /// <param name="lmb">Language Model Builder</param>
        /// <param name="nodeIdConverter">node id converter used for conversion of transmitted nodeIds</param>
        /// <param name="stringTable">A string table used to put very long UA Strings into.</param>
        /// <returns></returns>
        IOpcUaTypeToIecLmConverter CreateOpcUaTypeToIecLmConverter(ILanguageModelBuilder lmb, IExpandedNodeIdConverter nodeIdConverter, IStringTable stringTable);

        /// <summary>
        /// Interprets the passed language model and returns corresponding supporting
        /// informations for resolution and interpretation.
        /// </summary>
        /// <param name="lm">The language model to be interpreted</param>
        /// <param name="bSupportOnlineChange">The flag "build for online change"</param>
        /// <param name="messageGuid">The Message Guid of the compilation (placeholder FetchProjectMessageId())</param>
        /// <param name="modelId">The model id</param>
        /// <param name="nodeStates">The node states</param>
        /// <returns>Supporting information for resolution and interpretation of the language model</returns>
        INodeSetLanguageModelInformation CreateLanguageModelForLocalNodeSet(
            ILanguageModel lm, 
            bool bSupportOnlineChange,
            System.Guid messageGuid, 
            IOpcUaInformationModelIdentification modelId, 
            System.Collections.Generic.IEnumerable<string> namespaceUris, object nodeStates
        );
    }

    /// <summary>
    /// Provides information and configuration for the resolution of an OPC UA Information Model;
    /// The return value of:
    /// - LanguageModelCreationService.getLanguageModelInformation()
    /// </summary>
    [ReleasedInterface()]
    public interface INodeSetLanguageModelInformation {
        /// <summary>
        /// Name of the global variable list that contains the declarations for the nodeset
        /// </summary>
        string GvlName { get; }
        /// <summary>
        /// <para>Name of the variable that contains a description of OPC UA Server nodes declared in the global variable list.</para>
        /// <para>This variable has to be assigned to OpcUaInstanceNodesConfiguratorFb.nodeDescription</para>
        /// </summary>
        string ServerNodeDescriptionVarName { get; }
        /// <summary>
        /// <para>Name of the variable that contains a description of OPC UA Server references declared in the global variable list.</para>
        /// <para>This variable has to be assigned to OpcUaInstanceNodesConfiguratorFb.referenceDescription</para>
        /// </summary>
        string ServerReferenceDescriptionVarName { get; }
        /// <summary>
        /// <para>Name of the variable that contains a description of nodes and references resolved for this fragment in the global variable list.</para>
        /// <para>This variable has to be assigned to OpcUaGenericClientFb.FragmentDescription</para>
        /// </summary>
        string FragmentDescriptionVarName { get; }
    }

    /// <summary>Interface of type converter to generate a language model from an OPC UA Information Mode (nodeset) structure node.</summary>
    [ReleasedInterface()]
    public interface IOpcUaTypeToIecLmConverter {
        /// <summary>
        /// Converts a formatted nodeId into an internal IEC type
        /// </summary>
        /// <param name="nodeIdFormatted">The nodeId to convert formatted like "ns=1;i=1234".</param>
        /// <returns>An expression of the respective internal type.</returns>
        IExpression ForNodeId(string nodeIdFormatted);

        /// <summary>
        /// Converts a nodeClass enumeration vlaue to an expression.
        /// </summary>
        /// <param name="nodeClass">valid node class enum values are 0 thru 7</param>
        /// <returns>An expression of the respective internal type.</returns>
        IExpression ForNodeClass(int nodeClass);

        /// <summary>
        /// Converts a string into a ua string (char array)
        /// </summary>
        /// <param name="value">The string to covert.</param>
        /// <returns>An expression of the type "_string".</returns>
        IExpression ForOpcUaString(string value);

        /// <summary>
        /// Converts a string into an in internal expression of LocalizedText.
        /// </summary>
        /// <param name="localizedText">localized text string</param>
        /// <returns>An expression of the respective internal type.</returns>
        IExpression ForLocalizedText(string localizedText);

        /// <summary>
        /// Converts a string into an in internal expression of QualifiedName.
        /// </summary>
        /// <param name="qualifiedName">qualified name string</param>
        /// <returns>An expression of the respective internal type.</returns>
        IExpression ForQualifiedName(string qualifiedName);
    }

    /// <summary>Interface for replacing long strings with references into the string table.</summary>
    [ReleasedInterface()]
    public interface IStringTable {
        /// <summary>
        /// Adds the given string into the table - if necessary - and returns
        /// a reference to it as an expression,
        /// Otherwise the standard for invalid references is returned.
        /// </summary>
        /// <param name="value">the string to be entered the stirngtable.</param>
        /// <returns>A reference to the string in the string table</returns>
        IExpression ReferenceToString(string value);
    }

    /// <summary>Interface that allows the client to use to declare arrays with initialValues for single dimensions only.</summary>
    [ReleasedInterface()]
    public interface IVariableDeclarationLm {
        /// <summary>
        /// The name of the new variable.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Add an array variable with an initial value.
        /// </summary>
        /// <param name="varName">Variable name</param>
        /// <param name="baseTypeName">Name of the basic single element type.</param>
        /// <param name="initialValues">List of initial values for the variable. The dimension of the variable will be adjusted to this list.</param>
        void AddArrayTypeVariableWithInitialValues(string varName, string baseTypeName, System.Collections.Generic.List<IExpression> initialValues);
        
        /// <summary>
        /// Adds an anonymous variable with an initial value and returns the name of the added variable.
        /// </summary>
        /// <param name="baseTypeName">Name of the basic single element type.</param>
        /// <param name="initialValues">List of initial values for the variable. The dimension of the variable will be adjusted to this list.</param>
        /// <returns>Name of the newly created anonymous variable</returns>
        string AddAnonArrayTypeVariableWithInitialValues(string baseTypeName, System.Collections.Generic.List<IExpression> initialValues);
    }


    /// \}
}
