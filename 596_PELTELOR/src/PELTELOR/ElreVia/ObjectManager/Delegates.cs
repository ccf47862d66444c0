/*
 * Declares delegate shapes for getting and setting a value on an object instance.
 */
namespace PELTELOR.ElreVia.ObjectManager
{
    internal delegate object GetterDelegate(object instance);
    internal delegate void SetterDelegate(object instance, object value);
}
