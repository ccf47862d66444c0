using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Order the set of <see cref="Browse.AbstractBrowseContainerTreeTableNode"/>s for removal.
	/// </summary>
	/// <remarks>
	/// <para>
	/// I must use the unique location of an node in the model, because I want to give the order
	/// based on the location and my comparer has no real context knowlegde (Editor).\n
	/// </para>
	/// </remarks>
	class ChildFirstUpdateSet : IComparer<DataSourcesEditor.Browse.AbstractBrowseContainerTreeTableNode>
	{
		/// <summary>
		/// Sorted by depth, then by child index below the first shared ancestor. Max is therefore
		/// the deepest node, and the last one among siblings. The same node added twice is kept
		/// only once.
		/// </summary>
		readonly SortedSet<DataSourcesEditor.Browse.AbstractBrowseContainerTreeTableNode> _set;

		internal ChildFirstUpdateSet()
		{
			_set = new SortedSet<Browse.AbstractBrowseContainerTreeTableNode>(this);
		}

		internal void Add(Browse.AbstractBrowseContainerTreeTableNode node)
		{
			_set.Add(node);
		}

		internal int Count
		{
			get
			{
				return _set.Count;
			}
		}

		internal Browse.AbstractBrowseContainerTreeTableNode PopDeepest()
		{
			var node = _set.Max;
			_set.Remove(node);
			return node;
		}

		#region IComparer Members

		public int Compare(Browse.AbstractBrowseContainerTreeTableNode first, Browse.AbstractBrowseContainerTreeTableNode second)
		{
			// Reference equality must give 0 so that a parent reported by several children is
			// stored and evaluated only once.
			if (ReferenceEquals(first, second))
			{
				return 0;
			}

			int result = first.Depth.CompareTo(second.Depth);
			if (result != 0)
				return result;

			// They have the same depth.
			// Go up until they get the same parent:
			while (!ReferenceEquals(first.InternalParent, second.InternalParent))
			{
				first = first.InternalParent;
				second = second.InternalParent;
			}

			// Compare the parent's child indices.
			// ReSharper disable PossibleNullReferenceException
			result = first.InternalParent.GetIndex(first).CompareTo(second.InternalParent.GetIndex(second));
			// ReSharper restore PossibleNullReferenceException
			return result;
		}

		#endregion
	}
}
