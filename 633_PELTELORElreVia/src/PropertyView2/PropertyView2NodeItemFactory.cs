/*
 * Factory that returns a fresh PropertyViewNode or PropertyViewItem on each call and holds no
 * state.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.PropertyView2
{
  [TypeGuid("{212ab25e-48d2-45f1-9038-dc04b684fed9}")]
  public sealed class PropertyView2NodeItemFactory : IPropertyView2NodeItemFactory
  {
    public IPropertyViewNode CreatePropertyViewNode()
    {
      return new PropertyViewNode();
    }

    public IPropertyViewItem CreatePropertyViewItem()
    {
      return new PropertyViewItem();
    }
  }
}
