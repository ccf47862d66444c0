namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[System.Flags()]
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum CheckTypes: int
	{
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		VariableName = 1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		VariableType = VariableName <<1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		TextId = VariableType <<1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		DescriptionId = TextId <<1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		EditorType = DescriptionId <<1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Property = EditorType <<1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		MappingType = Property <<1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		VariableTypeEmpty = MappingType <<1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		All = 0xFF,
		// The frame interface check the generated visualization (671) asks for (outside All)
		FrameInterface = 0x100,
		// The check groups the frame interface's variable info (666) asks for, in the checks the checker runs:
		// the names (a property's among its siblings, the variable's), their syntax, the editor types and the rest of the configuration
		Names = Property | VariableName,
		Sibblings = Property,
		Duplicates = Property | VariableName,
		Syntax = VariableName | VariableType,
		EditorTypes = EditorType,
		Configuration = TextId | DescriptionId | MappingType | VariableTypeEmpty
	}
}
