using System;

using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.Bookmarks
{
	/// <summary>
	/// Implements an <see cref="IconLabelTreeTableViewRenderer"/> class for the bookmark view.
	/// </summary>
	class BookmarkIconLabelViewRenderer : IconLabelTreeTableViewRenderer
	{
		#region constructors/destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Bookmarks.BookmarkIconLabelViewRenderer"/> class.
		/// </summary>
		public BookmarkIconLabelViewRenderer()
			: base(false)
		{
		}

		#endregion

		#region overridables

		/// <summary>
		/// Gets the font style.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <returns>The font style.</returns>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			if (node.CellValues[nColumnIndex] is IconLabelTreeTableViewCellData && node.Index == APEnvironment.BookmarkMgr.ActiveBookmark)
			{
				return FontStyle.Bold;
			}
			return base.GetFontStyle(node, nColumnIndex);
		}
		#endregion
	}
}
