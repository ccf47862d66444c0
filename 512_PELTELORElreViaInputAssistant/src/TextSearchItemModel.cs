/*
 * Runs a case-insensitive search over the items of the input-assistant categories and lists the
 * hits as flat two-column rows (item, type). The first Find builds a node cache per category
 * through BuildNodeList, and later searches reuse it until Clear. Hits that start with the search
 * text come before hits that only contain it, and each group is ordered by key. The name renderer
 * reads the current search text through a delegate.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.InputAssistant
{
	/// <summary>
	/// Read-only leaf row that pairs an item with its category, so Find can filter by category.
	/// </summary>
	internal class TextSearchItemNode : ITreeTableNode
	{
		private const int COLUMNINDEX_NAME = 0;
		private const int COLUMNINDEX_TYPE = 1;

		public TextSearchItemNode(IInputAssistantItem item, IInputAssistantCategory category)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (category == null)
				throw new ArgumentNullException("category");

			_item = item;
			_category = category;
		}

		public IInputAssistantItem Item
		{
			get { return _item; }
		}

		public IInputAssistantCategory Category
		{
			get { return _category; }
		}

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Column 0 returns the item itself for the item renderer. Column 1 returns the type, or an
		/// empty string when the type is null or empty.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_NAME:
					return _item;
				case COLUMNINDEX_TYPE:
					return string.IsNullOrEmpty(_item.Type) ? string.Empty : _item.Type;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException();
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion

		private IInputAssistantItem _item;
		private IInputAssistantCategory _category;

	}

	internal class TextSearchItemModel : VirtualTreeTableModel
	{
		public TextSearchItemModel(List<IInputAssistantCategory> categories, InputAssistantScope assistantScope, TreeTableView view)
		{
			_categories = categories;
			_assistantScope = assistantScope;
			_view = view;

			string st = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.InputAssistant.Strings), "Name");
			// The lambda is read at render time, so the renderer always sees the latest
			// _stFindWhat set by Find or FilterChanged.
			AddColumn(st, HorizontalAlignment.Left, new InputAssistantItemRenderer(new System.Func<string>(() => { return _stFindWhat; })), TextBoxTreeTableViewEditor.TextBox, false);
			st = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.InputAssistant.Strings), "Type");
			AddColumn(st, HorizontalAlignment.Left, new ItalicTextItemRenderer(_view), TextBoxTreeTableViewEditor.TextBox, false);
		}

		public void Initialize()
		{
			// Splits the view width minus 10 into three quarters and one quarter using integer
			// division. For a width of 410, that is 400/4 = 100, giving 300 and 100.
			_view.Columns[0].Width = (((System.Windows.Forms.Control)_view).Width - 10) / 4 * 3;
			_view.Columns[1].Width = (((System.Windows.Forms.Control)_view).Width - 10) / 4;
		}

		/// <summary>
		/// Empties the rows and the cached category nodes and drops the scope and view references.
		/// </summary>
		public void Clear()
		{
			base.SetRootNodes(null);
			_categories.Clear();
			_categoryNodes?.Clear();
			_assistantScope = null;
			_view = null;
		}

		/// <summary>
		/// Trims and lowercases the search text, then clears the rows. Blank text returns 0 with no
		/// rows. tsfi.Category, when not null, limits the search to that category.
		/// </summary>
		public int Find(string stFindWhat, InputAssistantDialog.TextSearchFilterItem tsfi, out bool bStopped)
		{
			bStopped = false;

			_stFindWhat = stFindWhat.Trim();
			_stFindWhat = _stFindWhat.ToLowerInvariant();
			base.SetRootNodes(null);
			if (_stFindWhat.Length == 0)
				return 0;

			if (_categoryNodes == null)
				BuildNodeList();

			IInputAssistantCategory cat = tsfi.Category;

			SortedList<string, TextSearchItemNode> startCharNodes = new SortedList<string, TextSearchItemNode>();
			SortedList<string, TextSearchItemNode> containsCharNodes = new SortedList<string, TextSearchItemNode>();

			foreach (TextSearchCategorieNodes tscn in _categoryNodes)
			{
				foreach (TextSearchItemNode tsin in tscn.Nodes)
				{
					if (cat != null && tsin.Category != cat)
						continue;

					IInputAssistantItem item = tsin.Item;
					// The key comes from Common.GetKey on the lowercased text and the item's
					// precompile context. Within each group, the first node with a given key wins
					// and later duplicates are skipped.
					PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc = item is IInputAssistantItem4 ? ((IInputAssistantItem4)item).PreCompileContext : null;
					string stText = item.Name.ToLowerInvariant();

					IInputAssistantItem5 item5 = item as IInputAssistantItem5;
					// A namespace is prefixed to the name, so searching "ab" puts "math.abs" among
					// the containing hits, not among the starting ones.
					if (item5 != null && !string.IsNullOrEmpty(item5.Namespace))
						stText = item5.Namespace.ToLowerInvariant() + "." + stText;

					string stItemKey = Common.GetKey(stText, pcc);
					if (!item.Selectable)
						continue;

					if (stText.StartsWith(_stFindWhat))
					{
						if (!startCharNodes.Keys.Contains(stItemKey))
							startCharNodes.Add(stItemKey, tsin);
					}
					else if (stText.IndexOf(_stFindWhat) >= 0)
					{
						if (!containsCharNodes.Keys.Contains(stItemKey))
							containsCharNodes.Add(stItemKey, tsin);
					}

					int iCount = startCharNodes.Count + containsCharNodes.Count;
					// At 1000 hits the search stops and returns that count. The rows stay empty,
					// because they were cleared above and are never set on this path.
					if (iCount >= 1000)
					{
						bStopped = true;
						return iCount;
					}
				}
			}

			// Starting matches fill the front of the array and containing matches follow, each
			// group already in key order.
			TextSearchItemNode[] nodes = new TextSearchItemNode[startCharNodes.Count + containsCharNodes.Count];
			startCharNodes.Values.CopyTo(nodes, 0);
			containsCharNodes.Values.CopyTo(nodes, startCharNodes.Count);

			base.SetRootNodes(nodes);

			return nodes.Length;
		}

		/// <summary>Notificaation, that the filter has changed</summary>
		public int FilterChanged(string stFindWhat, InputAssistantDialog.TextSearchFilterItem tsfi)
		{
			_stFindWhat = stFindWhat.Trim();
			_stFindWhat = _stFindWhat.ToLowerInvariant();
			if (_stFindWhat.Length == 0)
				return 0;

			return 0;
		}

		#region Tricks to pre-allocate memory for huge amounts of TextSearchItems

		/// <summary>
		/// Called lazily from Find. Built-in categories get the current scope before their items
		/// are read. Categories whose Nodes is null are left out, which lets CompareCategoryNodes
		/// read Nodes.Length without a null check.
		/// </summary>
		private void BuildNodeList()
		{
			_categoryNodes = new List<TextSearchCategorieNodes>();
			foreach (IInputAssistantCategory iac in _categories)
			{
				if (iac is IBuidInInputAssistantCategory)
					((IBuidInInputAssistantCategory)iac).AssistantScope = _assistantScope;

				TextSearchCategorieNodes tscn = new TextSearchCategorieNodes(iac, _assistantScope.ProjectHandle, _assistantScope.ObjectGuid);
				if (tscn.Nodes != null)
					_categoryNodes.Add(tscn);
			}

			_categoryNodes.Sort(CompareCategoryNodes);
		}

		/// <summary>
		/// Sorts ascending by node count, so categories with fewer items are searched first.
		/// </summary>
		private static int CompareCategoryNodes(TextSearchCategorieNodes tscn1, TextSearchCategorieNodes tscn2)
		{
			int iCount1 = tscn1.Nodes.Length;
			int iCount2 = tscn2.Nodes.Length;
			if (iCount1 == iCount2)
				return 0;
			if (iCount1 > iCount2)
				return 1;
			return -1;
		}

		#endregion

		private TreeTableView _view;
		private List<TextSearchCategorieNodes> _categoryNodes;
		private List<IInputAssistantCategory> _categories;
		private InputAssistantScope _assistantScope;

		/// <summary>What the user has been searching</summary>
		private string _stFindWhat = string.Empty;
	}

	internal class TextSearchCategorieNodes
	{
		public TextSearchCategorieNodes(IInputAssistantCategory category, int nProjectHandle, System.Guid objectGuid)
		{
			/*
			 * Categories like the 'Properties' category can be very slow. This category iterates
			 * through all projects and item really only find out if they have getters or setters when
			 * "full" information is asked for. This is the reason why some categories are very slow.
			 * 
			 * In the 'Input Assistant' the empty textbox search can't be used anyway (It is protected
			 * against execution). Therefore we don't have to ask for the full information, which makes
			 * the performance much better.
			 */

			_category = category;
			// The cached-list flag is on only for the GetItems call and is reset right after.
			if (_category is IInputAssistantCategory2)
				((IInputAssistantCategory2)category).SetFlag(CategoryFlags.USE_CACHED_LIST, true);

			IInputAssistantItem[] items = _category.GetItems(false, nProjectHandle, objectGuid);
			// If GetItems returns null, _nodes stays null and BuildNodeList skips this category.
			if (items != null)
				_nodes = Array.ConvertAll(items, item => new TextSearchItemNode(item, category));

			if (_category is IInputAssistantCategory2)
				((IInputAssistantCategory2)category).SetFlag(CategoryFlags.USE_CACHED_LIST, false);
		}

		public IInputAssistantCategory Categorie
		{
			get { return _category; }
		}

		public TextSearchItemNode[] Nodes
		{
			get { return _nodes; }
		}
		private IInputAssistantCategory _category;
		private TextSearchItemNode[] _nodes;
	}
}
