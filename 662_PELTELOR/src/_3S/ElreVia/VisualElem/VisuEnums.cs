/*
 * Declares the released integer enumerations for the styling, alignment, scaling, shape, switch
 * and time-resolution choices of visual elements. Each one numbers its members consecutively from
 * zero and has no Flags attribute, so a value selects exactly one option. An unset field, being
 * zero, selects the first member.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	public enum VisuEnumBackgroundImage : int
	{
		[ReleasedEnumMember]
		Yellow = 0,
		[ReleasedEnumMember]
		Red = 1,
		[ReleasedEnumMember]
		Green = 2,
		[ReleasedEnumMember]
		Blue = 3,
		[ReleasedEnumMember]
		Gray = 4,
	}

	public enum VisuEnumBrushStyle : int
	{
		[ReleasedEnumMember]
		BS_SOLID = 0,
		[ReleasedEnumMember]
		BS_HOLLOW = 1,
	}

	public enum VisuEnumHorizontalAlignment : int
	{
		[ReleasedEnumMember]
		LEFT = 0,
		[ReleasedEnumMember]
		HCENTER = 1,
		[ReleasedEnumMember]
		RIGHT = 2,
	}

	/// <summary>
	/// Same names and numbers as VisuEnumIsotropicTypeExtended and as ScaleType's first four
	/// members, so an int cast between them keeps the like-named choice; ScaleType's values from 4
	/// up have no member here.
	/// </summary>
	public enum VisuEnumIsotropicType : int
	{
		[ReleasedEnumMember]
		ISOTROPIC = 0,
		[ReleasedEnumMember]
		ANISOTROPIC = 1,
		[ReleasedEnumMember]
		FIXED = 2,
		[ReleasedEnumMember]
		SCROLLABLE = 3,
	}

	public enum VisuEnumIsotropicTypeExtended : int
	{
		[ReleasedEnumMember]
		ISOTROPIC = 0,
		[ReleasedEnumMember]
		ANISOTROPIC = 1,
		[ReleasedEnumMember]
		FIXED = 2,
		[ReleasedEnumMember]
		SCROLLABLE = 3,
	}

	public enum VisuEnumPenStyle : int
	{
		[ReleasedEnumMember]
		PS_SOLID = 0,
		[ReleasedEnumMember]
		PS_DASH = 1,
		[ReleasedEnumMember]
		PS_DOT = 2,
		[ReleasedEnumMember]
		PS_DASHDOT = 3,
		[ReleasedEnumMember]
		PS_DASHDOTDOT = 4,
		[ReleasedEnumMember]
		PS_HOLLOW = 5,
	}

	public enum VisuEnumPolygonType : int
	{
		[ReleasedEnumMember]
		VISU_PT_POLYGON = 0,
		[ReleasedEnumMember]
		VISU_PT_POLYLINE = 1,
		[ReleasedEnumMember]
		VISU_PT_POLYBEZIERS = 2,
	}

	public enum VisuEnumResolution : int
	{
		[ReleasedEnumMember]
		MILLISECONDS = 0,
		[ReleasedEnumMember]
		MICROSECONDS = 1,
	}

	public enum VisuEnumRotarySwitchOrientation : int
	{
		[ReleasedEnumMember]
		At_Top = 0,
		[ReleasedEnumMember]
		At_Side = 1,
	}

	/// <summary>
	/// NONE is 1, not 0, so a zero-initialized shadow field means DEEPENED rather than no shadow.
	/// </summary>
	public enum VisuEnumShadow : int
	{
		[ReleasedEnumMember]
		DEEPENED = 0,
		[ReleasedEnumMember]
		NONE = 1,
		[ReleasedEnumMember]
		RAISED = 2,
	}

	public enum VisuEnumSimpleType : int
	{
		[ReleasedEnumMember]
		VISU_ST_RECTANGLE = 0,
		[ReleasedEnumMember]
		VISU_ST_ROUNDRECT = 1,
		[ReleasedEnumMember]
		VISU_ST_CIRCLE = 2,
	}

	public enum VisuEnumSwitchBehaviour : int
	{
		[ReleasedEnumMember]
		TOGGLE = 0,
		[ReleasedEnumMember]
		TAP = 1,
	}

	public enum VisuEnumSwitchType : int
	{
		[ReleasedEnumMember]
		DipSwitch = 0,
		[ReleasedEnumMember]
		PowerSwitch = 1,
		[ReleasedEnumMember]
		PushSwitch = 2,
		[ReleasedEnumMember]
		PushSwitchLed = 3,
		[ReleasedEnumMember]
		RockerSwitch = 4,
	}

	/// <summary>
	/// Numbered in the same order as VisuEnumHorizontalAlignment: start, center and end are 0, 1
	/// and 2.
	/// </summary>
	public enum VisuEnumVerticalAlignment : int
	{
		[ReleasedEnumMember]
		TOP = 0,
		[ReleasedEnumMember]
		VCENTER = 1,
		[ReleasedEnumMember]
		BOTTOM = 2,
	}
}
