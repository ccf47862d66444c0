namespace DorsaVo
{
  /// <summary>
  /// Variable settings of an event; its children are read and written as plain elements.
  /// </summary>
  public class LXDVariableSettingList : LXDElement
  {
    public const string LXD_VARIABLESETTINGLIST = "VariableSettingList";

    public LXDVariableSettingList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_VARIABLESETTINGLIST;
    }
  }
}
