/*
 * Tests the message view inside the test host. ShowInView opens the view through the host frame,
 * adds a message under the compiler category and pumps the Windows message loop until a row with
 * the expected label appears. The tests then check the toolbar's error counter, the command that
 * opens the view, category tracking after the handle is recreated, and going from a library
 * message to its object in the library manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MessageView;
using Moq;
using Xunit;

namespace MessageView.Tests
{
   public class MessageViewTests
   {
      /// <summary>
      /// Minimal message: the two-argument form leaves ProjectHandle at -1 and ObjectGuid empty, so
      /// the message points at no object, while the four-argument form ties it to an object in a
      /// project.
      /// </summary>
      private class BuildMessage : IMessage
      {
         public BuildMessage(Severity severity, string stText) { Severity = severity; Text = stText; }
         public BuildMessage(Severity severity, string stText, int nProjectHandle, Guid objectGuid) : this(severity, stText) { ProjectHandle = nProjectHandle; ObjectGuid = objectGuid; }
         public int ProjectHandle { get; } = -1;
         public Guid ObjectGuid { get; }
         public long Position => -1;
         public short PositionOffset => 0;
         public short Length => 0;
         public Severity Severity { get; }
         public string Text { get; }
      }

      /// <summary>
      /// A category other than the compiler category used by ShowInView, so a message under it
      /// brings a new entry into the view's category list.
      /// </summary>
      [TypeGuid("{6E0B3F52-8C1D-4A7E-9B24-3D5F1A0C8E71}")]
      private class ExportMessageCategory : IMessageCategory
      {
         public string Text => "Export";
         public Icon Icon => null;
      }

      /// <summary>A view whose handle is made again, as when the view is docked elsewhere.</summary>
      private class RedockedMessageView : PELTELOR.ElreVia.MessageView.MessageView
      {
         /// <summary>
         /// RecreateHandle destroys the window handle and creates it again, as a redock does.
         /// </summary>
         public void Redock() => RecreateHandle();
      }

      /// <summary>
      /// Depth-first, pre-order: each child comes before its own descendants, so the result holds
      /// every nested control, not just direct children.
      /// </summary>
      private static IEnumerable<Control> AllControls(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

      /// <summary>Adds the message to the storage and waits until the opened view's list shows it.</summary>
      private static TreeTableView ShowInView(IMessage message, string stShownText)
      {
         IFrame frame = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Frame;
         IView view = frame.OpenView(MessageViewFactory.TypeGuid, null);
         ComponentManager.Singleton.GetSystemInstance<IMessageStorage3>().AddMessage(new CompilerMessageCategory(), message);

         // the view takes the queued messages on its timer
         TreeTableView table = null;
         Stopwatch watch = Stopwatch.StartNew();
         // Polls for up to five seconds. DoEvents lets the view's timer run on this thread, and
         // the search is repeated after each pass because the table or its rows may appear later.
         // If nothing matches in time, table stays null and the assertion fails.
         while (table == null && watch.ElapsedMilliseconds < 5000)
         {
            Application.DoEvents();
            // Column 0 of each row holds icon-and-label cell data, and the row is matched by exact
            // label text.
            table = AllControls(view.Control).OfType<TreeTableView>().FirstOrDefault(t => t.Nodes.Cast<TreeTableViewNode>().Any(n => ((IconLabelTreeTableViewCellData)t.GetModelNode(n).GetValue(0)).Label.Equals(stShownText)));
         }
         Assert.NotNull(table);
         return table;
      }

      [Fact]
      public void MessageAddedToTheStorageShowsInTheOpenedView()
      {
         // The frame caches views per factory guid, so ShowInView finds this same view.
         IView view = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Frame.OpenView(MessageViewFactory.TypeGuid, null);
         // The line break in the message text is expected to show as a single space in the row's
         // label.
         TreeTableView table = ShowInView(new BuildMessage(Severity.Error, "Missing\r\nsemicolon"), "Missing semicolon");

         // The view's single toolbar carries a counter whose text ends in " Error(s)".
         Assert.Contains(AllControls(view.Control).OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>(), item => item.Text.EndsWith(" Error(s)"));
      }

      [Fact]
      public void ViewMessagesCommandOpensAndActivatesTheView()
      {
         var command = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.IStandardCommand>(new Guid("{AC4E98FE-8FF9-4055-8002-93A451800BAC}"));
         IFrame frame = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Frame;

         // The command is created by its guid. Its batch form is the words view messages, and
         // running it with no arguments must leave exactly one message view, which is also the
         // active view.
         Assert.Equal(new[] { "view", "messages" }, command.BatchCommand);
         command.ExecuteBatch(new string[0]);

         Assert.IsType<PELTELOR.ElreVia.MessageView.MessageView>(frame.ActiveView);
         Assert.Same(frame.ActiveView, frame.GetViews(MessageViewFactory.TypeGuid).Single());
      }

      [Fact]
      public void ViewWhoseHandleWasMadeAgainListsANewCategory()
      {
         var view = new RedockedMessageView();
         view.CreateControl();
         view.Redock();
         // The count is taken after the redock, so it reflects the recreated view. A message under
         // a new category must then add exactly one entry.
         ToolStripComboBox categories = AllControls(view).OfType<ToolStrip>().Single().Items.OfType<ToolStripComboBox>().Single();
         int nBefore = categories.Items.Count;

         ComponentManager.Singleton.GetSystemInstance<IMessageStorage3>().AddMessage(new ExportMessageCategory(), new BuildMessage(Severity.Warning, "Export skipped"));

         Assert.Equal(nBefore + 1, categories.Items.Count);
      }
   

      [Fact]
      public void GoToSourceOfACompiledLibraryMessageSelectsItsObjectInTheLibraryManager()
      {
         const string stLibraryPath = "/libraries/Util.compiled-library";
         var objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         var projects = (TestProjectManager)ComponentManager.Singleton.GetSystemInstance<IProjectManager>();
         var frame = (TestFrame)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Frame;

         // the primary project holds a top-level library manager that references the compiled library
         int nPrimary = objectManager.LoadProject(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project/>")), "Primary", null);
         var libraryItem = new Mock<ILibManItem>();
         libraryItem.Setup(i => i.FileReference.RelativePath).Returns(stLibraryPath);
         var libMan = new Mock<ILibManObject>();
         libMan.Setup(l => l.GetAllLibraries(It.IsAny<bool>())).Returns(new[] { libraryItem.Object });
         Guid libManGuid = objectManager.AddObject(nPrimary, Guid.Empty, Guid.NewGuid(), libMan.Object, "Library Manager", -1);
         // the compiled library is opened as a project of its own; the message names a POU in it
         int nLibrary = objectManager.LoadProject(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<Project/>")), "Util", null);
         Guid pouGuid = objectManager.AddObject(nLibrary, Guid.Empty, Guid.NewGuid(), new Mock<IObject>().Object, "Helper", -1);

         // The library project's Path equals the library item's relative path, and it carries the
         // compiled-library attribute. This lets it match the library manager's entry in the
         // primary project.
         var primary = new Mock<IProject>();
         primary.Setup(p => p.Handle).Returns(nPrimary);
         var library = new Mock<IProject>();
         library.Setup(p => p.Handle).Returns(nLibrary);
         library.Setup(p => p.Path).Returns(stLibraryPath);
         library.Setup(p => p.HasAttribute(ProjectAttributes.CompiledLibrary)).Returns(true);
         projects.PrimaryProject = primary.Object;
         projects.Opened.AddRange(new[] { primary.Object, library.Object });
         // An empty view factory manager double. The only editor the frame opens is the library
         // manager's, keyed by its object guid.
         frame.ViewFactoryManager = new Mock<IViewFactoryManager>().Object;
         var libManEditor = new Mock<ILibManEditor2>();
         frame.Editors[libManGuid] = libManEditor.Object;

         TreeTableView table = ShowInView(new BuildMessage(Severity.Error, "Unknown type in library", nLibrary, pouGuid), "Unknown type in library");
         // Focusing the row makes it the current message for the go-to-source command, which is
         // created by its guid and run in batch form with no arguments.
         table.Nodes.Cast<TreeTableViewNode>().Single(n => ((IconLabelTreeTableViewCellData)table.GetModelNode(n).GetValue(0)).Label.Equals("Unknown type in library")).Focus(0);
         ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.IStandardCommand>(new Guid("{15D4C1AB-A1F4-44f4-BB71-A46B8B7355DB}")).ExecuteBatch(new string[0]);

         // The editor must be asked exactly once to select the POU, using the library project's
         // handle and the POU's guid.
         libManEditor.Verify(e => e.SelectObject(nLibrary, pouGuid), Times.Once());
      }
   }
}
