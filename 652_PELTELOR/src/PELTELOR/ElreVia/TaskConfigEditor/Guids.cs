using System;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	/// <summary>
	/// Command ids for undo and redo; each constant is parsed once from its fixed string when the
	/// class is first used.
	/// </summary>
	internal static class Guids
	{
		/// <summary>Undo the last action</summary>
		internal static readonly Guid EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		/// <summary>Redo the last action done by the user</summary>
		internal static readonly Guid EDIT_REDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
	}
}
