/*
 * Exposes an IPropertyViewObjectWrapper through the IPropertyObjectWrapper interface. Both
 * properties and both conversions read from, write to or call the wrapped instance directly, and
 * this class keeps no state of its own.
 */
using System.Collections;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView.Controls;

namespace PELTELOR.ElreVia.PropertyView2
{ 
  public class GenericPropertyViewToObjectWrapper : IPropertyObjectWrapper
  {
    private readonly IPropertyViewObjectWrapper _wrapper;

    public GenericPropertyViewToObjectWrapper(IPropertyViewObjectWrapper wrapper)
    {
      _wrapper = wrapper;
    }

    public ArrayList ArrayListObject
    {
      get { return _wrapper.ArrayListObject; }
      set { _wrapper.ArrayListObject = value; }
    }

    public object StandardObject
    {
      get { return _wrapper.StandardObject; }
      set { _wrapper.StandardObject = value; }
    }
    
    public object ConvertToStandardObject(ArrayList arrayObject)
    {
      return _wrapper.ConvertToStandardObject(arrayObject);
    }

    public ArrayList ConvertToArrayObject(object standardObject)
    {
      return _wrapper.ConvertToArrayObject(standardObject);
    }
  }
}
