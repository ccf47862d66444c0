/*
 * Searches for a network item by id or by reference, within one network or within a whole
 * implementation object, and visits both network items and box trees. Find returns whether the
 * item was located. The properties expose the element, its parent and grandparent, its indexes in
 * them, and its network.
 */
namespace PELTELOR.ElreVia.Safety.NWLObject
{
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Log;
  using PELTELOR.ElreVia.Core.Components;

  [ReleasedInterface]
  public interface INWLElementExplorer : INWLItemVisitor2, IBoxTreeVisitor4
  {
    bool Find(long idToFind, INetwork inw);
    bool Find(long idToFind, INWLImplementationObject2 implObj);
    bool Find(INWLItem itemToFind, INetwork inw);
    bool Find(INWLItem itemToFind, INWLImplementationObject2 implObj);

    INWLItem Element {get;}
    INWLItem Parent {get;}
    INWLItem ParentParent {get;}
    int IndexInParent {get;}

    int IndexInParentParent {get;}

    INetwork Network {get;}
    int NetworkItemIndex {get;}
  }
}
