/*
 * Declares three small contracts: a node with a string Id, a node that validates a column's text
 * and reports its data type, limits and start value, and an editor that refreshes everything and
 * exposes its base tree-table model.
 */
using System;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin
{
  internal interface IPeNode
  {
    System.String Id { get; }
  }

  internal interface IPeNodeWithErrorHandling
  {
    System.Boolean ValidateInput(System.Int32 nColumnIndex, System.String text, out System.String errorText);

    System.Boolean GetLimits(System.Int32 nColumnIndex, out System.String dataType, out System.String min, out System.String max, out System.String startValue);
  }
}

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor
{
  internal interface IPeEditor
  {
    void UpdateAll();

    PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel BaseModel { get; }
  }
}
