using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.MessageView;
using Xunit;

namespace MessageView.Tests
{
   public class MessageViewTests
   {
      private class BuildMessage : IMessage
      {
         public BuildMessage(Severity severity, string stText) { Severity = severity; Text = stText; }
         public int ProjectHandle => -1;
         public Guid ObjectGuid => Guid.Empty;
         public long Position => -1;
         public short PositionOffset => 0;
         public short Length => 0;
         public Severity Severity { get; }
         public string Text { get; }
      }

      private static IEnumerable<Control> AllControls(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

      [Fact]
      public void MessageAddedToTheStorageShowsInTheOpenedView()
      {
         IFrame frame = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Frame;
         IView view = frame.OpenView(MessageViewFactory.TypeGuid, null);
         IMessageStorage3 storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage3>();

         storage.AddMessage(new CompilerMessageCategory(), new BuildMessage(Severity.Error, "Missing\r\nsemicolon"));

         // the view takes the queued messages on its timer
         TreeTableView table = null;
         Stopwatch watch = Stopwatch.StartNew();
         while (table == null && watch.ElapsedMilliseconds < 5000)
         {
            Application.DoEvents();
            table = AllControls(view.Control).OfType<TreeTableView>().FirstOrDefault(t => t.Nodes.Count > 0);
         }

         Assert.NotNull(table);
         var cell = (IconLabelTreeTableViewCellData)table.GetModelNode(table.Nodes.Single()).GetValue(0);
         Assert.Equal("Missing semicolon", cell.Label);
         Assert.Contains(AllControls(view.Control).OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>(), item => item.Text == "1 Error(s)");
      }

      [Fact]
      public void ViewMessagesCommandOpensAndActivatesTheView()
      {
         var command = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.IStandardCommand>(new Guid("{AC4E98FE-8FF9-4055-8002-93A451800BAC}"));
         IFrame frame = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Frame;

         Assert.Equal(new[] { "view", "messages" }, command.BatchCommand);
         command.ExecuteBatch(new string[0]);

         Assert.IsType<PELTELOR.ElreVia.MessageView.MessageView>(frame.ActiveView);
         Assert.Same(frame.ActiveView, frame.GetViews(MessageViewFactory.TypeGuid).Single());
      }
   }
}
