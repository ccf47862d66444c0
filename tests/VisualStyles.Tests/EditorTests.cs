using System;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.VisualStylesEditor;
using Xunit;

namespace VisualStyles.Tests
{
   public class EditorTests
   {
      static EditorTests()
      {
         VisualStylesTests.UsePlugInsBesideTests();
      }

      [Fact]
      public void TheEditorsMainFormStartsWithItsCommands()
      {
         using (var form = new MainForm())
         {
            form.Show();
            Application.DoEvents();
            Assert.Equal("Visual Styles Editor", form.Text);
            Assert.NotEmpty(form.MenuBar.Items);
         }
      }

      /// <summary>
      /// The editor starts as the README command starts it (its profile beside the exe): its main window appears and
      /// it still runs after the library manager's first idle.
      /// </summary>
      [Fact]
      public void TheEditorStartsFromItsCommandAndKeepsRunning()
      {
         using (var program = new StartedProgram("669_PELTELOR", "VisualStylesEditor.exe", "--profile=Std"))
         {
            Assert.True(program.WaitForWindow("Visual Styles Editor", TimeSpan.FromSeconds(60)), program.Output.ToString());
            Thread.Sleep(5000);
            Assert.False(program.HasExited, program.Output.ToString());
            Assert.False(program.Shows("OK"), "the start-up shows an error box");
         }
      }
   }
}
