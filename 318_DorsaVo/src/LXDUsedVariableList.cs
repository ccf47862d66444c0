namespace DorsaVo
{
  /// <summary>
  /// Variables used in a function block diagram; its children are read and written as plain elements.
  /// </summary>
  public class LXDUsedVariableList : LXDElement
  {
    public const string LXD_USEDVARIABLELIST = "UsedVariableList";

    public LXDUsedVariableList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_USEDVARIABLELIST;
    }
  }
}
