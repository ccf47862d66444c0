using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor.Wizards.XYChart;
using Xunit;

namespace VisualEditor.Tests
{
   public class XYChartWizardCommandTests
   {
      static XYChartWizardCommandTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(XYChartWizardCommandTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As the host at its start, the plug-ins folder is loaded (the object manager part, 596, serves).
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      /// <summary>The XY chart wizard run as a batch command while no visualization editor is in front (the host's
      /// frame shows none) has no chart to work on and does nothing.</summary>
      [Fact]
      public void TheBatchWizardWithoutAnOpenEditorDoesNothing()
      {
         Assert.Null(Record.Exception(() => new XYChartWizardCommand().ExecuteBatch(new string[0])));
      }
   }
}
