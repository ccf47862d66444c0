namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	public enum EditorType : int
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Text = 0,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Variable,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Color,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Font,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Checkbox,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Textlist,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Image,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Combobox,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		ArrayRange,
		// The editors the hierarchical properties (666) name; explicit values in a range of their own. Boolean is the
		// value comparer's name for the checkbox editor, the only one whose value is a bool.
		BooleanCheckbox = 4890,
		Input = 4891,
		Dropdown = 4892,
		BooleanDropdown = 4893,
		NoneProperty = 4894,
		GenericEditor = 4895,
		DefaultEditor = 4896,
		// The editor of a value that the visualization's own interface variable holds (663's type node tree).
		EmbeddedValue = 4897,
		// The native elements' default editor (NativeElementVisitor), any editor but the array range one.
		Common = 4898,
		Boolean = BooleanCheckbox,
		// The dynamic text list editor the element model's hierarchical properties type tree (663) names.
		DynamicTextList = 10850,
		// The hierarchical properties checker's names (666): the default editor, no editor (aliases), and the text assignment editor, which takes any data type.
		Default = DefaultEditor, None = NoneProperty, AssignText = 13620,
		// The code generator's name (666) for the text editor, whose variable is a text with its id (VisuStructTextAndId), unlike a text list entry's.
		Scalar = Text
	}
}
