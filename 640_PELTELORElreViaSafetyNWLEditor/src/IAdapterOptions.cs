/*
 * Declares the settings an editor adapter exposes: fonts, line and margin highlighting, margin
 * click actions, colors and font styles for comments, errors, flow control and booleans, inline
 * monitoring limits, what networks and operands show, operand sizes, insertion defaults and
 * printing. Every member is a property, and all of them except CommentHasBackgroundColor have a
 * setter, so one implementation holds the state that readers and writers of the options share.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System;
	using System.Drawing;

	using PELTELOR.ElreVia.Controls.Controls;

	public interface IAdapterOptions
	{
		String Font { get; set; }
		Single FontSize { get; set; }
		Boolean LineHighlight { get; set; }
		Color LineHighlightColor { get; set; }
		Color MarginBackgroundColor { get; set; }
		Color MarginForegroundColor { get; set; }
		Color MarginHighlightColor { get; set; }
		Color MarginFocusBorderColor { get; set; }
		Color MarginNoFocusBorderColor { get; set; }
		String MarginFont { get; set; }
		Single MarginFontSize { get; set; }
		FontStyle MarginFontStyle { get; set; }
		Boolean MarginLineNumbers { get; set; }
		Boolean MarginHighlightCurrentLine { get; set; }
		/// <summary>
		/// Four ClickAction properties give the margin one action for a plain click and one each
		/// for clicks with Shift, Control or Alt held.
		/// </summary>
		ClickAction MarginClickAction { get; set; }
		ClickAction MarginShiftClickAction { get; set; }
		ClickAction MarginControlClickAction { get; set; }
		ClickAction MarginAltClickAction { get; set; }
		Color CommentForegroundColor { get; set; }
		Color CommentBackgroundColor { get; set; }
		/// <summary>
		/// Has no setter, so callers can read it but not assign it; its value is up to the
		/// implementation.
		/// </summary>
		Boolean CommentHasBackgroundColor { get; }
		FontStyle CommentFontStyle { get; set; }
		Color ErrorForegroundColor { get; set; }
		Color ErrorBackgroundColor { get; set; }
		FontStyle ErrorFontStyle { get; set; }
		Boolean EnableInlineMonitoring { get; set; }
		Color MonitoringForegroundColor { get; set; }
		Color MonitoringBackgroundColor { get; set; }
		/// <summary>
		/// Precision and string length are plain Int32 values with no range enforced here.
		/// </summary>
		Int32 MonitoringFloatPrecision { get; set; }
		Int32 MonitoringStringLength { get; set; }
		Color FlowControlForegroundColor { get; set; }
		Color FlowControlBackgroundColor { get; set; }
		Color BooleanForegroundColor { get; set; }
		Color BooleanBackgroundColor { get; set; }
		FontStyle BooleanFontStyle { get; set; }
		Boolean DisplayStraightConnections { get; set; }
		Boolean NetworkLinebreaksLD { get; set; }
		Boolean NetworkLinebreaksFBD { get; set; }
		Boolean ShowNetworkTitle { get; set; }
		Boolean ShowNetworkComment { get; set; }
		Boolean ShowOperandComment { get; set; }
		Boolean ShowSymbolAddress { get; set; }
		Boolean ShowSymbolComment { get; set; }
		Boolean FixedSizeOperand { get; set; }
		Int32 OperandWidth { get; set; }
		Int32 OperandHeight { get; set; }
		Int32 OperandCommentHeight { get; set; }
		Int32 SymbolCommentHeight { get; set; }
		Boolean ShowBoxIcon { get; set; }
		Boolean EmptyFBPins { get; set; }
		Boolean PlaceholderOperand { get; set; }
		Int32 DefaultFBDNetworkContent { get; set; }
		Int32 DefaultLDNetworkContent { get; set; }
		Int32 DefaultILNetworkContent { get; set; }
		Int32 AfterInsertionSelectFBD { get; set; }
		Int32 AfterInsertionSelectLD { get; set; }
		Int32 AfterInsertionSelectIL { get; set; }
		/// <summary>
		/// Kept as Int32, while the PrintFitMethod enum in this namespace numbers Poster 0,
		/// ShrinkToFit 1 and LineBreaking 2, so a cast between them goes by those numbers.
		/// </summary>
		Int32 PrintFitMethod { get; set; }
		Boolean PrintAvoidElementsCut { get; set; }
		Boolean PrintMarkConnections { get; set; }
		Boolean ShowNetworkSeparators { get; set; }
	}
}
