/*
 * Tells a TagFactory whether the tag it builds is a variable, an array or a data type.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace ELREVIA.OpcUaSymbolPublishing
{
	public enum EKindOfTag
	{
		[ReleasedEnumMember]
		Variable,
		[ReleasedEnumMember]
		Array,
		[ReleasedEnumMember]
		DataType
	}
}
