/*
 * Adds call codes 10 to 12, after the 7 to 9 of the second group, for overlay mouse-down updates
 * and header cell data.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude />
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public sealed class TableComplexElementCallConstants3
	{
		/// <exclude />
		public const int OVERLAY_UPDATE_MOUSE_DOWN_COUNT	= 10;
		/// <exclude/>
		public const int OVERLAY_UPDATE_MOUSE_DOWN_RECTS	= 11;
		/// <exclude/>
		public const int UPDATE_HEADER_CELL_DATA	= 12;

		/// <summary>
		/// Private constructor, so there are no instances.
		/// </summary>
		private TableComplexElementCallConstants3()
		{
		}
	}
}
