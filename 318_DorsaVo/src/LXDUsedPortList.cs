namespace DorsaVo
{
  /// <summary>
  /// Ports used in a function block diagram; its children are read and written as plain elements.
  /// </summary>
  public class LXDUsedPortList : LXDElement
  {
    public const string LXD_USEDPORTLIST = "UsedPortList";

    public LXDUsedPortList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_USEDPORTLIST;
    }
  }
}
