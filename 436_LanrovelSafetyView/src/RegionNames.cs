/*
 * Holds region name strings, each equal to its field name, so every reference to a region uses one
 * shared spelling instead of its own literal.
 */
namespace Lanrovel.Safety.View
{
	public static class RegionNames
	{
		/// <summary>
		/// These are static readonly rather than const, so the values are read at run time and
		/// referring assemblies see changes without being rebuilt.
		/// </summary>
		public static readonly string ValidationRegion = "ValidationRegion";
		public static readonly string EditorRegion = "EditorRegion";
		public static readonly string DeviceInformationRegion = "DeviceInformationRegion";
		public static readonly string StatusBarRegion = "StatusBarRegion";
		public static readonly string ParameterGroupsRegion = "ParameterGroupsRegion";
		public static readonly string ParameterListRegion = "ParameterListRegion";
		public static readonly string GroupImageRegion = "GroupImageRegion";
		public static readonly string PlausibilityCheckRegion = "PlausibilityCheckRegion";
		public static readonly string ImageRegion = "ImageRegion";
		public static readonly string DescriptionBox = "DescriptionBox";
	}
}
