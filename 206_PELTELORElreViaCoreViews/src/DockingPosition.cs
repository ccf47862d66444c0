using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	/// <summary>
	/// Flags: positions can be combined with a bitwise OR, for example Left | Bottom gives 0x12.
	/// </summary>
	[Flags]
	public enum DockingPosition
	{
		[ReleasedEnumMember]
		Floating			= 0x01,
		[ReleasedEnumMember]
		Left				= 0x02,
		[ReleasedEnumMember]
		Top					= 0x04,
		[ReleasedEnumMember]
		Right				= 0x08,
		[ReleasedEnumMember]
		Bottom				= 0x10,
		[ReleasedEnumMember]
		MDIChild			= 0x20,
		[ReleasedEnumMember]
		Horizontal			= Top | Bottom,
		[ReleasedEnumMember]
		Vertical			= Left | Right,
		/// <summary>
		/// All is 0x3F and does not include OpenInNewDockControlByDefault.
		/// </summary>
		[ReleasedEnumMember]
		All					= Left | Top | Right | Bottom | Floating | MDIChild,
		/// <summary>
		/// 0x40 lies outside every position bit, so it can be combined with any position without
		/// clashing.
		/// </summary>
		[ReleasedEnumMember]
		OpenInNewDockControlByDefault = 0x40,
		// The safety editors' (639) names of other versions: dockable at the sides, in the document area.
		DockingPermitted	= Left | Top | Right | Bottom, MdiDockingPermitted = MDIChild, Workspace = MDIChild,
		// The names the IEC text editor (506) gives: a view in the document area that may not float.
		[ReleasedEnumMember]
		Document			= MDIChild,
		// The name the project compare (632) gives it: its views are windows of the document area.
		[ReleasedEnumMember]
		Windowed			= MDIChild,
		[ReleasedEnumMember]
		NoFloating			= 0x80,
		// The name the action editor (461) gives the document area.
		[ReleasedEnumMember]
		Center				= MDIChild,
		// The name the security manager (644) gives the document area.
		[ReleasedEnumMember]
		Fill				= MDIChild,
		// The name the static analysis metrics view (649) gives the positions of a docked view.
		[ReleasedEnumMember]
		ViewDockingPositions	= Left | Top | Right | Bottom,
		// The name the cross-reference view (404) gives it.
		Float				= Floating,
		// The names the property view (633) gives the positions at the bottom of a perspective.
		[ReleasedEnumMember]
		Perspective_Bottom		= Bottom,
		[ReleasedEnumMember]
		Perspective_BottomLeft	= Bottom,
		[ReleasedEnumMember]
		Perspective_BottomRight	= Bottom,
		[ReleasedEnumMember]
		Perspective_LeftBottom	= Left,
		[ReleasedEnumMember]
		Perspective_RightBottom	= Right,
		// The name the safety NWL editor (640) gives every position.
		AnyDocking	= All
	}
}
