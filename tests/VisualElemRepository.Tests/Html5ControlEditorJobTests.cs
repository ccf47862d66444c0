using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _3S.Html5ControlEditor.Editor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.Html5ControlEditor;
using PELTELOR.Html5ControlEditor.Commands;
using Xunit;

namespace VisualElemRepository.Tests
{
   public class Html5ControlEditorJobTests
   {
      static Html5ControlEditorJobTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(Html5ControlEditorJobTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The editor's job on the control made for the try (Data/control.xml with its texts Data/ControlTexts.csv, the
      /// README's example): opened in the main form as its /open switch opens it, it shows the control's name and
      /// description; the description typed into the editor's general page is saved by the save command, and the saved
      /// file reads back with it. The data model keeps its texts in the host's primary project, which the test's host
      /// opens; the text list command (653) imports and exports them, run by its guid.
      /// </summary>
      [Fact]
      public void AControlOpenedInTheEditorIsChangedAndSavedByItsSaveCommand()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "html5control-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         try
         {
            string stControl = Path.Combine(stFolder, "control.xml");
            string stData = Path.Combine(Path.GetDirectoryName(typeof(Html5ControlEditorJobTests).Assembly.Location), "Data");
            File.Copy(Path.Combine(stData, "control.xml"), stControl);
            File.Copy(Path.Combine(stData, "ControlTexts.csv"), Path.Combine(stFolder, "ControlTexts.csv"));
            // The repository reads its sources once all system instances are there, as the host tells it at the
            // program's start.
            ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager>();
            var repository = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository>();
            if (repository.Sources == null)
            {
               ((ISystemInstanceRequiresInitialization)repository).OnAllSystemInstancesAvailable();
               ComponentManager.Singleton.GetSystemInstance<IEngine>().Initialize();
            }
            var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", stFolder);
            ProfileTestProjectManager.TestPrimaryProject = Moq.Mock.Of<IProject>(project => project.Handle == nProject);
            using (var form = new MainForm())
            {
               form.Show();
               Application.DoEvents();

               FileCommandHelper.OpenFile(form, stControl);

               Assert.NotNull(form.ControlAndModel);
               Control page = form.ControlAndModel.Control;
               Assert.Equal("Gauge", ((RichTextBox)page.Controls.Find("_rtbName", true).Single()).Text);
               var description = (RichTextBox)page.Controls.Find("_rtbDescription", true).Single();
               Assert.Equal("A round gauge", description.Text);
               // The localization page shows the control's texts, imported from ControlTexts.csv.
               var texts = ((Html5ControlEditorContent)page).LocalizationControl.Controls.OfType<TreeTableView>().Single().Model;
               Assert.Equal("Measurement", texts.GetRoot(0).GetValue(0));

               description.Text = "A round gauge with a red needle";
               Assert.True(form.ControlAndModel.Modified);
               new FileSaveCommand().Execute(form);

               Assert.False(form.ControlAndModel.Modified);
               Html5ControlDataModel saved = Html5ControlParser.ParseFileToDataModel(stControl, false);
               Assert.Equal("A round gauge with a red needle", saved.Description);
               Assert.Equal("Gauge", saved.Name);

               // File > Close: the editor hands its content a null model, and the control is closed.
               new FileCloseCommand().Execute(form);
               Assert.Null(form.ControlAndModel);
            }
         }
         finally
         {
            ProfileTestProjectManager.TestPrimaryProject = null;
            Directory.Delete(stFolder, true);
         }
      }
   }
}
