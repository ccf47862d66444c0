/*
 * Read-only leaf row for the category list, carrying a category id that the dialog uses for
 * removal and a display name for column 0.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
	#region class LibraryCategoryNode
	internal class LibraryCategoryNode : ITreeTableNode
	{
		#region constructors
		public LibraryCategoryNode(Guid id, string stDisplayName)
		{
			_id = id;
			_stDisplyName = stDisplayName;
		}
		#endregion

		#region Properties

		public Guid Id
		{
			get
			{
				return _id;
			}
		}

		#endregion

		#region ITreeTableNode Members

		/// <summary>
		/// Rows are flat, with no children and no parent, so child lookup and index lookup report
		/// nothing and child access or swapping throws.
		/// </summary>
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Only column 0 exists; any other index throws ArgumentOutOfRangeException.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return _stDisplyName;
			}

			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// IsEditable returns false for every column, and any write attempt throws.
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
		#endregion

		#region Fields
		private Guid _id;
		private string _stDisplyName;
		#endregion
	}
	#endregion
}
