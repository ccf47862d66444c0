/*
 * Models an InvisibleConnector element whose only data is a Name attribute stored as a string. It
 * overrides neither IsAllowedChildType nor CreateChild, so child handling is left to the base
 * class.
 */
namespace DorsaVo
{
  public class LXDInvisibleConnector : LXDElement
  {
    public const string LXD_INVISIBLECONNECTOR = "InvisibleConnector";
    public const string LXD_NAME = "Name";

    public LXDInvisibleConnector(LXDElement parentLXDElement)
      : base (parentLXDElement)
    {
     _elementName = LXD_INVISIBLECONNECTOR ;
    }

    #region FB-Specific
    /// <summary>
    ///  connector name
    /// </summary>
    public string Name
    {
      get { return _attributes[LXD_NAME]; }
      set
      {
        // Null from the indexer means no Name yet, so it is added.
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
    #endregion // FB-specific
  }
}
//end of DorsaVo namespace
