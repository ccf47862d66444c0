/*
 * A label renderer that reads an int cell value as an index into a list of items copied at
 * construction, and shows that item's text.
 */
using System.Collections;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  public class FixedChoiceTreeTableViewRenderer : LabelTreeTableViewRenderer
  {
    private readonly LList<object> _items = new LList<object>();
    #region Constructors (1) 

    public FixedChoiceTreeTableViewRenderer(ICollection items)
      : base(false)
    {
      _items.Capacity = items.Count;
      foreach (object item in items)
      {
        _items.Add(item);
      }
    }

    #endregion Constructors

    #region Methods (1) 

    // Protected Methods (1) 

    protected override string ConvertToString(object value)
    {
      // Values that are not ints, or ints outside 0 to Count − 1, give null. For example, 3 with a
      // list of three items.
      if (value is int && ((int)value >= 0 && (int)value < _items.Count))
      {
        return base.ConvertToString(_items[(int)value]);
      }
      return null;
    }

    #endregion Methods
  }
}
