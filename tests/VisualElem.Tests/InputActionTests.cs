using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;
using PELTELOR.ElreVia.XmlArchive;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>The element model's input actions, created by the host's component manager.</summary>
   public class InputActionTests
   {
      private static readonly Guid ChangeVisuInputActionFactoryGuid = new Guid("{63A2CC67-9085-41BD-BF46-97F0908EFD56}");
      private static readonly Guid OpenDialogInputActionFactoryGuid = new Guid("{35D45270-C5A5-44ff-9FD4-2D336919356A}");

      static InputActionTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InputActionTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// The change-visualization action's creator (the factory the host creates by its type guid, as the script driver
      /// uses it) makes an action that shows the visualization an expression names; the action, saved with the project
      /// archive and read back, still gives that expression as its ST snippet (an expression, not a statement).
      /// </summary>
      [Fact]
      public void TheChangeVisuActionOfTheCreatorIsSavedAndReadBackWithItsExpression()
      {
         var creator = (IChangeVisuInputActionCreator)ComponentManager.Singleton.CreateInstance(ChangeVisuInputActionFactoryGuid);
         creator.Type = ChangeType.AssignExpression;
         creator.AssignExpression = "PLC_PRG.stVisu";
         var action = (ChangeVisuInputAction)((IInputActionFactory)creator).CreateInputAction();

         var readBack = SavedAndReadBack(action);

         Assert.NotSame(action, readBack);
         IInputCodeSnippet snippet = Assert.Single(readBack.STSnippets);
         Assert.Equal("PLC_PRG.stVisu", snippet.Code);
         Assert.False(snippet.IsStatement);
      }

      /// <summary>An action that changes to the previous visualization has no expression to give.</summary>
      [Fact]
      public void TheChangeToThePreviousVisualizationHasNoSnippet()
      {
         var creator = (IChangeVisuInputActionCreator)ComponentManager.Singleton.CreateInstance(ChangeVisuInputActionFactoryGuid);
         creator.Type = ChangeType.Previous;
         var action = (ChangeVisuInputAction)((IInputActionFactory)creator).CreateInputAction();
         Assert.Empty(action.STSnippets);
      }

      /// <summary>
      /// The open-dialog action's creator makes an action for the dialog with the parameters given; saved and read back,
      /// the action passes the same parameters, whose values are its ST snippets in the parameters' order.
      /// </summary>
      [Fact]
      public void TheOpenDialogActionOfTheCreatorIsSavedAndReadBackWithItsParameters()
      {
         var creator = (IOpenDialogInputActionCreator)ComponentManager.Singleton.CreateInstance(OpenDialogInputActionFactoryGuid);
         creator.Dialog = "dlgConfirm";
         creator.Parameters = new[]
         {
            new System.Collections.Generic.KeyValuePair<string, string>("stTitle", "'Quit?'"),
            new System.Collections.Generic.KeyValuePair<string, string>("bResult", "PLC_PRG.bQuit"),
         };
         var action = (InputOpenDialogAction)((IInputActionFactory)creator).CreateInputAction();

         var readBack = SavedAndReadBack(action);

         Assert.Equal(new[] { "bResult=PLC_PRG.bQuit", "stTitle='Quit?'" },
            readBack.Parameters.Select(p => p.Key + "=" + p.Value).OrderBy(p => p, StringComparer.Ordinal));
         Assert.Equal(new[] { "PLC_PRG.bQuit", "'Quit?'" }, readBack.STSnippets.Select(snippet => snippet.Code));
      }

      private static T SavedAndReadBack<T>(T obj) where T : IArchivable
      {
         var stream = new MemoryStream();
         IArchiveWriter writer = new XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(obj);
         stream.Position = 0;
         IArchiveReader reader = new XmlArchiveReader();
         reader.Initialize(stream);
         return (T)reader.Load();
      }
   }
}
