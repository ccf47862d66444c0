using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.Html5ControlEditor;
using VisualStyles.Tests;
using Xunit;

namespace VisualElemRepository.Tests
{
   public class Html5ControlEditorTests
   {
      /// <summary>The main form asks the host for plug-ins: the host looks for them beside the tests, as the repository's
      /// tests (which may run after this one) need.</summary>
      static Html5ControlEditorTests()
      {
         PELTELOR.ElreVia.Core.Components.ComponentManager.SetRootFolder(System.IO.Path.GetDirectoryName(typeof(Html5ControlEditorTests).Assembly.Location));
         PELTELOR.ElreVia.Core.Components.ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The HTML5 control editor's main form starts with its name and the menu its commands make.</summary>
      [Fact]
      public void TheHtml5ControlEditorsMainFormStartsWithItsCommands()
      {
         using (var form = new MainForm())
         {
            form.Show();
            Application.DoEvents();
            Assert.Equal("Html5ControlEditor", form.Text);
            Assert.NotEmpty(form.MenuBar.Items);
         }
      }

      /// <summary>
      /// The editor starts as the README command starts it (its profile beside the exe): its main window appears and
      /// it still runs after the library manager's first idle.
      /// </summary>
      [Fact]
      public void TheHtml5ControlEditorStartsFromItsCommandAndKeepsRunning()
      {
         using (var program = new StartedProgram("505_PELTELOR", "Html5ControlEditor.exe", "--profile=Std"))
         {
            Assert.True(program.WaitForWindow("Html5ControlEditor", TimeSpan.FromSeconds(60)), program.Output.ToString());
            Thread.Sleep(5000);
            Assert.False(program.HasExited, program.Output.ToString());
            Assert.False(program.Shows("OK"), "the start-up shows an error box");
         }
      }
   }
}
