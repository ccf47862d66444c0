/*
 * Models a VisibleConnector element carrying a single Name attribute. Child handling is inherited
 * unchanged from LXDElement, since neither IsAllowedChildType nor CreateChild is overridden.
 */
namespace DorsaVo
{
  public class LXDVisibleConnector : LXDElement
  {
    public const string LXD_VISIBLECONNECTOR = "VisibleConnector";
    public const string LXD_NAME = "Name";

    public LXDVisibleConnector(LXDElement parentLXDElement)
      : base (parentLXDElement)
    {
     _elementName = LXD_VISIBLECONNECTOR ;
    }
    #region FB-Specific
    /// <summary>
    /// visible connector name
    /// </summary>
    public string Name
    {
      get { return _attributes[LXD_NAME]; }
      set
      {
        // Adds the Name attribute on first assignment and overwrites it afterwards.
        if (_attributes[LXD_NAME] == null)
        {
          _attributes.Add(LXD_NAME, value);
        }
        else
        {
          _attributes[LXD_NAME] = value;
        }
      }
    }
    #endregion
  }
  //end of class LXDVisibleConnector
}
//end of DorsaVo namespace
