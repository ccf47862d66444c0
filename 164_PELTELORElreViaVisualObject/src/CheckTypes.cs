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
		FrameInterface = 0x100
	}
}
