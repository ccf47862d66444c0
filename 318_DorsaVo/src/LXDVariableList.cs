using System;

namespace DorsaVo
{
  /// <summary>
  /// List of the IEC 61131 variables of an application or a function block diagram.
  /// </summary>
  public class LXDVariableList : LXDElement
  {
    public const string LXD_VARIABLELIST = "VariableList";

    protected override bool IsAllowedChildType(Type typeOfChild)
    {
      return typeOfChild == typeof(LXDIEC1131Variable);
    }

    public LXDVariableList(LXDElement parentLXDElement)
      : base(parentLXDElement)
    {
      _elementName = LXD_VARIABLELIST;
    }

    internal override LXDElement CreateChild(string childElementName)
    {
      if (childElementName == LXDIEC1131Variable.LXD_IEC1131VARIABLE)
      {
        return new LXDIEC1131Variable(this);
      }
      return base.CreateChild(childElementName);
    }
  }
}
