using System;
using System.Windows.Forms;
using System.Collections;
namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Describes the shape of a TreeTable. This interface is for implementing a property view and is inspired by TreeTableModel of JCP-Software.
	/// http://home.java.sun.com/products/jfc/tsc/articles/treetable2/
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface ITreeTableModel
	{
		/// <summary>
		/// Returns the tree's root node; never null.
		/// </summary>
		/// <returns>the root of the tree; will not return null</returns>
		ITreeTableNode Sentinel{get;}
		/// <summary>
		/// Returns the number of columns in the tree.
		/// </summary>
		int ColumnCount{get;}
		/// <summary>
		/// Returns the name to display in the TreeTable's header.
		/// </summary>
		string GetColumnName(int nColumnIndex);
		/// <summary>
		/// Returns the horizontal alignment of the text in the column.
		/// </summary>
		HorizontalAlignment GetColumnAlignment(int nColumnIndex);
		/// <summary>
		/// Returns the ITreeTableViewRenderer of a non-constant renderer for the specified column
		/// </summary>
		/// <returns>the ITreeTableViewRenderer of the requested column</returns>
		ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex);
		/// <summary>
		/// Returns the ITreeTableViewEditor of a non-constant editor for the specified column
		/// </summary>
		/// <returns>the ITreeTableViewEditor of the requested column</returns>
		ITreeTableViewEditor GetColumnEditor(int nColumnIndex);
		/// <summary>
		/// Tells if the value in the column is editable.
		/// </summary>
		/// <returns>true if the value in the column is editable;
		/// false if it is not</returns>
		bool IsColumnEditable(int nColumnIndex);
		/// <summary>
		/// Sorts the node using the specified comparer
		/// </summary>
		/// <param name="rootNode">root node of the tree or subtree to be sorted</param>
		/// <param name="bRecursive">if true all subnodes will be sorted too</param>
		/// <param name="comparer">comparer</param>
		void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer);
		/// <summary>Raises an Changed event</summary>
		void RaiseChanged(TreeTableModelEventArgs e);
		/// <summary>Raises an Inserted event</summary>
		void RaiseInserted(TreeTableModelEventArgs e);
		/// <summary>Raises an Removed event</summary>
		void RaiseRemoved(TreeTableModelEventArgs e);
		/// <summary>Raises an StructureChanged event</summary>
		void RaiseStructureChanged(TreeTableModelEventArgs e);
		/// <summary>Raises an ColumnsChanged event</summary>
		void RaiseColumnsChanged();
		/// <summary>
		/// Adds a TreeTableModelListener
		/// </summary>
		event TreeTableModelEventHandler Changed;
		/// <summary>
		/// Adds a TreeTableModelListener
		/// </summary>
		event TreeTableModelEventHandler Inserted;
		/// <summary>
		/// Adds a TreeTableModelEventHandler
		/// </summary>
		event TreeTableModelEventHandler Removed;
		/// <summary>
		/// Adds a TreeTableModelEventHandler
		/// </summary>
		event TreeTableModelEventHandler StructureChanged;
		/// <summary>
		/// Adds a EventHandler for th ColumnsChanged event (is raised when columns are added or removed at runtime).
		/// </summary>
		event System.EventHandler ColumnsChanged;
	}
}
