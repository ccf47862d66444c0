/*
 * Bit flags: None is zero and every other value owns one distinct bit.
 */
using System;
namespace PELTELOR.ElreVia.ToolBox
{
	[Flags]
	enum TagConfigurationFlags : uint
	{
		None							= 0,
		UserDefinedTag					= 0x00000001,
		Visible							= 0x00000002,
		Enabled							= 0x00000004,
		Favorite						= 0x00000008,
	}
}
