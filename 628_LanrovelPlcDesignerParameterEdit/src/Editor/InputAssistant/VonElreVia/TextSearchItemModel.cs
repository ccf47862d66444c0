/*
 * Tree-table model behind the assistant's text search, with a Name and a Type column. Find trims
 * and lowercases the search text, and on first use builds one node snapshot per category, sorted
 * smallest first. It then scans the selectable items, splitting matches into those that start with
 * the text and those that only contain it. Each group is deduplicated and sorted by key, and the
 * start matches are shown first as flat root nodes. Clear releases the categories, cached nodes,
 * scope and view.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using Common = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia.Common;


namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  /// <summary>
  /// Verwaltet Kategorien und Eintragung
  /// </summary>
  internal class TextSearchItemModel : VirtualTreeTableModel
  {
    public TextSearchItemModel(List<IInputAssistantCategory> categories, InputAssistantScope assistantScope,
      TreeTableView view)
    {
      _categories = categories;
      _assistantScope = assistantScope;
      _view = view;

      {
        string stColumnName = "Name";
        // The renderer reads _stFindWhat through the lambda, so it always sees the latest search
        // text set by Find or FilterChanged.
        AddColumn(stColumnName, HorizontalAlignment.Left, 
          new InputAssistantItemRenderer(() => _stFindWhat),
          TextBoxTreeTableViewEditor.TextBox, false);
      }

      {
        string stColumnName = "Type";
        AddColumn(stColumnName, HorizontalAlignment.Left, 
          new ItalicTextItemRenderer(_view),
          TextBoxTreeTableViewEditor.TextBox, false);
      }
    }

    public void Initialize()
    {
      // Integer division splits the width minus 10 in a three-to-one ratio, e.g. width 413 gives
      // 403/4 = 100, so the columns get 300 and 100.
      _view.Columns[0].Width = (_view.Width - 10) / 4 * 3;
      _view.Columns[1].Width = (_view.Width - 10) / 4;
    }

    public void Clear()
    {
      SetRootNodes(null);

      _categories.Clear();

      if (_categoryNodes != null)
        _categoryNodes.Clear();

      _assistantScope = null;
      _view = null;
    }

    public int Find(string stFindWhat, InputAssistantDialog.TextSearchFilterItem tsfi, out bool bStopped)
    {
      bStopped = false;
      _stFindWhat = stFindWhat.Trim();
      _stFindWhat = _stFindWhat.ToLowerInvariant();

      // Results are cleared before every search, so an empty or aborted search leaves the view
      // empty.
      SetRootNodes(null);

      if (_stFindWhat.Length == 0)
      {
        return 0;
      }
      
      // Snapshots are built once and then reused, so later searches do not see items added to
      // categories afterward.
      if (_categoryNodes == null)
      {
        BuildNodeList();
      }
      
      // A null category searches all categories; otherwise only nodes of that category are
      // scanned.
      IInputAssistantCategory theCategory = tsfi.Category;

      // Nachsortieren
      SortedList<string, TextSearchItemNode> listTextStart = new SortedList<string, TextSearchItemNode>();
      SortedList<string, TextSearchItemNode> listTextContains = new SortedList<string, TextSearchItemNode>();

      const int maxNumberOfResults = 1000;

      foreach (TextSearchCategorieNodes categoryNodes in _categoryNodes)
      {
        foreach (TextSearchItemNode node in categoryNodes.Nodes)
        {
          // Wenn nur die angezeigten Elemente durchsucht werden sollen, wird die Schleife ausgeführt
          if ((theCategory == null) || (node.Category == theCategory))
          {
            IInputAssistantItem item = node.Item;

            IPreCompileContext pcc = null;
            if (node.Item is IInputAssistantItem4)
              pcc = ((IInputAssistantItem4)node.Item).PreCompileContext;

            string stItemName = item.Name.ToLowerInvariant();

            IInputAssistantItem5 item5 = item as IInputAssistantItem5;
            // Namespaced items are matched by their full name, e.g. namespace "Lib" and item "Var"
            // give "lib.var".
            if (item5 != null && !string.IsNullOrEmpty(item5.Namespace))
              stItemName = item5.Namespace.ToLowerInvariant() + "." + stItemName;

            string stKey = Common.GetKey(stItemName, pcc);
            // Non-selectable items are neither matched nor counted toward the limit.
            if (item.Selectable)
            {
              if (stItemName.StartsWith(_stFindWhat))
              {
                if (!listTextStart.Keys.Contains(stKey))
                {
                  // SortedList.Add would throw on a repeated key, so the Contains check keeps only
                  // the first node per key.
                  listTextStart.Add(stKey, node); // does not create duplicates!
                }
              }
              else if (stItemName.IndexOf(_stFindWhat) >= 0)
              {
                if (!listTextContains.Keys.Contains(stKey))
                {
                  listTextContains.Add(stKey, node); // does not create duplicates!
                }
              }

              // Abbruch nach 1000 Fundstellen
              int numberOfResults = listTextStart.Count + listTextContains.Count;
              // At 1000 matches, the search stops and returns the count without setting root
              // nodes, so the view stays empty and bStopped tells the caller.
              if (numberOfResults >= maxNumberOfResults)
              {
                bStopped = true;
                return numberOfResults;
              }
            }
          }
        }
      }
      
      // Start matches fill the front of the array and contain matches follow, each group in key
      // order.
      TextSearchItemNode[] itemNodes = new TextSearchItemNode[listTextStart.Count + listTextContains.Count];
      listTextStart.Values.CopyTo(itemNodes, 0);
      listTextContains.Values.CopyTo(itemNodes, listTextStart.Count);
      ITreeTableNode[] nodeList = itemNodes;

      SetRootNodes(nodeList);

      return itemNodes.Length;
    }

    /// <summary>
    /// Only updates the text that the name renderer uses; no search runs and 0 is always returned.
    /// </summary>
    public int FilterChanged(string stFindWhat, InputAssistantDialog.TextSearchFilterItem tsfi)
    {
      _stFindWhat = stFindWhat.Trim();
      _stFindWhat = _stFindWhat.ToLowerInvariant();

      return 0;
    }

    private void BuildNodeList()
    {
      _categoryNodes = new List<TextSearchCategorieNodes>();

      foreach (IInputAssistantCategory category in _categories)
      {
        if (category is IBuidInInputAssistantCategory)
          ((IBuidInInputAssistantCategory)category).AssistantScope = _assistantScope;

        // Categories that return no items are left out, so Find and the sort never see a null
        // Nodes array.
        TextSearchCategorieNodes node = new TextSearchCategorieNodes(category, _assistantScope.ProjectHandle, _assistantScope.ObjectGuid);
        if (node.Nodes != null)
          _categoryNodes.Add(node);
      }
      
      // Sorting by item count means that smaller categories are scanned first, which shapes which
      // items are found before the limit is hit.
      _categoryNodes.Sort(CompareCategoryNodes);
    }

    // Kategorien mit weniger Einträgen werden zuerst durchsucht
    private static int CompareCategoryNodes(TextSearchCategorieNodes tscn1, TextSearchCategorieNodes tscn2)
    {
      // Compares by item count only, so categories of equal size keep no defined order relative to
      // each other.
      int numberOfItems = tscn1.Nodes.Length;
      int numberOfItems2 = tscn2.Nodes.Length;

      if (numberOfItems == numberOfItems2)
        return 0;
      if (numberOfItems > numberOfItems2)
        return 1;
      return -1;
    }

    TreeTableView _view;
    List<TextSearchCategorieNodes> _categoryNodes;
    List<IInputAssistantCategory> _categories;
    InputAssistantScope _assistantScope;
    string _stFindWhat = string.Empty;
  }
}
