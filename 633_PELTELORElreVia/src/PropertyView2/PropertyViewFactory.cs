/*
 * View factory that creates a new PropertyView2 on each Create call. It supplies a name, a
 * description and an icon from the Strings resources, and LargeIcon reuses SmallIcon.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.PropertyView2
{
  [TypeGuid("{27714325-70fe-4311-a98c-f608f40ccebd}")]
  public sealed class PropertyViewFactory : IViewFactory
  {
    public string Description
    {
      get { return Strings.PropertyViewFactory_Description; }
    }

    public IView Create()
    {
      return new PropertyView2();
    }

    public string Name
    {
      get { return Strings.PropertyViewFactory_Name; }
    }
    
    public Icon SmallIcon
    {
      get { return Strings.PropertyViewSmall; }
    }
    
    public Icon LargeIcon
    {
      get { return SmallIcon; }
    }

    public static Guid TypeGuid
    {
      get
      {
        // Reads the Guid from the TypeGuid attribute on this class. Indexing [0] assumes the
        // attribute is present, which the declaration above guarantees.
        return ((TypeGuidAttribute)typeof(PropertyViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
      }
    }
  }
}
