/*
 * Checks that the host finds the build commands once their assembly is loaded. The build command
 * is looked up by its batch path, and its category and a clean command are found by the category
 * guid. Its batch entry refuses an extra argument and an argument it cannot read.
 */
using System;
using PELTELOR.ElreVia.BuildCommands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace BuildCommands.Tests
{
   public class BuildCommandsTests
   {
      [Fact]
      public void TheHostFindsTheBuildCommandsUnderTheirCategoryAndTheBuildRefusesExtraArguments()
      {
         // Referencing the type loads its assembly, so the command manager can resolve these
         // commands when they are looked up below.
         typeof(BuildActiveApplicationCommand).ToString();
         ICommandManager commands = ComponentManager.Singleton.GetSystemInstance<ICommandManager>();

         ICommand build = commands.GetBatchCommand(new[] { "project", "buildactiveapp" });
         Assert.IsType<BuildActiveApplicationCommand>(build);
         Assert.IsType<_3S.ElreVia.BuildCommands.BuildCommandCategory>(commands.GetCategory(_3S.ElreVia.BuildCommands.BuildCommandCategory.Guid));
         Assert.Contains(commands.GetCommands(_3S.ElreVia.BuildCommands.BuildCommandCategory.Guid), c => c is CleanAllCommand);

         Assert.Throws<BatchTooManyArgumentsException>(() => build.ExecuteBatch(new[] { "--applicationGuid=" + Guid.NewGuid(), "x" }));
         Assert.Throws<BatchWrongArgumentTypeException>(() => build.ExecuteBatch(new[] { "x" }));
      }
   }
}
