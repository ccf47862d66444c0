/*
 * A flat, read-only row of the search result that pairs one assistant item with its category. It
 * has no parent and no children. Column 0 yields the item object itself for the name renderer, and
 * column 1 yields its type text.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
  /// <summary>
  /// Knapp einen Assistenten Eintrag und dessen Kategorie
  /// </summary>
  internal class TextSearchItemNode : ITreeTableNode
  {
    private const int COLUMNINDEX_NAME = 0;
    private const int COLUMNINDEX_TYPE = 1;

    public IInputAssistantItem Item => _item;
    public IInputAssistantCategory Category => _category;

    public bool HasChildren => false;

    public int ChildCount => 0;

    /// <summary>
    /// Always returns null.
    /// </summary>
    public ITreeTableNode Parent => null;

    public TextSearchItemNode(IInputAssistantItem item, IInputAssistantCategory category)
    {
      // Both arguments are required because Find reads the item's name and compares the category
      // of every node.
      if (item == null)
        throw new System.ArgumentNullException("item");
      if (category == null)
        throw new System.ArgumentNullException("category");

      _item = item;
      _category = category;
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case COLUMNINDEX_NAME:
          return _item;
        case COLUMNINDEX_TYPE:
          // A null or empty type is shown as an empty string, never null.
          if (!string.IsNullOrEmpty(_item.Type))
            return _item.Type;
          return string.Empty;
        default:
          // Only the name and type columns exist, and any other index throws.
          throw new System.ArgumentOutOfRangeException("nColumnIndex");
      }
    }

    public void SetValue(int nColumnIndex, object value)
    {
      // Every write throws, which matches IsEditable returning false for all columns.
      throw new System.InvalidOperationException();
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
      return null; // Nodes haben keine Kinder
    }

    public bool IsEditable(int nColumnIndex)
    {
      return false;
    }

    IInputAssistantItem _item;
    IInputAssistantCategory _category;
  }
}
