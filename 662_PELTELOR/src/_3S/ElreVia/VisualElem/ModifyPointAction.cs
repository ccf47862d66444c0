using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// MOVE_FROM_UNDO is kept apart from MOVE so a point restored by undo can be told from one the
	/// user moved.
	/// </summary>
	public enum ModifyPointAction : int
	{
		[ReleasedEnumMember]
		MOVE = 0,
		[ReleasedEnumMember]
		DELETE = 1,
		[ReleasedEnumMember]
		INSERT = 2,
		[ReleasedEnumMember]
		MOVE_FROM_UNDO = 3,
		// The names the element class (663, GenericVisualElem) gives the same actions.
		Modify = MOVE, Remove = DELETE, Insert = INSERT,
		// The visual editor's (661) names: Normal the plain move; the resize, live resize and its begin and end, and the
		// modifications by the mouse with modifiers (bounce, rotate, shear) after them.
		Normal = MOVE,
		Resize = 4,
		ResizeLive = 5,
		BeginResizeLive = 6,
		EndResizeLive = 7,
		Bounce = 8,
		Rotate = 9,
		Shear = 10,
	}
}
