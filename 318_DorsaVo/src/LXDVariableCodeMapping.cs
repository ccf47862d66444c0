namespace DorsaVo
{
  /// <summary>
  /// Code mapping of an IEC 61131 variable; its attributes and children are read and written as plain elements.
  /// </summary>
  public class LXDVariableCodeMapping : LXDElement
  {
    public const string LXD_VARIABLECODEMAPPING = "VariableCodeMapping";

    public LXDVariableCodeMapping(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_VARIABLECODEMAPPING;
    }
  }
}
