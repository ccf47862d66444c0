using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// EventArgs class for events related to visual element changes or settings.
	/// </summary>
	[ReleasedClass]
    public class VisualElementChangedEventArgs:EventArgs
    {
		/// <summary>
		/// This is only assigned in the constructor. The reference is fixed, but the array contents
		/// are not.
		/// </summary>
		private ITypeNode[] m_ChangedNodes;

		/// <summary>
		/// Instantiates a new VisualElementChangedEventArgs object.
		/// </summary>
		/// <param name="changedNodes">Nodes that changed.</param>
        public VisualElementChangedEventArgs(ITypeNode[] changedNodes)
        {
            // The array reference is stored without copying. The caller and every handler share
            // the same array, so changes to its elements are visible to all of them. A null array
            // is accepted and returned as null.
            this.m_ChangedNodes = changedNodes;
        }
		/// <summary>
		/// Gets the array of changed nodes. The element at index 0 always corresponds
		/// to the visual element that made the change, any subsequent element refers
		/// to a link target property.
		/// </summary>
		public ITypeNode[] ChangedNodes {
			get {
				// This returns the stored array itself. By the contract above, index 0 is the
				// element that made the change and later indices are link targets.
				return this.m_ChangedNodes;
			}
		}
	}

	/// <summary>
	/// Extension of VisualElementChangedEventArgs that adds a flag for the resize only
	/// case. Usually consumers do not have to distinguish between different change reasons and they don't even see the
	/// differences between the different event object types, because they just get a final version after minor
	/// refactorings.
	/// </summary>
	[ReleasedClass]
	public class VisualElementChanged2EventArgs : VisualElementChangedEventArgs
	{
		/// <summary>
		/// Instantiates a new VisualElementChanged2EventArgs object.
		/// </summary>
		/// <param name="changedNodes">Nodes that changed.</param>
		/// <param name="resizeOnly">true if the element has been resized, false if other modification
		/// triggered this event.</param>
		public VisualElementChanged2EventArgs( ITypeNode[] changedNodes, bool resizeOnly = false ) : base(changedNodes)
		{
			// ResizeOnly is get-only and set once here. The default of false leaves open whether a
			// resize happened.
			this.ResizeOnly = resizeOnly;
		}

		/// <summary>
		/// Gets whether the event was triggered by a pure resize operation on the element. If this flag is not
		/// set it's not guaranteed that the operation didn't resize the element though, it might have.
		/// </summary>
		public bool ResizeOnly { get; }
	}

	/// <summary>
	/// Extension of VisualElementChangedEventArgs that adds a flag for the pure position changes. Usually does not have
	/// to be evaluated.
	/// </summary>
	[ReleasedClass]
	public class VisualElementChanged3EventArgs : VisualElementChanged2EventArgs
	{
		/// <summary>
		/// Instantiates a new VisualElementChanged3EventArgs object.
		/// </summary>
		/// <param name="changedNodes">Nodes that changed.</param>
		/// <param name="resizeOnly">true if the element has been resized, false if other modification
		/// triggered this event.</param>
		/// <param name="positionOnly">true if a pure position change triggered this event, false if other modification
		/// triggered it.</param>
		public VisualElementChanged3EventArgs( ITypeNode[] changedNodes, bool resizeOnly, bool positionOnly ) : base(
			changedNodes, resizeOnly )
		{
			// PositionOnly is get-only and set once here. Both flags can be passed as true,
			// because the constructor does not check them against each other.
			this.PositionOnly = positionOnly;
		}

		/// <summary>
		/// Gets whether the event was triggered by a pure position change operation on the element. If this flag is not
		/// set it's not guaranteed that the operation didn't move this element (instead it could have modified the
		/// position of a children element).
		/// </summary>
		public bool PositionOnly { get; }
	}

	/// <summary>
	/// EventArgs class for events related to visual element hotkey changes.
	/// </summary>
	[ReleasedClass]
	public class VisualElementHotkeyConfigurationChangedEventArgs : EventArgs
	{
		private string _stKeyName;
		private bool _bAlt;
		private bool _bControl;
		private bool _bShift;
		private HotkeyRaiseEvents _events;
		private VisualElementHotkeyConfigurationChangedValue _changedValue;
		/// <summary>
		/// This is stored as given and is not validated.
		/// </summary>
		private int _iElementId;

		/// <summary>
		/// Instantiates a new VisualElementHotkeyConfigurationChangedEventArgs object.
		/// </summary>
		/// <param name="changedValue">the single value that was changed.</param>
		/// <param name="objValue">the new value that was set (type depends on the changedValue).</param>
		/// <param name="iElementID">the ID of the changed configuration.</param>
		public VisualElementHotkeyConfigurationChangedEventArgs( VisualElementHotkeyConfigurationChangedValue changedValue, object objValue, int iElementID )
		{
			// objValue is checked before the switch because every branch casts or unboxes it. A
			// value of the wrong type throws InvalidCastException. For example, passing the int 1
			// for ModifierAlt fails, because only a boxed bool unboxes to bool.
			if ( objValue == null )
				throw new ArgumentNullException( "objValue" );

			// These two are stored for every changedValue, including ones the switch does not
			// handle.
			_changedValue = changedValue;
			_iElementId = iElementID;

			// Only the field that matches changedValue is assigned. All other fields keep their
			// defaults: KeyName null, the modifiers false and HotkeyEvents the zero value. A
			// changedValue not listed here sets none of them, and only ChangedValue and ElementId
			// carry information.
			switch ( _changedValue )
			{
				case VisualElementHotkeyConfigurationChangedValue.Keyname:
					// Any non-string objValue throws here. A string passed with a different
					// changedValue is ignored.
					_stKeyName = (string)objValue;
					break;

				case VisualElementHotkeyConfigurationChangedValue.ModifierAlt:
					_bAlt = (bool)objValue;
					break;

				case VisualElementHotkeyConfigurationChangedValue.ModifierControl:
					_bControl = (bool)objValue;
					break;

				case VisualElementHotkeyConfigurationChangedValue.ModifierShift:
					_bShift = (bool)objValue;
					break;

				case VisualElementHotkeyConfigurationChangedValue.RaisedEvents:
					_events = (HotkeyRaiseEvents)objValue;
					break;
			}
		}

		/// <summary>
		/// Gets the single value that was changed.
		/// </summary>
		public VisualElementHotkeyConfigurationChangedValue ChangedValue
		{
			get
			{
				return _changedValue;
			}
		}

		/// <summary>
		/// Gets the keyname value.
		/// </summary>
		public string KeyName
		{
			get
			{
				// This is null unless ChangedValue is Keyname.
				return _stKeyName;
			}
		}

		/// <summary>
		/// Gets the bool value for the Alt key.
		/// </summary>
		public bool Alt
		{
			get
			{
				// This is meaningful only when ChangedValue is ModifierAlt. Otherwise it is false,
				// whatever the real modifier state is.
				return _bAlt;
			}
		}

		/// <summary>
		/// Gets the bool value for the Control key.
		/// </summary>
		public bool Control
		{
			get
			{
				// This is meaningful only when ChangedValue is ModifierControl. Otherwise it is
				// false.
				return _bControl;
			}
		}

		/// <summary>
		/// Gets the bool value for the Shift key.
		/// </summary>
		public bool Shift
		{
			get
			{
				// This is meaningful only when ChangedValue is ModifierShift. Otherwise it is
				// false.
				return _bShift;
			}
		}

		/// <summary>
		/// Gets the HotkeyRaiseEvents value.
		/// </summary>
		public HotkeyRaiseEvents HotkeyEvents
		{
			get
			{
				// This is meaningful only when ChangedValue is RaisedEvents. Otherwise it holds
				// the enum's zero value.
				return _events;
			}
		}

		/// <summary>
		/// Gets the ID of the changed configuration.
		/// </summary>
		public int ElementId
		{
			get
			{
				return _iElementId;
			}
		}
	}

	/// <summary>
	/// EventArgs class for events related to visual element hotkey changes. The different between 
	/// VisualElementHotkeyConfigurationChangedEventArgs and VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights is,
	/// that VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights, besides HotkeyEvents, Alt, Control, Shift and KeyName,
	/// has also a list of possible IVisuAccessRightInHotkey from an element.
	/// </summary>
	[ReleasedClass]
	public class VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights : VisualElementHotkeyConfigurationChangedEventArgs
	{
		/// <summary>
		/// This stays null unless at least one access right was converted.
		/// </summary>
		List<IVisuAccessRightInHotkey> _HotkeyAccessRights;

		/// <summary>
		/// Instantiates a new VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights object.
		/// </summary>
		/// <param name="changedValue">the single value that was changed.</param>
		/// <param name="objValue">the new value that was set (type depends on the changedValue).</param>
		/// <param name="iElementID">the ID of the changed configuration.</param>
		/// <param name="ElemAccessRights">the access rights of the element, may be null.</param>
		public VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights( VisualElementHotkeyConfigurationChangedValue changedValue, object objValue, int iElementID, System.Collections.ArrayList ElemAccessRights ) : base(changedValue, objValue, iElementID)
		{
			// With null access rights the list field stays null, so HotkeyAccessRightsFromElement
			// returns null.
			if (ElemAccessRights != null)
				FillAccessRights(ElemAccessRights);
		}
		/// <summary>
		/// Gets a list of possible IVisuAccessRightInHotkey from an element. ArrayList interface will be converted to a generic ICollection
		/// interface for easy data handling, like the sorting of Linq(.Net 3.5).
		/// </summary>
		public ICollection<IVisuAccessRightInHotkey> HotkeyAccessRightsFromElement
		{
			get
			{
				// This may be null, see FillAccessRights. The object is a List, exposed here as
				// ICollection.
				return _HotkeyAccessRights;
			}
		}

		/// <summary>
		/// Converts the untyped access-right entries into hotkey access rights, keeping their input
		/// order.
		/// </summary>
		void FillAccessRights(System.Collections.ArrayList ElemAccessRights)
		{
			// A fresh list is built on every call. It is only reached from the constructor, so
			// each event object owns its own list.
			_HotkeyAccessRights = new List<IVisuAccessRightInHotkey>();
			// The ArrayList is untyped, which is why each item is cast individually inside the try
			// block.
			foreach( Object item in ElemAccessRights )
			{
				// Any failure for a single entry is swallowed and that entry is skipped, so the
				// remaining entries are still converted. Examples are a null item, an item that is
				// not an IVisuAccessRightInfo, or a failed instance creation. A null item passes
				// the cast but throws on GroupId and ends up here.
				try
				{
					IVisuAccessRightInfo info = (IVisuAccessRightInfo) item;
					// A new hotkey access-right object is created for each list entry through the
					// component manager, using this fixed type GUID. The group id and name are
					// copied over, and only the operable flag is derived from the source.
					IVisuAccessRightInHotkey hotAcc = ComponentManager.Singleton.CreateInstance<IVisuAccessRightInHotkey>(new Guid("{AFDE2F51-2A57-4A62-91B1-144A99B167C9}"));
					hotAcc.GroupId = info.GroupId;
					hotAcc.GroupName  = info.GroupName;
					// Only the Readwrite state makes the hotkey operable. Every other access-right
					// state maps to false.
					hotAcc.IsOperable = info.AccessRight == VisuAccessRightType.Operable ? true : false;
					_HotkeyAccessRights.Add( hotAcc );
				}
				catch{}
			}
			// An empty result is turned back into null. The property is therefore null both when
			// no access rights were passed and when none of them could be converted. Consumers
			// test for null and never see an empty collection.
			if (_HotkeyAccessRights.Count == 0)
				_HotkeyAccessRights = null;
		}
	}

	/// <summary>
	/// Flags used to configure the basic operation order of a BasicTypeNode instance
	/// </summary>
	[Flags]
	public enum BasicTypeNodeFlags
	{
		/// <summary>Normal behavior. BasicTypeNode can be created by a visual element and this node automatically refreshes
		/// its value from the element.</summary>
		[ReleasedEnumMember]
		Normal = 0,
		/// <summary>Node represents a function block/program interface variable of class input.
		/// Used on visualization not on elements (See ComponentMethodType.VisualizationInterface)</summary>
		[ReleasedEnumMember]
		InterfaceVarInput = 1,
		/// <summary>Node represents a function block/program interface variable of class inout</summary>
		[ReleasedEnumMember]
		InterfaceVarInout = 2,
		/// <summary>Node represents a function block/program interface variable of class local</summary>
		[ReleasedEnumMember]
		InterfaceVar = 4,
		/// <summary>Node represents a method parameter of class inout</summary>
		[ReleasedEnumMember]
		InterfaceVarReference = 8,
		/// <summary>Node represents a parameter of the TabControl element</summary>
		[ReleasedEnumMember]
		TabControlParameter = 16,
		/// <summary>Node represents a standard property of an element</summary>
		[ReleasedEnumMember]
		StandardPropertyNode = 32,
		/// <summary>Node of a frame's tab information that the find function looks into</summary>
		[ReleasedEnumMember]
		ContainedStuff = 64,
		/// <summary>Node already updated from the referenced visualization's interface</summary>
		[ReleasedEnumMember]
		Handled = 128,
		/// <summary>Node that adds no part to the complex path of its children</summary>
		[ReleasedEnumMember]
		NoComplexPath = 256,
		/// <summary>Interface variable of a reference type</summary>
		[ReleasedEnumMember]
		Reference = 512,
		/// <summary>Node whose value is restricted to the defined values</summary>
		[ReleasedEnumMember]
		RestrictedToDefinedValues = 1024,
		/// <summary>Interface variable that is not of a reference type</summary>
		[ReleasedEnumMember]
		Retain = 2048,
		// A frame interface variable read or written by the frame, and a node in the simple standard category (the
		// hierarchical properties type tree sets them).
		[ReleasedEnumMember]
		IsFrameInterfaceRead = 4096,
		[ReleasedEnumMember]
		IsFrameInterfaceWrite = 8192,
		[ReleasedEnumMember]
		IsSimpleStandardCategory = 16384,
		// The kinds of a frame parameter the generated visualization (671) gives its assignments: the interface kinds above under its names, and bits of their own
		None = Normal, VarInput = InterfaceVarInput, InOut = InterfaceVarInout, Variable = InterfaceVar, Local = 32768, BASICTYPENODE_LOCALVAR = Local, Password = 65536, ResponseParameter = 131072, InstancePath = 262144, SetInstancePath = 524288, visublkOutput = 1048576, Expression = 2097152, Const = 4194304, ByValue = 8388608,
		// Bits the visual object's code generator (666) reads: an object property and an input object (bound by reference), a style property
		// (its value comes from the style) and an alarm parameter (left out of the flattened interface parameters); no element model sets them yet
		FlagObjectProperty = 0x1000000, FlagInputObject = 0x2000000, StyleProperty = 0x4000000, AlarmParameter = 0x8000000,
		// The visual editor's (661) names: an input of the frame's interface, and the frame parameter update's flags (a
		// parameter that is to be assigned explicitly in the frame, one whose explicit assignment is ignored, and one
		// with a default value).
		Input = InterfaceVarInput, ShallBeExplicitlyAssignedInFrame = 0x10000000, IgnoreExplicitlyAssignedInFrame = 0x20000000,
		HasDefaultValue = 0x40000000
	}

	/// <summary>
	/// Type determination for property change or assignments
	/// </summary>
    public enum ChangeType
    {
		/// <summary>Assignment - Type of destination and source must be the same</summary>
		[ReleasedEnumMember]
		Assignment = 0,
		/// <summary>Assign expression - Source can be an address or an expression</summary>
		[ReleasedEnumMember]
		AssignExpression = 1,
		/// <summary>Previous</summary>
		[ReleasedEnumMember]
		Previous = 2,
		/// <summary>Next</summary>
		[ReleasedEnumMember]
		Next = 3
    }

	/// <summary>
	/// Flags for common attributes for property nodes.
	/// </summary>
	[Flags]
	public enum CommonAttributes : ulong
	{
		/// <summary>None of the following attributes</summary>
		[ReleasedEnumMember]
		None                = 0,
		/// <summary>The visibility attribute</summary>
		[ReleasedEnumMember]
		Visibility          = 0x00000001,
		/// <summary>The omitting of an assignment is allowed</summary>
		[ReleasedEnumMember]
		OmitAssign          = 0x00000002,
		/// <summary>The address assignment is allowed</summary>
		[ReleasedEnumMember]
		AddressAssign       = 0x00000004,
		/// <summary>Only types exactly corresponding to the toolbox type are valid for assignment</summary>
		[ReleasedEnumMember]
		ExactType           = 0x00000008,
		/// <summary>The element can be used multiple times
		/// used by: Element (Null and InitValue) and FB (TypeName)
		/// </summary>
		[ReleasedEnumMember]
		MultipleUsage       = 0x00000010,
		/// <summary>The attribute Allocated Text can be set, only usefull from INodeProvider.HasPropertyAttributes()</summary>
		[ReleasedEnumMember]
		AllocateText        = 0x00000020,
		/// <summary>Node can be used as source of an type assignment</summary>
		[ReleasedEnumMember]
		TypeAssignSource    = 0x00000040,
		/// <summary>Node can be used as destination of an type assignment</summary>
		[ReleasedEnumMember]
		TypeAssignDest      = 0x00000080,
		/// <summary>Only usable for a IntNode, ByteArrayNode or SizeNode</summary>
		[ReleasedEnumMember]
		FlagValue           = 0x00000100,
		/// <summary>flag offset [used by IntNode]</summary>
		[ReleasedEnumMember]
		FlagOffset          = 0x00000200,
		/// <summary>Node contains flags or a blob, serves as a base for several offset value nodes [used by IntNode]</summary>
		[ReleasedEnumMember]
		FlagBase			= 0x00000400,
		/// <summary>Node is a variable (e.g. for safe visualization)</summary>
		[ReleasedEnumMember]
		FlagVariable		= 0x00000800,
		/// <summary>Node's value as set in the Designer does not take effect. Used with set functions.</summary>
		[ReleasedEnumMember]
		Input				= 0x00001000,
		/// <summary>Node writes data to a blob which is stored in the element instance data.
		/// Used by CNodeProvider.AddPropertyNode() to provide an initial node if necessary.</summary>
		[ReleasedEnumMember]
		ComplexInitProv		= 0x00002000,
		/// <summary>Node is not discarded when doing a NodeProvider refresh.</summary>
		[ReleasedEnumMember]
		Storable			= 0x00004000,
		/// <summary>(read only) Node is only valid during animation.</summary>
		[ReleasedEnumMember]
		Animation           = 0x00008000,
		/// <summary>Node is a sub CN_PROPERTY_TYPE. Used to group CN_PROPERTY_TYPEs in the Designer.</summary>
		[ReleasedEnumMember]
		Category            = 0x00010000,
		/// <summary>Variable can be an expression or has default expression type</summary>
		[ReleasedEnumMember]
		ExpressionAllowed   = 0x00020000,
		/// <summary>Writable node. Set by CEditableTypeNode.AddPropertyNode() according to the corresponding ComponentType
		/// attribute.</summary>
		[ReleasedEnumMember]
		Editable            = 0x00040000,
		/// <summary>Node provides node for child elements.</summary>
		[ReleasedEnumMember]
		EditableChildren    = 0x00080000,
		/// <summary>Node provides (invisible) nodes for child elements.</summary>
		[ReleasedEnumMember]
		VisibilityChildren  = 0x00100000,
		/// <summary>Node contains a blob for element survival.</summary>
		[ReleasedEnumMember]
		BlobInit			= 0x00200000,
		/// <summary>Node has MaxBitSize as flag mask</summary>
		[ReleasedEnumMember]
		BitOffsetNode		= 0x00400000,
		/// <summary>Node can be used as source of an size assignment</summary>
		[ReleasedEnumMember]
		SizeAssignSource    = 0x00800000,
		/// <summary>Node can be used as destination of an size assignment</summary>
		[ReleasedEnumMember]
		SizeAssignDest      = 0x01000000,
#pragma warning disable 618 // EditorType is obsolete
		/// <summary>Obsolete attribute. Please use EditorType2.</summary>
		[Obsolete("This attribute is obsolete. Please use EditorType2 instead")]
		[ReleasedEnumMember]
		EditorType			= 0x02000000,
#pragma warning restore 618
		/// <summary>Node is assigned to an attached instance variable and no assignment is needed.</summary>
		[ReleasedEnumMember]
		AttachedInstanceVariable = 0x04000000,
		/// <summary>Element uses initial value of property node</summary>
		[ReleasedEnumMember]
		UseInitValue        = 0x08000000,
        /// <summary>Node represents access rights information of an element in cfg</summary>
		[ReleasedEnumMember]
        ConfigurationType   = 0x10000000,
        /// <summary>Node represents default access rights information of an element in cfg</summary>
		[ReleasedEnumMember]
        ConfigurationDefault = 0x20000000,
		/// <summary>Node is a text ID node (used for Language DB editor).</summary>
		[ReleasedEnumMember]
		TextIdNode = 0x40000000,
		/// <summary>Node is a tooltip ID node (used for Language DB editor).</summary>
		[ReleasedEnumMember]
		TooltipIdNode = 0x80000000,
		/// <summary>Node is an input to a standard trigger element.</summary>
		[ReleasedEnumMember]
		TriggerStandardInput = 0x100000000,
		/// <summary>Node provides the editor type. This flag is alternative to the attribute EditorType.</summary>
		[ReleasedEnumMember]
		EditorType2 = 0x200000000,
		/// <summary>Node is required to have a value, assigned to an expression.</summary>
		[ReleasedEnumMember]
		RequiresValue = 0x400000000,
		/// <summary>Node is possibly required to have a value.</summary>
		[ReleasedEnumMember]
		PossibleRequiredValue = 0x800000000,
		/// <summary>Node will do only VarAccess</summary>
		[ReleasedEnumMember]
		UseOnlyVarAccess      = 0x1000000000,
		/// <summary>Node is possibly will do only VarAccess</summary>
		[ReleasedEnumMember]
		PossibleOnlyVarAccess = 0x2000000000,
		/// <summary>Node is a variable of the BIT, BIT32 or BITS datatype.</summary>
		[ReleasedEnumMember]
		UseDefaultToggleTapVariable = 0x4000000000,
		/// <summary>(read only) Node does animation by basic settings.</summary>
		[ReleasedEnumMember]
		AnimationBasic = 0x8000000000,
		/// <summary>Node's element overlays visu on element on which it's used.</summary>
		[ReleasedEnumMember]
		OverlayVisuOnly = 0x10000000000,
		/// <summary>Node requires a value assigned to a configured variable.</summary>
		[ReleasedEnumMember]
		RequiresConfiguredVariableValue = 0x20000000000,
		/// <summary>For elements that can be rotated. Provides information whether an element is rotated or not.</summary>
		[ReleasedEnumMember]
		RotationAngle = 0x40000000000,
		/// <summary>Node has child nodes.</summary>
		[ReleasedEnumMember]
		HasChildNodes = 0x80000000000,
		/// <summary>Node represents a variable to generate by the property, the node is attached to.</summary>
		[ReleasedEnumMember]
		VariableNameToGenerate = 0x100000000000,
		/// <summary>Node of a hierarchical category</summary>
		[ReleasedEnumMember]
		IsHierarchicalCategoryNode = 0x200000000000,
		/// <summary>Node configuring the device symbols</summary>
		[ReleasedEnumMember]
		DeviceSymbolConfiguration = 0x400000000000,
		/// <summary>Element of a complex toggle input</summary>
		[ReleasedEnumMember]
		ComplexToggleInputElement = 0x800000000000,
		// The names the element model (663) of another version gives the attributes above.
		[ReleasedEnumMember]
		Visible = Visibility,
		[ReleasedEnumMember]
		VisibleChildren = VisibilityChildren,
		[ReleasedEnumMember]
		ComplexElementInitProvider = ComplexInitProv,
		[ReleasedEnumMember]
		VisuBlobInit = BlobInit,
		[ReleasedEnumMember]
		OverlayOnly = OverlayVisuOnly,
		[ReleasedEnumMember]
		TextId = TextIdNode,
		[ReleasedEnumMember]
		TooltipId = TooltipIdNode,
		// The generated visualization's (671) names: the assign attributes above, and the serialization attributes (bits of their own)
		HAS_TYPE_ASSIGN_SOURCE_ATTR = TypeAssignSource, HAS_TYPE_ASSIGN_DESTINATION_ATTR = TypeAssignDest, HAS_SIZE_ASSIGN_SOURCE_ATTR = SizeAssignSource, HAS_SIZE_ASSIGN_DESTINATION_ATTR = SizeAssignDest, SerializeLocalized = 0x1000000000000, ForceSerialization = 0x2000000000000,
		// The visual object's (666) typed form of the attribute ComplexPropertyChangeListener (a bit of its own)
		ComplexPropertyChangeListener = 0x4000000000000
	}

	/// <summary>
	/// The type of a consant property node or a node provider that provides an optional expression as second type of the
	/// node.
	/// </summary>
	public enum ConstantWithOptionalExpressionType
	{
		/// <summary>Constant type is set, there is no expression</summary>
		[ReleasedEnumMember]
		Constant = 0,
		/// <summary>Expression type is set, the constant type is a child node</summary>
		[ReleasedEnumMember]
		Expression = 1,
		/// <summary>Child type constant node, no type is set for the expression; constant node is parent node</summary>
		[ReleasedEnumMember]
		ConstantChild = 2,
		// The names the element model (663) of another version gives the same types.
		[ReleasedEnumMember]
		ConstantWith0Expression = Constant,
		[ReleasedEnumMember]
		ConstantWith1Expression = Expression,
		[ReleasedEnumMember]
		NoConstantWithExpression = ConstantChild
	}

	/// <summary>
	/// Mouse cursor states, used by CProgressBar and CControlPoint
	/// </summary>
	public enum CursorState : int
	{
		/// <summary>Cursor is an arrow</summary>
		[ReleasedEnumMember]
		ARROW = 0,
		/// <summary>Cursor is a point finger hand</summary>
		[ReleasedEnumMember]
		HAND = 1,
		/// <summary>Cursor is a movement cursor (4 arrows)</summary>
		[ReleasedEnumMember]
		MOVE = 2,
		/// <summary>Cursor is set to horizontal resize cursor</summary>
		[ReleasedEnumMember]
		MODIFY = 3,
		/// <summary>Cursor is set to edit cursor (text size)</summary>
		[ReleasedEnumMember]
		EDIT = 4,
		// The names the element class (663, GenericVisualElem) gives the same cursors: the pointer, the hand over an
		// element, dragging it, resizing it, editing its text.
		Poi = ARROW, Hand = HAND, Drag = MOVE, Size = MODIFY, Edit = EDIT,
	}

	/// <summary>
	/// Mouse drag status
	/// </summary>
	public enum DragState : int
	{
		/// <summary>Drag operation was started by a mouse down message. No move appeared.</summary>
		[ReleasedEnumMember]
		START = 0,
		/// <summary>Drag operation is in progress. A certain distance the mouse was moved.</summary>
		[ReleasedEnumMember]
		MOVE = 1,
		/// <summary>No drag operation is in progress.</summary>
		[ReleasedEnumMember]
		/// If a drag operation is in progress, then the mouse must be captured.
		IDLE = 2,
		/// <summary>The table's columns are being resized (the table element's own drag).</summary>
		TableColumns = 3,
		// The names the element's shapes (663, GenericVisualElem, VisualPie) of other versions give the same states: a
		// press not yet moved, a drag in progress, none.
		Start = START, DragNever = START, UNDEFINED = START,
		Drag = MOVE, DragBegun = MOVE, DRAGGING_IN_PROGRESS = MOVE,
		Not = IDLE, End = IDLE, DragEnded = IDLE, DONE = IDLE,
	}

	/// <summary>
	/// Type of arrays: CNodeProperty.Type
	/// </summary>
	[TypeGuid("{EBAACB5D-5A32-412B-9087-31925070BE93}")]
	public enum EArrayType:int
	{
		/// <summary>Type is invalid</summary>
		[ReleasedEnumMember]
		Invalid          = -1,
		/// <summary>Type is not specified</summary>
		[ReleasedEnumMember]
		Undefined        = 0,
		/// <summary>The array is one dimensional, for example INT[0..10]</summary>
		[ReleasedEnumMember]
		OneDimensional	= 1,
		/// <summary>The array is two dimensional, for example INT[0..10,0..5]</summary>
		[ReleasedEnumMember]
		TwoDimensional	= 2,
		/// <summary>The array is of structs e. g. Struct1[0..10, 0..5]</summary>
		[ReleasedEnumMember]
		ArrayOfStruct   = 3,
		/// <summary>The array is a variable e. g. ARRAY[0..10] OF INT</summary>
		[ReleasedEnumMember]
		Variable        = 4,
		// The table merge (663 DataVariableInformation) names them after what they hold (aliases).
		Unknown = Undefined, Single = Variable, ArrayDim1 = OneDimensional, ArrayDim2 = TwoDimensional, Struct = ArrayOfStruct
	}

	/// <summary>
	/// Defines the axis scaling mode.
	/// </summary>
	public enum EAxisScaleMode
	{
		/// <summary>Automatic adjustment</summary>
		[ReleasedEnumMember]
		Auto,
		/// <summary>Fixed interval</summary>
		[ReleasedEnumMember]
		FixedLength,
		/// <summary>Adjusted by application</summary>
		[ReleasedEnumMember]
		Fixed,
		/// <summary>The trace appearance dialog's names (663): the fixed length and its range from 0, fixed min/max, the full (automatic) scale</summary>
		FixedSize = FixedLength, Range = FixedLength, MinMax = Fixed, Full = Auto,
		/// <summary>The trace element's axis settings' name (663)</summary>
		Automatic = Auto,
		/// <summary>The trace call's (670) name of the axis from 0 over its range</summary>
		Value = FixedLength,
	}

	/// <summary>
	/// Enum represents the different possibilities of Cursor types used in Trend and XY-Chart Element.
	/// </summary>
	[TypeGuid("{FC56B64F-3003-438B-A095-A8C34F60EBC3}")]
	public enum ECursorTypes
	{
		/// <summary>
		/// No cursor line in the chart.
		/// </summary>
		[ReleasedEnumMember]
		None = 0,

		/// <summary>
		/// Only an vertical cursor line in the chart.
		/// </summary>
		[ReleasedEnumMember]
		Vertical = 1,

		/// <summary>
		/// Only a big cross cursor line in the chart.
		/// </summary>
		[ReleasedEnumMember]
		Cross_big = 2,

		/// <summary>
		/// Only a small cross cursor line in the chart.
		/// </summary>
		[ReleasedEnumMember]
		Cross_small = 3,

		/// <summary>
		/// Only independently movable small cross cursor line in the chart. This separate functionality became
		/// obsolete since the second cross cursor became part of the core functionality.
		/// </summary>
		[ReleasedEnumMember]
		Interceptor = 4,
		// The XY chart call's (670) names of another version.
		ExyCuNone = None,
		ExyCuVertical = Vertical,
	}

	/// <summary>
	/// The Enum of curve type which aux value represent .
	/// </summary>
	[TypeGuid("{1B7E32D0-4091-4A15-B16C-C7D762D00E8D}")]
	public enum ECurveType
	{
		/// <summary>
		/// Curve has Line mode.
		/// </summary>
		[ReleasedEnumMember]
		Line,
		/// <summary>
		/// Curve has Area mode.
		/// </summary>
		[ReleasedEnumMember]
		Area
		,
		/// <summary>Names of the trend recording object (657) and the trace variable (663): the curve without an area</summary>
		Standard = Line,
		Normal = Line,
		Spline = Line,
		Directly = Line,
		/// <summary>The trace variable's (670) default: no area</summary>
		eCTypeOff = Line,
		/// <summary>The trace variable's impulse curve (663's variable settings): no file gives its number, the next free value</summary>
		Impulse = 2,
	}

	/// <summary>
	/// Specifies the diagram chart view background.
	/// </summary>
	[TypeGuid("{850772DF-8869-4634-9069-D5440BB9A234}")]
	public enum EDiagramBackground
	{
		/// <summary>Undefined. Will be transformed to FromStyle</summary>
		[ReleasedEnumMember]
		Undefined = -1,
		/// <summary>No background at all</summary>
		[ReleasedEnumMember]
		NoBackground,
		/// <summary>Background is drawn</summary>
		[ReleasedEnumMember]
		DrawBackground,
		/// <summary>Background is taken from current Style</summary>
		[ReleasedEnumMember]
		FromStyle
		,
		/// <summary>The trace appearance dialog's names (663): the chosen (style) colour, white (none drawn)</summary>
		StyleColor = DrawBackground, White = NoBackground,
		/// <summary>The trace element's diagram settings' names (663): not set yet, a plain colour, none, the style's</summary>
		Unknown = Undefined,
		PlainColor = DrawBackground,
		TransparentBackground = NoBackground,
		UseGlobalSettings = FromStyle,
		/// <summary>The trace call's (670) names: no background, a filled one, white unless the style suppresses it</summary>
		WhiteOverWritten = NoBackground,
		Filled = DrawBackground,
		WhiteOrWritten = FromStyle
	}

	/// <summary>
	/// Editor positions for the modal editor of a CVisualElementEditExtension
	/// </summary>
	public enum EEditorPosition : long
	{
		/// <summary>Editor position is not defined</summary>
		[ReleasedEnumMember]
		Undefined = 0,
		/// <summary>Editor to the variable value is positioned</summary>
		[ReleasedEnumMember]
		Variable = 1,
		/// <summary>Editor to the trigger variable is positioned</summary>
		[ReleasedEnumMember]
		TriggerVariable,
		/// <summary>Editor to the record condition is positioned</summary>
		[ReleasedEnumMember]
		RecordCondition,
		/// <summary>Editor to the visibility variable is positioned</summary>
		[ReleasedEnumMember]
		VisibilityVariable,
		/// <summary>Editor to the trend display setting variable is positioned</summary>
		[ReleasedEnumMember]
		TrendDisplaySettingVariableName,
		/// <summary>Editor to the trend display setting visibility is positioned</summary>
		[ReleasedEnumMember]
		TrendDisplaySettingVariableVisibility,
		/// <summary>Editor to the variable record condition is positioned</summary>
		[ReleasedEnumMember]
		VariableRecordCondition,
		/// <summary>Editor for the minimum variable is positioned</summary>
		[ReleasedEnumMember]
		MinimumVariable,
		/// <summary>Editor for the maximum variable is positioned</summary>
		[ReleasedEnumMember]
		MaximumVariable,
		/// <summary>Editor to the slow down factor number</summary>
		[ReleasedEnumMember]
		TrendMeasureSlowdownFactor,
		/// <summary>Names of the trend recording object (657) for the positions above</summary>
		NAME = Variable,
		VariableTableVariableName = Variable,
		Var = Variable,
		VariableDescription = Variable,
		CONDITION = RecordCondition,
		GeneralRecordCondition = RecordCondition,
		Pou = RecordCondition,
		CONDITIONOFVARIABLE = VariableRecordCondition,
		VariableTableVariableRecordCondition = VariableRecordCondition,
		IO = VariableRecordCondition,
		STOREEVERYNMILLISECONDS = TrendMeasureSlowdownFactor,
		GeneralMeasureSlowdownFactor = TrendMeasureSlowdownFactor,
		ConditionalMeasurement_SlowdownFactor = TrendMeasureSlowdownFactor,
		/// <summary>Names of the visual object (666) for the positions above: its trace settings, checker and code generator</summary>
		Unknown = Undefined,
		TraceTrigger = TriggerVariable,
		VISUELEM_POSIT_TRACE_TRIGGERVAR_ADDR = TriggerVariable,
		TraceCondition = RecordCondition,
		VISUELEM_POSIT_TRACE_CONDITION_ADDR = RecordCondition,
		TrendVariableName = Variable,
		VISUELEM_POSIT_TRACE_VAR = Variable,
		TrendVisibilityVariable = VisibilityVariable,
		VISUELEM_POSIT_HIDE_VARIABLE_EXPR = VisibilityVariable,
		TrendRecordCondition = VariableRecordCondition,
		VariableName = TrendDisplaySettingVariableName,
		VisibilityValue = TrendDisplaySettingVariableVisibility,
		IndexInList = TrendDisplaySettingVariableVisibility,
		MinVariableValue = MinimumVariable,
		TraceYMin = MinimumVariable,
		MaxVariableValue = MaximumVariable,
		TraceYMax = MaximumVariable,
		MeasureSlowdownFactor = TrendMeasureSlowdownFactor,
		/// <summary>The colour column of the trend's variable display settings (the visual object names it; no position of the first commit)</summary>
		VariableColor = 13300,
		/// <summary>The end of the positions (one past the last), which the visual object's variable checker compares with.
		/// No file gives its number: the next free value, which no position above takes.</summary>
		eEP_End = 11,
		/// <summary>The trace configuration dialog's names (663): the packet's variable, its record condition and trigger,
		/// the trend's slowdown factor, a variable's own record condition, and the position calculator's variable positions</summary>
		TraceVariable = Variable, TraceRecordCondition = RecordCondition, TrendRecordIdentifier = TrendMeasureSlowdownFactor,
		FENVAVELAdditionalBasePosition = RecordCondition, TraceVariableConfiguration = Variable, VariableTrigger = VariableRecordCondition,
		TrendVariableConfiguration = TrendDisplaySettingVariableName, TraceVariableMin = MinimumVariable, TraceVariableMax = MaximumVariable,
		/// <summary>Variable positions of the trace position calculator that no file gives a number (the next free values)</summary>
		VariableDragFrom = 12, VariableDragTo = 13,
	}

	/// <summary>
	/// Orientation of a element
	/// </summary>
	public enum EElementOrientation : int
	{
		/// <summary>Horizontal orientation</summary>
		[ReleasedEnumMember]
		Horizontal,
		/// <summary>Vertical orientation</summary>
		[ReleasedEnumMember]
		Vertical
	}

	/// <summary>
	/// Specifies filling types of CStar.
	/// </summary>
	[TypeGuid("{1158ACAA-423D-40FE-8408-982445263105}")]
	public enum EFillingType
	{
		/// <summary>No background is drawn</summary>
		[ReleasedEnumMember]
		NoBackground = 0,
		/// <summary>Draw background</summary>
		[ReleasedEnumMember]
		DrawBackground = 1,	
		/// <summary>Background is a gradient</summary>
		[ReleasedEnumMember]
		Gradient = 2
		,
		/// <summary>Names of the trend recording object (657) and the trace variable (663: a plain fill)</summary>
		none = NoBackground,
		gradient = Gradient,
		Standard = DrawBackground,
		/// <summary>The trace variable's (670) default: a solid fill</summary>
		eFtSolid = DrawBackground,
		/// <summary>The trace variable's fill of one colour (663's variable settings)</summary>
		Color = DrawBackground
	}

	/// <summary>
	/// Graph type.
	/// </summary>
	[TypeGuid("{0E8D58CB-4505-4601-A5EE-4E4820F6BC9A}")]
	public enum EGraphType
	{
		/// <summary>Neither drawn nor recorded: the trace copy's (663) mark of the variables of a trace object converted
		/// for a runtime trace. No file gives its number: one outside the graph kinds.</summary>
		EGT_SkipGraphAndRecord = 255,
		/// <summary>No graph or points</summary>
		[ReleasedEnumMember]
		None				= 0,
		/// <summary>Graph between the points and the points are displayed</summary>
		[ReleasedEnumMember]
		LineWithPoints		= 1,
		/// <summary>Crosses are displayed at the position of the points, no graph</summary>
		[ReleasedEnumMember]
		Cross = 2,
		/// <summary>Spline between the points and the points are displayed</summary>
		[ReleasedEnumMember]
		[Obsolete("No longer supported. Only defined for compatibility reasons.")]
		Spline				= 3,
		/// <summary>Step between the points and the points are displayed</summary>
		[ReleasedEnumMember]
		StepWithPoints		= 4,
		/// <summary>Only points are displayed</summary>
		[ReleasedEnumMember]
		Point = 5,
		/// <summary>Circles are around the points, circles at the the start and end points, no graph</summary>
		[ReleasedEnumMember]
		[Obsolete("No longer supported. Only defined for compatibility reasons.")]
		Circles				= 6,
		/// <summary>Boxes are around the points, boxes at the the start and end points, no graph</summary>
		[ReleasedEnumMember]
		[Obsolete("No longer supported. Only defined for compatibility reasons.")]
		Boxes				= 7,
		/// <summary>Line between the points, no points are displayed</summary>
		[ReleasedEnumMember]
		Lines				= 8,
		/// <summary>Step between the points, no points are displayed</summary>
		[ReleasedEnumMember]
		Step				= 9,
		/// <summary>Line between the points, crosses at the position of the points</summary>
		[ReleasedEnumMember]
		LinesWithCrosses	= 10,
		/// <summary>Step between the points, crosses at the position of the points</summary>
		[ReleasedEnumMember]
		StepWithCrosses		= 11,
		/// <summary>Big circle at the position of the points, no graph</summary>
		[ReleasedEnumMember]		
		BigCircle			= 12,
		/// <summary>Small circle at the position of the points, no graph</summary>
		[ReleasedEnumMember]
		SmallCircle			= 13,
		/// <summary>Line between the points, big circle at the position of the points</summary>
		[ReleasedEnumMember]
		LinesWithBigCircle	= 14,
		/// <summary>Step between the points, big circle at the position of the points</summary>
		[ReleasedEnumMember]
		StepWithBigCircle	= 15,
		/// <summary>Line between the points, small circle at the position of the points</summary>
		[ReleasedEnumMember]
		LinesWithSmallCircle = 16,
		/// <summary>Step between the points, small circle at the position of the points</summary>
		[ReleasedEnumMember]
		StepWithSmallCircle	= 17,
		/// <summary>Name of the trend recording object (657): only the measured points</summary>
		DiscretMeasureValue = Point,
		/// <summary>Name of the trace variable (663): the default graph of a variable, a line through its points</summary>
		Value = LineWithPoints,
		/// <summary>The trace variable settings' names (663), as Trace.Common.Utils splits them into line and point kind</summary>
		Dot = Point, Line = Lines, LineAndDot = LineWithPoints, LineAndCross = LinesWithCrosses,
		LineAndBigCircle = LinesWithBigCircle, LineAndSmallCircle = LinesWithSmallCircle, StepAndDot = StepWithPoints,
		StepAndCross = StepWithCrosses, StepAndBigCircle = StepWithBigCircle, StepAndSmallCircle = StepWithSmallCircle,
	}

	/// <summary>
	/// Specifies the grid type that can be drawn.
	/// </summary>
	[TypeGuid("{5D8D9D4B-1209-4558-B902-CE8BE3EBE94C}")]
	public enum EGridTypes
	{
		/// <summary>No grid is drawn</summary>
		[ReleasedEnumMember]
		None		= 0,
		/// <summary>Large grid, horizontal lines appear on x-axis and vertical lines appear on y-axis.</summary>
		[ReleasedEnumMember]
		Large		= 1,
		/// <summary>Narrow grid, horizontal lines appear on x-axis and vertical lines appear on y-axis.</summary>
		[ReleasedEnumMember]
		Narrow		= 2,
		/// <summary>Dot grid, rastered points appear on x-axis and y-axis</summary>
		[ReleasedEnumMember]
		Dot_large	= 3,
		/// <summary>Dot grid, rastered points appear on x-axis and y-axis</summary>
		[ReleasedEnumMember]
		Dot_narrow	= 4,
		/// <summary>Large grid but only the horizontal lines on x-axis</summary>
		[ReleasedEnumMember]
		HLarge		= 5,
		/// <summary>Narrow grid but only the horizontal lines on x-axis</summary>
		[ReleasedEnumMember]
		HNarrow		= 6,
		/// <summary>Large grid but only the vertical lines on y-axis</summary>
		[ReleasedEnumMember]
		VLarge		= 7,
		/// <summary>Narrow grid but only the vertical lines on y-axis</summary>
		[ReleasedEnumMember]
		VNarrow		= 8,
		// The XY chart call's (670) name of another version.
		ExyGrNone = None,
	}

	/// <summary>
	/// Specifies the pen styles which apply in CDraw-elements
	/// </summary>
	[TypeGuid("{FC90B693-4D2E-42BF-A170-F857424E47D7}")]
	public enum EPenStyle : short
	{
		/// <summary>Outline is drawn in a solid line</summary>
		[ReleasedEnumMember]
		Solid		= 0,
		/// <summary>Outline is drawn in a dashed line</summary>
		[ReleasedEnumMember]
		Dashed		= 1,
		/// <summary>Outline is drawn in a dotted line</summary>
		[ReleasedEnumMember]
		Dotted		= 2,
		/// <summary>Outline is drawn in a dash-dot-lined line</summary>
		[ReleasedEnumMember]
		DashDotted	= 3,
		/// <summary>Outline is drawn in a dash-dot-dot-lined line</summary>
		[ReleasedEnumMember]
		DashDotDotted = 4,
		/// <summary>Outline is not drawn</summary>
		[ReleasedEnumMember]
		Hollow		= 5,
		/// <summary>Name of the trend recording object (657)</summary>
		eSolid = Solid,
	}

	/// <summary>
	/// Local step frame container selection action.
	/// </summary>
	[TypeGuid("{D504DC6A-266B-4E7B-8EC4-2EBDBDCB0A12}")]
	public enum EStepLocalFrameSelectionAction
	{
		/// <summary>
		/// Switch to next step frame
		/// </summary>
		[ReleasedEnumMember]
		SwitchNext = 0,
		/// <summary>
		/// Switch to previous step frame
		/// </summary>
		[ReleasedEnumMember]
		SwitchPrev = 1,
		/// <summary>
		/// Switch to last step frame
		/// </summary>
		[ReleasedEnumMember]
		SwitchLast = 2,
		/// <summary>
		/// Switch to first step frame
		/// </summary>
		[ReleasedEnumMember]
		SwitchFirst = 3
	}

	/// <summary>
	/// ETraceMgrPacketConsumer specifies the consumer of the data from the local trace manager
	/// for the communication task
	/// </summary>
	public enum ETraceMgrPacketConsumer
	{
		/// <summary>
		/// COM_SERVICE_TRACE consumer of the data, request fast packet
		/// </summary>
		[ReleasedEnumMember]
		Trace = 0,
		// The trace configuration dialog's names (663): the trace element's consumer and the trend's
		CPC_TRACE = Trace, TraceMgrPacketConsumer_Trace = Trace, TraceConsumer = Trace, ObjTrace = Trace,
		CPC_TREND = TrendRecording, TraceMgrPacketConsumer_Trend = TrendRecording, TrendChartElement = TrendRecording,
		TrendViewer = TrendRecording, XYChartObject = TrendRecording,
		/// <summary>
		/// COM_SERVICE_TREND_GET_DATA consumer of the data, request slow packet
		/// </summary>
		[ReleasedEnumMember]
		TrendRecording = 1,
		/// <summary>The trace appearance dialog's names (663): the default (trace) consumer, the trend's, the NC's (no caller of this version sets it)</summary>
		Defaut = Trace, Trend = TrendRecording, NC = 15500,
		/// <summary>
		/// Visualization consumer of the data (the trend recording editor's view)
		/// </summary>
		[ReleasedEnumMember]
		Visualization = 2,
		eVisualization = Visualization,
		// The trace appearance editor of a visualization element (663) names its consumer so (alias).
		TmpcFunctionBlock = Visualization
	}

	/// <summary>
	/// Enumeration defines the X-Y Axis's background drawing type.
	/// </summary>
	[TypeGuid("{18FD7B05-4093-4A7E-B326-C9275E3EDE53}")]
	public enum EXYAxisBackgroundType
	{
		/// <summary>Undefined</summary>
		[ReleasedEnumMember]
		NotValid = -1,
		/// <summary>No background will drawn</summary>
		[ReleasedEnumMember]
		NoBackground = 0,
		/// <summary>Axis's background drawn</summary>
		[ReleasedEnumMember]
		DrawBackground = 1,
		/// <summary>Gradient color</summary>
		[ReleasedEnumMember]
		Gradient = 2,
		/// <summary>Image</summary>
		[ReleasedEnumMember]
		Image = 3
	}

	/// <summary>
	/// Option enum for the axis with same physical position, for some reason we need to change or disable their behavior
	/// </summary>
	[TypeGuid("{7C40905A-8114-4339-AEC3-EA31D8C79E46}")]
	public enum EXYAxisOption
	{
		/// <summary>Number Labels or Ticks disable</summary>
		[ReleasedEnumMember]
		NUM_DISABLE = 1,
		/// <summary>Min Number Labels or Ticks disable</summary>
		[ReleasedEnumMember]
		MIN_NUM_DISABLE = 2,
		/// <summary>Max Number Labels or Ticks disable</summary>
		[ReleasedEnumMember]
		MAX_NUM_DISABLE = 4,
		/// <summary>Middle Number Labels or Ticks disable</summary>
		[ReleasedEnumMember]
		MIDDLE_NUM_DISABLE = 8,
		/// <summary>Turn on if need draw overnumber lable, like +</summary>
		[ReleasedEnumMember]
		OVERNUMBER_ENABLE = 16,
		/// <summary>Turn on if don't want to see the axis value on diagram</summary>
		[ReleasedEnumMember]
		VIS_AXIS_DISABLE = 32,
		/// <summary>Turn on if don't need giving extra space for drawing value, like CurveValueFooter, AxisValueFooter</summary>
		[ReleasedEnumMember]
		EXTRA_SPACE_DISABLE = 64,
		/// <summary>If origin axes overlapping with each other, when doing zoom or scroll, we will redraw them again</summary>
		[ReleasedEnumMember]
		ORIG_AXES_OVERLAP_DISABLE = 128
	}

	/// <summary>
	/// Enumeration defines The XY-Chart's axis display type.
	/// </summary>
	[TypeGuid("{F2F900F1-A26A-46DB-8D08-BB8D3A605655}")]
	public enum EXYAxisPosition
	{
		/// <summary>Horizontal axis.</summary>
		[ReleasedEnumMember]
		Axis_X = 0,
		/// <summary>Left vertical axis.</summary>
		[ReleasedEnumMember]
		Axis_Left = 1,
		/// <summary>Right vertical axis.</summary>
		[ReleasedEnumMember]
		Axis_Right = 2,
		// The XY chart call's (670) names of another version; ExyAxExtLeft is its further left axis (drawn at the
		// left, added after the others), which no editor of this version sets.
		ExyAxLeft = Axis_Left,
		ExyAxExtLeft = 3,
	}

	/// <summary>
	/// Enumeration defines The XY-Chart's background image style.
	/// </summary>
	[TypeGuid("{3F55F26A-BAE9-40D5-8E8C-EA6EF35FE134}")]
	public enum EXYBackgroundImageStyle
	{
		/// <summary>Surface is fitted to fill the region content as fit as possible (the aspect proportion of content
		/// doesn't changed).
		/// </summary>
		[ReleasedEnumMember]
		Isotropic = 0,
		/// <summary>Surface to be stretched to fill the region containing the scaled content (stretch over the width
		/// and height of the region).
		/// </summary>
		[ReleasedEnumMember]
		Anisotropic = 1,
		/// <summary>Surface is drawn to occupy an area with the width and height specified in the viewport.</summary>
		[ReleasedEnumMember]
		Fixed = 2,
		// The XY chart call's (670) name of another version: the image at its own size, placed at the top left corner.
		ExyBimgPlaceTopLeftCorner = Fixed,
	}

	/// <summary>
	/// Enumeration defines the XY-Chart element's background type.
	/// </summary>
	[TypeGuid("{2C3B2596-E0EE-4804-A5B2-F0EC3593895F}")]
	public enum EXYBackgroundType
	{
		/// <summary>Undefined</summary>
		[ReleasedEnumMember]
		NotValid = -1,
		/// <summary>No background is drawn.</summary>
		[ReleasedEnumMember]
		NoBackground = 0,
		/// <summary>Background is drawn.</summary>
		[ReleasedEnumMember]
		DrawBackground = 1,
		/// <summary>Color is a Gradient.</summary>
		[ReleasedEnumMember]
		Gradient = 2,
		/// <summary>Image will be drawn.</summary>
		[ReleasedEnumMember]
		Image = 3,
		/// <summary>Values are taken from element style.This member is only needed to be able to transform the old members</summary>
		[ReleasedEnumMember]
		FromStyle = 4
	}

	/// <summary>
	/// Enumeration defines The XY-Chart's bar type.
	/// </summary>
	[TypeGuid("{FD1311CD-EB82-4796-9E51-C29C75F14D3F}")]
	public enum EXYChartBarType
	{
		/// <summary>ESTAR_BAR_NOT_VALID</summary>
		[ReleasedEnumMember]
		NotValid = -1,
		/// <summary>Only the variables named in the ELEM_BAR_VAR-element are configured.</summary>
		[ReleasedEnumMember]
		Fixed = 0,
		/// <summary>New variables are created by the designer at runtime.</summary>
		[ReleasedEnumMember]
		Variable = 1,
	}

	/// <summary>
	/// Specifies code generation position of a code-gen element
	/// </summary>
	public enum EXYCodeGenPosition
	{
		/// <summary>Undefined position on visualization.</summary>
		[ReleasedEnumMember]
		NotValid = -1,
		/// <summary>Variable for automatic update on configuration page</summary>
		[ReleasedEnumMember]
		FirstCnfPgPosition = 50, // keep this one always minimal
		/// <summary>Variable for automatic update on visualization</summary>
		[ReleasedEnumMember]
		UpdateVariable = 50,
		/// <summary>Variable for automatic update of the enabled value on visualization.</summary>
		[ReleasedEnumMember]
        AutoUpdEnaVar,
		/// <summary>Element variable</summary>
		[ReleasedEnumMember]
		ElementVariable,
        /// <summary>Variable for cursor offset value on visualization</summary>
		[ReleasedEnumMember]
        CursorVariable,
        /// <summary>Variable for axis value(x,yleft, yright, yzoom) on visualization</summary>
		[ReleasedEnumMember]
        AxisVariable,
        /// <summary>Variable for curve on visualization</summary>
		[ReleasedEnumMember]
        CurveVariable,
		/// <summary>Curve in cursor array</summary>
		[ReleasedEnumMember]
		CurveCursorVariable,
        /// <summary>Curve x data(datatype is CuveDataType or Array of CurveDataType) on visualization</summary>
		[ReleasedEnumMember]
        CurveDataX,
        /// <summary>Curve y data(datatype is CurveDataType or Array of CurveDataType) on visualization</summary>
		[ReleasedEnumMember]
        CurveDataY,
        /// <summary>Curve x data(as the form of string, datatype is string or Array of string) on visualization</summary>
		[ReleasedEnumMember]
        CurveDataXStrElem,
        /// <summary>Curve y data(as the form of string, datatype is string or Array of string) on visualization</summary>
		[ReleasedEnumMember]
        CurveDataYStrElem,
        /// <summary>The Min Index variable of curve data(as the form of string) on visualization</summary>
		[ReleasedEnumMember]
        CurveDataIxMin,
        /// <summary>Curve Max Index variable of curve data(as the form of string) on visualization</summary>
		[ReleasedEnumMember]
        CurveDataIxMax,
        /// <summary>Min value variable of axis(x, yleft, yright or yzoom) on visualization</summary>
		[ReleasedEnumMember]
        AxisMinValueVar,
        /// <summary>Max value variable of axis(x, yleft, yright, or yzoom) axis on visualization</summary>
		[ReleasedEnumMember]
        AxisMaxValueVar,
        /// <summary>For auto numerical labeling's some variable's initial name(an variable with class IN_OUT) on visualization</summary>
		[ReleasedEnumMember]
        AxisTLNumberReplace,
        /// <summary>For auto label's text(an variable with class IN_OUT) on visualization</summary>
		[ReleasedEnumMember]
        AxisTLLabel,
        /// <summary>For auto level line label's text(an variable with class IN_OUT) on visualization</summary>
		[ReleasedEnumMember]
        AxisTLLevelLineLabel,
        /// <summary>Format string, which used to format value to string, for auto labeling(an variable with class IN_OUT) on visualization</summary>
		[ReleasedEnumMember]
        AxisFormatStrTL,
		// The names other versions give the same positions (aliases): the XY chart's code generation (666's
		// element initialization), the visual object's refactoring and the configuration dialog (663).
		XYCGPosDefineExternalBuffer = UpdateVariable,
		XYCGPosAutoUpdVarCreation = AutoUpdEnaVar,
		XYCGPosDefineBkgPointers = ElementVariable,
		XYCGPosCursor = CursorVariable,
		XYCGPosDefineAxisPointers = AxisVariable,
		XYCGPosCurveStandardVar = CurveVariable,
		XYCGPosCurveValueVarCreation = CurveCursorVariable,
		XYCGPosStandDataXVarCreation = CurveDataX,
		XYCGPosStandDataYVarCreation = CurveDataY,
		XYCGPosCurveDataXDataCreation = CurveDataXStrElem,
		XYCGPosCurveDataYDataCreation = CurveDataYStrElem,
		XYCGPosCurveIXMin = CurveDataIxMin,
		XYCGPosCurveIXMax = CurveDataIxMax,
		XYCGPosMinVarCreation = AxisMinValueVar,
		XYCGPosMaxVarCreation = AxisMaxValueVar,
		XYCGPosNumber = AxisTLNumberReplace,
		XYCGPosLabel = AxisTLLabel,
		XYCGPosLvLineLabel = AxisTLLevelLineLabel,
		XYCGPosStandAxisFormatStrViaTLIdCreation = AxisFormatStrTL,
		UpdateRoutineName = UpdateVariable,
		DataUpdateRoutine = AutoUpdEnaVar,
		PermanentUpdateVariable = ElementVariable,
		ValueLineUpdateVariable = CursorVariable,
		CurveChangedVariable = CurveCursorVariable,
		CurveXVariable = CurveDataX,
		CurveYVariable = CurveDataY,
		CurveXElementNameVariable = CurveDataXStrElem,
		CurveYElementNameVariable = CurveDataYStrElem,
		XMinValue = CurveDataIxMin,
		XMaxValue = CurveDataIxMax,
		AxisMinValue = AxisMinValueVar,
		AxisMaxValue = AxisMaxValueVar,
		AxisTimeLanguageNumRep = AxisTLNumberReplace,
		AxisLabelID = AxisTLLabel,
		AxisLevelLineLabelID = AxisTLLevelLineLabel,
		AxisFormatStrID = AxisFormatStrTL,
		NOT_POSITION_ERROR = NotValid,
		BG_Update = UpdateVariable,
		BG_AutUpdEnaVar = AutoUpdEnaVar,
		BG_Element = ElementVariable,
		BG_CursorVariable = CursorVariable,
		ValueVariable = CurveCursorVariable,
		DataXVariable = CurveDataX,
		DataYVariable = CurveDataY,
		DataXVariableElement = CurveDataXStrElem,
		DataYVariableElement = CurveDataYStrElem,
		DataIxMinValue = CurveDataIxMin,
		DataIxMaxValue = CurveDataIxMax,
		AxisMin = AxisMinValueVar,
		AxisMax = AxisMaxValueVar,
	}
}
