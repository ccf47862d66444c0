/*
 * Single-column tree-table model that lists the selected library categories as flat rows. Refill
 * clears every root node and adds one LibraryCategoryNode per selected id in list order, taking
 * each label from LibraryCategoryUtil.GetDisplayName with the map of all categories.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
	#region class LibraryCategoryModel
	internal class LibraryCategoryModel : AbstractTreeTableModel
	{
		#region constructors

		public LibraryCategoryModel()
		{
			this.UnderlyingModel.AddColumn(
				String.Empty,
				HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString,
				TextBoxTreeTableViewEditor.TextBox,
				false);
		}
		#endregion

		#region Operations

		public void Refill(Dictionary<Guid, LibraryCategory> allCategories, List<Guid> selectedCategories)
		{
			if (allCategories == null)
			{
				throw new ArgumentNullException("allCategories");
			}

			if (selectedCategories == null)
			{
				throw new ArgumentNullException("selectedCategories");
			}

			// Rows are rebuilt from scratch on each call, so a duplicated id yields two rows.
			this.UnderlyingModel.ClearRootNodes();

			foreach (Guid selectedCategoryId in selectedCategories)
			{
				this.UnderlyingModel.AddRootNode(new LibraryCategoryNode(selectedCategoryId, LibraryCategoryUtil.GetDisplayName(selectedCategoryId, allCategories)));
			}
		}
		#endregion

		#region Fields
		private Dictionary<Guid, LibraryCategoryNode> _nodes = new Dictionary<Guid, LibraryCategoryNode>();
		#endregion
	}
	#endregion
}
