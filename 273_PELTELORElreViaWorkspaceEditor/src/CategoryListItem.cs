/*
 * A leaf row of the option category tree table: it shows its option editor's icon and name in
 * every column and holds that page's control, which the caller sets.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	/// <summary>
	/// One option page in the category list: shows the editor's icon and name, and keeps the page's
	/// control once it is created.
	/// </summary>
	internal class CategoryListItem : ITreeTableNode
	{
		public CategoryListItem(IOptionEditor optionEditor)
		{
			OptionEditor = optionEditor;
		}

		public IOptionEditor OptionEditor { get; private set; }

		public Control Control { get; set; }

		public int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// The node never has children, so any index is out of range.
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			// Every column gets the same cell; an editor with no small icon shows its name without
			// an image.
			return new IconLabelTreeTableViewCellData(OptionEditor.SmallIcon != null ? OptionEditor.SmallIcon.ToBitmap() : null, OptionEditor.Name);
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException();
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new InvalidOperationException();
		}
	}
}
