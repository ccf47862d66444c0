/*
 * Tests for the visualization script driver. The component manager is pointed at the test
 * assembly's folder, and the driver is created from its type guid. The driver is then loaded into
 * a mocked executor that records every object it provides. The script-side element repository is
 * checked for argument validation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptDriverVisualization;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace ScriptDriverVisualization.Tests
{
   public class ScriptDriverVisualizationTests
   {
      private static readonly Guid ScriptDriverTypeGuid = new Guid("{3822614D-76F7-402E-9A6F-F07DC5D40561}");

      static ScriptDriverVisualizationTests()
      {
         // Set in the static constructor, before any test creates a component; "." makes the
         // plug-in folder the test assembly's own folder.
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ScriptDriverVisualizationTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The script engine loads the driver, created by the component manager: scripts get the element
      /// repository, the element signing and the visualization enumerations by their names.</summary>
      [Fact]
      public void TheLoadedDriverGivesScriptsTheRepositoryTheSigningAndTheEnumerations()
      {
         var driver = Assert.IsAssignableFrom<IScriptDriver>(ComponentManager.Singleton.CreateInstance(ScriptDriverTypeGuid));
         var executor = new Mock<IScriptExecutor> { DefaultValue = DefaultValue.Mock };
         var provided = new Dictionary<string, object>();
         // The callback records each name with its object; a repeated name would keep only the
         // last object.
         executor.Setup(e => e.ProvideObjectForScript(It.IsAny<string>(), It.IsAny<object>())).Callback<string, object>((name, value) => provided[name] = value);

         driver.OnDriverLoad(executor.Object);

         // Only the repository is checked by type; the other five entries are checked only by
         // name.
         Assert.IsType<VisualElementRepository>(provided["visuelemrepository"]);
         // Comparing Keys with an array also checks their order, so the driver is expected to
         // provide the six names in exactly this sequence.
         Assert.Equal(new[] { "visuelemsigning", "visuelemrepository", "VisualElementType", "InputActionEventType", "ChangeShownVisualizationType", "SwitchFrameVisualizationGloballyType" }, provided.Keys);
      }

      /// <summary>A script's element repository refuses an element or a repository left unnamed before it asks the
      /// repository.</summary>
      [Fact]
      public void TheScriptRepositoryRefusesAnUnnamedElementOrRepository()
      {
         var repository = new VisualElementRepository();
         // A single space counts as unnamed, just like null or empty; ParamName identifies the
         // refused argument.
         Assert.Equal("stCompany", Assert.Throws<ArgumentNullException>(() => repository.GetHtml5Control(" ", "Gauge", "1.0.0.0")).ParamName);
         Assert.Equal("stReposName", Assert.Throws<ArgumentNullException>(() => repository.InstallHtml5Control("", "gauge.xml")).ParamName);
         Assert.Equal("stVersion", Assert.Throws<ArgumentNullException>(() => repository.UninstallHtml5Control("Project", "Company", "Gauge", null)).ParamName);
         // The overload that takes a control object refuses a null control.
         Assert.Equal("html5Control", Assert.Throws<ArgumentNullException>(() => repository.UninstallHtml5Control("Project", null)).ParamName);
      }
   }
}
