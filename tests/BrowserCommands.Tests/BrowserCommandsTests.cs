/*
 * Checks the browse commands through the host's component manager. The static constructor points
 * the manager at the test assembly's folder before any test runs. The reference command is created
 * by its type guid and found again among the commands the command manager lists under its
 * category. Each command's batch entry is checked for how it counts and parses its arguments.
 * Tests that need a project set one on the host's project manager first; with no active
 * application nothing is online, so the reference command is hidden and gives the failure values
 * as its batch arguments.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace BrowserCommands.Tests
{
   public class BrowserCommandsTests
   {
      private static readonly Guid BrowseCategoryGuid = new Guid("{17416da3-1630-4ab1-b220-0325594825f3}");
      private static readonly Guid GoToReferenceTypeGuid = new Guid("{BA061B2B-1F0A-40C8-88BF-F139AFDC3191}");
      private static readonly Guid GoToDefinitionTypeGuid = new Guid("{d19a9182-fc62-4ea5-bd01-cad58e092281}");

      /// <summary>
      /// Runs once, before any test in this class uses the manager: the root folder is the one
      /// holding the test assembly, and the plug-ins folder is set to "." under it.
      /// </summary>
      static BrowserCommandsTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(BrowserCommandsTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>A primary project with no active application, so nothing of it is online.</summary>
      private static void OpenProjectWithoutApplication()
      {
         ((TestProjectManager)ComponentManager.Singleton.GetSystemInstance<IProjectManager>()).PrimaryProject = new TestProject(1);
      }

      [Fact]
      public void TheComponentManagerCreatesGoToReferenceByItsTypeGuidAndTheCommandManagerListsItUnderBrowse()
      {
         object command = ComponentManager.Singleton.CreateInstance(GoToReferenceTypeGuid);

         Assert.IsType<GoToReferenceCommand>(command);
         Assert.Equal(BrowseCategoryGuid, ((ICommand)command).Category);
         Assert.Equal(new[] { "browse", "gotoreference" }, ((ICommand)command).BatchCommand);
         // The list is looked up by the category guid alone, so both browse commands must share
         // the category checked above.
         ICommand[] browse = ComponentManager.Singleton.GetSystemInstance<ICommandManager>().GetCommands(BrowseCategoryGuid);
         Assert.Contains(browse, c => c is GoToReferenceCommand);
         Assert.Contains(browse, c => c is GoToDefinitionCommand);
      }

      [Fact]
      public void GoToReferenceIsHiddenAndGivesTheFailureArgumentsWithNoApplicationOnline()
      {
         OpenProjectWithoutApplication();
         var command = (GoToReferenceCommand)ComponentManager.Singleton.CreateInstance(GoToReferenceTypeGuid);

         Assert.False(command.IsVisible(true));
         Assert.False(command.Enabled);
         // Three values, one for each argument the batch entry expects: -1 for both numbers and
         // null for the third.
         Assert.Equal(new[] { "-1", "-1", null }, command.CreateBatchArguments());
      }

      [Fact]
      public void GoToReferenceBatchTakesTheThreeArgumentsItsBatchArgumentsGive()
      {
         var command = (GoToReferenceCommand)ComponentManager.Singleton.CreateInstance(GoToReferenceTypeGuid);

         Assert.Throws<ArgumentNullException>(() => command.ExecuteBatch(null));
         // Two arguments are one short and four are one too many, since the entry takes exactly
         // three.
         Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new[] { "-1", "-1" }));
         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "1", "2", null, "x" }));
         // A value that is not a number in the second place is refused as the wrong type, so
         // parsing covers more than the first argument.
         Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "1", "x", null }));
         // The failure arguments open nothing.
         command.ExecuteBatch(new[] { "-1", "-1", null });
      }

      [Fact]
      public void GoToDefinitionBatchTakesNoArguments()
      {
         var command = (GoToDefinitionCommand)ComponentManager.Singleton.CreateInstance(GoToDefinitionTypeGuid);

         Assert.Throws<ArgumentNullException>(() => command.ExecuteBatch(null));
         // Any argument at all is too many here, while a null array is refused as null rather than
         // taken as empty.
         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
      }
   }
}
