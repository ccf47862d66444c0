namespace DorsaVo
{
  /// <summary>
  /// System blocks used in a function block diagram; its children are read and written as plain elements.
  /// </summary>
  public class LXDUsedSystemBlockList : LXDElement
  {
    public const string LXD_USEDSYSTEMBLOCKLIST = "UsedSystemBlockList";

    public LXDUsedSystemBlockList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_USEDSYSTEMBLOCKLIST;
    }
  }
}
