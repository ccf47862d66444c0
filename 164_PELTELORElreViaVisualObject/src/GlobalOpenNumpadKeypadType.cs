namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Specifies where the numpad or the keypad shall be displayed after open using
	/// the global settings.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{550F8EE0-C42E-42F0-B253-4FADF0C12BDF}")]
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	public enum GlobalOpenNumpadKeypadType
	{
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		OpenCentered = 0,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		OpenCenteredOnElement = 1,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		OpenNextToElement = 2,
		/// <exclude />
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		OpenAtSpecificPosition = 3,
	}
}
