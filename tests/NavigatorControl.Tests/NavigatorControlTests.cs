using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace NavigatorControl.Tests
{
   public class NavigatorControlTests
   {
      private static readonly Guid NavigatorTypeGuid = new Guid("{37311807-6228-42fd-8258-23B4C2669F54}");
      private const string FolderType = "{738bea1e-99bb-4f04-90bb-a7a567e74e3a}";

      /// <summary>
      /// A project with the named top-level folders, opened in the object manager stand-in as the primary project,
      /// and a navigator created by the component manager, as a navigator view creates it.
      /// </summary>
      private static INavigatorControl7 OpenNavigator(out int nProjectHandle, params string[] names)
      {
         nProjectHandle = OpenProject(FolderType, names);
         var navigator = (INavigatorControl7)ComponentManager.Singleton.CreateInstance(NavigatorTypeGuid);
         navigator.ProjectModelProvider = new TestProjectModelProvider();
         return navigator;
      }

      /// <summary>A project with top-level objects of the type and names, opened in the object manager stand-in as the primary project.</summary>
      private static int OpenProject(string stTypeGuid, params string[] names)
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(NavigatorControlTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         StringBuilder xml = new StringBuilder("<Project>");
         foreach (string stName in names)
            xml.AppendFormat("<Object Guid=\"{0}\" Parent=\"{1}\" Name=\"{2}\" Type=\"{3}\"/>", Guid.NewGuid().ToString("B"), Guid.Empty.ToString("B"), stName, stTypeGuid);
         xml.Append("</Project>");
         IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProjectHandle = objectManager.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString())), "Test.project", Path.GetTempPath());
         TestProjectManager.Primary = new TestProject(nProjectHandle);
         return nProjectHandle;
      }

      private static string[] ShownNames(INavigatorControl navigator) => navigator.AllSVNodes.Select(n => n.Name).ToArray();

      /// <summary>
      /// Job: a navigator shows the objects of its project that its filter callback lets through, once its window exists.
      /// </summary>
      [Fact]
      public void ShowsProjectObjectsThatTheFilterLetsThrough()
      {
         int nProjectHandle;
         INavigatorControl7 navigator = OpenNavigator(out nProjectHandle, "Main", "Hidden", "Helper");
         navigator.SetContent(nProjectHandle, Guid.Empty, (control, metaObject, data) => metaObject.Name != (string)data, "Hidden");

         IntPtr handle = ((Control)navigator).Handle;

         Assert.Equal(new[] { "Helper", "Main" }, ShownNames(navigator));
         ((Control)navigator).Dispose();
      }

      /// <summary>
      /// Job: a navigator view set to sort descending (as its factory sets the sort order) shows its objects by name, last first.
      /// </summary>
      [Fact]
      public void ShowsObjectsInDescendingOrderWhenSetSo()
      {
         int nProjectHandle;
         INavigatorControl7 navigator = OpenNavigator(out nProjectHandle, "Beta", "Alpha", "Gamma");
         navigator.SortAscending = false;
         navigator.SetContent(nProjectHandle, Guid.Empty, null, null);

         IntPtr handle = ((Control)navigator).Handle;

         Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, ShownNames(navigator));
         ((Control)navigator).Dispose();
      }

      /// <summary>
      /// Job: after a compile, the code indicator service (the host's system instance) marks the POUs of the active
      /// application whose compiled code differs from the downloaded code as changed, and the others as unchanged.
      /// </summary>
      [Fact]
      public void CodeIndicatorsMarkPousChangedSinceDownloadAfterCompile()
      {
         int nProjectHandle = OpenProject("{0E3C5A57-91B4-4E7A-A2B8-6C1F7D3E9A10}", "Edited", "Kept");
         IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         IMetaObjectStub[] pous = objectManager.GetAllObjects(nProjectHandle).Select(g => objectManager.GetMetaObjectStub(nProjectHandle, g)).ToArray();
         IMetaObjectStub edited = pous.Single(p => p.Name == "Edited"), kept = pous.Single(p => p.Name == "Kept");
         Guid application = Guid.NewGuid();
         TestProjectManager.Primary.ActiveApplication = application;
         TestLanguageModelManager.Compiled = new TestCompileContext().Add(edited.ObjectGuid, 2).Add(kept.ObjectGuid, 7);
         TestLanguageModelManager.Downloaded = new TestCompileContext().Add(edited.ObjectGuid, 1).Add(kept.ObjectGuid, 7);
         ComponentManager.Singleton.CreateSystemInstances();
         ICodeIndicatorService service = ComponentManager.Singleton.GetSystemInstance<ICodeIndicatorService>();

         ((TestLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager9>()).Compile(application);

         Assert.Equal(CodeIndicatorState.Changed, service.GetState(edited));
         Assert.Equal(CodeIndicatorState.Unchanged, service.GetState(kept));
      }
   }
}
