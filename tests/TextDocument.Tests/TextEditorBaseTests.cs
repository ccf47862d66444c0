/*
 * Checks the go-to-line command, created by the component manager from its type guid, and then
 * drives its dialog directly. The batch form needs exactly one argument. The dialog's OK button is
 * enabled only while the text box holds a number from 1 up to the line count given to Initialize.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextEditorBase;
using Xunit;

namespace TextDocument.Tests
{
   public class TextEditorBaseTests
   {
      [Fact]
      public void GoToLineTakesOneLineNumberWithinTheDocument()
      {
         // The "text gotoline" command as the host's command manager creates it.
         var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{DFBFD10A-9D9C-4aff-A296-E7D3BDF07193}"));
         // The batch name is given as two words, and the argument count is checked against exactly
         // one, both below it and above it.
         Assert.Equal(new[] { "text", "gotoline" }, command.BatchCommand);
         Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new string[0]));
         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "1", "2" }));
         Assert.False(command.Enabled);

         // Its dialog offers the caret line and accepts only lines 1 to the line count.
         using (var dialog = new GoToLineDialog())
         {
            dialog.Initialize(4, 10);
            dialog.Show();
            TextBox box = dialog.Controls.OfType<TextBox>().Single();
            Button ok = dialog.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK);
            Assert.Equal("4", box.Text);
            box.Text = "11";
            Assert.False(ok.Enabled);
            box.Text = "x";
            Assert.False(ok.Enabled);
            box.Text = "7";
            Assert.True(ok.Enabled);
            Assert.Equal(7, dialog.Line);
         }
      }
   }
}
