/*
 * Checks edit commands that the component manager creates from their type GUIDs. With a shown form
 * and a focused text box, Copy starts disabled on an empty selection and becomes enabled once
 * Select All selects the whole text. With nothing focused, Paste is disabled, hidden in context
 * menus and refuses batch calls.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.EditCommands;
using Xunit;

namespace EditCommands.Tests
{
   public class EditCommandsTests
   {
      /// <summary>
      /// The cast throws if the created instance is not a command; each command gets whatever host
      /// services the platform gives it.
      /// </summary>
      private static ICommand Create(Guid typeGuid) => (ICommand)ComponentManager.Singleton.CreateInstance(typeGuid);

      [Fact]
      public void EditCommandsActOnTheFocusedTextBox()
      {
         ICommand copy = Create(EditCopyCommand.Guid);
         ICommand selectAll = Create(EditSelectAllCommand.Guid);
         using (Form form = new Form())
         {
            TextBox box = new TextBox { Text = "axis 1" };
            form.Controls.Add(box);
            form.Show();
            box.Focus();
            // Processes the pending show and focus messages, so the commands can see which control
            // has focus.
            Application.DoEvents();
            // Starts with an empty selection, so Copy has nothing to act on until Select All runs.
            box.Select(0, 0);

            Assert.False(copy.Enabled);
            Assert.True(selectAll.Enabled);
            selectAll.ExecuteBatch(new string[0]);
            // "axis 1" has six characters, so the whole text is now selected.
            Assert.Equal(6, box.SelectionLength);
            Assert.True(copy.Enabled);
            Assert.Equal("Copy", copy.Name);
            // In a context menu a clipboard command shows while any command of its group is enabled.
            Assert.True(copy.IsVisible(true));
         }
      }

      [Fact]
      public void WithoutFocusOrFrameEditCommandsAreDisabledAndRefuseBatchCalls()
      {
         ICommand paste = Create(EditPasteCommand.Guid);

         Assert.False(paste.Enabled);
         Assert.False(paste.IsVisible(true));
         Assert.True(paste.IsVisible(false));
         // With one argument the call is refused as having too many arguments; the interactive
         // refusal below is only reached with no arguments.
         Assert.Throws<BatchTooManyArgumentsException>(() => paste.ExecuteBatch(new[] { "now" }));
         Assert.Throws<BatchInteractiveException>(() => paste.ExecuteBatch(new string[0]));
      }
   }
}
