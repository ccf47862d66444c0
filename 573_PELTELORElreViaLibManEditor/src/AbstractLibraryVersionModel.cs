using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
	internal abstract class AbstractLibraryVersionModel : Controls.Controls.AbstractTreeTableModel
	{
		#region Accessors

		/// <summary>
		/// Enumerates all affected libraries of the version selection control
		/// </summary>
		/// <returns>An <see cref="System.Collections.Generic.IEnumerable{LibraryIdentification}"/> containing the library titles and versions.</returns>
		internal IEnumerable<LibraryIdentification> GetAffectedLibraries()
		{
			// Only direct children of Sentinel are visited, and rows of any other node type are
			// skipped. The row count is taken when enumeration starts.
			int iRowCount = Sentinel.ChildCount;
			for (int i = 0; i < iRowCount; i++)
			{
				var node = Sentinel.GetChild(i) as AbstractLibraryVersionNode;
				if (node != null)
				{
					yield return node.LibraryIdentification;
				}
			}
		}
		#endregion
	}
}
