using System;
using System.IO;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor.IntegratedVisu;
using Xunit;

namespace VisualEditor.Tests
{
   /// <summary>Test helper: the host's open projects (not rebuilt), with the project a test sets as the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class TestProjectManager : IProjectManager
   {
      public static IProject TestPrimaryProject;
      public IProject PrimaryProject => TestPrimaryProject;
      public IProject[] Projects => TestPrimaryProject == null ? new IProject[0] : new[] { TestPrimaryProject };
      public IProject GetProjectByHandle(int nProjectHandle) => TestPrimaryProject != null && TestPrimaryProject.Handle == nProjectHandle ? TestPrimaryProject : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   public class VisuSettingsManagerTests
   {
      static VisuSettingsManagerTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisuSettingsManagerTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         // As the host at its start, the plug-ins folder is loaded (the object manager part, 596, serves).
         ComponentManager.Singleton.TryCreateInstance(Guid.NewGuid());
      }

      /// <summary>The integrated visualization asks its settings manager for the runtime's settings. Without a
      /// visualization manager in the primary project the host creates a fresh one (666's, by its type guid), whose
      /// paint buffer size is handed on; an empty startup language and a caret setting whose compiler define is not
      /// set (no visualization manager object in the project to find it from) keep the caller's default, as does a
      /// key the manager does not know.</summary>
      [Fact]
      public void TheRuntimeGetsTheVisualizationManagersSettings()
      {
         var project = new Mock<IProject>();
         project.SetupGet(p => p.Handle).Returns(4711);
         TestProjectManager.TestPrimaryProject = project.Object;
         try
         {
            var settings = new VisuSettingsManager(4711, Guid.Empty);
            Assert.Equal(50000, settings.GetDintValue("Memory.PaintbufferSize", 1, null));
            Assert.Equal(7, settings.GetDintValue("Memory.Unknown", 7, null));
            Assert.Equal("en", settings.GetStringValue("General.VisuStartupLanguage", "en", null));
            Assert.False(settings.GetBoolValue("Textfield.NoCaretBlink", false, null));
         }
         finally
         {
            TestProjectManager.TestPrimaryProject = null;
         }
      }
   }
}
