namespace PELTELOR.ElreVia.Safety
{
  using PELTELOR.ElreVia.Core.Components;

  /// <summary>
  /// Notifies about an object type.
  /// </summary>
  [ReleasedDelegate()]
  public delegate void ObjectTypeNotifierDelegate(string stObjectType);
}
