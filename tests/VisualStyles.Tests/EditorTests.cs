using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.VisualStylesEditor;
using PELTELOR.VisualStylesEditor.Commands;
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

      /// <summary>
      /// File > New: its dialog, answered with a folder and a name, makes the new style the form's document; the save
      /// command writes it, and the styles repository reads the written file back.
      /// </summary>
      [Fact]
      public void ANewStyleFromFileNewIsTheDocumentAndIsSavedToAFileTheRepositoryReads()
      {
         // The dialog lists the installed styles as base styles.
         var repository = VisualStylesTests.StartedRepository();
         string stFolder = Path.Combine(Path.GetTempPath(), "newstyle-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         try
         {
            using (var form = new MainForm())
            using (var answer = new System.Windows.Forms.Timer { Interval = 100 })
            {
               form.Show();
               Application.DoEvents();
               answer.Tick += (sender, e) =>
               {
                  NewStyleDlg dlg = Application.OpenForms.OfType<NewStyleDlg>().FirstOrDefault(f => f.Visible);
                  if (dlg == null)
                     return;
                  answer.Stop();
                  dlg.Controls.Find("_location", true).Single().Text = stFolder;
                  dlg.Controls.Find("_name", true).Single().Text = "Green";
                  ((Button)dlg.Controls.Find("_ok", true).Single()).PerformClick();
               };
               answer.Start();
               var command = new FileNewCommand();

               command.Execute(form, command.GetArgsForInteractiveCall(form));

               Assert.NotNull(form.ControlAndModel);
               Assert.Equal("Green.visustyle.xml* - Visual Styles Editor", form.Text);
               new FileSaveCommand().Execute(form);
               Assert.False(form.ControlAndModel.Modified);
            }
            IVisualizationStyle style = repository.CreateVisualizationStyle(Path.Combine(stFolder, "Green.visustyle.xml"));
            Assert.Equal("Green", style.Identification.Name);
         }
         finally
         {
            Directory.Delete(stFolder, true);
         }
      }
   }
}
