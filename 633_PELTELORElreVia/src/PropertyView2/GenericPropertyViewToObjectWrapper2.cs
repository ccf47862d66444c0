/*
 * Adds IsAllowedValueObject to the base wrapper by forwarding it to an
 * IPropertyViewObjectWrapper2.
 */
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2
{
  public class GenericPropertyViewToObjectWrapper2 : GenericPropertyViewToObjectWrapper, IPropertyObjectWrapper2
  {
    /// <summary>
    /// A second, more specific reference to the same object the base stores, needed because the
    /// base only knows the narrower interface.
    /// </summary>
    private readonly IPropertyViewObjectWrapper2 _wrapper2;

    public GenericPropertyViewToObjectWrapper2(IPropertyViewObjectWrapper2 wrapper) : base(wrapper)
    {
      _wrapper2 = wrapper;
    }

    public bool IsAllowedValueObject(object value)
    {
      return _wrapper2.IsAllowedValueObject(value);
    }
  }
}
