using System;
using System.Collections.Generic;
using System.Drawing;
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

namespace VisualObject.Tests
{
   /// <summary>The visual object (666) created by the host, with an element of 663's element model.</summary>
   [Collection(VisualizationProjectFixture.Collection)]
   public class VisualObjectJobTests
   {
      private static T SavedAndReadBack<T>(T obj) where T : IArchivable
      {
         var stream = new MemoryStream();
         IArchiveWriter writer = new PELTELOR.ElreVia.XmlArchive.XmlArchiveWriter();
         writer.Initialize(stream, Encoding.UTF8);
         writer.Save(obj);
         stream.Position = 0;
         IArchiveReader reader = new PELTELOR.ElreVia.XmlArchive.XmlArchiveReader();
         reader.Initialize(stream);
         return (T)reader.Load();
      }

      private static readonly Guid VisualObjectTypeGuid = new Guid("{F18BEC89-9FEF-401d-9953-2F11739A6808}");
      private static readonly Guid GenericVisualElemTypeGuid = new Guid("{F86C2928-8614-4cca-824B-E819AC4D58C4}");
      private readonly VisualizationProjectFixture _project;

      public VisualObjectJobTests(VisualizationProjectFixture project)
      {
         _project = project;
      }

      /// <summary>The visualization the host creates by its type guid, in the project of the object manager, and a
      /// rectangle element of the installed type created in it as the editor's factory does (a generic element
      /// initialized by its type name).</summary>
      private (PELTELOR.ElreVia.VisualObject.VisualObject visu, GenericVisualElem elem) CreateVisualizationWithRectangle()
      {
         var visu = Assert.IsType<PELTELOR.ElreVia.VisualObject.VisualObject>(ComponentManager.Singleton.CreateInstance(VisualObjectTypeGuid));
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         Guid gdVisu = objectMgr.AddObject(_project.ProjectHandle, Guid.Empty, Guid.NewGuid(), visu, "Visu" + Guid.NewGuid().ToString("N"), -1);
         var elem = (GenericVisualElem)ComponentManager.Singleton.CreateInstance(GenericVisualElemTypeGuid);
         int nProject = _project.ProjectHandle;
         elem.Init(Mock.Of<IVisualElemInitData5>(d => d.TypeName == VisualizationProjectFixture.RectangleTypeName && d.Identifier == "Rect"
            && d.ProjectHandle == nProject && d.OwningObjectGuid == gdVisu && d.InitByDefault));
         return (visu, elem);
      }

      private static Rectangle RectOf(IVisualElem elem)
      {
         Rectangle rect = Rectangle.Empty;
         elem.GetRect(ref rect, false, false);
         return rect;
      }

      /// <summary>A rectangle added to the visualization's element list, moved and given another colour, is in the
      /// visualization at its new place with its new colour; the visualization saved to the project archive and read
      /// back holds the moved, changed rectangle.</summary>
      [Fact]
      public void AMovedRecolouredRectangleIsSavedWithTheVisualizationAndReadBack()
      {
         var (visu, elem) = CreateVisualizationWithRectangle();
         visu.VisualElemList.Add(elem);
         Rectangle before = RectOf(elem);

         visu.VisualElemList[0].Offset(30, 40);
         ((GenericVisualElem)visu.VisualElemList[0]).GetVisualElemMember("m_dwColor", true).Value = 0xFF00FFu;

         Rectangle moved = RectOf(visu.VisualElemList[0]);
         Assert.Equal(new Point(before.X + 30, before.Y + 40), moved.Location);
         Assert.Equal(before.Size, moved.Size);

         var read = Assert.IsType<PELTELOR.ElreVia.VisualObject.VisualObject>(SavedAndReadBack((IArchivable)visu));
         Assert.NotSame(visu, read);
         var readElem = Assert.IsType<GenericVisualElem>(Assert.Single(read.VisualElemList.Cast<IVisualElem>()));
         Assert.Equal(moved, RectOf(readElem));
         Assert.Equal(VisualizationProjectFixture.RectangleTypeName, readElem.TypeName);
         Assert.Equal(0xFF00FFu, readElem.GetVisualElemMember("m_dwColor").Value);
      }

      /// <summary>The visualization hands each new element an id that no element of it holds: a second element gets
      /// another id than the first, and each is found by its id; read back from the archive, the elements keep them.</summary>
      [Fact]
      public void EachElementGetsAnUnusedIdAndIsFoundByIt()
      {
         var (visu, first) = CreateVisualizationWithRectangle();
         var second = (GenericVisualElem)first.Clone();
         visu.VisualElemList.Add(first);
         first.Id = visu.UniqueId;
         visu.VisualElemList.Add(second);
         second.Id = visu.UniqueId;

         Assert.NotEqual(first.Id, second.Id);
         Assert.Same(first, visu.FindElementById(first.Id));
         Assert.Same(second, visu.FindElementById(second.Id));
         var read = (PELTELOR.ElreVia.VisualObject.VisualObject)SavedAndReadBack((IArchivable)visu);
         Assert.Equal(new[] { first.Id, second.Id }, read.VisualElemList.Cast<IVisualElem6>().Select(e => e.Id).ToArray());
      }

      /// <summary>A visualization whose elements were stored without ids (-1, as older versions stored them) numbers
      /// its elements from 0 when it is read.</summary>
      [Fact]
      public void ElementsReadWithoutIdsAreNumberedFromZero()
      {
         var (visu, first) = CreateVisualizationWithRectangle();
         var second = (GenericVisualElem)first.Clone();
         visu.VisualElemList.Add(first);
         visu.VisualElemList.Add(second);
         first.Id = -1;
         second.Id = 7;

         var read = (PELTELOR.ElreVia.VisualObject.VisualObject)SavedAndReadBack((IArchivable)visu);

         Assert.Equal(new[] { 0, 1 }, read.VisualElemList.Cast<IVisualElem6>().Select(e => e.Id).ToArray());
      }
   }

   /// <summary>
   /// Test helper: a rectangle and a frame element with a colour input (its description made from the element's signature, as the
   /// repository's install does) written to the folder of a profile "Test" in a repository folder made for the tests, as
   /// the repository writes an element's folder and its repository info; a project is opened and made primary.
   /// </summary>
   public sealed partial class VisualizationProjectFixture : IDisposable
   {
      public const string Collection = "Visualization project";
      public const string RectangleTypeName = "VisuObjTestRectangle";
      public const string FrameTypeName = "VisuObjTestFrame";
      public readonly int ProjectHandle;
      private readonly string _root = Path.Combine(Path.GetTempPath(), "visualobject-" + Guid.NewGuid().ToString("N"));

      public VisualizationProjectFixture()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualizationProjectFixture).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         Directory.CreateDirectory(_root);
         ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
         ComponentManager.Singleton.GetSystemInstance<IVisualizationProfileManager>();
         var source = new RepositorySource { RootFolder = _root };
         var profile = new VisualizationProfile("Test", source);
         var rectangle = new VisualElementIdentification(ElementSignature(RectangleTypeName, "RectangleType"), "TestLib", new string[0]);
         var frame = new VisualElementIdentification(ElementSignature(FrameTypeName, "FrameType", FrameReferencesDescription.ReferencesVariable()), "TestLib", new string[0]);
         var elements = new IVisualElementIdentification[] { rectangle, frame }.Concat(WizardElements()).ToArray();
         var content = new RepositoryContent(source, elements, new IVisualElementInputInformation[0]);
         var writer = new FileSystemRepositorySourceProfileWrapper(source, new RepositoryProfile(profile, content));
         string profileFolder = FileSystemRepositorySourceProfileWrapper.ProfileRelativePath(source, profile, string.Empty);
         Directory.CreateDirectory(profileFolder);
         new WriteElementFolderAction(profileFolder, rectangle, new UndoManager()).Redo();
         new WriteElementFolderAction(profileFolder, frame, new UndoManager()).Redo();
         foreach (VisualElementIdentification element in elements.Skip(2))
            new WriteElementFolderAction(profileFolder, element, new UndoManager()).Redo();
         writer.SaveRepositoryInfo(content);
         VisualProfileManager.Singleton.AddProfile(profile);

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         ProjectHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", _root);
         int nProject = ProjectHandle;
         JobTestProjectManager.TestPrimaryProject = Mock.Of<IProject>(project => project.Handle == nProject);
         ComponentManager.Singleton.GetSystemInstance<LocalizedProperties>();
         ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository2>();
      }

      /// <summary>The test library's rectangle (and frame): a visual element POU of the element type whose one input is
      /// its fill colour.</summary>
      private static ISignature ElementSignature(string stName, string stElementType, params IVariable[] otherInputs)
      {
         var attributes = new Dictionary<string, string> { { "VisualElement", "" }, { "ElementType", stElementType } };
         var color = new Mock<IVariable> { DefaultValue = DefaultValue.Mock };
         color.SetupGet(v => v.Name).Returns("M_DWCOLOR");
         color.SetupGet(v => v.OrgName).Returns("m_dwColor");
         color.SetupGet(v => v.Type).Returns(Mock.Of<IType>(t => t.Class == TypeClass.DWORD));
         color.Setup(v => v.HasAttribute(It.IsAny<string>())).Returns(false);
         var sign = new Mock<ISignature> { DefaultValue = DefaultValue.Mock };
         sign.SetupGet(s => s.Name).Returns(stName);
         sign.SetupGet(s => s.OrgName).Returns(stName);
         sign.SetupGet(s => s.LibraryPath).Returns("TestLib");
         sign.SetupGet(s => s.POUType).Returns(Operator.VISU_ELEMENT);
         sign.SetupGet(s => s.Inputs).Returns(new[] { color.Object }.Concat(otherInputs).ToArray());
         sign.SetupGet(s => s.All).Returns(new[] { color.Object }.Concat(otherInputs).ToArray());
         sign.SetupGet(s => s.Attributes).Returns(attributes.Keys.ToArray());
         sign.Setup(s => s.HasAttribute(It.IsAny<string>())).Returns<string>(attributes.ContainsKey);
         sign.Setup(s => s.GetAttributeValue(It.IsAny<string>())).Returns<string>(a => attributes.TryGetValue(a, out string v) ? v : null);
         return sign.Object;
      }

      public void Dispose()
      {
         JobTestProjectManager.TestPrimaryProject = null;
         Directory.Delete(_root, true);
      }
   }

   [CollectionDefinition(VisualizationProjectFixture.Collection)]
   public class VisualizationProjectCollection : ICollectionFixture<VisualizationProjectFixture>
   {
   }

   /// <summary>Test helper: the host's open projects (not rebuilt), with the project the test opens as the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class JobTestProjectManager : IProjectManager
   {
      public static IProject TestPrimaryProject;
      public IProject PrimaryProject => TestPrimaryProject;
      public IProject[] Projects => TestPrimaryProject == null ? new IProject[0] : new[] { TestPrimaryProject };
      public IProject GetProjectByHandle(int nProjectHandle) => TestPrimaryProject != null && TestPrimaryProject.Handle == nProjectHandle ? TestPrimaryProject : null;
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>The host engine as the element repository (665) asks for it (IEngine8) and the element's property
   /// tree's input assistant (512) reads its resources: the tests' engine, with a resource manager that reads the
   /// plug-ins' embedded icons (a plain one where a part holds none) and no strings; the object manager asks for it as IEngine10. Scanned after the tests' engine, it serves the engine.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine")]
   public class JobTestEngine : TestEngine, IEngine8, IEngine10
   {
      /// <summary>The host's main window, which the visual editor reads (also by its name, through 227's frame form).</summary>
      public static readonly EditorTestFrame TestFrame = new EditorTestFrame();
      public new PELTELOR.ElreVia.Core.Views.IFrame Frame => TestFrame;
      PELTELOR.ElreVia.Core.Views.IFrame IEngine.Frame => TestFrame;
      public void SetMessageService(IMessageService messageService) { }
      public void ReportConsoleReady() { }
      IResourceManager IEngine.ResourceManager => _resources.Value;
      private readonly Lazy<IResourceManager> _resources = new Lazy<IResourceManager>(() =>
      {
         var resources = new Mock<IResourceManager>();
         resources.Setup(r => r.GetString(It.IsAny<Type>(), It.IsAny<string>())).Returns<Type, string>((type, stName) => stName);
         resources.Setup(r => r.GetIcon(It.IsAny<Type>(), It.IsAny<string>())).Returns<Type, string>((type, stName) =>
            type.Assembly.GetManifestResourceStream(stName) is Stream stream ? new Icon(stream) : SystemIcons.Application);
         return resources.Object;
      });
      public event EngineStateHandler ConsoleReady { add { } remove { } }
   }

   /// <summary>The host's language model as the element model asks for it (ILanguageModelManager22): the tests' one,
   /// with no open application or library, so no precompile context to search.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22")]
   public partial class JobTestLanguageModelManager : TestLanguageModelManager, ILanguageModelManager22, ILanguageModelManager21
   {
      IPreCompileContext[] ILanguageModelManager21.AllPreCompileContexts(bool bApplications, bool bLibraries) => FrameReferencesDescription.PreCompileContexts();
      IParser ILanguageModelManager21.CreateParser(IScanner scanner) => FrameReferencesDescription.InterfaceParser(scanner);
   }
}
