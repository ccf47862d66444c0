namespace VisuUtilities
{
	/// <summary>
	/// Names of variables used in the generated code; they must match the declarations the
	/// generator emits.
	/// </summary>
	internal static class CodeGenerationVariables
	{
		public const string Container = @"Container";
		public const string Visu = @"Visu";
	}

	// Some constants are "hard-coded" in the generated code, because they need to match with the struct definitions.
	// For the FB <VisuFbComboBoxArray>, the <VisuStructComboBoxArray> is generated in the PLC code.
	// So, we can't check if this struct still exists. We just need to make sure,
	// that field names match everywhere.
	internal static class IecStructureNames
	{
		// The VisuStructFont is generated at the end of VisuFbLoader & VisuFbAsciiConvert declaration.
		// We can't be sure that this struct will contain all SoftMotion fonts that we will need.
		public const string Font = @"VisuStructFont";

		// Used in VisuFbCombobox. Generated automatically.
		public const string VisuFbComboboxArray = @"VisuFbComboBoxArray";
		
		// Used in VisuFbElemTable. Generated manually.
		// Not only generate the struct, but also <Init_VisuFbElemTable>, <Copy2Array> and <SetCellText>.
		public const string VisuFbElemTable = @"VisuFbElemTable";
	}

	/// <summary>
	/// Member names of the visual element type; generated code addresses these fields directly, so
	/// they must match its declaration.
	/// </summary>
	internal static class IecVisualElemMemberConstants
	{
		// implemented in <VisualElement.cs>
		public const string InputHandler = @"m_pInputHandler";
		public const string FrameReferences = @"m_References";
		public const string StaticAngle = @"m_iAngle";
		/// <summary>
		/// Dotted path into the static position member, giving "m_StaticPosition.m_iAngle".
		/// </summary>
		public const string StaticPositionAngle = @"m_StaticPosition."+StaticAngle;
		public const string ForwardInputs = @"ForwardInputs";
	}
}
