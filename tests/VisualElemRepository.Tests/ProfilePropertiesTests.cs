using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using Xunit;

namespace VisualElemRepository.Tests
{
   /// <summary>The project settings page of the visualization profile (665), as the host's options dialog opens it.</summary>
   public class ProfilePropertiesTests
   {
      private static readonly Guid ProfilePropertiesEditorTypeGuid = new Guid("{003030FB-D9FF-4f7f-AA73-03BC0D2E7E8C}");

      static ProfilePropertiesTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ProfilePropertiesTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>
      /// With a project open that names no profile yet, the page (under xvfb) offers the installed profile made for
      /// the test and selects it, the newest one; the installed extension is listed unchecked, and one checked in the
      /// list is among the extensions the page saves.
      /// </summary>
      [Fact]
      public void ThePageOpensWithTheInstalledProfileSelectedAndListsItsExtensions()
      {
         ComponentManager.Singleton.GetSystemInstance<IVisualizationProfileManager>();
         var profile = new VisualizationProfile("Standard", new RepositorySource());
         var extension = new VisualizationExtension("Maker", "Gauges", "1.0.0.0", new RepositorySource());
         VisualProfileManager.Singleton.AddProfile(profile);
         VisualProfileManager.Singleton.AddExtension(extension);
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", Path.GetTempPath());
         ProfileTestProjectManager.TestPrimaryProject = Moq.Mock.Of<IProject>(project => project.Handle == nProject);
         var editor = (IOptionEditor)ComponentManager.Singleton.CreateInstance(ProfilePropertiesEditorTypeGuid);

         using (var form = new Form())
         {
            Control page = editor.CreateControl();
            form.Controls.Add(page);
            form.Show();

            var profiles = (ComboBox)page.Controls.Find("_cbProfiles", true).Single();
            Assert.Same(profile, profiles.SelectedItem);
            Assert.False(page.Controls.Find("_errorLabel", true).Single().Visible);
            var extensions = (CheckedListBox)page.Controls.Find("_lstExtensions", true).Single();
            Assert.Same(extension, extensions.Items.Cast<object>().Single());
            Assert.False(extensions.GetItemChecked(0));

            extensions.SetItemChecked(0, true);

            Assert.True(extension.Active);
            Assert.Same(extension, Assert.Single((System.Collections.Generic.List<IVisualizationProfile>)typeof(ProfileProperties)
               .GetField("_activeExtensions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page)));
         }
      }
   }

   /// <summary>Test helper: the host's open projects (not rebuilt), with the project the test opens as the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class ProfileTestProjectManager : IProjectManager
   {
      public static IProject TestPrimaryProject;
      public IProject PrimaryProject => TestPrimaryProject;
      public IProject[] Projects => TestPrimaryProject == null ? new IProject[0] : new[] { TestPrimaryProject };
      public IProject GetProjectByHandle(int nProjectHandle) => TestPrimaryProject != null && TestPrimaryProject.Handle == nProjectHandle ? TestPrimaryProject : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }
}
