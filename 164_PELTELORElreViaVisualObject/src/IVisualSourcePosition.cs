using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for debugging capabilities for the VisualObject component.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition
	{
		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		long Position { get; set; }

		/// <summary>
		/// Indicates whether the position is a compile(application) position.
		/// </summary>
		/// <value><c>true</c> if {0} line is compile line; otherwise, <c>false</c>.</value>
		bool CompilePosition { get; }

		/// <summary>
		/// Indicates whether the position is a settings position.
		/// </summary>
		/// <value><c>true</c> if {0} line is settings line; otherwise, <c>false</c>.</value>
		bool SettingsPosition { get; }

		/// <summary>
		/// Indicates whether the position is the VisuInit method.
		/// </summary>
		/// <value><c>true</c> if [VisuInit method]; otherwise, <c>false</c>.</value>
		[Obsolete("This property is obsolete and should not be used anymore because it does not provide any information that is relevant for the user. For that reason there is no replacement.")]
		bool VisuInitMethod { get; }

		/// <summary>
		/// Indicates whether the position is the VisuUpdate method.
		/// </summary>
		/// <value><c>true</c> if [VisuUpdate method]; otherwise, <c>false</c>.</value>
		[Obsolete("This property is obsolete and should not be used anymore because it does not provide any information that is relevant for the user. For that reason there is no replacement.")]
		bool VisuUpdateMethod { get; }

		/// <summary>
		/// Indicates whether the postion is the visu input definition.
		/// </summary>
		/// <value><c>true</c> if visu input definition; otherwise, <c>false</c>.</value>
		bool VisuInputdefinition { get; }

        /// <summary>
        /// Indicates whether the position is within generated code.
        /// </summary>
		/// <value><c>true</c> if generated code; otherwise, <c>false</c>.</value>
        bool GeneratedCode { get; }

		/// <summary>
		/// Determined by Element Id.
		/// </summary>
		/// <value><c>true</c> if element name; otherwise, <c>false</c>.</value>
		bool ElementName { get; }

		/// <summary>
		/// Determined by Element Id.
		/// </summary>
		/// <value><c>true</c> if [configured input]; otherwise, <c>false</c>.</value>
		bool ConfiguredInput { get; }

		/// <summary>
		/// Gets the element number on the postion
		/// CompilePosition refers to the element direct code of the enclosing element
		/// </summary>
		short ElementNumber { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is a type node position.
        /// </summary>
        /// <value><c>true</c> if this instance is type node position; otherwise, <c>false</c>.</value>
        bool IsTypeNodePosition { get; }

        /// <summary>
        /// Gets the type node id.
        /// <p>Do not Use! 
        /// Type node position identify will be remove without replacing!</p>
        /// </summary>
        /// <value>The type node id.</value>
        short TypeNodeId { get; }
	}

	/// <exclude/>
    /// <summary>
    /// Interface for debugging capabilities for the VisualObject component. Used from V_1.13.3 on
    /// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition2 : IVisualSourcePosition
	{
		/// <summary>
		/// Sets the element number.
		/// </summary>
		/// <param name="elemNr">The element number.</param>
		void SetElementNumber(short elemNr);

        /// <summary>
        /// Sets the type node id.
        /// The id will be used to decide programaticly if a position is an <c>IsTypeNodePosition</c>
        /// </summary>
        /// <param name="elemNr">The element number.</param>
        void SetTypeNodeId(short elemNr);

		/// <summary>
		/// Sets the value if the position is an compile position.
		/// </summary>
		/// <param name="bValue">if set to <c>true</c> [b value].</param>
		void SetCompilePosition(bool bValue);

		/// <summary>
		/// Sets a value if a position is relevant for a configured frame behaviour
		/// </summary>
		void SetConfiguredInput(bool bValue);

		/// <summary>
		/// Sets the flag that ElementName later reports, marking the position as one determined by
		/// the element id. Like SetConfiguredInput and SetCompilePosition, it only changes the
		/// classification of this position and leaves Position and ElementNumber as they are. A
		/// producer that builds positions should set the flags that apply before handing the
		/// position to consumers, since IVisualSourcePosition exposes these flags only as read-only
		/// properties.
		/// </summary>
		void SetElementName(bool bValue);

		/// <summary>
		/// Action number of the configured input this position refers to. It only has meaning when
		/// ConfiguredInput is true; for other kinds of position, consumers should not read a value
		/// from it.
		/// </summary>
		int ConfiguredInputActionNr { get; set; }

		/// <summary>
		/// Event number of the configured input, paired with ConfiguredInputActionNr, so the two
		/// together identify which event and which action the position belongs to. It is only
		/// relevant when ConfiguredInput is true.
		/// </summary>
		int ConfiguredInputEventNr { get; set; }

		/// <summary>
		/// Additional data for the configured input action selected by ConfiguredInputActionNr and
		/// ConfiguredInputEventNr. Its meaning depends on that action, and it is only relevant when
		/// ConfiguredInput is true.
		/// </summary>
		int ConfiguredInputActionData { get; set; }
	}

	/// <exclude/>
    /// <summary>
    /// Interface for debugging capabilities for the VisualObject component. Used from V_1.30.11 on to provide additional information for hotkey actions
    /// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition3 : IVisualSourcePosition2
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is Hotkey position.
		/// </summary>
		/// <value><c>true</c> if [hotkey position]; otherwise, <c>false</c>.</value>
		bool HotkeyPosition { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is HotkeyKeyPosition.
		/// </summary>
		/// <value><c>true</c> if [Hotkey key position]; otherwise, <c>false</c>.</value>
		bool IsHotkeyKeyPosition { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is HotkeyActionPosition.
		/// </summary>
		/// <value><c>true</c> if [Hotkey action position]; otherwise, <c>false</c>.</value>
		bool IsHotkeyActionPosition { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_1.30.20 on to provide instantiation information
	/// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition4 : IVisualSourcePosition3
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is Instantiation position.
		/// </summary>
		/// <value><c>true</c> if [Instantiation position]; otherwise, <c>false</c>.</value>
		bool IsInstantiationPosition { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_2.40 on to provide visumanager general section information.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition5 : IVisualSourcePosition4
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is visu manager general position.
		/// </summary>
		/// <value><c>true</c> if [visu manager general position]; otherwise, <c>false</c>.</value>
		bool IsVisuManagerGeneralPosition { get; set; }

		/// <summary>
		/// Gets or sets the visu manager general position id.
		/// </summary>
		/// <value>The visu manager general position id.</value>
		ushort VisuManagerGeneralPosition { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_3.160 on to provide sub value conversion information.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition6 : IVisualSourcePosition5
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is visu sub value conversion position.
		/// </summary>
		/// <value><c>true</c> if [visu sub value conversion position]; otherwise, <c>false</c>.</value>
		bool IsSubValueConversion { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_3.501 on to provide visumanager textlist information.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition7 : IVisualSourcePosition6
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is Visu Manager textlist position.
		/// </summary>
		/// <value><c>true</c> if [visu manager textlist position]; otherwise, <c>false</c>.</value>
		bool VisuManagerTextlistPosition { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is a textlist font position.
		/// </summary>
		/// <value><c>true</c> if [textlist font position]; otherwise, <c>false</c>.</value>
		bool IsTextlistFontPosition { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is a textlist size position.
		/// </summary>
		/// <value><c>true</c> if [textlist size position]; otherwise, <c>false</c>.</value>
		bool IsTextlistSizePosition { get; set; }

		/// <summary>
		/// Sets the element specific position.
		/// </summary>
		/// <param name="usPosition">The incremental value of available element specifc position.</param>
		void SetElementSpecificPosition(ushort usPosition);

		/// <summary>
		/// Determines whether this instance is a element specific position
		/// </summary>
		/// <returns>true if the position is a element specific position.</returns>
		bool IsElementSpecificPosition(out ushort usPosition);
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_3.503 on to provide input format information.
	/// </summary>
    [ReleasedInterface]
	public interface IVisualSourcePosition8 : IVisualSourcePosition7
	{
		/// <summary>
		/// Sets the visu input line position.
		/// </summary>
		/// <param name="nLine">The line number.</param>
		void SetVisuInputLine(int nLine);

		/// <summary>
		/// Gets or sets a value indicating whether this instance is Visu Background position.
		/// </summary>
		/// <value><c>true</c> if [visu background position]; otherwise, <c>false</c>.</value>
		bool VisuBackground { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Visu Background position of background image path.
        /// </summary>
        /// <value><c>true</c> if [visu background position]; otherwise, <c>false</c>.</value>
        bool IsVisuBackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Visu Background position of background image path.
        /// </summary>
        /// <value><c>true</c> if [visu background position]; otherwise, <c>false</c>.</value>
        bool IsVisuBackgroundImage { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_3.504 on to provide sub value information.
	/// </summary>
    [ReleasedInterface]
    public interface IVisualSourcePosition9 : IVisualSourcePosition8
    {
        /// <summary>
        /// Gets or sets a value indicating whether this instance is sub value  position.
        /// </summary>
        /// <value><c>true</c> if the position refers to the start of a sub value; otherwise, <c>false</c>.</value>
        bool IsSubValue { get; set; }
    }

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_3.506 on to provide propertyviewnode information.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualSourcePosition10 : IVisualSourcePosition9
	{
		/// <summary>
		/// Sets an additional element position.
		/// </summary>
		/// <param name="usPosition">The additional element position.</param>
		void SetAdditionalElementPosition(ushort usPosition);

		/// <summary>
		/// Determines whether this instance is an additional element position.
		/// </summary>
		/// <returns>true if this instance is an additional element position; otherwise, <c>false</c>.</returns>
		bool IsAdditionalElementPosition();

		/// <summary>
		/// Gets the id of the propertyviewnode from which a IVisualSourcePosition is supplied.
		/// Default is guid.empty.
		/// </summary>
		string PropertyViewNodeId { get; }
	}
	
	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component. Used from V_3.506 on to provide hierarchical property editor information.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualSourcePosition11 : IVisualSourcePosition10
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is a hierarchical property editor position.
		/// </summary>
		/// <value><c>true</c> if this instance is a hierarchical property editor position; otherwise, <c>false</c>.</value>
		bool HierarchicalPropertyEditorPosition { get; set; }

		/// <summary>
		/// Gets or sets the node id for a IVisualSourcePosition relating to a HierarchicalPropertyEditorPosition.
		/// </summary>
		/// <value>The node id.</value>
		long HierarchicalPropertyNodeId { get; set; }

		/// <summary>
		/// Gets or sets the column idx for a IVisualSourcePosition relating to a HierarchicalPropertyEditorPosition.
		/// </summary>
		/// <value>The column idx.</value>
		int HierarchicalPropertyColumnIdx { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualSourcePosition12 : IVisualSourcePosition11
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is IsVisuClientPosition.
		/// </summary>
		/// <value><c>true</c> if [is visu client position]; otherwise, <c>false</c>.</value>
		bool IsVisuClientPosition { get; set; }

		/// <summary>
		/// Gets or sets the id of the visu client position.
		/// </summary>
		/// <value>The id of the visu client position.</value>
		ushort VisuClientPosition { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component.
	/// </summary>
	[ReleasedInterface]
	public interface IVisualSourcePosition13 : IVisualSourcePosition12
	{
		/// <summary>
		/// Gets or sets the column.
		/// </summary>
		/// <value>The column.</value>
		short Column { get; set; }

		/// <summary>
		/// Gets or sets the row
		/// </summary>
		/// <value>The row</value>
		short Row { get; set; }
	}

	/// <exclude/>
	/// <summary>
	/// Interface for debugging capabilities for the VisualObject component.
	/// Used from V_3.578 on to provide informations for visualization profiles
	/// </summary>
	[ReleasedInterface]
	public interface IVisualSourcePosition14 : IVisualSourcePosition13
	{
		/// <summary>
		/// Flag that identifies the position describing the visualization profile or elements.
		/// </summary>
		/// <value><c>true</c> if the position refers to the visualization profile or elements; otherwise, <c>false</c>.</value>
		bool VisualizationProfileToUpdate { get; set; }
	}
}
