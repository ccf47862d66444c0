/*
 * Adds call codes 7 to 9; UPDATE_DYNAMIC shares 7 with EXECUTE_MOUSEUP of the first group.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public sealed class TableComplexElementCallConstants2
	{
		/// <exclude />
		public const int UPDATE_DYNAMIC	= 7;
		/// <exclude />
		public const int ADD_RECTANGLES	= 8;
		/// <exclude />
		public const int UPDATE_CELL_DATA	= 9;

		/// <summary>
		/// Private, so the class cannot be instantiated.
		/// </summary>
		private TableComplexElementCallConstants2()
		{
		}
	}
}
