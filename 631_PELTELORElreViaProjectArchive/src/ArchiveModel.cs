#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.ProjectArchive {

	internal abstract class AbstractArchiveModel : DefaultTreeTableModel {

		//=== Save or extraction
		internal abstract bool SaveArchive { get; }

		#region ITreeTableModel member

		/// <summary>
		/// Returns false for null or when a category vetoes the change. Nodes that are neither
		/// category nor item are accepted unchanged.
		/// </summary>
		public bool SetCheck(ITreeTableNode node, bool bCheck, bool byUser) {

			if(node == null) {
				return false;
			}
			var categoryNode = node as ArchiveCategoryNode;
			if(categoryNode != null) {
				var category = categoryNode.Category as IProjectArchiveCategory3;
				if(!CheckCategoryNode(category, categoryNode, bCheck, byUser)) {
					return false;
				}
			} else {
				var itemNode = node as ArchiveItemNode;
				if(itemNode == null) {
					return true;
				}
				// An item node's parent must be its category node, or this cast throws.
				var catNode = (ArchiveCategoryNode)itemNode.Parent;
				if(!CheckItemNode(catNode, itemNode, bCheck, byUser)) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Works in three passes. First, every child that would change is offered to the category,
		/// and one refusal returns before anything changes. Then all children are set and redrawn.
		/// Finally, every child is reported as changed, including those already in that state.
		/// Prompts and notifications happen only for user actions on IProjectArchiveCategory3
		/// categories.
		/// </summary>
		bool CheckCategoryNode(IProjectArchiveCategory3 category3, ArchiveCategoryNode categoryNode1, bool bCheck, bool byUser) {

			if(category3 != null && byUser) {
				//=== Prompt once and only for checkable items
				for(var i = 0; i < categoryNode1.ChildCount; ++i) {
					var itemNode = (ArchiveItemNode)categoryNode1.GetChild(i);
					if(itemNode.Checked != bCheck) {
						if(!category3.HandleArchiveItemSelectionChanging(itemNode.Id, bCheck, SaveArchive)) {
							return false;
						}
					}
				}
			}
			for(var i = 0; i < categoryNode1.ChildCount; ++i) {
				var itemNode = (ArchiveItemNode)categoryNode1.GetChild(i);
				itemNode.Checked = bCheck;
				RaiseChanged(new TreeTableModelEventArgs(categoryNode1, i, itemNode));
			}
			// Redraws the category row, whose checked state is derived from its children.
			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(categoryNode1), categoryNode1));

			if(category3 != null && byUser) {
				//=== Notify anyway for any item
				for(var i = 0; i < categoryNode1.ChildCount; ++i) {
					var itemNode = (ArchiveItemNode)categoryNode1.GetChild(i);
					category3.HandleArchiveItemSelectionChanged(itemNode.Id, bCheck, SaveArchive);
				}
			}
			return true;
		}

		/// <summary>
		/// Same rule as for a category: the category is asked only if the state would change, but
		/// the item is always set, redrawn and notified.
		/// </summary>
		bool CheckItemNode(ArchiveCategoryNode categoryNode, ArchiveItemNode itemNode, bool bCheck, bool byUser) {

			var category = categoryNode.Category as IProjectArchiveCategory3;
			if(category != null && byUser) {
				//== Prompt only for checkable item
				if(itemNode.Checked != bCheck && !category.HandleArchiveItemSelectionChanging(itemNode.Id, bCheck, SaveArchive)) {
					return false;
				}
			}

			itemNode.Checked = bCheck;
			RaiseChanged(new TreeTableModelEventArgs(itemNode.Parent, itemNode.Parent.GetIndex(itemNode), itemNode));
			// The parent row is redrawn too, because its checked state depends on this item.
			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(itemNode.Parent), itemNode.Parent));

			if(category != null && byUser) {
				category.HandleArchiveItemSelectionChanged(itemNode.Id, bCheck, SaveArchive);
			}
			return true;
		}

		/// <summary>
		/// A category counts as checked only when it has children and all of them are checked, so
		/// an empty category reads as unchecked.
		/// </summary>
		public bool IsChecked(ITreeTableNode node) {
			if(node == null) {
				return false;
			}

			var categoryNode = node as ArchiveCategoryNode;
			if(categoryNode != null) {
				for(var i = 0; i < categoryNode.ChildCount; ++i) {
					var itemNode = (ArchiveItemNode)categoryNode.GetChild(i);
					if(!itemNode.Checked) {
						return false;
					}
				}
				//=== true if nodes are present and all of them were checked
				return categoryNode.ChildCount > 0;
			}

			var item = node as ArchiveItemNode;
			return item != null && item.Checked;
		}

		/// <summary>
		/// Returns the checked items in tree order, each paired with its category.
		/// </summary>
		public IEnumerable<IProjectArchiveItem> GetCheckedItems() {
			var checkedItems = new LList<IProjectArchiveItem>();
			for(var i = 0; i < Sentinel.ChildCount; ++i) {
				var c = (ArchiveCategoryNode)Sentinel.GetChild(i);
				for(var j = 0; j < c.ChildCount; ++j) {
					var item = (ArchiveItemNode)c.GetChild(j);
					if(item.Checked) {
						var projectArchiveItem = new ProjectArchiveItem(c.Category, item.Id);
						checkedItems.Add(projectArchiveItem);
					}
				}
			}
			return checkedItems;
		}

		//=== Callback for project archive
		public bool DoesRequireAttention() {
			// True as soon as any item of an IProjectArchiveCategory4 category returns non-blank
			// attention text for its current checked state. Other categories never count.
			for(var i = 0; i < Sentinel.ChildCount; ++i) {
				var categoryNode = (ArchiveCategoryNode)Sentinel.GetChild(i);
				var category4 = categoryNode.Category as IProjectArchiveCategory4;
				if(category4 != null) {
					for(var j = 0; j < categoryNode.ChildCount; ++j) {
						var item = (ArchiveItemNode)categoryNode.GetChild(j);
						if(!String.IsNullOrWhiteSpace(category4.GetRequiredUserAttention(item.Id, item.Checked, SaveArchive))) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uses a per-item default when the category supports it, otherwise the category-wide flag.
		/// </summary>
		protected bool IsSelectedByDefault(IProjectArchiveCategory category, string itemId) {
			Debug.Assert(category != null);
			if(category is IProjectArchiveCategory3) {
				return ((IProjectArchiveCategory3)category).IsArchiveItemSelectedByDefault(itemId, SaveArchive);
			}
			return category.SelectByDefault;
		}
		#endregion

		#region Comparer

		/// <summary>
		/// Orders rows by the first-column label, ordinal and case-insensitive, so "abc" and "ABC"
		/// compare equal. Column 0 must hold IconLabelTreeTableViewCellData, or the casts throw.
		/// </summary>
		protected class Comparer : IComparer {
			internal static readonly IComparer Singleton = new Comparer();

			public int Compare(object x, object y) {
				var left = ((IconLabelTreeTableViewCellData)((ITreeTableNode)x).GetValue(0)).Label.ToString();
				var right = ((IconLabelTreeTableViewCellData)((ITreeTableNode)y).GetValue(0)).Label.ToString();
				return string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
			}
		}
		#endregion

	}

	//
	//=== SAVE ARCHIVE ==============================================================
	//

	internal class SaveArchiveModel : AbstractArchiveModel {

		public SaveArchiveModel(int projectHandle) {
			AddColumn(string.Empty, HorizontalAlignment.Left, ArchiveTreeTableViewRenderer.Instance, TextBoxTreeTableViewEditor.TextBox, false);

			// A category that throws or yields no item ids is left out entirely, because its root
			// node is added last.
			foreach(var category in APEnvironment.CreateProjectArchiveCategories()) {
				//=== Create node for category (even if there are no child nodes)
				try {

					var categoryNode = new ArchiveCategoryNode(this, category);
					//=== Get item ids from category and create a child node for each of them
					foreach(var itemId in category.GetArchiveItemIds(projectHandle)) {
						var itemNode = new ArchiveItemNode(categoryNode, itemId);
						categoryNode.AddItemNode(itemNode);

						//=== Select all (valid) items that the category wants to be selected on start-up
						SetCheck(itemNode, IsSelectedByDefault(category, itemId), false);
					}
					//=== Add category node to the (root) model sentinel (must be non-empty)
					if(categoryNode.ChildCount == 0) {
						continue;
					}
					AddRootNode(categoryNode);

				} catch {
					//=== Ignore the item in case of an exception
				}
			}

			//=== Resort the list with the valid, loaded items
			Sort(Sentinel, true, Comparer.Singleton);
		}

		internal override bool SaveArchive
		{
			get { return true; }
		}
	}

	//
	//=== EXTRACT ARCHIVE ===========================================================
	//

	internal class ExtractArchiveModel : AbstractArchiveModel {

		public ExtractArchiveModel(IEnumerable<IProjectArchiveItem> items) {
			AddColumn(string.Empty, HorizontalAlignment.Left, ArchiveTreeTableViewRenderer.Instance, TextBoxTreeTableViewEditor.TextBox, false);

			//=== Assuming that the item types appear adjacent (interleaving isn't checked below)
			var categories = new LDictionary<Guid, ArchiveCategoryNode>();
			foreach(var item in items) {
				ArchiveCategoryNode categoryNode;
				// Lookup is by the category's type GUID, so items of one category type share a
				// node whatever their order.
				categories.TryGetValue(TypeGuidAttribute.FromObject(item.Category).Guid, out categoryNode);
				if(categoryNode == null) {
					//=== The first time a type appears, create a node and add it as root node
					categoryNode = new ArchiveCategoryNode(this, item.Category);
					categories[TypeGuidAttribute.FromObject(item.Category).Guid] = categoryNode;
					// The node is added before its items are validated, so a category whose items
					// all fail still shows, with no children.
					AddRootNode(categoryNode);
				}

				//=== Check whether the display name can be resolved
				try {
					// Called only to test the item. The name is discarded, and an item that throws
					// is left out.
					item.Category.GetArchiveItemDisplayName(item.Id);
				} catch {
					//=== Dismiss invalid item
					continue;
				}

				Debug.Assert(categoryNode != null);
				var itemNode = new ArchiveItemNode(categoryNode, item.Id);
				categoryNode.AddItemNode(itemNode);

				//=== Select all (valid) items that the category wants to be selected on start-up
				SetCheck(itemNode, IsSelectedByDefault(item.Category, item.Id), false);
			}

			//=== Resort the list with the valid, loaded items
			Sort(Sentinel, true, Comparer.Singleton);
		}

		internal override bool SaveArchive
		{
			get { return false; }
		}
	}
}
