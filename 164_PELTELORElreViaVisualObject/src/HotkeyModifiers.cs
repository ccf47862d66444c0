namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Combination of flags that are used to specify which keys
	/// have to be pressed as accelerators.
	/// </summary>
	[System.Flags()]
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum HotkeyModifiers
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None    = 0x0000,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Shift   = 0x0001,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Alt     = 0x0002,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Control = 0x0004,
		/// <exclude />
		Ctrl = Control,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		AllKnownModifiers = Shift | Alt | Control
	}
}
