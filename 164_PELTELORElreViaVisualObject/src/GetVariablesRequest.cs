namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Specifies with which mask in the CmpAppForms VariableSelector shall be opened
	/// to allow the user to map a given VisualObject to a variable.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum GetVariablesRequest
	{
		/// <summary>
		/// To use a stored variable attribute.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AsDeclaredInVisuFb = 0,

		/// <summary>
		/// To use a variable attribute custom stored by the ITargetVisualization Component.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AsDeclaredInInputFb = 1,
		
		/// <summary>
		/// Show only VarInputs to map a given VisualObject to.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		OnlyVarInputs = 2,
		
		/// <summary>
		/// Show all variables that can be mapped to a given VisualObject.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ForDialog = 3,
		
		/// <summary>
		/// Nothing should be displayed 
		/// (default for all not special VisualObjects).
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		NotAvailable = 4,
		
		/// <summary>
		/// Show all variables that can be mapped to a given VisualObject, but not show the in / out-only variables.
		/// </summary>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ForDialogWithoutInOut = 5,
		// The generated visualization's (671) requests: all variables as declared, the variables of a compatible input visualization, and the modifiers it adds (bits above the kinds)
		None = AsDeclaredInVisuFb, InputAndOutputAndInOut = AsDeclaredInVisuFb, CompatibileInputVisu = 8, TypeCoherence = 0x100, NotCached = 0x200,

		// Requests the element model (663) makes: the visible variables only, and all of them.
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		OnlyVisible = 6,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Num = 7,

		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		FrameInterface = 8,
		// The table (663) asks for all variables as declared, the input actions for the inputs only (aliases).
		All = AsDeclaredInVisuFb,
		// The visual object's interface service (666) answers four requests, the first four kinds: the interface as declared (inputs, in-outs, references),
		// all as references, the plain inputs only, and a dialog's inputs and outputs; None and All ask it for the first.
		InputVariables = AsDeclaredInVisuFb, InputAndOutputParameters = ForDialog,
		// The visual object's other requests: a dialog's declaration and the light target visualization's dialog interface read in-outs as inputs (the dialog kind),
		// a visualization's own interface and the placeholder replacement's interface variables as declared.
		Declaration = ForDialog, IO_Dialog = ForDialog, IO_Local = AsDeclaredInVisuFb, DropOmittedSupportedVars = AsDeclaredInVisuFb,
		// Kinds the interface helper only compares with, or that no parse follows (numbers of their own).
		UIElements = 13600, VA_AUTODECL = 13601,
		// The element model's local variables provider (663) asks for the interface as the editor currently holds it (a modifier bit).
		PreferCurrentEditorContent = 0x400,
		// The visual editor's (661) requests: the variables a frame initializes, the global ones, and the local ones only
		// (the visualization's own interface as declared, the request the interface service answers for it).
		Initialization = 9,
		Global = 10,
		LocalOnly = AsDeclaredInVisuFb
	}
}
