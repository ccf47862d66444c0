/*
 * Context menu command that removes the latch variable column under the focused cell of the alarm
 * group editor. Visibility, enabling and the selected index each check that the frame's front
 * editor view is also the active view. The selected latch index comes from the focused table
 * column through the shared column lookup. Execution hands that index to the alarm group editor
 * controller.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
  /// <summary>
  /// Commands that removes a column from the editor. Only anther latch variable columns can be removed so far.
  /// </summary>
  [TypeGuid("{B418F669-2194-4F06-A388-A4B262893CD0}")]
  [AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_obj_alarm_group.htm")]
  internal sealed class RemoveLatchVarColumnCommand : AbstractContextMenuCommand
  {
    private static readonly string[] BATCH_COMMAND = { "AlarmConfig", "RemoveLatchVarColumn" };
    public override string[] BatchCommand => BATCH_COMMAND;

    public override string Description => Strings.RemoveLatchVarColumnCommandDescription;

    public override bool IsVisible(bool bContextMenu)
    {
      bool bIsVisible = false;
      if (bContextMenu)
      {
        // The entry appears only in the context menu, and only when the front editor is the active
        // view and is an alarm group editor.
        if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
          bIsVisible = APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView;
      }
      return bIsVisible;
    }

    public override bool Enabled
    {
      get
      {
        // Indices of 2 and below leave the command disabled, as does the -1 default.
        return GetSelectedLatchVarIndex() > 2;
      }
    }

    public override void ExecuteBatch(string[] arguments)
    {
      AlarmGroupObjectEditorController controller = AlarmConfigurationEditors.Common.Utils.GetAlarmGroupObjectEditorController();
      if (controller != null)
      {
        // The index is read again from the current focus at execution time, and the batch
        // arguments are not used; without a controller nothing happens.
        int index = GetSelectedLatchVarIndex();
        controller.RemoveLatchVariable(index);
      }
    }
    public override string Name => Strings.RemoveLatchVarColumnCommandName;

    public override Icon SmallIcon => AlarmConfigurationEditors.Common.Utils.GetIcon("RemoveLatchVarColumnSmall");

    private int GetSelectedLatchVarIndex()
    {
      int iIndexOfLatchVariable = -1;
      if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
      {
        AlarmGroupObjectEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront as AlarmGroupObjectEditorView;

        if (editorView != null)
        {
          // get the column of the focussed cell
          int iFocussedColumnIndex = editorView.FocussedTableColumnIndex;
          // The lookup's return value is ignored and the result is whatever it writes to its out
          // parameter; -1 remains only when no alarm group editor is in front and active.
          AlarmConfigurationEditors.Common.Utils.AlarmColumnLookup.IsLatchVariable(iFocussedColumnIndex, out iIndexOfLatchVariable);
        }
      }

      return iIndexOfLatchVariable;
    }
  }
}
