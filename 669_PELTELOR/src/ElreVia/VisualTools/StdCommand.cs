/*
 * A standard command whose command type GUID is read from the TypeGuidAttribute of its runtime
 * class.
 */
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using System;

namespace PELTELOR.ElreVia.VisualTools
{
  public class StdCommand : StdCommandBase
  {
    protected override Guid CommandTypeGuid
    {
      get
      {
        return Core.Components.TypeGuidAttribute.FromObject(this).Guid;
      }
    }
  }
}
