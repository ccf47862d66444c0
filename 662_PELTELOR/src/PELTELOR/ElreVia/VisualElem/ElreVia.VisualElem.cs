using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TraceConfigInterface;
using PELTELOR.ElreVia.TraceObject;

using PELTELOR.ElreVia.Compiler;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProjectCompare;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;


namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The expression properties in this interface override the fixed values they name.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ILineCreator : IVisualElemCreator, IRectangularElementCreator, ITextElementCreator, IColoredElementCreator, IAnimatedElementCreator, IAnimatedTextElementCreator, IAnimatedColoredElementCreator
	{
		/// <summary>
		/// LineWidthExpression, when set, replaces this value online.
		/// </summary>
		int LineWidth { get; set; }
		/// <summary>
		/// LineStyleExpression, when set, replaces this value online.
		/// </summary>
		VisuEnumPenStyle LineStyle { get; set; }
		/// <summary>
		/// FromTopLeftExpression, when set, replaces this value online.
		/// </summary>
		bool FromTopLeft { get; set; }
		/// <summary>
		/// Expression for the line width, which will be evaluated online, replaces the LineWidth value.
		/// </summary>
		string LineWidthExpression { get; set; }
		/// <summary>
		/// Expression for the line style, which will be evaluated online, replaces the LineStyle value.
		/// </summary>
		string LineStyleExpression { get; set; }
		/// <summary>
		/// Expression for the information if the line should start from the top left corner, which will be evaluated online, replaces the FromTopLeft value.
		/// </summary>
		string FromTopLeftExpression { get; set; }
	}
	/// <summary>
	/// Handles the selection change of a local frame selector element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ILocalFrameSelectionChange
	{
		/// <summary>
		/// The identifier of the frame selector's element.
		/// </summary>
		System.Guid FrameElement { get; set; }
		/// <summary>
		/// The index of the newly selected frame.
		/// </summary>
		int SelectedIndex { get; set; }
	}
	/// <summary>
	/// Gives the paths to a text ID and to the text that it localises.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ILocalizableTextPaths
	{
		/// <summary>
		/// Gives the path of the text ID, the key used for localisation.
		/// </summary>
		string TextIDPath { get; }
		/// <summary>
		/// Gives the path of the text itself.
		/// </summary>
		string TextPath { get; }
	}
	/// <summary>
	/// Gives localised labels that are used in property views.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ILocalizedPropertiesHelper
	{

		/// <summary>
		/// Gives the localised label for Configure.
		/// </summary>
		string Configure { get; }
		string InputConfiguration { get; }
		/// <summary>
		/// Returns the name under which the node appears to users.
		/// </summary>
		string GetNameFromVisibleNode(ITypeNode node);
	}

	/// <summary>
	/// Adds the ForwardInputs label to ILocalizedPropertiesHelper.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ILocalizedPropertiesHelper2 : ILocalizedPropertiesHelper
	{
		/// <summary>
		/// Returns the localised label for forwarding inputs.
		/// </summary>
		string ForwardInputs { get; }
	}

	/// <summary>
	/// Pairs a name with a guid.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INameGuidObject
	{
		/// <summary>
		/// The name and the guid identify the object together. Trace elements and runtime trace
		/// elements use this to refer to traces and applications.
		/// </summary>
		String Name
		{ get; set; }

		Guid Guid
		{ get; set; }
	};
	/// <summary>
	/// Represents a named Fontdescription.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INamedFontDescription : IFontDescription
	{
		/// <summary>
		/// The Name.
		/// </summary>
		string Identifier
		{ get; }
		/// <summary>
		/// The name, that should be visible to users.
		/// </summary>
		string LocalizedName
		{ get; }
	}

	/// <summary>
	/// Represents a named Fontdescription.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public partial interface INamedFontDescription2 : INamedFontDescription, IFontDescription2
	{
		/// <summary>Set the identifier of the font.</summary>
		/// <param name="stIdentifier">identifier of the font</param>
		void SetIdentifier(string stIdentifier);
	}

	/// <summary>
	/// Represents a named style color.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INamedStyleColor : INamedStyleObject
	{
		/// <summary>
		/// Gets the color without taking any style links into account.
		/// </summary>
		/// <remarks>
		/// If an object of this interface is e.g. stored in a VisuEnumerationModelStyle as a color, this property
		/// returns the original color and not the color defined by the current style. It is not possible to access
		/// the actual color in the visualization style until the object is instantiated by a visualization manager.
		/// Then it is possible to call the GetColorRGB() or GetColorValue() method,
		/// or use INamedStyleColor.FallbackValue as a fallback color.
		/// </remarks>
		Color OriginalColor { get; }
	}

	/// <summary>
	/// Represents a named style color.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INamedStyleColor2 : INamedStyleColor
	{
		/// <summary>
		/// Sets the name of this color.
		/// </summary>
		/// <param name="stCanonincalName"></param>
		void SetCanonicalName(string stCanonincalName);
		/// <summary>
		/// Sets a new fallback color.
		/// </summary>
		/// <param name="FallbackColor"></param>
		void SetFallbackColor(Color FallbackColor);
	}

	/// <summary>
	/// The interface to construct named style elements (font or color).
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INamedStyleElementFactory
	{
		/// <summary>
		/// Creates a new instances of a named font.
		/// </summary>
		/// <param name="stStyleEntryName">The name of the font, used for styling.</param>
		/// <param name="stFontName">The displayed name of the font if the target has no native font support.</param>
		/// <param name="iFontSize">The size in points of the font.</param>
		/// <param name="fontStyle">The style of the font (e.g. bold).</param>
		/// <param name="color">The color to use for this font if the platform does not support native fonts.</param>
		INamedStyleFont CreateFontInstance(string stStyleEntryName, string stFontName, int iFontSize, System.Drawing.FontStyle fontStyle, object color);

		/// <summary>
		/// Create a new instance of a named color.
		/// </summary>
		/// <param name="c">The original color.</param>
		/// <param name="stCanonicalName">The identifier for a color used for styling.</param>
		INamedStyleColor CreateColorInstance(Color c, string stCanonicalName);
	}

	/// <summary>
	/// Represents a named font.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INamedStyleFont : INamedStyleObject
	{
		/// <summary>
		/// Gets the font color which has to be used if the platform does not support native fonts.
		/// </summary>
		object FontColor
		{ get; }
	}

	/// <summary>
	/// Represents a named font.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INamedStyleFont2 : INamedStyleFont
	{
		/// <summary>
		/// Sets the object that supplies a color which has to be used if the platform does not support native fonts.
		/// </summary>
		/// <param name="objColor"></param>
		void SetFontColor(object objColor);
	}

	/// <summary>
	/// Represents an identifiable and named object used for visualization styling.
	/// </summary>
	/// <remarks>
	/// Objects of this type are used to identify colors or fonts, so that users can assign them to TypeNodes
	/// in VisualElements. (In this case the DataType attribute of the TypeNode is not a string primitive data type,
	/// but the name of the color or font).
	///
	/// The C# way: Objects used in enumeration model styles must implement this interface.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface INamedStyleObject
	{
		/// <summary>
		/// Gets the identifier under which the visualization manager can find the object in its color or font tables.
		/// </summary>
		/// <remarks>
		/// In an enumeration model style (VisuEnumerationModelStyle), a VisualElement TypeNode assigned to such an object
		/// is assigned to a color or font. The TypeNode later can be used to store the identifier in an instance of this
		/// VisualElement and this is the way to make visualization styling persistent.
		/// </remarks>
		string CanonicalName { get; }

		/// <summary>
		/// Gets the fallback color or font which has to be used when no visualization manager exits (e.g. in the I/O Module Manager).
		/// </summary>
		object FallbackValue
		{ get; }
	}
	/// <summary>
	/// Gives the description text ID of a node.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface INodeWithDescription
	{
		/// <summary>
		/// When UseParentDescription is true, the description is taken from the parent node instead
		/// of from DescriptionTextId.
		/// </summary>
		string DescriptionTextId { get; }
		bool UseParentDescription { get; }
	}
	/// <summary>
	/// Interface for the creator of a Pie Element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IPieCreator : IVisualElemCreator, IRectangularElementCreator, ITextElementCreator2, ITextElementCreator, IBorderedElementCreator2, IBorderedElementCreator, IColoredElementCreator2, IColoredElementCreator, IFilledElementCreator, IAnimatedElementCreator, IAnimatedTextElementCreator, IAnimatedBorderedElementCreator, IAnimatedColoredElementCreator, IAnimatedFilledElementCreator
	{
		/// <summary>
		/// Gets/sets the begin angle of the Pie if it is fix.
		/// </summary>
		short BeginAngle { get; set; }
		/// <summary>
		/// Gets/sets the end angle of the Pie if it is fix.
		/// </summary>
		short EndAngle { get; set; }
		/// <summary>
		/// Gets/sets the variable for the begin angle.
		/// </summary>
		string BeginAngleVariable { get; set; }
		/// <summary>
		/// Gets/sets the variable for the end angle.
		/// </summary>
		string EndAngleVariable { get; set; }
		/// <summary>
		/// Gets/sets if a only a circle line should be painted or a filled Pie.
		/// </summary>
		bool OnlyCircleLine { get; set; }
		/// <summary>
		/// Gets/sets the variable for the location x member.
		/// </summary>
		string AbsoluteMovementX { get; set; }
		/// <summary>
		/// Gets/sets the variable for the location y member.
		/// </summary>
		string AbsoluteMovementY { get; set; }
		/// <summary>
		/// Gets/sets the variable for the scaling member.
		/// </summary>
		string AbsoluteMovementScaling { get; set; }
		/// <summary>
		/// Gets/sets the variable for the interior rotation member.
		/// </summary>
		string AbsoluteMovementInteriorRotation { get; set; }
	}
	/// <summary>
	/// An element that points to a (named) element.
	/// At the moment only implemented for animations
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IPointerTypeNode : ITypeNode, System.Collections.IEnumerable
	{
		/// <summary>
		/// Reports whether the target of this pointer is an animation.
		/// </summary>
		bool IsPointerToAnimation { get; }
	}
	/// <summary>
	/// Polygon creators use a Point array for Position, in place of the Rectangle of
	/// IRectangularElementCreator. For that reason this interface does not inherit that one.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IPolygonCreator : IVisualElemCreator, IBorderedElementCreator, IColoredElementCreator, IFilledElementCreator, ITextElementCreator, IAnimatedElementCreator, IAnimatedTextElementCreator, IAnimatedBorderedElementCreator, IAnimatedColoredElementCreator, IAnimatedFilledElementCreator
	{
		/// <summary>
		/// Get/set the polygon type.
		/// </summary>
		VisuEnumPolygonType Type { get; set; }
		/// <summary>
		/// Get/set the point of the polygon which should be used.
		/// </summary>
		System.Drawing.Point[] Position { get; set; }
		/// <summary>
		/// Get/set the Point which should be used as center point of the polygon.
		/// </summary>
		System.Drawing.Point Center { get; set; }
		/// <summary>
		/// Gets or sets the absolute movement variables for x- and y-values.
		/// </summary>
		System.Drawing.Point[] DynamicPosition { get; set; }
	}
	/// <summary>
	/// Provides read access to the bounds and the center point of a rectangular visualization element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IRectangularElementCreator
	{
		/// <summary>
		/// Get/set the bounds where element should be drawn.
		/// </summary>
		System.Drawing.Rectangle Position { get; set; }
		/// <summary>
		/// Get/set the point of the element that should be used to move this element.
		/// </summary>
		System.Drawing.Point Center { get; set; }
	}
	/// <summary>
	/// Combines the boolean, scaling and visual element creators with the rotary switch settings.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IRotarySwitchCreator : IBooleanElementCreator, IScalingElementCreator, IVisualElemCreator
	{
		/// <summary>
		/// Sets the direction in which the rotary switch is laid out.
		/// </summary>
		VisuEnumRotarySwitchOrientation Orientation { get; set; }
		/// <summary>
		/// Turns the colour change on or off.
		/// </summary>
		bool Colorchange { get; set; }
		VisuEnumBackgroundImage BackgroundImage { get; set; }
	}

	/// <summary>
	/// Sets up an element that controls a trace at runtime through named variables.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IRuntimeTraceCreator : IVisualElemCreator
	{
		/// <summary>
		/// This element has its own rectangular Position and does not take it from
		/// IRectangularElementCreator.
		/// </summary>
		Rectangle Position { get; set; }
		INameGuidObject Application { get; set; }

		/// <summary>
		/// The container pairs the packet with its visual element, so that both can be handed over
		/// together.
		/// </summary>
		ITraceMgrPacketContainer Packet { get; set; }
		bool ShowCursor { get; set; }

		/// <summary>
		/// Controls what happens when a trace with the same identity already exists on the target.
		/// </summary>
		bool OverwriteExistingTrace { get; set; }

		/// <summary>
		/// Each of these variables is a string that names a control variable, such as a reset,
		/// start, stop, store or restore command.
		/// </summary>
		string ResetTriggerVariable { get; set; }
		string StartTraceVariable { get; set; }
		string StopTraceVariable { get; set; }
		string StoreTraceVariable { get; set; }
		/// <summary>
		/// The store and restore commands each take their file name from a separate variable, which
		/// is given by StoreTraceFilenameVariable and RestoreTraceFilenameVariable.
		/// </summary>
		string StoreTraceFilenameVariable { get; set; }
		string RestoreTraceVariable { get; set; }
		string RestoreTraceFilenameVariable { get; set; }
	}

	/// <summary>
	/// Sets up an input action that runs an ST snippet.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISTSnippetInputActionCreator : IInputActionCreator
	{
		/// <summary>
		/// Holds the snippet source as text.
		/// </summary>
		string STSnippet { get; set; }
	}
	/// <summary>
	/// Extends the interface IElementCreator by reading/writing the member ScaleType of the VisualElement's property ScaleMode.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IScalingElementCreator
	{
		/// <summary>
		/// Reads and writes the member ScaleType of the ScaleMode property.
		/// </summary>
		VisuEnumIsotropicType ScaleType { get; set; }
	}
	/// <summary>
	/// Extends the interface IScalingElementCreator by reading/writing the member ScaleTypeEx of the VisualElement's property ScaleMode.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IScalingElementCreator2 : IScalingElementCreator
	{
		/// <summary>
		/// Reads and writes the extended scaling member ScaleTypeExtended of the ScaleMode
		/// property.
		/// </summary>
		VisuEnumIsotropicTypeExtended ScaleTypeExtended { get; set; }
	}
	/// <summary>
	/// Adds an integer script identification.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IScriptIdentification
	{
		/// <summary>
		/// Gives an integer identification for the script.
		/// </summary>
		int ScriptIdentification { get; set; }
	}
	/// <summary>
	/// Selects positions in an input action and reads their text.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISelectableInputAction : IInputAction, IGenericObject, IArchivable, ICloneable, IComparable
	{
		/// <summary>
		/// The position is a long, and it is the same position type that GetPositionText and
		/// GetContentString take.
		/// </summary>
		void Select(long lPosition);
		/// <summary>
		/// Gives a readable text for a position as used by Select.
		/// </summary>
		string GetPositionText(long nPosition);
		/// <summary>
		/// nPosition and nLength are passed by ref, so the implementation may move the start and
		/// change the length of the returned content. bWord selects a word-based result.
		/// </summary>
		string GetContentString(ref long nPosition, ref int nLength, bool bWord);
	};
	/// <summary>
	/// Gives access to signatures by name.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISignatureProvider
	{
		/// <summary>
		/// Looks a signature up by name.
		/// </summary>
		ISignature FindSignature(String name);
	}

	/// <summary>
	/// Sets up a simple shape with the full set of rectangular, text, border, colour and fill
	/// creators.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISimpleElemCreator : IVisualElemCreator, IRectangularElementCreator, ITextElementCreator, IBorderedElementCreator, IColoredElementCreator, IFilledElementCreator, IAnimatedElementCreator, IAnimatedRectangularElementCreator, IAnimatedTextElementCreator, IAnimatedBorderedElementCreator, IAnimatedColoredElementCreator, IAnimatedFilledElementCreator
	{
		/// <summary>
		/// Selects which simple shape this element draws.
		/// </summary>
		VisuEnumSimpleType Type { get; set; }
	}
	/// <summary>
	/// Provides read access to the bounds of a rectangular visualization element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISimpleRectangularElementCreator
	{
		/// <summary>
		/// Get/set the bounds where element should be drawn.
		/// </summary>
		System.Drawing.Rectangle Position { get; set; }
	}
	/// <summary>
	/// This interface provides access to a visualization element, which is a spin control. A spin control
	/// is a text field that can be incremented or decremented by clicking on the spin buttons on its right
	/// side.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISpinControlCreator : IVisualElemCreator, ISimpleRectangularElementCreator, IAnimatedElementCreator
	{
		/// <summary>
		/// Gets or sets the variable whose value will be changed by the spin control behind.
		/// </summary>
		string Variable { get; set; }
		/// <summary>
		/// Gets or sets the number format (fixed point notation, scientific output etc).
		/// </summary>
		string NumberFormat { get; set; }
		/// <summary>
		/// Gets or sets the interval that is added to fraction part of the variable when one of the spin buttons is clicked.
		/// </summary>
		string Interval { get; set; }
		/// <summary>
		/// Gets or sets the variable or literal that holds the min value. The variable will not become smaller than this variable/literal value.
		/// </summary>
		string MinValue { get; set; }
		/// <summary>
		/// Gets or sets the variable or literal that holds the max value. The variable will not become greater than this variable/literal value.
		/// </summary>
		string MaxValue { get; set; }
		/// <summary>
		/// Sets the font shown in the spin control.
		/// </summary>
		/// <param name="font">The font to use to draw the text.</param>
		/// <param name="color">Color to be used if font styles are not supported.</param>
		void SetFont(Font font, Color color);
		/// <summary>
		/// Sets the font. To be used when style font entries are available.
		/// </summary>
		/// <param name="styleFont"></param>
		void SetFont(INamedStyleFont styleFont);
		/// <summary>
		/// Gets or sets the expression that will be evaluated. If the result is 0 the color of the button will be m_ButtonColor otherwise it will be m_ToggleColor.
		/// </summary>
		string ToggleColorExpression { get; set; }
	}
	/// <summary>
	/// Handles the selection change of a step local frame selector element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IStepLocalFrameSelectionChange
	{
		/// <summary>
		/// The identifier of the frame selector's element.
		/// </summary>
		System.Guid FrameElement { get; set; }
		/// <summary>
		/// The action/selection that was invoked.
		/// </summary>
		EStepLocalFrameSelectionAction SelectedAction { get; set; }
	}
	/// <summary>
	/// A type node that usually represents a function block instance in a visual element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IStructuredTypeNode : ITypeNode, System.Collections.IEnumerable
	{
		/// <summary>
		/// Reports whether the node is a function block used for animation.
		/// </summary>
		bool IsAnimationFb { get; }
	}
	/// <summary>
	/// Exposes the value of a structured type node.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IStructuredTypeNodeHasValue
	{
		/// <summary>
		/// This property is read-only here. IStructuredTypeNodeHasValue2 hides it with a settable
		/// version.
		/// </summary>
		Object Value { get; }
	}

    /// <summary>
    /// A type node of a structured type node that provides a value.
    /// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IStructuredTypeNodeHasValue2 : IStructuredTypeNodeHasValue
	{
        /// <summary>
        /// The value can be set by this property.
        /// </summary>
		new Object Value { get; set; }
	}

	/// <summary>
	/// Set OwningWindow and the style colours first, before a selection is read or set.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public partial interface IStyleColorSelectionControl
	{
		/// <summary>
		/// Sets the owning window.
		/// </summary>
		/// <value>The owning window.</value>
		IWin32Window OwningWindow { set; }

		/// <summary>
		/// Gets the selected named color.
		/// </summary>
		/// <value>The selected named color.</value>
		INamedStyleColor SelectedNamedColor { get; }

		/// <summary>
		/// Sets the selected named color.
		/// </summary>
		/// <param name="color">The color.</param>
		/// <param name="iColor">Color.</param>
		void SetSelectedNamedColor(INamedStyleColor color, int iColor);

		/// <summary>
		/// Occurs when the user selects/changes the color.
		/// </summary>
		event EventHandler SelectedColorChanged;
	}

	/// <summary>
	/// Adds a tooltip to IStyleColorSelectionControl.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IStyleColorSelectionControl2 : IStyleColorSelectionControl
	{
		/// <summary>
		/// Gives the tooltip text shown on the control.
		/// </summary>
		string ToolTip { get; set; }
	}


	/// <summary>
	/// Interface used by visual element type nodes to return the
	/// EnumMemberString and the EnumValue.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISubElementType
	{
		/// <summary>
		/// The member name and the value are both given as strings.
		/// </summary>
		string EnumMemberName { get; }
		string EnumValue { get; }
	}
	/// <summary>
	/// Interface to access members of visual elements of type Switch.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISwitchCreator : IBooleanElementCreator, IScalingElementCreator, ISwitchElementCreator, IVisualElemCreator
	{
		/// <summary>
		/// Selects which switch type is drawn.
		/// </summary>
		VisuEnumSwitchType SwitchType { get; set; }
		VisuEnumBackgroundImage BackgroundImage { get; set; }
	}
	/// <summary>
	/// Interface for elements with switching abilities
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ISwitchElementCreator
	{
		/// <summary>
		/// Names the variable that deactivates inputs. It is read together with SwitchBehaviour.
		/// </summary>
		string DeactivateInputs { get; set; }
		VisuEnumSwitchBehaviour SwitchBehaviour { get; set; }
	}
	/// <summary>
	/// Helps the table element with columns, rows and token replacement.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITableComplexElementDelegate
	{
		/// <summary>
		/// Call this before the other members, because they answer for the visual element passed
		/// here.
		/// </summary>
		void Initialize(IVisualElem visualElem);
		Int32 GetColumnCount();
		Int32 GetVisibleRowCount();
		/// <summary>
		/// Returns the template ComplexStructuredTypeNode for the given column.
		/// </summary>
		/// <param name="columnNode"></param>
		/// <returns></returns>
		IStructuredTypeNode GetTemplateNode(ITypeNode columnNode);
		/// <summary>
		/// Calculates a relative ID for a given string. Needed since CRC is calculated from absolut ID.
		/// </summary>
		/// <returns></returns>
		long CalculateCRCId(string stPath);
		/// <summary>
		/// Takes the current column index and returns the index that follows it. How the last
		/// column and an index with nothing selected are treated is up to the implementation.
		/// </summary>
		Int32 GetNextSelectedColumnIndex(Int32 iCurSelectedColumnIndex);
		/// <summary>
		/// iDefaultValue is the result the caller supplies for when sMember gives no integer value.
		/// </summary>
		Int32 GetVisualElemMemberIntValue(string sMember, Int32 iDefaultValue);
		/// <summary>
		/// stToken is matched within stOrg. ReplaceTokenInString below is the matching write
		/// operation, so both should agree on what counts as a token.
		/// </summary>
		bool ContainsTokenInString(string stOrg, string stToken);
		string ReplaceTokenInString(string stOrg, string stToReplace, string stReplacement);
	}

	/// <summary>
	/// Extended version of ITableComplexElementDelegate
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public partial interface ITableComplexElementDelegate2 : ITableComplexElementDelegate
	{

		bool IsTemplateSelected(Int32 iColIndex);
		/// <summary>
		/// Both assignment sets are returned as untyped objects through out parameters, so a caller
		/// must know the concrete types the implementation produces. The delegate is passed in
		/// again explicitly instead of being taken as this instance.
		/// </summary>
		void CollectAssignments(ITypeNode columnRootNode, Int32 iColIndex, out Object initializeAssignments, out Object updateAssignments, Object initParams, ITableComplexElementDelegate tableComplexElementDelegate);
		/// <summary>
		/// Extends the two-argument ContainsTokenInString from ITableComplexElementDelegate with a
		/// context object. Implementers of this interface must provide both overloads.
		/// </summary>
		bool ContainsTokenInString(string stOrg, string stToken, Object visualObject);

	}
	/// <summary>
	/// Adds a condition query to ITableComplexElementDelegate2.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITableComplexElementDelegate3 : ITableComplexElementDelegate2
	{
		/// <summary>
		/// Reports a condition on the delegate to callers that depend on it.
		/// </summary>
		bool IsGEV3_4_4_0();
	}

	/// <summary>
	/// Adds the variable declaration lookup to ITableComplexElementDelegate3.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITableComplexElementDelegate4 : ITableComplexElementDelegate3
	{
		/// <summary>
		/// The variable is looked up in the context of one project handle, visualization,
		/// application and language model, so all four identifiers must refer to the same project.
		/// </summary>
		string GetVariableDeclarationInfo(string sVariable, int iProjectHandleVisualization, Guid gdVisualization, Guid gdApplication, Guid gdLanguageModelContext);
	}

	/// <summary>
	/// Adds row paging values to ITableComplexElementDelegate4.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITableComplexElementDelegate5 : ITableComplexElementDelegate4
	{
		/// <summary>
		/// Row paging values are held as expression strings, so they can be evaluated online.
		/// MaxVisibleRowCount is a fixed integer bound next to them.
		/// </summary>
		string FirstRowIndexExpression { get; }
		string VisibleRowCountExpression { get; }
		int MaxVisibleRowCount { get; }
		string TotalRowCountExpression { get; }
	}

	/// <summary>
	/// Adds a row bound taken from an element property to ITableComplexElementDelegate5.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITableComplexElementDelegate6 : ITableComplexElementDelegate5
	{
		/// <summary>
		/// This is a second integer row bound next to MaxVisibleRowCount, taken from an element
		/// property.
		/// </summary>
		int MaxVisibleRowsByElementProperty { get; }
	}

	/// <summary>
	/// Keeps the data array of a table element in step with the array declaration.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITableElementDataArrayUpdater
	{
		/// <summary>
		/// Call this first, so that UpdateDataArray runs only when the array declaration has
		/// changed. Both calls name the owning object by guid.
		/// </summary>
		bool HasArrayDeclarationChanged(IVisualElem visualElem, Guid guidOwningObject);
		void UpdateDataArray(IVisualElem visualElem, Guid guidOwningObject);
	}
	/// <summary>
	/// Sets up a tap input on a variable.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITapCreator : IComplexInputCreator
	{
		/// <summary>
		/// Names the variable that a tap writes to. TapFalse and TapOnEnterIfCaptured change how
		/// the tap acts.
		/// </summary>
		string Variable { get; set; }
		bool TapFalse { get; set; }
		bool TapOnEnterIfCaptured { get; set; }
	}
	/// <summary>
	/// Sets the common text properties of an element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITextElementCreator
	{
		/// <summary>
		/// SetFont must be given a valid colour, so that the text colour chunks are removed for
		/// styled fonts.
		/// </summary>
		String Text { get; set; }
		string Tooltip { get; set; }
		VisuEnumHorizontalAlignment HorizontalAlignment { get; set; }
		VisuEnumVerticalAlignment VerticalAlignment { get; set; }
		/// <summary>
		/// Sets the font shown on the visual element.
		/// </summary>
		/// <param name="font">The font to use to draw the text on.</param>
		/// <param name="color">Color, to be used if the visualization manager is not available. For example on non native font implementations.</param>
		/// <remarks>
		/// Text color attributes read from a foreign XML file (e.g. a Runtime VDF/VJF) generated by a ElreVia build before 3.4.0.40 are unknown.
		/// Calling this function with a valid color, will remove the color from the text color chunks, for a proper color handling for the new text font styles.
		/// </remarks>
		void SetFont(Font font, Color color);
	}

	/// <summary>
	/// Adds a SetFont that takes a named style font.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITextElementCreator2 : ITextElementCreator
	{
		/// <summary>
		/// Sets the font from a named style font. This is the overload to use when style font
		/// entries are available.
		/// </summary>
		void SetFont(INamedStyleFont styleFont);
	}

	/// <summary>
	/// Loads an entry from a text list.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITextListHelper
	{
		/// <summary>
		/// stErrorMsg carries the reason when the entry cannot be loaded, so check it as well as
		/// the returned text.
		/// </summary>
		string LoadTextFromTextList(int nProjHandle, string stFullQualifiedTextListEntry, out string stErrorMsg);
	}
	/// <summary>
	/// Interface for a text field visual element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITextfieldCreator : IVisualElemCreator, ITextElementCreator, IBorderedElementCreator, IColoredElementCreator, IFilledElementCreator, IAnimatedElementCreator, IAnimatedTextElementCreator
	{
		/// <summary>
		/// The text field has its own rectangular Position and does not take it from
		/// IRectangularElementCreator.
		/// </summary>
		System.Drawing.Rectangle Position { get; set; }
		VisuEnumShadow ShadowType { get; set; }
	}
	/// <summary>
	/// Sets the time resolution of an element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITimeResolutionElementCreator
	{
		/// <summary>
		/// Sets the time resolution that the selector uses.
		/// </summary>
		VisuEnumResolution Resolution { get; set; }
	}
	/// <summary>
	/// Sets up a time selector with a caption, a list of times and an optional selection of all
	/// times.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITimeSelectorCreator : IVisualElemCreator, ISimpleRectangularElementCreator, IAttachedElementSupportingElementCreator, ITimeResolutionElementCreator
	{
		string Text { get; set; }
		/// <summary>
		/// The selectable times are given as longs in the resolution set by
		/// ITimeResolutionElementCreator.
		/// </summary>
		long[] Times { get; set; }
		bool ProvideAllSelection { get; set; }
	}
	/// <summary>
	/// Extends interface ITimeSelectorCreator with the ability to modify the orientation of the visual element.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITimeSelectorCreator2 : ITimeSelectorCreator
	{
		/// <summary>
		/// Sets the layout orientation of the time selector.
		/// </summary>
		EElementOrientation Orientation { get; set; }
	}
	/// <summary>
	/// Sets up a toggle input on a variable.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IToggleCreator : IComplexInputCreator
	{
		/// <summary>
		/// Names the variable that is toggled. ToggleOnUpIfCaptured controls when the toggle
		/// happens.
		/// </summary>
		string Variable { get; set; }
		bool ToggleOnUpIfCaptured { get; set; }
	}

	/// <summary>
	/// The dialog for trace appearance settings.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceAppearanceSettingsDialog : IConfigurationDialog
	{
		/// <summary>
		/// The new modifier hides the Initialize inherited from IConfigurationDialog. Callers that
		/// go through the base interface reach the other signature. A null ulTaskCycleTimeMicros
		/// means no cycle time is known.
		/// </summary>
		new void Initialize(ITraceMgrPacket traceMgrPacket, UInt64? ulTaskCycleTimeMicros, Int32 iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer);
	}

	/// <summary>
	/// Adds the trend visual element to the initialisation of the dialog.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceAppearanceSettingsDialog2 : ITraceAppearanceSettingsDialog
	{
		/// <summary>
		/// This overload adds the trend visual element to the arguments of the hidden Initialize.
		/// </summary>
		void Initialize(ITraceMgrPacket traceMgrPacket, UInt64? ulTaskCycleTimeMicros, Int32 iProjectHandle, Guid gdVisualization, ETraceMgrPacketConsumer eConsumer, IVisualElem trendVisuElem);
	}

	/// <summary>
	/// A dialog for editing a trace packet. It must be disposed after use.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceConfigDialog : IDisposable
	{
		/// <summary>
		/// Call this before ShowDialogAndStorePosition. The later interfaces add overloads with a
		/// visualization guid and an element. Which of them an implementation honours depends on
		/// which interface level it supports.
		/// </summary>
		void Initialize(int iProjectHandle, System.Guid gdApplication, ITraceMgrPacket traceMgrPacket);
		/// <summary>
		/// The name says the dialog position is stored as well. The DialogResult tells the caller
		/// whether to take over the edited packet.
		/// </summary>
		DialogResult ShowDialogAndStorePosition();
	}

	/// <summary>
	/// Adds the visualization guid to the initialisation of ITraceConfigDialog.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceConfigDialog2 : ITraceConfigDialog
	{
		/// <summary>
		/// Adds the visualization guid to the arguments of the ITraceConfigDialog overload.
		/// </summary>
		void Initialize(int iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization, ITraceMgrPacket traceMgrPacket);
	}

	/// <summary>
	/// Adds the visual element to the initialisation of ITraceConfigDialog2.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceConfigDialog3 : ITraceConfigDialog2
	{
		/// <summary>
		/// Adds the visual element to the arguments of the ITraceConfigDialog2 overload.
		/// </summary>
		void Initialize(int iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization, ITraceMgrPacket traceMgrPacket, IVisualElem element);
	}


	/// <summary>
	/// The external trace configuration editor.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceConfigEditor : IDisposable
	{
		/// <summary>
		/// Sets the owning editor.
		/// </summary>
		/// <param name="editor">The editor.</param>
		void SetOwningEditor(IEditor editor);

		/// <summary>
		/// Initializes the specified project handle.
		/// </summary>
		/// <param name="iProjectHandle">Handle to the project which contains the visualization (VisuManager)</param>
		/// <param name="gdApplication">guid of the application</param>
		/// <param name="gdVisualization">guid of the visualization (VisuManager-Instance)</param>
		/// <param name="traceMgrPacket">The trace mgr packet.</param>
		/// <param name="eConsumer">Which trace consumer we are currently setting up (Visualization trace or trend statistic)</param>
		/// <param name="trendStorageConfigurator">The trend storage configurator.</param>
		/// <param name="bModal">if set to <c>true</c> [b modal].</param>
		void Initialize(int iProjectHandle, System.Guid gdApplication, System.Guid gdVisualization, ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer, ITrendStorageConfigurator trendStorageConfigurator, bool bModal);
		/// <summary>
		/// Obsolete. Do not use this method. Instead use ModifiedPacket property.
		/// </summary>
		/// <returns>The saved packet.</returns>
		[Obsolete("This method should not be used, because it is not a good style to copy the modifications into the original object. Use ITraceConfigEditor2.ModifiedPacket instead")]
		ITraceMgrPacket SaveChanges();

		/// <summary>
		/// Returns the URL of the online help (when pressing F1, or in VSE online help window).
		/// </summary>
		/// <returns>Online help URL</returns>
		String GetOnlineHelpUrl();
	}

	/// <summary>
	/// Trace configuration editor
	/// </summary>
	/// <remarks>
	/// Does not work modal.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceConfigEditor2 : ITraceConfigEditor
	{
		/// <summary>
		/// Gets the modified packet.
		/// </summary>
		ITraceMgrPacket ModifiedPacket { get; }

		/// <summary>
		/// Needs to be called before closing the editor(if history is used)
		/// </summary>
		void BeforeClose();
	}

	/// <summary>
	/// Adds selection and position comparison to ITraceConfigEditor2.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceConfigEditor3 : ITraceConfigEditor2
	{
		/// <summary>
		/// Selects the given position.
		/// </summary>
		/// <param name="nPosition">The position.</param>
		/// <param name="nLength">Length of the selection. 0 means cursor.</param>
		void Select(long nPosition, int nLength);

		/// <summary>
		/// Gets the current selection.
		/// </summary>
		/// <param name="nPosition">The position.</param>
		/// <param name="nLength">Length of the selection. 0 means cursor.</param>
		void GetSelection(out long nPosition, out int nLength);

		/// <summary>
		/// Orders two positions from Select and GetSelection. The sign of the result follows the
		/// usual compare convention of negative, zero or positive.
		/// </summary>
		int ComparePositions(long nPosition1, long nPosition2);
	}

	/// <summary>
	/// Adds the ModifiedTrendRecord property to ITraceConfigEditor3.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceConfigEditor4 : ITraceConfigEditor3
	{
		/// <summary>
		/// Only used when the TrendVariable-Visualization-Element is used. Returns the TrendRecord that has been created/updated while using the trend editor.
		/// </summary>
		IObject ModifiedTrendRecord { get; }
	}


	/// <summary>
	/// Sets up an element that shows a trace.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceCreator : IVisualElemCreator
	{
		/// <summary>
		/// The trace element refers to its trace through an INameGuidObject and does not hold the
		/// packet itself.
		/// </summary>
		Rectangle Position { get; set; }
		INameGuidObject Trace { get; set; }
		bool ShowCursor { get; set; }
	}

	/// <summary>
	/// The trace packet interface. Used to create and modify packets.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacket
	{
        /// <summary>
        /// Get/Sets the name of the packet.
        /// </summary>
		String PacketName { get; set; }
        /// <summary>
        /// Gets/Sets the comment.
        /// </summary>
		String Comment { get; set; }
        /// <summary>
        /// Gets/Sets the name of the task (Plc-Task) in which this trace should be processed.
        /// </summary>
		String TaskName { get; set; }
        /// <summary>
        /// Gets/Sets the amount of buffer entries that the trace should create.
        /// </summary>
		UInt32 BufferEntries { get; set; }
        /// <summary>
        /// Gets/Sets flags. Packet flags and trigger flags.
        /// </summary>
        /// <see cref="PacketFlags" />
        /// <see cref="TriggerFlags" />
		PacketFlags PacketFlags { get; set; }
		/// <summary>
		/// The trigger level is kept as a string, not as a number, so it can hold a literal or an
		/// expression. It is read together with TriggerVariable and TriggerEdge.
		/// </summary>
		String TriggerVariable { get; set; }
		String TriggerLevel { get; set; }
		TriggerEdge TriggerEdge { get; set; }
		/// <summary>
		/// Gives the number of samples that are still recorded after the trigger has fired.
		/// </summary>
		UInt32 PostTriggerSamples { get; set; }
		/// <summary>
		/// The recording condition is held as an expression string.
		/// </summary>
		String Condition { get; set; }
		/// <summary>
		/// The array is the full variable list. AddVariable and RemoveVariable change that list one
		/// entry at a time.
		/// </summary>
		ITraceMgrVariable[] Variables { get; set; }
		void AddVariable(ITraceMgrVariable variable);
		void RemoveVariable(ITraceMgrVariable variable);
		/// <summary>
		/// Holds the appearance settings that are compared when ShowAppearanceSettings is enabled
		/// in the diff context.
		/// </summary>
		IAppearanceSettings Appearance { get; set; }
        /// <summary>
        /// NOT USED!
        /// </summary>
        /// <remarks>
        /// This means that the execution of the visualization is not directly done when the corresponding trace is executed. Thus a value change normally has to wait until the screen is redrawn changed.
        /// (Screen refresh from PLC done with the duration specified; This setting has no effect.)
        /// </remarks>
        [Obsolete("This property is not used. Therefore the getter will return an arbitrary value")]
		Int32 RefreshDuration { get; set; }
		/// <summary>
		/// Sampling takes place once every N task cycles. What a value of zero does is up to the
		/// implementation.
		/// </summary>
		UInt32 EveryNCycles { get; set; }
		/// <summary>
		/// The buffer size per variable sits next to BufferEntries at the packet level.
		/// </summary>
		UInt32 BufferPerVariable { get; set; }
        /// <summary>
        /// NOT USED!
        /// </summary>
        /// <remarks>
        /// This means the data all have to be buffered in the same memory block. The size of the stop buffer now is the maximum buffer size. (The dialog disables the size selection as well.)
        /// See BufferEntries instead.
        /// </remarks>
		[Obsolete("This property is not used. Therefore the getter will return an arbitrary value")]
		Boolean OverrideRTSBufferSize { get; set; }
	}

	/// <summary>
	/// Adds the ability to modify the "additional runtime buffer" value.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacket2 : ITraceMgrPacket
	{
        /// <summary>
        /// Gets and sets the additional runtime buffer for N milliseconds.
        /// </summary>
		UInt32 AdditionalRuntimeBufferForNMilliseconds { get; set; }
	}
	/// <summary>
	/// The trace packet interface with an added ability to create new default packets.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacket3 : ITraceMgrPacket2
	{
        /// <summary>
        /// Create a new trace packet with default values.
        /// </summary>
        /// <returns>The new default packet.</returns>
        ITraceMgrPacket CreateDefaultInstance();
	}
	/// <summary>
	/// The trace packet interface.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacket4 : ITraceMgrPacket3
	{
        /// <summary>
        /// Creates a deep copy of the source packet.
        /// </summary>
        /// <param name="source">The packet that should be used as a source.</param>
        /// <returns>New packet with the content as the source packet.</returns>
		ITraceMgrPacket GetDeepCopy(ITraceMgrPacket source);
	}
    
    /// <summary>
    /// Container that aggregates trace packet and visual element.
    /// </summary>
    [ReleasedInterfaceAttribute()]
    public interface ITraceMgrPacketContainer
    {
        /// <summary>
        /// Gets and sets the packet.
        /// </summary>
        ITraceMgrPacket Packet { get; set; }
        /// <summary>
        /// Gets and sets the visual element.
        /// </summary>
        IVisualElem Element { get; set; }
    }
	/// <summary>
	/// Adds snippet diff support for trace manager packets (ITraceMgrPacket) to IDiffGenericContentProviderBase.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacketDiffGenericContentProvider : IDiffGenericContentProviderBase
	{
		/// <summary>
		/// Gets the packet.
		/// </summary>
		/// <param name="modifiableObject">The modifiable object.</param>
		/// <returns></returns>
		ITraceMgrPacket GetPacket(IObject modifiableObject);
	}
	/// <summary>
	/// Adds the elemID to the ITraceMgrPacketDiffGenericContentProvider interface.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacketDiffGenericContentProvider2 : ITraceMgrPacketDiffGenericContentProvider
	{
        /// <summary>
        /// Gets the packet.
        /// </summary>
        /// <param name="modifiableObject">The modifiable object.</param>
        /// <param name="iElemID">The associated element id.</param>
        /// <returns></returns>
		ITraceMgrPacket GetPacket(IObject modifiableObject, int iElemID);
	}
	/// <summary>
	/// snippet-diff context for trace manager packets.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacketDiffGenericSnippetContext : IDiffGenericSnippetContext
	{
        /// <summary>
        /// Packet to show in snippet.
        /// </summary>
		ITraceMgrPacket Packet { get; set; }
        /// <summary>
        /// Show packet enabled/disabled.
        /// </summary>
		bool ShowPacket { get; set; }
        /// <summary>
        /// Show trigger enabled/disabled.
        /// </summary>
		bool ShowTrigger { get; set; }
        /// <summary>
        /// Show autostart enabled/disabled.
        /// </summary>
		bool ShowAutostart { get; set; }
        /// <summary>
        /// Show appearance settings enabled/disabled.
        /// </summary>
		bool ShowAppearanceSettings { get; set; }
        /// <summary>
        /// Show additional runtime buffer value enabled/disabled.
        /// </summary>
		bool ShowAdditionalRuntimeBuffer { get; set; }
        /// <summary>
        /// Show x axis scale mode enabled/disabled.
        /// </summary>
		bool ShowXAxisScaleMode { get; set; }
        /// <summary>
        /// Show x axis fixed distance enabled/disabled.
        /// </summary>
		bool ShowXAxisFixedDistance { get; set; }
    }
	/// <summary>
	/// Adds the visual element id to the ITraceMgrPacketDiffGenericSnippetContext interface.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrPacketDiffGenericSnippetContext2 : ITraceMgrPacketDiffGenericSnippetContext
	{
        /// <summary>
        /// The visual element id of the visual element the packet belongs to.
        /// </summary>
        int ElemID { get; set; }
	}

    /// <summary>
    /// The trace manager variable interface. Used to created and modify packets.
    /// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable
	{
		/// <summary>
		/// The variable name must be resolvable within the application that the packet is traced
		/// in.
		/// </summary>
		String VariableName { get; set; }
		/// <summary>
		/// Colours are stored here as raw integers. ITraceMgrVariable2 adds style colour
		/// counterparts for the graph, max and min colours.
		/// </summary>
		Int32 GraphColor { get; set; }
		EGraphType GraphType { get; set; }

		/// <summary>
		/// MaxWarningArea is the upper warning threshold and counts only when ActivateMaxWarning is
		/// true. MaxColor is the colour used for it.
		/// </summary>
		Single MaxWarningArea { get; set; }
		bool ActivateMaxWarning { get; set; }
		Int32 MaxColor { get; set; }
		/// <summary>
		/// MinWarningArea is the lower warning threshold and counts only when ActivateMinWarning is
		/// true. MinColor is the colour used for it.
		/// </summary>
		Single MinWarningArea { get; set; }
		bool ActivateMinWarning { get; set; }
		Int32 MinColor { get; set; }
		
	}

	/// <summary>
	/// The trace manager variable interface.
	/// </summary>
	/// <remarks>
	/// This interface has been extended by style colors.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable2 : ITraceMgrVariable
	{
        /// <summary>
        /// Gets and sets the style color that is used by the variable.
        /// </summary>
        INamedStyleColor GraphStyleColor { get; set; }
        /// <summary>
        /// Gets and sets the style color of max warning color.
        /// </summary>
        INamedStyleColor MaxStyleColor { get; set; }
        /// <summary>
        /// Gets and sets the style color of min warning color.
        /// </summary>
        INamedStyleColor MinStyleColor { get; set; }
	}

	/// <summary>
	/// The trace manager variable interface.
	/// </summary>
	/// <remarks>
	/// This interface has been extended by a visibility variable.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable3 : ITraceMgrVariable2
	{
        /// <summary>
        /// Gets and sets the visibility variable of the variable.
        /// </summary>
        string VisibilityVariableName { get; set; }
	}
	/// <summary>
	/// The trace manager variable interface.
	/// </summary>
	/// <remarks>
	/// This interface has been extended by variable description variable and y axis attaching.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable4 : ITraceMgrVariable3
	{
        /// <summary>
        /// Gets and sets a boolean flag which indicates if the variable name is displayed in the trend.
        /// </summary>
        Boolean DisplayVariableName { get; set; }
        /// <summary>
        /// Gets and sets the description of the variable (ID for locale).
        /// </summary>
		string DescriptionTextID { get; set; }
        /// <summary>
        /// Gets and sets the Attached y-axis of the variable.
        /// </summary>
		string AttachedYAxis { get; set; }
	}
	/// <summary>
	/// The trace manager variable interface.
	/// </summary>
	/// <remarks>
	/// This interface has been extended by variable line width and line style.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable5 : ITraceMgrVariable4
	{
        /// <summary>
        /// Gets and sets the line width.
        /// </summary>
		Byte LineWidth { get; set; }
        /// <summary>
        /// Gets and sets the line style.
        /// </summary>
		EPenStyle LineStyle { get; set; }
	}
	/// <summary>
	/// The trace manager variable interface.
	/// </summary>
	/// <remarks>
	/// This interface has been extended by the variable description text.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable6 : ITraceMgrVariable5
	{
        /// <summary>
        /// Gets and sets the description of the variable  (text for locale).
        /// </summary>
		string DescriptionText { get; set; }
	}
	/// <summary>
	/// The trace manager variable interface.
	/// </summary>
	/// <remarks>
	/// This interface has been extended by curve area fill settings.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable7 : ITraceMgrVariable6
	{
        /// <summary>
        /// Gets and sets the type of the curve.
        /// </summary>
		ECurveType CurveType { get; set; }
        /// <summary>
        /// Gets and sets the painting type of the curve area.
        /// </summary>
		EFillingType CurveAreaFillingType { get; set; }
        /// <summary>
        /// Style color used when using fill color.
        /// </summary>
		INamedStyleColor CurveAreaFillStyleColor { get; set; }
        /// <summary>
        /// Alpha value of the fill color.
        /// </summary>
		Int32 CurveAreaFillAlphaColor { get; set; }
        /// <summary>
        /// Show color or gradient.
        /// </summary>
		Boolean CurveAreaUseFillColor { get; set; }
        /// <summary>
        /// Gradient above the curve.
        /// </summary>
		IXYGradientViewEx CurveAreaFillGradient { get; set; }
	}
	/// <summary>
	/// The trace manager variable interface.
	/// </summary>
	/// <remarks>
	/// This interface has been extended by record condition.
	/// </remarks>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariable8 : ITraceMgrVariable7
	{
        /// <summary>
        /// The record condition is held as an expression string for each variable. It sits apart
        /// from the packet-wide Condition.
        /// </summary>
        string RecordCondition { get; set; }
	}
	/// <summary>
	/// snippet-diff context for trace variables in a trace record.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariableDiffGenericSnippetContext : IDiffGenericSnippetContext
	{
        /// <summary>
        /// Get the variables.
        /// </summary>
		ITraceMgrVariable[] GetVariables();
        /// <summary>
        /// Set the variables.
        /// </summary>
        /// <param name="variables">Variables</param>
		void SetVariables(ITraceMgrVariable[] variables);
	}
	/// <summary>
	/// Adds the visual element id to the ITraceMgrVariableDiffGenericSnippetContext interface.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface ITraceMgrVariableDiffGenericSnippetContext2 : ITraceMgrVariableDiffGenericSnippetContext
	{
        /// <summary>
        /// Visual element id.
        /// </summary>
        int ElemID { get; set; }
	}
}
