/*
 * Groups attribute value strings by attribute, with one nested class holding each value.
 */
namespace VisuUtilities
{
	internal static class AttributeValues
	{
		internal static class AssignDestination
		{
			public const string Update = @"Update";
		}

		internal static class EditorType
		{
			public const string Color = @"Color";
		}
	}
}
