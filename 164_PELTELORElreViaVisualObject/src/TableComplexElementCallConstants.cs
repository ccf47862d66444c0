/*
 * Holds integer call codes for a table complex element in two groups: call kinds 0 to 3 and
 * execute reasons 0 to 7. The groups overlap, so UPDATE and EXECUTE_DIALOGCLOSED are both 1, and
 * the caller must know which group a value belongs to.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public sealed class TableComplexElementCallConstants
	{
		/// <exclude />
		public const int INITIALIZE = 0;
		/// <exclude />
		public const int UPDATE = 1;
		/// <exclude />
		public const int HANDLE_INPUT = 2;
		/// <exclude />
		public const int REGISTER = 3;
		
		/// <exclude />
		public const int EXECUTE_UNDEFINED		= 0;
		/// <exclude />
		public const int EXECUTE_DIALOGCLOSED 	= 1;
		/// <exclude />
		public const int EXECUTE_MOUSECLICK 	= 2;
		/// <exclude />
		public const int EXECUTE_MOUSEDOWN 		= 3;
		/// <exclude />
		public const int EXECUTE_MOUSEENTER 	= 4;
		/// <exclude />
		public const int EXECUTE_MOUSELEAVE 	= 5;
		/// <exclude />
		public const int EXECUTE_MOUSEMOVE 		= 6;
		/// <exclude />
		public const int EXECUTE_MOUSEUP 		= 7;

		/// <summary>
		/// Private, so no instance can be created; callers read only the constants.
		/// </summary>
		private TableComplexElementCallConstants()
		{
		}
	}
}
