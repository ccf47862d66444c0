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
            string stControl = CopyControlIntoHost(stFolder);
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

      /// <summary>
      /// File > New while the open control has unsaved changes: once the new control's dialog is confirmed, the
      /// editor asks to save the changes, as Open does; the user says Yes, so they are saved before the new control
      /// opens.
      /// </summary>
      [Fact]
      public void NewOnAModifiedControlAsksToSaveItFirst()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "html5control-" + Guid.NewGuid().ToString("N"));
         string stNewFolder = Directory.CreateDirectory(stFolder + "-new").FullName;
         Directory.CreateDirectory(stFolder);
         var engine = (IEngine2)ComponentManager.Singleton.GetSystemInstance<IEngine>();
         IMessageService previousMessages = engine.MessageService;
         var messages = new Moq.Mock<IMessageService>();
         messages.Setup(m => m.Prompt(Moq.It.IsAny<string>(), PromptChoice.YesNoCancel, Moq.It.IsAny<PromptResult>())).Returns(PromptResult.Yes);
         try
         {
            string stControl = CopyControlIntoHost(stFolder);
            engine.SetMessageService(messages.Object);
            using (var form = new MainForm())
            using (var timer = new Timer { Interval = 100 })
            {
               form.Show();
               FileCommandHelper.OpenFile(form, stControl);
               ((RichTextBox)form.ControlAndModel.Control.Controls.Find("_rtbDescription", true).Single()).Text = "A round gauge with a red needle";
               // The user fills in the new control's dialog and confirms it.
               timer.Tick += (sender, e) =>
               {
                  NewHtml5ControlDlg dlg = Application.OpenForms.OfType<NewHtml5ControlDlg>().FirstOrDefault();
                  if (dlg == null || !dlg.Visible)
                     return;
                  timer.Stop();
                  dlg.Controls.Find("_location", true).Single().Text = stNewFolder;
                  dlg.Controls.Find("_name", true).Single().Text = "Dial";
                  ((Button)dlg.Controls.Find("_ok", true).Single()).PerformClick();
               };
               timer.Start();

               new PELTELOR.Html5ControlEditor.Commands.FileNewCommand().Execute(form, null);

               messages.Verify(m => m.Prompt(Moq.It.IsAny<string>(), PromptChoice.YesNoCancel, Moq.It.IsAny<PromptResult>()), Moq.Times.Once());
               Assert.Equal("A round gauge with a red needle", Html5ControlParser.ParseFileToDataModel(stControl, false).Description);
               Assert.Equal(Path.Combine(stNewFolder, "Dial.html5control.xml"), ((Html5ControlAndModel)form.ControlAndModel).Path);
            }
         }
         finally
         {
            engine.SetMessageService(previousMessages);
            ProfileTestProjectManager.TestPrimaryProject = null;
            Directory.Delete(stFolder, true);
            Directory.Delete(stNewFolder, true);
         }
      }

      /// <summary>
      /// A recent file picked while the open control has unsaved changes: the editor asks to save them first; the
      /// user says Yes, so they are saved before the picked control opens.
      /// </summary>
      [Fact]
      public void ARecentFileOnAModifiedControlAsksToSaveItFirst()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "html5control-" + Guid.NewGuid().ToString("N"));
         Directory.CreateDirectory(stFolder);
         var engine = (IEngine2)ComponentManager.Singleton.GetSystemInstance<IEngine>();
         IMessageService previousMessages = engine.MessageService;
         var messages = new Moq.Mock<IMessageService>();
         messages.Setup(m => m.Prompt(Moq.It.IsAny<string>(), PromptChoice.YesNoCancel, Moq.It.IsAny<PromptResult>())).Returns(PromptResult.Yes);
         try
         {
            string stControl = CopyControlIntoHost(stFolder);
            string stOther = Path.Combine(stFolder, "other.xml");
            File.Copy(stControl, stOther);
            engine.SetMessageService(messages.Object);
            using (var form = new MainForm())
            {
               form.Show();
               FileCommandHelper.OpenFile(form, stControl);
               ((RichTextBox)form.ControlAndModel.Control.Controls.Find("_rtbDescription", true).Single()).Text = "A round gauge with a red needle";

               new FilePickListCommand().Execute(form, "1  " + stOther);

               Assert.Equal("A round gauge with a red needle", Html5ControlParser.ParseFileToDataModel(stControl, false).Description);
               Assert.Equal(stOther, ((Html5ControlAndModel)form.ControlAndModel).Path);
            }
         }
         finally
         {
            engine.SetMessageService(previousMessages);
            ProfileTestProjectManager.TestPrimaryProject = null;
            Directory.Delete(stFolder, true);
         }
      }

      /// <summary>
      /// Save As of a control whose wrapper the user has edited, into a new empty folder: the edited wrapper is
      /// copied there, not replaced by the editor's starter wrapper.
      /// </summary>
      [Fact]
      public void SaveAsIntoAnEmptyFolderTakesTheEditedWrapperAlong()
      {
         string stFolder = Path.Combine(Path.GetTempPath(), "html5control-" + Guid.NewGuid().ToString("N"));
         string stNewFolder = Directory.CreateDirectory(stFolder + "-new").FullName;
         Directory.CreateDirectory(stFolder);
         try
         {
            string stControl = CopyControlIntoHost(stFolder);
            File.WriteAllText(stControl, File.ReadAllText(stControl).Replace("gauge.js", "ElementWrapper.js"));
            File.WriteAllText(Path.Combine(stFolder, "ElementWrapper.js"), "var GaugeElementWrapper = function() { this.needle = 'red'; };");
            using (var form = new MainForm())
            {
               form.Show();
               FileCommandHelper.OpenFile(form, stControl);

               Assert.True(form.ControlAndModel.SaveAs(Path.Combine(stNewFolder, "control.xml")));

               Assert.Equal("var GaugeElementWrapper = function() { this.needle = 'red'; };", File.ReadAllText(Path.Combine(stNewFolder, "ElementWrapper.js")));
            }
         }
         finally
         {
            ProfileTestProjectManager.TestPrimaryProject = null;
            Directory.Delete(stFolder, true);
            Directory.Delete(stNewFolder, true);
         }
      }

      /// <summary>
      /// Copies the control made for the try (Data/control.xml with its texts Data/ControlTexts.csv) into the folder,
      /// and readies the host there. Returns the copied control's path.
      /// </summary>
      private static string CopyControlIntoHost(string stFolder)
      {
         string stControl = Path.Combine(stFolder, "control.xml");
         string stData = Path.Combine(Path.GetDirectoryName(typeof(Html5ControlEditorJobTests).Assembly.Location), "Data");
         File.Copy(Path.Combine(stData, "control.xml"), stControl);
         File.Copy(Path.Combine(stData, "ControlTexts.csv"), Path.Combine(stFolder, "ControlTexts.csv"));
         ReadyHost(stFolder);
         return stControl;
      }

      /// <summary>
      /// Readies the host as the program's start does: the repository reads its sources once all system instances are
      /// there, as the host tells it, the engine starts, and a primary project is loaded in the folder.
      /// </summary>
      internal static void ReadyHost(string stFolder)
      {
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
      }
   }
}
