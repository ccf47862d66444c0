using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using Xunit;

namespace VisualElem.Tests
{
   /// <summary>A generic element of a visualization made for the test, created through the host.</summary>
   [Collection(InstalledElementsFixture.Collection)]
   public class GenericElementTests
   {
      private const string LampTypeName = InstalledElementsFixture.LampTypeName;
      private readonly InstalledElementsFixture _installed;

      public GenericElementTests(InstalledElementsFixture installed)
      {
         _installed = installed;
      }

      /// <summary>
      /// The element of the test's library (a rectangle element with a colour input; its description made from the
      /// element's signature, as the repository's install does) is written to the folder of a profile in a repository
      /// folder made for the test, as the repository writes an element's folder and its repository info; with a project
      /// open, the host's repository finds it installed in the active profile, read back from the folder with the type
      /// node tree of its input. The host creates a generic element in the test's visualization and initializes it with
      /// the installed type (as the visual editor's factory does); the colour set through the element's own member (made
      /// from its property tree) is read back through the element.
      /// </summary>
      [Fact]
      public void TheHostCreatesAGenericElementOfTheInstalledTypeAndItsChangedPropertyIsReadBack()
      {
         var repository = ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = _installed.ProjectHandle;

         IVisualElementIdentification installed = repository.FindInstalledElement(LampTypeName);
         Assert.NotNull(installed);
         Assert.NotSame(_installed.Lamp, installed);
         Assert.Equal("m_dwColor", Assert.Single(installed.GenericElementTree.TypeNodes).Name);

         Guid visualization = Guid.NewGuid();
         objectMgr.AddObject(nProject, Guid.Empty, visualization, new FolderObject(), "Visualization", -1);
         var elem = (GenericVisualElem)ComponentManager.Singleton.CreateInstance(new Guid("{F86C2928-8614-4cca-824B-E819AC4D58C4}"));
         elem.Init(Mock.Of<IVisualElemInitData5>(d => d.TypeName == installed.TypeName && d.Identifier == "Lamp"
            && d.ProjectHandle == nProject && d.OwningObjectGuid == visualization && d.InitByDefault));
         elem.GetVisualElemMember("m_dwColor", true).Value = 0xFF0000u;
         Assert.Equal(LampTypeName, elem.TypeName);
         Assert.Equal(0xFF0000u, elem.GetVisualElemMember("m_dwColor").Value);
      }

      /// <summary>The test library's element: a visual element POU whose one input is a colour.</summary>
      internal static ISignature LampSignature(string typeName)
      {
         var attributes = new Dictionary<string, string> { { "VisualElement", "" }, { "ElementType", "RectangleType" } };
         var color = new Mock<IVariable> { DefaultValue = DefaultValue.Mock };
         color.SetupGet(v => v.Name).Returns("M_DWCOLOR");
         color.SetupGet(v => v.OrgName).Returns("m_dwColor");
         color.SetupGet(v => v.Type).Returns(Mock.Of<IType>(t => t.Class == TypeClass.DWORD));
         color.Setup(v => v.HasAttribute(It.IsAny<string>())).Returns(false);
         var sign = new Mock<ISignature> { DefaultValue = DefaultValue.Mock };
         sign.SetupGet(s => s.Name).Returns(typeName);
         sign.SetupGet(s => s.OrgName).Returns(typeName);
         sign.SetupGet(s => s.LibraryPath).Returns("TestLib");
         sign.SetupGet(s => s.POUType).Returns(Operator.VISU_ELEMENT);
         sign.SetupGet(s => s.Inputs).Returns(new[] { color.Object });
         sign.SetupGet(s => s.All).Returns(new[] { color.Object });
         sign.SetupGet(s => s.Attributes).Returns(attributes.Keys.ToArray());
         sign.Setup(s => s.HasAttribute(It.IsAny<string>())).Returns<string>(attributes.ContainsKey);
         sign.Setup(s => s.GetAttributeValue(It.IsAny<string>())).Returns<string>(a => attributes.TryGetValue(a, out string v) ? v : null);
         return sign.Object;
      }
   }

   /// <summary>
   /// Test helper: the elements of the test's library (the generic element's lamp and the element creators' lamp), their
   /// descriptions made from the elements' signatures as the repository's install does, written to the folder of a
   /// profile "Test" in a repository folder made for the tests, as the repository writes an element's folder and its
   /// repository info; a project is opened and made primary. Once for the tests of the collection (the host's repository
   /// keeps the active profile's elements).
   /// </summary>
   public sealed class InstalledElementsFixture : IDisposable
   {
      public const string Collection = "Installed elements";
      public const string LampTypeName = "VisuElemTestLamp";
      public const string CreatorLampTypeName = "VisuFbElemLamp";
      public readonly VisualElementIdentification Lamp;
      public readonly int ProjectHandle;
      private readonly string _root = Path.Combine(Path.GetTempPath(), "visualelem-" + Guid.NewGuid().ToString("N"));

      public InstalledElementsFixture()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(InstalledElementsFixture).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         Directory.CreateDirectory(_root);
         ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
         ComponentManager.Singleton.GetSystemInstance<IVisualizationProfileManager>();
         var source = new RepositorySource { RootFolder = _root };
         var profile = new VisualizationProfile("Test", source);
         Lamp = new VisualElementIdentification(GenericElementTests.LampSignature(LampTypeName), "TestLib", new string[0]);
         var creatorLamp = new VisualElementIdentification(GenericElementTests.LampSignature(CreatorLampTypeName), "TestLib", new string[0]);
         var elements = new IVisualElementIdentification[] { Lamp, creatorLamp };
         var content = new RepositoryContent(source, elements, new IVisualElementInputInformation[0]);
         var writer = new FileSystemRepositorySourceProfileWrapper(source, new RepositoryProfile(profile, content));
         string profileFolder = FileSystemRepositorySourceProfileWrapper.ProfileRelativePath(source, profile, string.Empty);
         Directory.CreateDirectory(profileFolder);
         foreach (VisualElementIdentification element in elements)
            new WriteElementFolderAction(profileFolder, element, new UndoManager()).Redo();
         writer.SaveRepositoryInfo(content);
         VisualProfileManager.Singleton.AddProfile(profile);

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         ProjectHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", _root);
         int nProject = ProjectHandle;
         ElementTestProjectManager.TestPrimaryProject = Mock.Of<IProject>(project => project.Handle == nProject);
         ComponentManager.Singleton.GetSystemInstance<LocalizedProperties>();
         ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository2>();
      }

      public void Dispose()
      {
         ElementTestProjectManager.TestPrimaryProject = null;
         Directory.Delete(_root, true);
      }
   }

   [CollectionDefinition(InstalledElementsFixture.Collection)]
   public class InstalledElementsCollection : ICollectionFixture<InstalledElementsFixture>
   {
   }

   /// <summary>Test helper: the host's open projects (not rebuilt), with the project the test opens as the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class ElementTestProjectManager : IProjectManager
   {
      public static IProject TestPrimaryProject;
      public IProject PrimaryProject => TestPrimaryProject;
      public IProject[] Projects => TestPrimaryProject == null ? new IProject[0] : new[] { TestPrimaryProject };
      public IProject GetProjectByHandle(int nProjectHandle) => TestPrimaryProject != null && TestPrimaryProject.Handle == nProjectHandle ? TestPrimaryProject : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>Test helper: the interface of the test's visualization (the visual object's interface service, 666, is out
   /// for now): it declares no interface variables.</summary>
   [TypeGuid("{6B0E2C71-3D4A-4E58-9F21-7A5C0D1E8B33}")]
   public class TestVisualizationInterfaceService : IVisualInterfaceService2
   {
      public void Initialize(PELTELOR.ElreVia.VisualObject.IVisualObject vo) { }
      public IVisualInterfaceVariable[] GetVariables(PELTELOR.ElreVia.VisualObject.GetVariablesRequest req) => new IVisualInterfaceVariable[0];
      public PELTELOR.ElreVia.VisualObject.IVisualInterfaceErrorMessage[] GetErrorMessages() => new PELTELOR.ElreVia.VisualObject.IVisualInterfaceErrorMessage[0];
      public string GetDeclarationForLanguageModel() => string.Empty;
   }

   /// <summary>Test helper: the visualization manager of the test's project (666's is out for now): no overlay define.</summary>
   [TypeGuid("{6B0E2C71-3D4A-4E58-9F21-7A5C0D1E8B34}")]
   public class TestVisualManager : GenericObject2, PELTELOR.ElreVia.VisualObject.IVisualManagerObject11
   {
      public IMetaObject MetaObject => null;
      public PELTELOR.ElreVia.VisualObject.IVisualManagerViewSettings ViewSettings => null;
      public bool IsOverlayVisuDefineSet() => false;
      public PELTELOR.ElreVia.VisualObject.EOverlayNotUsableReason IsOverlayUsable() => default(PELTELOR.ElreVia.VisualObject.EOverlayNotUsableReason);
      public string OverlayCompilerAttribute => string.Empty;
      public PELTELOR.ElreVia.VisualObject.IHotkeysConfiguration Hotkeys => null;
      public PELTELOR.ElreVia.VisualObject.IVisualizationTargetProperties TargetProperties => null;
      public bool CreateVisualizationFiles(string stPath, bool bWithSubDirectory) => false;
      public PELTELOR.ElreVia.VisualObject.IVisuUserManagement VisuUserMgmt => null;
      public PELTELOR.ElreVia.VisualObject.ILanguageFontsConfiguration LanguageFontsConfig => null;
      public PELTELOR.ElreVia.VisualObject.IFontDownloadConfig FontDownloadConfig => null;
      public void CreateEmptyFontDownloadConfig() { }
      public PELTELOR.ElreVia.VisualObject.IVisualizationClientInstantiationStorage VisualizationInstantiationStorage => null;
      public PELTELOR.ElreVia.VisualObject.FontSettings.IVisualManagerFontSettings FontSettings => null;
   }

   /// <summary>Test helper: the visualization information of the test's project (666's service is out for now): no
   /// integrated visualization, the default display variant.</summary>
   [TypeGuid("{6B0E2C71-3D4A-4E58-9F21-7A5C0D1E8B35}")]
   public class TestVisualizationInformationService : IVisualInformationService2
   {
      public bool UsesIntegratedVisualization(int iProjectHandle, Guid gdApplication) => false;
      public PELTELOR.ElreVia.VisualObject.EDisplayVariant GetCurrentDisplayVariants(int iProjectHandle, Guid gdApplication) => default(PELTELOR.ElreVia.VisualObject.EDisplayVariant);
   }
}
