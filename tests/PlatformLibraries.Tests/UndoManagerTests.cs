/*
 * Checks the undo manager that ObjectManager hands out for a loaded project: undoing and redoing
 * actions, dirty state relative to a save point, ActionUndone notifications, and what a compound
 * action holds when the history is cleared inside it. SetValueAction changes the first entry of a
 * shared list, so each step can be seen from outside.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace PlatformLibraries.Tests
{
   public class UndoManagerTests
   {
      /// <summary>
      /// Undo writes the old value and Redo the new one, each returning the value it wrote; Merge
      /// always refuses, so every added action stays a step of its own.
      /// </summary>
      private sealed class SetValueAction : IUndoableAction
      {
         private readonly List<int> _values;
         private readonly int _old, _new;

         public SetValueAction(List<int> values, int nOld, int nNew)
         {
            _values = values;
            _old = nOld;
            _new = nNew;
         }

         public string Description => "Set " + _new;
         public object Undo() { _values[0] = _old; return _old; }
         public object Redo() { _values[0] = _new; return _new; }
         public bool Merge(IUndoableAction action) => false;
      }

      /// <summary>
      /// xUnit makes a new instance of the class for each test, so this list starts empty in each.
      /// </summary>
      private readonly List<string> _events = new List<string>();

      private void OnUndone(object sender, UndoEventArgs e) => _events.Add("undone " + e.Action.Description);

      [Fact]
      public void AProjectsUndoManagerUndoesAndRedoesItsActionsAndNotifies()
      {
         // Referencing the type loads the UndoManager assembly into the process before the project
         // is loaded.
         typeof(PELTELOR.ElreVia.UndoManager.UndoManager).ToString();
         var om = new ObjectManager();
         // The project comes from a minimal XML text in memory; the returned handle selects that
         // project in the later calls.
         int nHandle = om.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile=\"p\"/>")), "p.project", Path.GetTempPath());
         IUndoManager undo = om.GetUndoManager(nHandle);
         // The same handle yields the same undo manager instance.
         Assert.Same(undo, om.GetUndoManager(nHandle));
         undo.ActionUndone += OnUndone;
         // The handler is added twice, yet one undo gives a single entry below and one removal
         // stops all notifications.
         undo.ActionUndone += OnUndone;

         var values = new List<int> { 1 };
         // The list is changed before AddAction records the step, as for an edit already carried
         // out.
         values[0] = 2;
         undo.AddAction(new SetValueAction(values, 1, 2));
         values[0] = 3;
         undo.AddAction(new SetValueAction(values, 2, 3));
         // The save point marks the state after both actions, value 3.
         undo.SetSavePoint();

         // Undo reverts "Set 3" and returns its old value 2; leaving the save point makes the
         // manager dirty.
         Assert.Equal(2, undo.Undo());
         Assert.Equal(2, values[0]);
         Assert.True(undo.Dirty);
         Assert.Equal("Set 3", undo.NextRedoAction);
         Assert.Equal(new[] { "undone Set 3" }, _events);

         Assert.Equal(3, undo.Redo());
         Assert.Equal(3, values[0]);
         // Redo reaches the save point again, so Dirty clears and nothing is left to redo.
         Assert.False(undo.Dirty);
         Assert.False(undo.CanRedo);

         undo.ActionUndone -= OnUndone;
         undo.Undo();
         // After the removal, the second undo, of "Set 3" again, adds no entry.
         Assert.Single(_events);
      }

      [Fact]
      public void AHistoryClearedWhileAGroupIsOpenTakesTheGroupsLaterActionsAsOneStep()
      {
         typeof(PELTELOR.ElreVia.UndoManager.UndoManager).ToString();
         var om = new ObjectManager();
         int nHandle = om.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile=\"p\"/>")), "p.project", Path.GetTempPath());
         IUndoManager undo = om.GetUndoManager(nHandle);
         var values = new List<int> { 1 };

         undo.BeginCompoundAction("Group");
         values[0] = 2;
         undo.AddAction(new SetValueAction(values, 1, 2));
         // Clearing inside the open group drops the first action, so the group ends up holding
         // only the second.
         undo.Clear();
         values[0] = 3;
         undo.AddAction(new SetValueAction(values, 2, 3));
         undo.EndCompoundAction();

         Assert.Equal("Group", undo.NextUndoAction);
         undo.Undo();
         // Undoing the group reverts only "Set 3" to 2; the value never returns to 1, and the
         // history is then empty.
         Assert.Equal(2, values[0]);
         Assert.False(undo.CanUndo);
      }
   }
}
