namespace PELTELOR.ElreVia.VisualElem
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.PropertyView;
	using _3S.ElreVia.TraceObject;
	using PELTELOR.ElreVia.TraceObject;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	#region interface ITraceObjectConverter

	/// <summary>
	/// Converter to convert a trace object (which is part of a visu composite that's in the device tree)
	/// to a trace manager packet. 
	/// Necessary because this is conversion normally includes some functionality from this project.
	/// </summary>
    [ReleasedInterface]
    public interface ITraceObjectConverter
    {
        /// <summary>
        /// Converts the trace object to a trace manager packet.
        /// </summary>
        /// <param name="traceObject">The trace object.</param>
        /// <returns></returns>
		ITraceMgrPacket Convert(ITraceObject6 traceObject);
	}

	#endregion

	#region ITrendStorageConfigurator

	/// <summary>
	/// Configurator that enables the user to configure a tend storage. This configurator is normally implemented by
	/// the tool that's supposed to act as a master for all client objects. (Examples are VisuTarget and VisuClient)
	/// To access the configurator it's necessary to call <c>IClientObject.GetAdditionalData(ClientObjectsAdditionalData.TrendStorageConfigurator)</c>.
	/// </summary>
    [ReleasedInterface]
    public interface ITrendStorageConfigurator
    {
        /// <summary>
        /// Opens the trend storage dialog.
        /// </summary>
        /// <param name="owner">The owner of the dialog.</param>
        void OpenTrendStorageDialog(IWin32Window owner);
    }

    /// <summary>
    /// Extended configurator that enables the user to configure a trend storage. It's necessary to call the method
    /// Initialize before using ITrendStorageConfigurator.OpenTrendStorageDialog to give the trend storage configurator a
    /// context that it and which objects to use.
    /// To access the configurator it's necessary to call <c>IClientObject.GetAdditionalData(ClientObjectsAdditionalData.TrendStorageConfigurator)</c>.
    /// </summary>
    [ReleasedInterface]
    public interface ITrendStorageConfigurator2 : ITrendStorageConfigurator
    {
        /// <summary>
        /// Initialize the trend storage dialog with an object that can give more specific information where that
        /// specific trend storage shows up.
        /// </summary>
        /// <param name="obj">An object implementing ITrendStorageConfigurationObject</param>
        void Initialize(IObject obj);
    }

    /// <summary>
    /// Extended configurator that enables the user to configure a trend storage. It's necessary to call the method
    /// Initialize before using ITrendStorageConfigurator.OpenTrendStorageDialog to give the trend storage configurator a
    /// context that it and which objects to use.
    /// To access the configurator it's necessary to call <c>IClientObject.GetAdditionalData(ClientObjectsAdditionalData.TrendStorageConfigurator)</c>.
    /// </summary>
    [ReleasedInterface]
    public interface ITrendStorageConfigurator3 : ITrendStorageConfigurator2
    {
        /// <summary>
        /// Returns the object that holds the trend storage this configurator works on. The result
        /// depends on the context handed to ITrendStorageConfigurator2.Initialize, so it should be
        /// read only after that call.
        /// </summary>
        IObject GetTrendStorageObject();
    }

    #endregion

    #region interface ITrendVariableDisplayInfo

    /// <summary>
    /// Information about a trend variable and its canvas object
    /// </summary>
    [ReleasedInterface]
    public interface ITrendVariableDisplayInfo
    {
        /// <summary>
        /// The associated variable name
        /// </summary>
        string VariableName { get; set; }
        /// <summary>
        /// The associated visibility value represented by the canvas object
        /// </summary>
        string VisibilityValue { get; set; }
    }

	#endregion

    #region interface ITypeNode

    /// <summary>
	/// Interface for child nodes of a TypeNodeTree
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNode : IEnumerable
    {
		/// <summary>
		/// Gets or sets the Parent node.
		/// </summary>
		ITypeNode Parent { get; set; }

		/// <summary>
		/// Gets the child node at the specified index.
		/// </summary>
		/// <param name="iPos">The index.</param>
		/// <returns>Tne child node or <c>null</c>.</returns>
		ITypeNode GetChild(int iPos);

		/// <summary>
		/// The number of child nodes.
		/// </summary>
		int ChildCount { get; }

		/// <summary>
		/// Accepts the specified vis.
		/// </summary>
		/// <param name="vis">The vis.</param>
		void Accept(ITypeNodeVisitor vis);

		/// <summary>
		/// Gets the type node type.
		/// </summary>
		ITypeNodeType Type { get; }

		/// <summary>
		/// Gets the name of the type node.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the type node attributes.
		/// </summary>
		ITypeNodeAttributes Attributes { get; }

		/// <summary>
		/// Determines whether the specified type node path equals.
		/// </summary>
		/// <param name="tnOther">The other type node.</param>
		/// <returns>
		///   <c>true</c> if [the type node path equals]; otherwise, <c>false</c>.
		/// </returns>
		bool PathEquals(ITypeNode tnOther);

		/// <summary>
		/// Flats the copy.
		/// </summary>
		/// <returns></returns>
		ITypeNode FlatCopy { get; }

		/// <summary>
		/// Gets the id number.
		/// </summary>
		short IdNumber { get; }

		/// <summary>
		/// Gets the CRC id number.
		/// </summary>
		long CRCIdNumber { get; }

		/// <summary>
		/// Gets the complete path.
		/// </summary>
		string CompletePath { get; }
	}

	#endregion

	#region interface ITypeNode2

	/// <summary>
	/// Extended TypeNode (ITypeNode). 
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNode2
	{
		/// <summary>
		/// Update the calculated (by CompletePath) CRCIdNumber.
		/// For example if your parent is not null
		/// </summary>
		void UpdateCRCIdNumber();
	}

	#endregion

	#region interface ITypeNode3
	/// <summary>
	/// Extended TypeNode. 
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNode3
	{
		/// <summary>
		/// Gets a special id used for localization
		/// </summary>
		string LibraryId { get; }
		/// <summary>
		/// Gets a special id used for localization
		/// </summary>
		string DisplayTextId { get; }
		/// <summary>
		/// Returns true if the Name of the node is localizable
		/// </summary>
		bool IsLocalizable { get; }

		/// <summary>
		/// Update the calculated (by CompletePath) CRCIdNumber.
		/// </summary>
		/// <param name="stPrefix">A prefix to add to the generated CRCIdNumber</param>
		void UpdateCRCIdNumberWithPrefix(string stPrefix);
	}

	#endregion

	#region interface ITypeNode4
	/// <summary>
	/// Extended TypeNode (ITypeNode3). 
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNode4 : ITypeNode3
	{
		/// <summary>
		/// Identifier of the element this node belongs to. The value comes from the
		/// IElementIdProvider passed to ITypeNodeTreeGenerator2.Generate.
		/// </summary>
		string ElementId { get; }
	}
	#endregion

	#region interface ITypeNodeAttributes

	/// <summary>
	/// Interface for the ITypeNode.Attributes property.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeAttributes
    {
        /// <summary>
        /// Determines whether the specified node has an attribute.
        /// </summary>
        /// <param name="stAttr">The name of the attribute.</param>
        /// <returns>
        ///   <c>true</c> [If the specified node has this attribute]; otherwise, <c>false</c>.
        /// </returns>
		bool HasAttribute(string stAttr);

		/// <summary>
		/// Gets the value of the specified attribute.
		/// </summary>
		/// <param name="stAttr">The name of the attribute.</param>
		/// <returns>The attribute value, or <c>null</c>.</returns>
		string GetAttributeValue(string stAttr);
    }

	#endregion

	#region interface ITypeNodeAttributes2

	/// <summary>
	/// Extended ITypeNodeAttributes.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeAttributes2 : ITypeNodeAttributes
    {
        /// <summary>
        /// Determines whether the specified node has an attribute.
        /// </summary>
        /// <param name="ca">The common attribute identification.</param>
        /// <param name="bNoCommon">If indicates whether there is any common attribute at all.</param>
        /// <returns>
        ///   <c>true</c> [If the specified node has this attribute]; otherwise, <c>false</c>.
        /// </returns>
        [Obsolete("This method is obsolete. Please use ITypeNodeAttributes3.HasAttribute instead")]
        bool HasAttribute(CommonAttributes ca, out bool bNoCommon);
	}

	#endregion

	#region interface ITypeNodeAttributes3

	/// <summary>
	/// Extended ITypeNodeAttributes2.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeAttributes3 : ITypeNodeAttributes2
    {
        /// <summary>
        /// Determines whether the specified node has an attribute.
        /// </summary>
        /// <param name="ca">The common attribute identification.</param>
        /// <param name="currentLanguageModelVersion">Language model version of element to be visualized. Set to 0 if this should be ignored.</param>
        /// <param name="bNoCommon">If indicates whether there is any common attribute at all.</param>
        /// <returns>
        ///   <c>true</c> [If the specified node has this attribute]; otherwise, <c>false</c>.
        /// </returns>
        bool HasAttribute(CommonAttributes ca, uint currentLanguageModelVersion, out bool bNoCommon);
	}

	#endregion

	#region interface ITypeNodeAttributes4

	/// <summary>
	/// Extended ITypeNodeAttributes.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeAttributes4 : ITypeNodeAttributes3
    {
		/// <summary>
		/// Adds an attribute
		/// </summary>
		/// <param name="attribute">The attribute to add.</param>
		/// <param name="value">The value of the attribute</param>
		void AddAttribute(string attribute, string value);
	}

	#endregion

	#region interface ITypeNodeExpressionGenerator
	[ReleasedInterface]
    public interface ITypeNodeExpressionGenerator
    {
		#region properties 

		/// <summary>
		/// Text put in front of the generated expression, for example an instance path. Set it
		/// before reading Expression, because the expression is derived from the current settings.
		/// </summary>
		string Prefix { get; set; }

		/// <summary>
		/// Node the expression is generated for. This property is write-only, so the generator
		/// cannot be asked later which node it was given.
		/// </summary>
		ITypeNode Node { set; }

		/// <summary>
		/// Expression built from Prefix and Node, read after both have been set.
		/// </summary>
		string Expression { get; }

        /// <summary>
        /// Name of a type at which generation stops walking up the node's parents. Only the path
        /// below that type ends up in the expression.
        /// </summary>
        string GenerateUpToTypeName { get; set; }

		#endregion

	}
	#endregion

	#region ITypeNodeTree

	/// <summary>
	/// Interface for TypeNodeTrees.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeTree
    {
		/// <summary>
		/// Gets the name of the type node tree.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the type nodes, which are stored in this type node tree.
		/// </summary>
		ITypeNode[] TypeNodes { get; }

		/// <summary>
		/// Accepts the specified vis.
		/// </summary>
		/// <param name="vis">The vis.</param>
		void Accept(ITypeNodeVisitor vis);

		/// <summary>
		/// Merges the with language model.
		/// </summary>
		/// <param name="signNewRoot">The sign new root.</param>
		void MergeWithLanguageModel(ISignature signNewRoot);
	}


	/// <summary>
	/// Extends the type node tree with a traversal that can follow FRAME references into referenced
	/// visualizations. That needs the project handle and the owning object's guid to resolve them.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeTree2 : ITypeNodeTree
    {
		/// <summary>
		///	Traverses the tree and supports resolving of FRAME reference handled and input node order relevant.
		/// </summary>
		/// <param name="vis">The type node visitor.</param>
		/// <param name="iProjectHandle">The project handle to be used while traversing FRAME references.</param>
		/// <param name="guidOwningObject">The guid of the owning object to be used while traversing FRAME references.</param>
		/// <param name="iInputNodeOrder">Out parameter for indicating whether the input node order should be reverted.</param>
		/// <returns></returns>
		bool AcceptFrame(ITypeNodeVisitor vis, int iProjectHandle, Guid guidOwningObject, out int iInputNodeOrder);
	}

	#endregion

	#region ITypeNodeTreeGenerator

	/// <summary>
	/// Interface for generating TypeNodeTrees.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeTreeGenerator
    {
		/// <summary>
		/// Generates with sign.
		/// </summary>
		/// <param name="sign">The sign.</param>
		/// <returns></returns>
		ITypeNodeTree Generate(ISignature sign);
	}

	#endregion

	#region ITypeNodeTreeGenerator2

	/// <summary>
	/// Extended interface for generating TypeNodeTrees.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeTreeGenerator2 : ITypeNodeTreeGenerator
    {
        /// <summary>
        /// Generates with sign and necessary signature and element id providers.
        /// </summary>
        /// <param name="sign">The sign.</param>
        /// <param name="signProvider">Provider fetching needed signatures.</param>
        /// <param name="elementIdProvider">Provider for IDs of type node tree elements.</param>
        /// <returns>The type node tree.</returns>
        ITypeNodeTree Generate(ISignature sign, ISignatureProvider signProvider, IElementIdProvider elementIdProvider);
	}

	#endregion

	#region ITypeNodeTreeGenerator3

	/// <summary>
	/// Extended interface for generating TypeNodeTrees.
	/// Introduced mainly because ITypeNodeTreeGenerator2.Generate is generically typed wich caused compile issues on the
	/// new interface method.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeTreeGenerator3 : ITypeNodeTreeGenerator2
    {
		/// <summary>
		/// Generate a typenode tree from the stored properties
		/// </summary>
		/// <param name="hierarchicalProperties">Properties of the element as <c>HierarchicalProperties</c> (defined in Compiler.dll but imported to avoid referencing). </param>
		/// <param name="stTypeName">A name for the type node tree.</param>
		/// <param name="tntStandardNodes">Standard type nodes.</param>
		/// <param name="elementIdProvider">Provider for IDs of type node tree elements.</param>
		/// <returns>Tthe type node tree.</returns>
		ITypeNodeTree GenerateFromHierarchicalProperties(object hierarchicalProperties, string stTypeName, 
			ITypeNodeTree tntStandardNodes, IElementIdProvider elementIdProvider);
	}

	#endregion

	#region ITypeNodeType

	/// <summary>
	/// Interface for TypeNode types.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeType
    {
		/// <summary>
		/// The Type class (see <see cref="TypeClass"/>).
		/// </summary>
		TypeClass Class { get; }

		/// <summary>
		/// The qualified signature Name.
		/// </summary>
		string QualifiedName { get; }

		/// <summary>
		/// The name of this type.
		/// </summary>
		string Name { get; }
	}

	#endregion

	#region ITypeNodeVisitor
	/// <summary>
	/// Interface for visitors of type nodes.
	/// </summary>
	[ReleasedInterface]
    public interface ITypeNodeVisitor
    {
		/// <summary>
		/// Visits a type node of a structure.
		/// </summary>
		/// <param name="node">The structured type node.</param>
		void visit(IStructuredTypeNode node);

		/// <summary>
		/// Visits an node of an array.
		/// </summary>
		/// <param name="node">The array type node.</param>
		void visit(IArrayTypeNode node);

		/// <summary>
		/// Visits a pointer type node.
		/// </summary>
		/// <param name="node">The pointer type node.</param>
		void visit(IPointerTypeNode node);

		/// <summary>
		/// Visits a type node of basic types.
		/// </summary>
		/// <param name="node">The type node of a basic type.</param>
		void visit(IBasicTypeNode node);

		/// <summary>
		/// Visits a dynamic array node.
		/// </summary>
		/// <param name="node">The dynamic array node.</param>
		void visit(IDynamicArrayNode node);

		/// <summary>
		/// Visits a visualization node.
		/// </summary>
		/// <param name="node">the vis. node.</param>
		void visit(IVisualizationNode node);
	}
	#endregion

	#region interface IUserManagementTag

	/// <summary>
	/// Interface for user management tags.
	/// </summary>
	[ReleasedInterface]
    public interface IUserManagementTag
    {
		/// <summary>
		/// Gets or sets the owner Guid.
		/// </summary>
		Guid OwnerGuid { get; set; }
	}

	#endregion

	#region interface IVisualElemCreatorFactory
	/// <summary>
	/// Interface for the Visualization element creator factory.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElemCreatorFactory
    {
		/// <summary>
		/// Creates a new instance of the specified visualization element type name.
		/// </summary>
		/// <param name="stElementTypeName">Name of the visualisation element.</param>
		/// <returns></returns>
		IVisualElemCreator CreateInstance(string stElementTypeName);

		/// <summary>
		/// Creates the instance at the specified visual elem.
		/// </summary>
		/// <param name="visualElem">The visual elem.</param>
		/// <returns></returns>
		IVisualElemCreator CreateInstance(IVisualElem visualElem);
	}
	#endregion

	#region interface IVisualElemCreator, IComplexInputCreator, IInputActionCreator
	/// <summary>
	/// Builds a visual element and its input actions without going through the editor. A complex
	/// input is added to and removed from the element under its implementation name.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElemCreator
    {
		/// <summary>
		/// Creates a new visual element.
		/// </summary>
		/// <param name="stInstanceName">The instance name of the element.</param>
		/// <returns>The newly created visual element or <c>null</c>.</returns>
		IVisualElem CreateVisualElement(string stInstanceName);

		/// <summary>
		/// Gets input actions for a specific event.
		/// </summary>
		/// <param name="stEventName">The name of the event.</param>
		/// <returns></returns>
		List<IInputActionCreator> GetInputActions(string stEventName);

		/// <summary>
		/// Adds a complex input to the element.
		/// </summary>
		/// <param name="complexInputCreator">The complex input creator.</param>
		/// <remarks>Only one complex input per element is supported (FIP 40309).</remarks>
		void AddComplexInput(IComplexInputCreator complexInputCreator);

		/// <summary>
		/// Removes the complex input from the element.
		/// </summary>
		/// <param name="stImplementationName">Name of the complex input implementation.</param>
		void RemoveComplexInput(string stImplementationName);
	}

	/// <summary>
	/// Exteds the IVisualElemCreator-Interface
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElemCreator2 : IVisualElemCreator
    {
		/// <summary>
		/// Add a complete input action to the element
		/// </summary>
		/// <param name="inputAction">input action, which is has been initialized and is ready to add</param>
		/// <param name="stEventName">the name of the event</param>
		void AddInputAction(IInputActionCreator inputAction, string stEventName);
	}

	/// <summary>
	/// Provides an editor context with information about the environment the visualizations will operate.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElemCreator3 : IVisualElemCreator2
    {
		/// <summary>
		/// Set an editor context that provides information about the environment the visualizations will operate.
		/// </summary>
		IVisualElemEditiorContext EditorContext { set; }
	}
	#endregion

	#region interface IVariableToDeclare
	/// <summary>
	/// Interface for declared variables.
	/// </summary>
	[ReleasedInterface]
    public interface IVariableToDeclare
    {
		/// <summary>
		/// Gets or sets the type of the variable.
		/// </summary>
		string Type { get; set; }

		/// <summary>
		/// Gets or sets the count of the variables.
		/// </summary>
		int Count { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the variables are implicit or not.
		/// </summary>
		bool Implicit { get; set; }

		/// <summary>
		/// Gets or sets the name of the variables.
		/// </summary>
		string[] VariableNames { get; set; }

		/// <summary>
		/// Gets the initial values of the variables.
		/// </summary>
		string[] InitialValues { get; }

		/// <summary>
		/// Gets or sets the array declaration.
		/// </summary>
		IArrayDeclaration ArrayDeclaration { get; set; }		
	}

    /// <summary>
    /// Extended IVariableToDeclare Interface.
    /// </summary>
    [ReleasedInterface]
    public interface IVariableToDeclare2 : IVariableToDeclare
    {
        /// <summary>
        /// Gets or sets a value indicating whether the variables are temporary or not
        /// </summary>
        bool IsTemporaryVariable { get; set; }	
    }
	#endregion

	#region interface IVariableWithConversion
	/// <summary>
	/// interface for variables with conversion
	/// </summary>
	[ReleasedInterface]
    public interface IVariableWithConversion : IGenericObject
    {
		/// <summary>
		/// Gets or sets the name of the variable.
		/// </summary>
		string Variable { get; set; }

		/// <summary>
		/// Gets or sets the name of the conversion function.
		/// </summary>
		string Conversion { get; set; }

	}
	#endregion

	#region interface IVisualElem2
	/// <summary>
	/// Extended interface for visual elements.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem2 : IVisualElem
    {
		/// <summary>
		/// Gets the type node belonging to the specified property node.
		/// </summary>
		/// <param name="propertyNode">The property node.</param>
		/// <returns></returns>
		ITypeNode GetTypeNodeByObject(object propertyNode);
	}
	#endregion

	#region interface IVisualElem3
	/// <summary>
	/// Extended interface for visual elements.
	/// </summary>
    [ReleasedInterface]
    public interface IVisualElem3 : IVisualElem2
    {
		/// <summary>
		/// Gets the element specific language model guids.
		/// </summary>
		/// <returns></returns>
		Guid[] GetElementSpecificLanguageModelGuids();
	}

	#endregion

	#region interface IVisualElem4
	/// <summary>
	/// Extended Interface for Elements
	/// </summary>
    [ReleasedInterface]
    public interface IVisualElem4 : IVisualElem3
    {
		/// <summary>
		/// Gets the input configuration.
		/// </summary>
		/// <param name="tntAccording">The type node relevant for the input configuration.</param>
		IInputConfiguration GetInputConfiguration(ITypeNodeTree tntAccording);

		/// <summary>
		/// Updates the context specific element library guids.
		/// </summary>
		void UpdateElementSpecificLanguageModelGuids();
	}
	#endregion

	#region interface IVisualElem5
	/// <summary>
	/// Additional element functionality: painting beyond the stored commands, nested elements,
	/// stretching around a reference point and access to runtime input events. HandleMouse here has
	/// no control argument and is superseded by the overload in IVisualElem8.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem5 : IVisualElem4
    {
		/// <summary>
		/// Handles mouse events.
		/// </summary>
		/// <param name="mtType">Type of the mouse event.</param>
		/// <param name="x">X-Position where the event occured.</param>
		/// <param name="y">Y-Position where the event occured.</param>
		/// <param name="bProcessed">Determines whether the mouse has been handled or not.</param>
		/// <returns></returns>
		[Obsolete("No longer used. Was replaced by IVisualElem8.HandleMouse(Control, MessageType, int, int, ref bool)")]
		IUndoableAction[] HandleMouse(MessageType mtType, int x, int y, ref bool bProcessed);

		/// <summary>
		/// Does additional painting.
		/// </summary>
		/// <remarks>.NET specific</remarks>
		/// <param name="graphics">The graphics object.</param>
		void DoAdditionalPainting(Graphics graphics);

		/// <summary>
		/// Gets or sets the nested elements.
		/// </summary>
		/// <value>The nested elements.</value>
		IVisualElem[] NestedElements { get; set; }

		/// <summary>
		/// Updates the center point of the element
		/// </summary>
		void UpdateCenter();

		/// <summary>
		/// Gets the additional data.
		/// </summary>
		/// <param name="whichData">A value identifying the needed data.</param>
		/// <returns></returns>
		object GetAdditionalData(object whichData);

		/// <summary>
		/// Stretches the element.
		/// </summary>
		/// <param name="ptRef">The PT ref.</param>
		/// <param name="dFactorHorizontal">The stretch factor horizontally.</param>
		/// <param name="dFactorVertical">The stretch factor vertically.</param>
		void StretchElement(Point ptRef, double dFactorHorizontal, double dFactorVertical);

		/// <summary>
		/// Returns an array of the internal input events which were added at runtime.
		/// </summary>
		/// <value>An array of the internal input events.</value>
		IInputEvent[] InternalInputEvents { get; }
		/// <summary>
		/// Gets the member list.
		/// </summary>
		/// <value>The member list.</value>
		IVisualElemMemberList MemberList { get; }

	}
	#endregion
	#region interface IVisualElem6
	/// <summary>
	/// Interface for visual elements.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem6 : IVisualElem5
    {
		/// <summary>
		/// Gets or sets the state of the edit.
		/// </summary>
		/// <value>The state of the edit.</value>
		IVisualElemEditState EditState { get; set; }
		/// <summary>
		/// Gets or sets the ID.
		/// </summary>
		/// <value>The ID.</value>
		int Id { get; set; }
	}

	#endregion

	#region interface IVisualElem7

	/// <summary>
	/// Adds hotkey handling. Hotkey information is now passed through the editor context of
	/// IVisualElem12. HotkeysChanged is raised whenever the element's hotkey configuration changes.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem7 : IVisualElem6
    {
		/// <summary>
		/// Sets the hotkeys information.
		/// </summary>
		/// <param name="availableKeysProvider">The available keys provider.</param>
		/// <param name="hotkeysConfig">The hotkeys config.</param>
		[Obsolete("This method has been replaced by the more generic method IVisualElem12.SetEditorContext")]
		void SetHotkeysInformation(object availableKeysProvider, object hotkeysConfig);

		/// <summary>
		/// Event is firing when ever the hotkey configuration of a visu element has been changed
		/// </summary>
		event VisualElementHotkeyConfigurationChangedEventHandler HotkeysChanged;

	}
	#endregion

	#region interface IVisualElem8
	/// <summary>
	/// Access to element members by path, to sub elements and to input events, plus keyboard and
	/// mouse handling that receives the control the event came from. When bCreate is true,
	/// GetVisualElemMember may create a missing member using initValue.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem8 : IVisualElem7
    {
		/// <summary>
		/// Gets the visual elem member.
		/// </summary>
		/// <param name="stPath">The st path.</param>
		/// <param name="bCreate">if set to <c>true</c> [b create].</param>
		/// <param name="initValue">The init value.</param>
		IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, Object initValue);

		/// <summary>
		/// Gets the sub elements.
		/// </summary>
		/// <returns></returns>
		IVisualElemList GetSubElements();

		/// <summary>
		/// Returns an array of the current input events.
		/// </summary>
		/// <value>An array of the input events.</value>
		IInputEvent[] InputEvents { get; }

		/// <summary>
		/// Handles the keyboard event.
		/// </summary>
		/// <param name="bDown">if set to <c>true</c> [b down].</param>
		/// <param name="key">The key.</param>
		/// <param name="modifiers">The modifiers.</param>
		/// <param name="iMouseX">The mouse X position.</param>
		/// <param name="iMouseY">The mouse Y position.</param>
		void HandleKeyboardEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY);

		/// <summary>
		/// Handles mouse events.
		/// </summary>
		/// <param name="mtType">Type of the mouse event.</param>
		/// <param name="x">X-Position where the event occured.</param>
		/// <param name="y">Y-Position where the event occured.</param>
		/// <param name="bProcessed">Determines whether the mouse has been handled or not.</param>
		/// <returns></returns>
		IUndoableAction[] HandleMouse(Control control, MessageType mtType, int x, int y, ref bool bProcessed);

		/// <summary>
		/// Sets the target constraints. A constraint describes several targets which are supported 
		/// for the visu element.
		/// </summary>
		/// <param name="targetConstraints">The target constraints.</param>
		[Obsolete("This method has been replaced by the more generic method IVisualElem12.SetEditorContext")]
		void SetTargetConstraints(IVisualElemTargetConstraint[] targetConstraints);

		/// <summary>
		/// Supports the text.
		/// </summary>
		/// <returns></returns>
		bool SupportsText();
	}
	#endregion


	#region interface IVisualElem9
	/// <summary>
	/// Extension to IVisualElem, additional information
	/// Access to elem specific InputConfiguration
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem9 : IVisualElem8
    {
		/// <summary>
		/// Gets the description tree for the given target type.
		/// </summary>
		/// <param name="targetType">Type target.</param>
		/// <returns></returns>
		ITypeNodeTree GetDescriptionTree(VisualTargetType targetType);
	}
	#endregion

	#region interface IVisualElem10
	/// <summary>
	/// Extension interface for creating a member list.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem10 : IVisualElem9
    {
		/// <summary>
		/// Builds a member list for the given creation arguments and visual object. Unlike
		/// IVisualElem5.MemberList, it gives the caller control over what the list is built from.
		/// Both arguments are typed as object, so their expected types come from the
		/// implementation.
		/// </summary>
		IVisualElemMemberList GetMemberList(object createArguments, object visualObject);
	}
	#endregion

	#region interface IVisualElem11
	/// <summary>
	/// Extensions for creating a element specific context
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem11 : IVisualElem10
    {
		/// <summary>
		/// Delegate that holds the element-specific behaviour, such as nested elements, serialize
		/// hooks and sub-element handling. Clone and deserialize use it so each element does not
		/// repeat that code. It may be null for elements that have no specific behaviour.
		/// </summary>
		IVisualElemDelegate ElemDelegate { get; }

		/// <summary>
		/// Gets the description tree for the given target type using the specified prefix.
		/// </summary>
		/// <param name="targetType">Type target.</param>
		/// <param name="stPrefix">The prefix.</param>
		/// <returns></returns>
		ITypeNodeTree GetDescriptionTreeWithPrefix(VisualTargetType targetType, string stPrefix);
	}
	#endregion

	#region interface IVisualElem12


	/// <summary>
	/// Extension interface for setting the editor context.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem12 : IVisualElem11
    {
		/// <summary>
		/// Sets the env context.
		/// </summary>
		/// <param name="context">The context.</param>
		void SetEditorContext(IVisualElemEditiorContext context);
	}
	#endregion

	#region Visual Elem 13
	/// <summary>
	/// Support for nested elements. The parent reference lets a nested element reach its container.
	/// The GetRect overload adds bAbsolutePosition, so a rectangle can be given relative to the
	/// parent or in absolute coordinates.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem13 : IVisualElem12
    {
		/// <summary>
		/// Sets the nested element parent object reference.
		/// </summary>
		/// <value>The nested element parent.</value>
		IVisualElem NestedElementParent { get; set; }

		/// <summary>
		/// Get the element's rectangle, possibly including all children's rectangles
		/// </summary>
		void GetRect(ref Rectangle rect, bool bOriginal, bool bNormalize, bool bAbsolutePosition);

		/// <summary>
		/// Gets localizable texts, which should be added to the VMmp.
		/// </summary>
		/// <value>The additional localizable texts.</value>
		ICollection<ILocalizableTextPaths> AdditionalLocalizableTexts { get; }
	}
	#endregion

	#region interface IVisualElem14
	/// <summary>
	/// User management data of the element and an integer element id. The id is separate from the
	/// guid given by IVisualElem.Identification.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem14 : IVisualElem13
    {
		/// <summary>
		/// Access rights of the element for the visu user management. The list is untyped, so
		/// callers have to cast each entry, and the element type is not fixed by this contract.
		/// </summary>
		ArrayList UserMgmtAccesRights { get; }

		/// <summary>
		/// A uneque element identifier.
		/// </summary>
		/// <value>The element id.</value>
		int ElementId { get; }
	}
	#endregion 

	#region interface IVisualElem15
	/// <summary>
	/// Encapsulates all functionality of a IVisuElem.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem15 : IVisualElem14
	{
		/// <summary>
		/// Gets or sets a value indicating whether this element is the only element selected.
		/// </summary>
		/// <value>
		/// <c>true</c> if this element is the only element selected; otherwise, <c>false</c>.
		/// </value>
		bool FirstSelected { get; set; }
	}
	#endregion

	#region interface IVisualElem16
	/// <summary>
	/// Tells whether the element's position may be changed.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem16 : IVisualElem15
	{
		/// <summary>
		/// Tells whether the element keeps a fixed position, so editing code can leave it out of
		/// moving and aligning.
		/// </summary>
		bool HasStaticPosition();
	}
	#endregion

	#region interface IVisualElem17
	/// <summary>
	/// Exposes whether the element is of the rectangle type, which matters for geometry handling.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem17 : IVisualElem16
	{
		/// <summary>
		/// Determines whether the element is a rectangle element type (TRUE) otherwise false.
		/// </summary>
		/// <value>The rectangle type.</value>
		bool RectangleType { get; }
	}
	#endregion

	#region interface IVisualElem18
	/// <summary>
	/// Hotkey change events that carry access rights, member lookup by numeric node id and a
	/// property root node used to compare elements.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem18 : IVisualElem17
	{
		/// <summary>
		/// Event raised after a hotkey configuration with specific access rights have been changed
		/// </summary>
		event EventHandler<VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights> HotkeysWithAccessRightsChanged;

		/// <summary>
		/// Gets the visual elem member.
		/// </summary>
		/// <param name="id">The node id.</param>
		/// <returns></returns>
		IVisualElemMember GetVisualElemMember(long id);

		/// <summary>
		/// Gets the identifying property root node for the visu element.
		/// </summary>
		/// <returns></returns>
		IPropertyViewNode GetPropertyRootNodeForDiff();

	}

	#endregion

	#region interface IVisualElem19
	/// <summary>
	/// Finds which element owns a given type node. This matters for composite elements whose nested
	/// elements contribute nodes to the tree.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem19 : IVisualElem18
	{
		/// <summary>
		/// Gets the owning element of the member
		/// </summary>
		/// <param name="typeNode">The member.</param>
		/// <returns></returns>
		IVisualElem GetOwningElement(ITypeNode typeNode);

	}
	#endregion

	#region interface IVisualElem20
	/// <summary>
	/// Transformation information of the element.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem20 : IVisualElem19
	{
		/// <summary>
		/// Returns a the transformation information for this element
		/// </summary>
		/// <value>The transformation.</value>
		IVisualElemTransformation Transformation { get; }
	}
	#endregion

	#region interface IVisualElem21
	/// <summary>
	/// Brings the element's description tree and input configuration up to the given visu profile
	/// version.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem21 : IVisualElem20
	{
		/// <summary>
		/// Update the element (descriptiontree, inputconfiguration) to version
		/// </summary>
		/// <param name="visuProfileVersion">The visu profile version.</param>
		void UpdateElementVersion(Version visuProfileVersion);
	}
	#endregion

	#region interface IVisualElem22
	/// <summary>
	/// Tab order of the element. See TabOrder for what a null value means.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem22 : IVisualElem21
	{
		/// <summary>
		/// Position of the element in the tab order. The value is nullable, so null stands for "no
		/// explicit order" and must be told apart from zero, which is a real first position.
		/// </summary>
		int? TabOrder { get; set; }
	}
	#endregion

	#region interface IVisualElem23
	/// <summary>
	/// Unlike GetSubElements, this returns all sub elements.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem23 : IVisualElem22
	{
		/// <summary>
		/// Gets all sub elements.
		/// </summary>
		/// <returns></returns>
		IVisualElemList GetAllSubElements();

	}
	#endregion

	#region interface IVisualElem24
	/// <summary>
	///	Sets the temporary text for the visual element.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem24 : IVisualElem23
	{
		/// <summary>
		/// Shows text in place of the element's Text without storing it in the element. When reset
		/// is true the temporary text is dropped and the stored Text applies again.
		/// </summary>
		void SetTemporaryText(string text, bool reset);
	}
	#endregion

	#region interface IVisualElem25
	/// <summary>
	///	Interface used in DynamicTransformation of Visu target.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem25 : IVisualElem24
	{
		/// <summary>
		/// Gets a value indicating whether the element has a center point
		/// </summary>
		/// <value><c>true</c> if this instance has center; otherwise, <c>false</c>.</value>
		bool HasCenter { get; }
		/// <summary>
		/// Gets the center point for the element
		/// </summary>
		/// <value>The center.</value>
		Point Center { get; }
		/// <summary>
		/// Gets the count of points of the element
		/// </summary>
		/// <value>The point count.</value>
		int PointCount { get; }
		/// <summary>
		/// Gets all points of the element
		/// </summary>
		/// <value>The points.</value>
		Point[] Points { get; }
		/// <summary>
		/// Gets a value indicating whether the element is offline rotatable
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is offline rotatable; otherwise, <c>false</c>.
		/// </value>
		bool IsOfflineRotatable { get; }
	}
	#endregion

	#region interface IVisualElem26
	/// <summary>
	/// Geometry details for editing: the active modify point in typed form, the line width and the
	/// angle.
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem26 : IVisualElem25
	{
		/// <summary>
		/// Gets the modify point info.
		/// </summary>
		/// <param name="modifyPoint">The modify point.</param>
		/// <param name="elemPoint">The elem point.</param>
		void GetModifyPointInfo(out ModifiablePoints modifyPoint, out Point elemPoint);
		/// <summary>
		/// Gets the width of the line.
		/// </summary>
		/// <returns></returns>
		int GetLineWidth();
		/// <summary>
		/// Gets the angle.
		/// </summary>
		/// <returns></returns>
		int GetAngle();
	}
	#endregion

	#region interface IVisualElem
	/// <summary>
	/// Encapsulates all functionality necessary for a visualisation element (IVisuElem).
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElem : IGenericObject, IArchivable, ICloneable, IComparable
	{
		#region properties

		/// <summary>
		/// Gets the name of the visualisation element
		/// </summary>
		/// <value>The name of the element.</value>
		string ElementName { get; }
		/// <summary>
		/// Gets or sets the name of this instance.
		/// This property is used for the complete visu element recursive.
		/// </summary>
		/// <value>The name of the instance.</value>
		string InstanceName { get; set; }
		/// <summary>
		/// Gets or sets the text which is shown on/below the element.
		/// </summary>
		/// <value>The text.</value>
		string Text { get; set; }
		/// <summary>
		/// Gets the tooltip.
		/// </summary>
		/// <value>The tooltip.</value>
		string Tooltip { get; }
		/// <summary>
		/// Gets the name of the type.
		/// </summary>
		/// <value>The name of the type.</value>
		string TypeName { get; }
		/// <summary>
		/// Gets or sets the identifying object to which this visualisation element belongs to.
		/// </summary>
		/// <value>The GUID of the owning object.</value>
		Guid OwningObjectGuid { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="VisualElem.IVisualElem"/> is selected.
		/// </summary>
		/// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
		bool Selected { get; set; }
		/// <summary>
		/// Returns the ITypeNodeTree for the Element
		/// </summary>
		ITypeNodeTree DescriptionTree { get; }
		/// <summary>
		/// Gets the frame info.
		/// </summary>
		IVisualFrameInfo FrameInformation { get; }
		/// <summary>
		/// Gets value indicating whether element is of type frame.
		/// </summary>
		bool IsFrame { get; }
		/// <summary>
		/// Gets the input configuration.
		/// </summary>
		/// <value>The input configuration.</value>
		IInputConfiguration InputConfiguration { get; }
		/// <summary>
		/// Gets or sets the offline paint commands.
		/// </summary>
		/// <value>The offline paint commands.</value>
		[Obsolete("This property is obsolete and should no longer be used. Editors that want to display visualization elements have to derive those paintcommands on the fly and not use stored information.")]
		PELTELOR.ElreVia.VisualPaintCommands.IOfflinePaintCommandStream OfflinePaintCommands { get; set; }
		/// <summary>
		/// Gets or sets the identification.
		/// </summary>
		/// <value>The identification.</value>
		Guid Identification { get; set; }
		/// <summary>
		/// Gets or sets indicating repaint
		/// When <c>true</c> element must be repainted, otherwise the element is up to date.
		/// </summary>
		bool Repaint { get; set; }
		#endregion
		#region methods
		/// <summary>
		/// Duplicates this element
		/// </summary>
		/// <returns>
		/// The duplicated element.
		/// </returns>
		IVisualElem Duplicate();

		/// <summary>
		/// Get the element's rectangle
		/// </summary>
		/// <param name="rect">The output rectangle.</param>
		/// <param name="bOriginal">A flag which indicates whether the element should be resized to fit to its content or not.</param>
		/// <param name="bNormalize">A flag which indicates whether <c>rect</c> has to be normalized or not (always returning a rectangular shape).</param>
		void GetRect(ref Rectangle rect, bool bOriginal, bool bNormalize);

		/// <summary>
		/// Offsets the element.
		/// </summary>
		/// <param name="xOffset">The x-offset.</param>
		/// <param name="yOffset">The y-offset.</param>
		void Offset(int xOffset, int yOffset);

		/// <summary>
		/// Gets the data for modifying the element.
		/// </summary>
		/// <param name="nModifyPoint">The modify point.</param>
		/// <param name="pElemPoint">The elem point.</param>
		void GetModifyPoint(out int nModifyPoint, out Point pElemPoint);

		/// <summary>
		/// Modifies the element.
		/// </summary>
		/// <param name="nModifyPoint">The modify point.</param>
		/// <param name="xOffset">The x-offset.</param>
		/// <param name="yOffset">The y-offset.</param>
		/// <param name="pElemPoint">The elem point.</param>
		/// <param name="modifyPointAction">The modify point action.</param>
		/// <see cref="IVisualElem.GetModifyPoint"/>
		void ModifyPoint(int nModifyPoint, int xOffset, int yOffset,
			Point pElemPoint, ModifyPointAction modifyPointAction);

		/// <summary>
		/// Sets the rectangle of this element
		/// </summary>
		/// <param name="x">The left delimiter (x coordinate).</param>
		/// <param name="y">The top delimiter (y coordinate).</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		void SetRect(int x, int y, int width, int height);

		/// <summary>
		/// Determines whether the specified X coordinate is clicked.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns>
		///   <c>true</c> if the specified coordinate is clicked; otherwise, <c>false</c>.
		/// </returns>
		bool IsClicked(int x, int y);

		/// <summary>
		/// Determines whether element is clicked to edit.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="rect">The rectangle of the element.</param>
		/// <returns>
		///   <c>true</c> if ed the specified X is clicked; otherwise, <c>false</c>.
		/// </returns>
		bool IsClickedToEdit(int x, int y, ref Rectangle rect);

		/// <summary>
		/// Determines whether the specified X coordinate is clicked to modify.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns>
		///   <c>true</c> if the specified coordinate is clicked; otherwise, <c>false</c>.
		/// </returns>
		bool IsClickedToModify(int x, int y);

		/// <summary>
		/// Gets the cursor.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="nState">State of the n.</param>
		/// <returns>The cursor.</returns>
		Cursor GetCursor(int x, int y, ref CursorState nState);

		/// <summary>
		/// Handles the mouse.
		/// </summary>
		/// <param name="cControl">Control where the event occurs.</param>
		/// <param name="mtType">Type of the message.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns></returns>
		bool HandleMouse(Control cControl, MessageType mtType, int x, int y);

		/// <summary>
		/// Handles the mouse on create. (for targetconstraint container/element)
		/// </summary>
		/// <param name="cControl">The control.</param>
		/// <param name="mtType">Type of the message.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <returns><c>true</c> if mouse event should be taken to the parent container,
		/// false otherwise.</returns>
		bool HandleMouseOnCreate(Control cControl, MessageType mtType, int x, int y);

		/// <summary>
		/// Paints the selection.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object.</param>
		void PaintSelection(Graphics g);

		/// <summary>
		/// Inits an un-initialized instance with the specified signature and instance name.
		/// </summary>
		/// <param name="signature"><see cref="ISignature"/>.</param>
		/// <param name="stIdentifier">The instance name.</param>
		/// <param name="owningObjectGuid">The guid of the owning object.</param>
		void Init(ISignature signature, string stIdentifier, Guid owningObjectGuid);

		/// <summary>
		/// Initializes the specified element with the specified init data.
		/// </summary>
		/// <param name="initData">The init data.</param>
		void Init(IVisualElemInitData initData);

		/// <summary>
		/// Gets the property root node.
		/// </summary>
		/// <returns></returns>
		Object GetPropertyRootNode();

		/// <summary>
		/// Returns a list of changed nodes, which are visualized in the property view
		/// </summary>
		/// <param name="changedNodes">A reference to the changed nodes.</param>
		/// <param name="values">A reference to the values of the changed nodes.</param>
		/// <returns></returns>
		ArrayList PropertiesChanged(Object[] changedNodes, ArrayList values);

		/// <summary>
		/// Event is raised when changes occur within the visualization element.
		/// </summary>
		event VisualElementChangedHandler ElementChanged;

		/// <summary>
		/// Updates the changes.
		/// </summary>
		void UpdateChanges();

		/// <summary>
		/// Merges the with language model.
		/// </summary>
		/// <param name="newRootSign">The new root sign.</param>
		void MergeWithLanguageModel(ISignature newRootSign);

		/// <summary>
		/// Gets the property node as object.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
		object GetPropertyNodeAsObject(object obj);

		/// <summary>
		/// Determines whether this element needs repainting under the condition of the update flags.
		/// </summary>
		/// <param name="updateFlags">The update flags.</param>
		/// <returns>
		///   <c>true</c> if repaint otherwise false.
		/// </returns>
		bool IsToUpdate(VisualUpdateFlags updateFlags);

		/// <summary>
		/// Updates the element under the conditions of the update flags.
		/// </summary>
		/// <param name="updateFlags">The update flags.</param>
		void Update(VisualUpdateFlags updateFlags);

		/// <summary>
		/// Gets the visual elem member.
		/// </summary>
		/// <param name="stPath">The path.</param>
		/// <returns></returns>
		IVisualElemMember GetVisualElemMember(string stPath);
		#endregion
	}
	#endregion

	#region interface IValidatableInputAction

	/// <summary>
	/// Input action that can check its configuration in the dialog before the result is applied.
	/// </summary>
	[ReleasedInterface]
    public interface IValidatableInputAction : IInputAction, IGenericObject
	{
		/// <summary>
		/// Checks the configured action before it is taken over. On failure it returns false, sets
		/// stMessage to the text to show and sets failedControl to the control that should get
		/// focus. Both are passed by ref so the caller keeps its own values when the check
		/// succeeds.
		/// </summary>
		bool Validate(Control control, ref string stMessage, ref Control failedControl);
	}

	#endregion

	#region interface IVisualClientObject


	/// <summary>
	/// Interface IVisualClientObject to access the ClientObjectConfiguration of a composite of VisualElems
	/// </summary>
	[ReleasedInterface]
    public interface IVisualClientObject
	{
		/// <summary>
		/// Gets the client object configuration.
		/// </summary>
		/// <value>The client object configuration.</value>
		IClientObjectConfiguration ClientObjectConfiguration { get; }
	}


	#endregion 

	#region interface IVisualClientObject2

	/// <summary>
	/// Interface IVisualClientObject to access the ClientObjectConfiguration of a composite of VisualElems
	/// </summary>
	[ReleasedInterface]
    public interface IVisualClientObject2 : IVisualClientObject
	{
		/// <summary>
		/// Sets the client object configuration.
		/// </summary>
		/// <value>The client object configuration.</value>
		new IClientObjectConfiguration ClientObjectConfiguration { get; set; }
	}


	#endregion 

	#region interface IVisuAccessRightInfo
	/// <summary>
	///	Information about a visu user management access right.
	/// </summary>
	[ReleasedInterface]
    public interface IVisuAccessRightInfo
	{
		/// <summary>
		/// Gets or sets the name of the group.
		/// </summary>
		/// <value>The name of the group.</value>
		string GroupName { get; set; }
		/// <summary>
		/// Gets or sets the id of the group.
		/// </summary>
		/// <value>The group id.</value>
		int GroupId { get; set; }
		/// <summary>
		/// Gets or sets the access right.
		/// </summary>
		/// <value>The access right.</value>
		/// <see cref="PELTELOR.ElreVia.VisualElem.VisuAccessRightType"/>
		VisuAccessRightType AccessRight { get; set; }
	}
	#endregion

    #region interface IVisuAccessRightInHotkey

    /// <summary>
    /// Information about a visu user management access right.
    /// </summary>
    [ReleasedInterface]
    public interface IVisuAccessRightInHotkey
    {
        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        string GroupName { get; set; }
        /// <summary>
        /// Gets or sets the id of the group.
        /// </summary>
        /// <value>The group id.</value>
        int GroupId { get; set; }
        /// <summary>
        /// Gets or sets whether the hotkey is operable by the access right.
        /// </summary>
        bool IsOperable { get; set; }
    }

    #endregion

    #region interface IVisualElemDelegate

	/// <summary>
	/// Helper interface to encapsulate element specific functionality (e. g. providing NestedElements)
	/// So IVisualElem.Clone and IVisualElem.Deserialize can use this functionality and there's no need to
	/// repeat the code for each element
	/// </summary>
	[ReleasedInterface]
    public interface IVisualElemDelegate
	{
		/// <summary>
		/// Called after creating an element (or when an element is clone())
		/// </summary>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider); 
		
		/// <summary>
		/// Called after deserializing an element
		/// </summary>
		/// <param name="typeNodeTree">Actual type typeNodeTree of element</param>
		/// <param name="visualElemMemberProvider">The visual elem member provider.</param>
		[Obsolete("Use AfterDeserialize2 instead")]
		void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider);

		/// <summary>
		/// Called after the basic property tree has been created by the visu element delegate owner
		/// </summary>
		/// <param name="subelements">A <c>Hashtable</c> containing all sub elements for which the property nodes shall be created.</param>
		/// <param name="guidOwningObject">The guid owning object.</param>
		/// <param name="htObject2PropertyViewNode">The <c>Hashtable</c> containing all element relevant typenodes and their already created property nodes.</param>
		/// <param name="caller">The element caller.</param>
		/// <returns>A <c>Hashtable</c> containing all extra sub elements for which the property nodes shall be created.</returns>
		Hashtable AfterCreatePropertyTree(Hashtable subelements, Guid guidOwningObject, Hashtable htObject2PropertyViewNode, IVisualElem caller);

		/// <summary>
		/// Called before the sub elements are obtained by the visu element delegate owner
		/// </summary>
		/// <param name="subelements">The subelements.</param>
		/// <param name="callingElem">The calling elem.</param>
		void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem);

		/// <summary>
		/// Indicates whether this instance needs serializing after done the generic serializing.
		/// </summary>
		/// <returns><c>true</c> if this instance needs serializing; otherwise, <c>false</c>.</returns>
		bool NeedsAfterSerialize();

		/// <summary>
		/// Called after the element is serialized.
		/// </summary>
		/// <param name="typeNodeTree">Actual type node tree.</param>
		/// <param name="visualElemMemberProvider">The real data and meta data subscriber.</param>
		[Obsolete("Use AfterSerialize2 instead")]
		void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider);

		/// <summary>
		/// Gets the additional data.
		/// </summary>
		/// <param name="whichData">A value identifying the needed data.</param>
		/// <param name="visualElemMemberProvider">Provides the visu element structured data object.</param>
		/// <returns></returns>
		object GetAdditionalData(object whichData, IVisualElemMemberProvider visualElemMemberProvider);

        /// <summary>
        /// Returns an array of the internal input events which were added at runtime.
        /// </summary>
        /// <param name="subelements">Data container object given my the visu element.</param>
        /// <param name="callingElem">Current <see cref="IVisualElem"/> object.</param>
        /// <value>An array of the internal input events.</value>
        IInputEvent[] GetInternalInputEvents(Hashtable subelements, IVisualElem callingElem);

        /// <summary>
        /// Returns if the parameter element is an active element currently displayed
        /// in the visu element composite.
        /// This is an notice, it does not mean that the specific instance selected is currently
        /// displayed but this class of element.
        /// </summary>
        /// <param name="element">Any <see cref="IVisualElem"/> of the visu element composite.</param>
        /// <param name="subElement">Any <see cref="IVisualElem"/> of the visu element composite. It can be a top-level element (see <see cref="IVisualElemList"/>) or an nested element (see <see cref="IVisualElem.NestedElements"/>).</param>
        /// <returns><c>true</c> if the element has been seen as 'active' by the parent perspective.</returns>
        bool IsSubelementActive(IVisualElem element, IVisualElem subElement);
    }
	#endregion
}
