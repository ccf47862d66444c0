/*
 * Checks that, once the project info assembly is loaded, the host hands out the project info
 * services as the shared instance for their interface and resolves the file projectinfo batch
 * command, which refuses any argument.
 */
using _3S.ElreVia.ProjectInfoEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectInfoObject;
using Xunit;

namespace BuildCommands.Tests
{
   public class ProjectInfoEditorTests
   {
      [Fact]
      public void TheHostServesTheProjectInfoServicesAndFindsTheCommandThatRefusesBatchArguments()
      {
         // Referencing the type loads its assembly before the host is queried.
         typeof(ProjectInfoCommand).ToString();
         Assert.IsType<ProjectInfoServices>(ComponentManager.Singleton.GetSharedInstance(typeof(IProjectInfoServices3)));

         ICommand command = ComponentManager.Singleton.GetSystemInstance<ICommandManager>().GetBatchCommand(new[] { "file", "projectinfo" });
         Assert.IsType<ProjectInfoCommand>(command);
         Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
      }
   }
}
