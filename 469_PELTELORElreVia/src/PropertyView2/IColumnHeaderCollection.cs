using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// The indexer is keyed by model index, not by display position.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IColumnHeaderCollection : IEnumerable<ColumnHeader>
	{
		/// <summary>
		/// Gets the column header with specified model index.
		/// </summary>
		ColumnHeader this[int modelIndex] { get;}
		/// <summary>
		/// Gets the number of columns in the tree.
		/// </summary>
		int Count {get;}
	}
}
