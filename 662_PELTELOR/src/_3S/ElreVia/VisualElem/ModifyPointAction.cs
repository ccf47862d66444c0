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
	}
}
