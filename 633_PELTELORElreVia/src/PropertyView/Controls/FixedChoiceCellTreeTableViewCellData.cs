/*
 * Holds a fixed-choice cell's data: an index into a list of choices copied at construction. The
 * text shown is the selected item's string, and comparisons use that text.
 */
using System.Collections;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  public class FixedChoiceCellTreeTableViewCellData : GenericCellTreeTableViewCellData
  {
    private readonly LList<object> _items = new LList<object>();

    public FixedChoiceCellTreeTableViewCellData(int selection, ICollection items)
    {
      Selection = selection;
      // The items are copied into this object's own list, so later changes to the passed
      // collection do not reach it.
      _items.Capacity = items.Count;
      foreach (object item in items)
      {
        _items.Add(item);
      }
    }

    public override GenericCellDataType Type
    {
      get { return GenericCellDataType.FixedChoice; }
    }

    public override string ToString() 
    {
      // A negative selection gives an empty string. An index past the end, or a null item, throws
      // inside the try block, and that also ends as an empty string.
      if (Selection < 0)
      {
        return string.Empty;
      }
      try
      {
        return _items[Selection].ToString();
      }
      catch
      {
      }
      return string.Empty;
    }

    public int Selection { get; }

    public IList Items
    {
      get
      {
        return _items;
      }
    }

    public override int CompareTo(object obj)
    {
      // Ordering goes by display text, compared as strings. A null obj throws.
      return ToString().CompareTo(obj.ToString());
    }
  }

}
