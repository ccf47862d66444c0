/*
 * Plain settable data holders for frame switch settings; ScriptInputActionFactory fills the local
 * one with a frame element's identification and index, and the global one by assign type.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
  using System;
  using PELTELOR.ElreVia.VisualElem;

#pragma warning disable 1591
  public class LocalFrameSelectionChange : ILocalFrameSelectionChange
  {
    public Guid FrameElement { get; set; }

    public int SelectedIndex { get; set; }
  }

  public class GlobalFrameSelectionChange : IGlobalFrameSelectionChange
  {
    public GlobalAssignType Type { get; set; }

    public string AssignDirectly { get; set; }

    public string AssignExpression { get; set; }

    public string IndexExpression { get; set; }
  }
#pragma warning restore 1591
}
