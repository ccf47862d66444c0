using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using Xunit;

namespace VisualObject.Tests
{
   /// <summary>The visual manager's jobs that the visual editor (661) and the manager ask the host for.</summary>
   [Collection(VisualManagerProjectFixture.Collection)]
   public class VisualManagerJobTests
   {
      private readonly VisualManagerProjectFixture _project;

      public VisualManagerJobTests(VisualManagerProjectFixture project)
      {
         _project = project;
      }

      static VisualManagerJobTests()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualManagerJobTests).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
      }

      /// <summary>The providers as the visual editor's dependency bag (661) declares them: the host injects them.</summary>
      private sealed class EditorBag
      {
         public EditorBag()
         {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
         }

         [InjectSingleInstance]
         public ISingleInstanceProvider<IVisualizationInterfaceChecksumCalculator> VisualizationInterfaceChecksumCalculatorProvider { get; private set; }

         [InjectSingleInstance]
         public ISingleInstanceProvider<IElementsForLoginVisu> ElementsForLoginVisuProvider { get; private set; }

         [InjectSingleInstance]
         public ISingleInstanceProvider<IVisualizationCollector2> VisualizationCollector2Provider { get; private set; }
      }

      /// <summary>A frame's parameter node whose children are the referenced visualization's inputs.</summary>
      private static ITypeNode ParameterNode(params ITypeNode[] children)
      {
         var node = new Mock<ITypeNode>();
         node.SetupGet(n => n.ChildCount).Returns(children.Length);
         node.Setup(n => n.GetChild(It.IsAny<int>())).Returns<int>(i => children[i]);
         return node.Object;
      }

      private static ITypeNode Input(string stName, string stType, params ITypeNode[] children)
      {
         var node = Mock.Get(ParameterNode(children));
         node.SetupGet(n => n.Name).Returns(stName);
         node.SetupGet(n => n.Type).Returns(Mock.Of<ITypeNodeType>(t => t.Name == stType));
         return node.Object;
      }

      /// <summary>
      /// The visual editor's check of a frame's parameters: the host hands out the calculator by 164's interface. The
      /// checksum of the visualization's interface (its VAR_INPUT and in-out variables, as VisualizationInterfaceInfo
      /// feeds them) equals the one of a frame's parameter node that holds the same inputs in another order and case;
      /// the visualization's local variable does not count, and an input added to the interface changes the checksum.
      /// </summary>
      [Fact]
      public void AnUnchangedInterfaceGivesTheFramesChecksumAndAnAddedInputAnother()
      {
         IVisualizationInterfaceChecksumCalculator calculator = new EditorBag().VisualizationInterfaceChecksumCalculatorProvider.Create();
         var visualization = Assert.IsType<VisualizationInterfaceChecksumCalculator>(calculator);
         visualization.AddVariable(new VarInfo("xOn", "BOOL", null, null, Operator.VarInput));
         visualization.AddVariable(new VarInfo("nSpeed", "INT", null, null, Operator.VarInOut));
         visualization.AddVariable(new VarInfo("nCount", "INT", null, null, Operator.Var));
         long lVisualization = visualization.CalculateChecksumFromVariables();

         long lFrame = calculator.CalculateChecksumFromNode(ParameterNode(Input("NSPEED", "int"), Input("xOn", "BOOL")));
         long lFrameWithAddedInput = calculator.CalculateChecksumFromNode(ParameterNode(Input("nSpeed", "INT"), Input("xOn", "BOOL"), Input("nMax", "INT")));

         Assert.Equal(lVisualization, lFrame);
         Assert.NotEqual(lVisualization, lFrameWithAddedInput);
         visualization.AddVariable(new VarInfo("nMax", "INT", null, null, Operator.VarInput));
         Assert.Equal(lFrameWithAddedInput, visualization.CalculateChecksumFromVariables());
      }

      /// <summary>
      /// A frame's hierarchical interface node stands for the variable it generates, and its children are walked down;
      /// a node that generates none adds nothing. A missing node is refused.
      /// </summary>
      [Fact]
      public void AHierarchicalInterfaceNodeCountsByTheVariableItGenerates()
      {
         IVisualizationInterfaceChecksumCalculator calculator = new EditorBag().VisualizationInterfaceChecksumCalculatorProvider.Create();
         ITypeNode hierarchical = Hierarchical("stMotor", "ST_MOTOR", Hierarchical(null, "INT", Hierarchical("nSpeed", "INT")));

         long lHierarchical = calculator.CalculateChecksumFromNode(ParameterNode(hierarchical));

         Assert.Equal(calculator.CalculateChecksumFromNode(ParameterNode(Input("stMotor", "ST_MOTOR"), Input("nSpeed", "INT"))), lHierarchical);
         Assert.Throws<ArgumentNullException>(() => calculator.CalculateChecksumFromNode(null));
      }

      private static ITypeNode Hierarchical(string stVariable, string stType, params ITypeNode[] children)
      {
         var attributes = new Mock<ITypeNodeAttributes>();
         attributes.Setup(a => a.HasAttribute("HierarchicalNodeId")).Returns(true);
         attributes.Setup(a => a.HasAttribute("VariableNameToGenerate")).Returns(stVariable != null);
         attributes.Setup(a => a.GetAttributeValue("VariableNameToGenerate")).Returns(stVariable);
         var node = Mock.Get(Input("node", stType, children));
         node.SetupGet(n => n.Attributes).Returns(attributes.Object);
         return node.Object;
      }

      /// <summary>
      /// The visual editor's login visualization control asks the host for IElementsForLoginVisu (661's route): an
      /// element type installed in the active profile is supported, an unknown one and a missing name are not.
      /// </summary>
      [Fact]
      public void TheLoginVisualizationSupportsAnInstalledElementTypeAndNoUnknownOne()
      {
         IElementsForLoginVisu elements = new EditorBag().ElementsForLoginVisuProvider.Create();

         Assert.True(elements.IsSupportedElementByTypeName(VisualManagerProjectFixture.LampTypeName));
         Assert.False(elements.IsSupportedElementByTypeName("VisuElemNotInstalled"));
         Assert.False(elements.IsSupportedElementByTypeName(null));
      }

      /// <summary>
      /// The check the event watcher and the login code generation run over a login visualization: of an installed lamp
      /// and an element of an unknown type, the second one is reported, as an error at its element's compile position.
      /// </summary>
      [Fact]
      public void TheLoginCheckReportsTheElementOfAnUnknownTypeAtItsPosition()
      {
         var lamp = Mock.Of<IVisualElem8>(e => e.TypeName == VisualManagerProjectFixture.LampTypeName && e.ElementName == "Lamp");
         var unknown = Mock.Of<IVisualElem8>(e => e.TypeName == "VisuElemNotInstalled" && e.ElementName == "Gauge");

         var vo = (IVisualObject)NewVisualization(lamp, unknown);

         var error = Assert.Single(new CheckElementsForLoginVisu().CheckElements(vo));

         Assert.False(error.Warning);
         Assert.Contains("Gauge", error.Text);
         var entry = new FlatVisualElementList(vo.VisualElemList).Single(e => e.Element == unknown);
         Assert.Equal(VisualSourcePosition.GetCompilePositionForElement(entry.ElementIndexOrID).Position, error.Position.Position);
      }

      private static readonly Guid VisualObjectTypeGuid = new Guid("{F18BEC89-9FEF-401d-9953-2F11739A6808}");

      /// <summary>A visualization at the top of the fixture's project.</summary>
      private Guid AddVisualization(string stName, params IVisualElem[] elements)
      {
         return ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(_project.ProjectHandle, Guid.Empty, Guid.NewGuid(), NewVisualization(elements), stName, -1);
      }

      /// <summary>A frame element that shows the named visualization.</summary>
      private static IVisualElem Frame(string stVisualization)
      {
         return Mock.Of<IVisualElem8>(e => e.IsFrame && e.FrameInformation == Mock.Of<IVisualFrameInfo>(f => f.ContainedVisualizations == new[] { stVisualization })
            && e.InputEvents == new IInputEvent[0]);
      }

      /// <summary>An element whose input action opens the named visualization.</summary>
      private static IVisualElem Opening(string stVisualization)
      {
         var action = new Mock<IInputAction>();
         action.As<IInputActionReferencesVisualizations>().SetupGet(a => a.ReferencedVisuNames).Returns(new[] { stVisualization });
         return Mock.Of<IVisualElem8>(e => e.InputEvents == new[] { Mock.Of<IInputEvent>(ev => ev.Actions == new[] { action.Object }) });
      }

      /// <summary>
      /// The visual editor's usage check asks the host for the collector (661's IVisualizationCollector2) and for the
      /// visualizations a start visualization references: the one its frame shows and, through that, the one an input
      /// action opens; a visualization that references the start again does not repeat it, and one that nothing names
      /// is not collected.
      /// </summary>
      [Fact]
      public void TheCollectorFollowsFramesAndInputActionsFromTheStartVisualization()
      {
         Guid gdStart = AddVisualization("VisuStart", Frame("VisuFrame"));
         Guid gdFrame = AddVisualization("VisuFrame", Opening("VisuOpened"));
         Guid gdOpened = AddVisualization("VisuOpened", Frame("VisuStart"));
         AddVisualization("VisuAlone");
         var searcher = Assert.IsAssignableFrom<IVisualizationReferenceSearcher2>(new EditorBag().VisualizationCollector2Provider.Create());

         IVisualObjectId[] referenced = searcher.GetReferencedVisualizations(_project.ProjectHandle, Guid.Empty, _project.ProjectHandle, gdStart, true);

         Assert.Equal(new[] { gdFrame, gdOpened }, referenced.Select(id => id.VisualObject));
      }

      /// <summary>
      /// As the data sources' call tree and the target visualization light create it: from a start visualization, all
      /// visualizations reached, the frame references alone (the start and what frames show, through frames), and a
      /// visualization reached only by a frame is marked so, one opened by an input action is not.
      /// </summary>
      [Fact]
      public void TheFrameReferencesAreCollectedApartFromTheInputActions()
      {
         Guid gdStart = AddVisualization("VisuMain", Frame("VisuInner"), Opening("VisuPopup"));
         Guid gdInner = AddVisualization("VisuInner", Frame("VisuInnermost"));
         Guid gdInnermost = AddVisualization("VisuInnermost");
         Guid gdPopup = AddVisualization("VisuPopup");

         var collector = new VisualizationCollector(_project.ProjectHandle, Guid.Empty, _project.ProjectHandle, gdStart);

         Assert.Equal(new[] { gdStart, gdInner, gdPopup, gdInnermost }, collector.AllVisualizations.Select(vr => vr.ObjectGuid));
         Assert.Equal(new[] { gdStart, gdInner, gdInnermost }, collector.AllFrameReferencedVisualizations.Select(id => id.VisualObject));
         Assert.True(collector.AllVisualizations.Single(vr => vr.ObjectGuid == gdInner).ReferencedByFrameOnly);
         Assert.False(collector.AllVisualizations.Single(vr => vr.ObjectGuid == gdPopup).ReferencedByFrameOnly);
      }

      /// <summary>
      /// The target visualization's instantiation, as the target visualization light's program asks for it: in a project
      /// made for the test, an application holds a visual manager (the host's, created by its type guid) with a target
      /// visualization client (it uses the downloaded application) and an independent client, and a visualization; a
      /// second visualization lies in the project's pool. Without explicit entries both are active for both clients;
      /// one deactivated in the manager's storage for the target clients is no longer active for the target
      /// visualization, while the independent client keeps its default.
      /// </summary>
      [Fact]
      public void TheActiveVisualizationsOfAClientComeFromTheStorageOrTheDefault()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "instantiation", Path.GetTempPath());
         IProject fixtureProject = VisualManagerTestProjectManager.TestPrimaryProject;
         VisualManagerTestProjectManager.TestPrimaryProject = Mock.Of<IProject>(project => project.Handle == nProject);
         try
         {
            Guid gdApp = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new FolderObject(), "Application", -1);
            var manager = Assert.IsAssignableFrom<IVisualManagerObject>(ComponentManager.Singleton.CreateInstance(new Guid("{4D3FDB8F-AB50-4c35-9D3A-D4BB9BB9A628}")));
            Guid gdManager = objectMgr.AddObject(nProject, gdApp, Guid.NewGuid(), (IObject)manager, "Visualization Manager", -1);
            Guid gdTarget = objectMgr.AddObject(nProject, gdManager, Guid.NewGuid(), (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{BC63F5FA-D286-4786-994E-7B27E4F97BD5}")), "TargetVisu", -1);
            Guid gdIndependent = Guid.NewGuid();
            var independent = new Mock<IObject>();
            independent.As<IVisualizationClientObject>().SetupGet(c => c.RequiresDownloadedVisualization).Returns(false);
            independent.As<IVisualizationClientObject>().SetupGet(c => c.MetaObject).Returns(Mock.Of<IMetaObject>(m => m.ObjectGuid == gdIndependent));
            objectMgr.AddObject(nProject, gdManager, gdIndependent, independent.Object, "Independent", -1);
            Guid gdAppVisu = objectMgr.AddObject(nProject, gdApp, Guid.NewGuid(), NewVisualization(), "VisuAppVisu", -1);
            Guid gdPoolVisu = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), NewVisualization(), "VisuPoolVisu", -1);

            var instantiation = new VisualizationInstantiation(nProject, gdManager);
            IVisualizationClientInstantiationStorage storage = ((VisualManagerObject)objectMgr.GetObjectToRead(nProject, gdManager).Object).CreateVisualizationInstantiationStorage();
            Assert.Equal(new[] { gdAppVisu, gdPoolVisu }, Active(instantiation.GetInstantiationInformation(storage), nProject, gdTarget));

            IVisualizationInstantiationAvailableObjects available = instantiation.GetCurrentlyAvailableObjects();
            IVisualizationClientsReference targetClients = available.CurrentlyAvailableClients.First();
            IVisualizationClientInstantiationAvailableEntry poolEntry = available.AvailableEntries.Single(e => e.Visualization.ObjectGuid == gdPoolVisu);
            storage.CreateAndAddEntry(poolEntry.Visualization).SetBehaviourForClient(targetClients, VisualizationClientInstantiationBehaviour.Deactivated);
            storage.SetUseDefaultBehaviourForClient(targetClients, false);

            IVisualizationClientInstantiationInformation information = instantiation.GetInstantiationInformation(storage);
            Assert.Equal(new[] { gdAppVisu }, Active(information, nProject, gdTarget));
            Assert.Equal(new[] { gdAppVisu, gdPoolVisu }, Active(information, nProject, gdIndependent));
         }
         finally
         {
            VisualManagerTestProjectManager.TestPrimaryProject = fixtureProject;
            objectMgr.CloseProject(nProject);
         }
      }

      /// <summary>
      /// As the visual manager creates it for the integrated visualization: the application's visualizations and what
      /// they reference, the dialogs apart; a pool visualization that a frame shows is instantiated, and the pool
      /// visualization nothing references is the one left uninstantiated.
      /// </summary>
      [Fact]
      public void TheManagersCollectorPutsTheDialogsApartAndNamesThePoolVisualizationsNothingInstantiates()
      {
         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "collector", Path.GetTempPath());
         IProject fixtureProject = VisualManagerTestProjectManager.TestPrimaryProject;
         VisualManagerTestProjectManager.TestPrimaryProject = Mock.Of<IProject>(project => project.Handle == nProject);
         try
         {
            Guid gdApp = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new FolderObject(), "Application", -1);
            Guid gdMain = objectMgr.AddObject(nProject, gdApp, Guid.NewGuid(), NewVisualization(Frame("VisuPoolShown"), Opening("VisuDialog")), "VisuMain", -1);
            Guid gdDialog = objectMgr.AddObject(nProject, gdApp, Guid.NewGuid(), NewVisualization(), "VisuDialog", -1);
            objectMgr.GetObjectToRead(nProject, gdDialog).AddProperty(new VisualProperty { UsageType = VisualUsageType.Dialog });
            Guid gdPoolShown = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), NewVisualization(), "VisuPoolShown", -1);
            Guid gdPoolUnused = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), NewVisualization(), "VisuPoolUnused", -1);

            var collector = new VisualizationCollector(nProject, gdApp, true);

            Assert.Equal(new[] { gdMain, gdPoolShown }, collector.VisualizationsToInstantiate.Select(id => id.VisualObject));
            Assert.Equal(new[] { gdDialog }, collector.DialogsToInstantiate.Select(id => id.VisualObject));
            Assert.Equal(new[] { gdPoolUnused }, collector.UninstantiatedPoolOrLibVisualizations.Select(vr => vr.ObjectGuid));
         }
         finally
         {
            VisualManagerTestProjectManager.TestPrimaryProject = fixtureProject;
            objectMgr.CloseProject(nProject);
         }
      }

      /// <summary>A visualization of the host's type (created by its type guid) holding the given elements.</summary>
      private static IObject NewVisualization(params IVisualElem[] elements)
      {
         var vo = Assert.IsType<PELTELOR.ElreVia.VisualObject.VisualObject>(ComponentManager.Singleton.CreateInstance(VisualObjectTypeGuid));
         var list = new Mock<IVisualElemList>();
         list.SetupGet(l => l.Count).Returns(elements.Length);
         list.Setup(l => l[It.IsAny<int>()]).Returns<int>(i => elements[i]);
         vo.VisualElemList = list.Object;
         return vo;
      }

      private static IEnumerable<Guid> Active(IVisualizationClientInstantiationInformation information, int nProject, Guid gdClient)
      {
         return information.GetActiveVisualizationsForClient(nProject, gdClient).Select(id => id.VisualObject).ToArray();
      }
   }

   /// <summary>
   /// Test helper: a project made primary for the visual manager's jobs, and one element type (a lamp without
   /// inputs) installed in a profile of a repository folder made for the tests, as the repository writes an element's
   /// folder and its repository info (the form of VisualElem.Tests' fixture).
   /// </summary>
   public sealed class VisualManagerProjectFixture : IDisposable
   {
      public const string Collection = "Visual manager project";
      public const string LampTypeName = "VisuManagerTestLamp";
      public readonly int ProjectHandle;
      private readonly string _root = Path.Combine(Path.GetTempPath(), "visualmanager-" + Guid.NewGuid().ToString("N"));

      public VisualManagerProjectFixture()
      {
         ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(VisualManagerProjectFixture).Assembly.Location));
         ComponentManager.SetRelativePlugInsFolder(".");
         Directory.CreateDirectory(_root);
         // The repository writes the element's description with the host's archive writer (224, a plug-in of the folder).
         Assert.NotNull(ComponentManager.Singleton.CreateInstance(new Guid("{FAF50513-65D5-400a-9C60-0F93D2FE68A2}")));
         ComponentManager.Singleton.GetSystemInstance<IVisualElementRepository>();
         ComponentManager.Singleton.GetSystemInstance<IVisualizationProfileManager>();
         // Created at the host's start, as the other system instances: the visualization algorithms read its searcher.
         ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.VisualObject.ProjectHandleToNamespaceMapping>();
         var source = new RepositorySource { RootFolder = _root };
         var profile = new VisualizationProfile("Test", source);
         var lamp = new VisualElementIdentification(LampSignature(), "TestLib", new string[0]);
         var content = new RepositoryContent(source, new IVisualElementIdentification[] { lamp }, new IVisualElementInputInformation[0]);
         var writer = new FileSystemRepositorySourceProfileWrapper(source, new RepositoryProfile(profile, content));
         string profileFolder = FileSystemRepositorySourceProfileWrapper.ProfileRelativePath(source, profile, string.Empty);
         Directory.CreateDirectory(profileFolder);
         new WriteElementFolderAction(profileFolder, lamp, new UndoManager()).Redo();
         writer.SaveRepositoryInfo(content);
         VisualProfileManager.Singleton.AddProfile(profile);

         var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
         ProjectHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "p", _root);
         int nProject = ProjectHandle;
         VisualManagerTestProjectManager.TestPrimaryProject = Mock.Of<IProject>(project => project.Handle == nProject);
         // As the host at its start, the visual object's library references cache (a system instance) is created once.
         if (LibraryReferencesCacheFallback.Singleton == null)
            ComponentManager.Singleton.CreateInstance(new Guid("{8DD10C92-3DAB-4d26-98B6-B9152B8E43E9}"));
      }

      private static ISignature LampSignature()
      {
         var attributes = new Dictionary<string, string> { { "VisualElement", "" }, { "ElementType", "RectangleType" } };
         var sign = new Mock<ISignature> { DefaultValue = DefaultValue.Mock };
         sign.SetupGet(s => s.Name).Returns(LampTypeName);
         sign.SetupGet(s => s.OrgName).Returns(LampTypeName);
         sign.SetupGet(s => s.LibraryPath).Returns("TestLib");
         sign.SetupGet(s => s.POUType).Returns(Operator.VISU_ELEMENT);
         sign.SetupGet(s => s.Inputs).Returns(new IVariable[0]);
         sign.SetupGet(s => s.All).Returns(new IVariable[0]);
         sign.SetupGet(s => s.Attributes).Returns(attributes.Keys.ToArray());
         sign.Setup(s => s.HasAttribute(It.IsAny<string>())).Returns<string>(attributes.ContainsKey);
         sign.Setup(s => s.GetAttributeValue(It.IsAny<string>())).Returns<string>(a => attributes.TryGetValue(a, out string v) ? v : null);
         return sign.Object;
      }

      public void Dispose()
      {
         VisualManagerTestProjectManager.TestPrimaryProject = null;
         Directory.Delete(_root, true);
      }
   }

   [CollectionDefinition(VisualManagerProjectFixture.Collection)]
   public class VisualManagerProjectCollection : ICollectionFixture<VisualManagerProjectFixture>
   {
   }

   /// <summary>Test helper: the host's open projects (not rebuilt), with the project of the fixture as the primary one.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
   public class VisualManagerTestProjectManager : IProjectManager
   {
      public static IProject TestPrimaryProject;
      public IProject PrimaryProject => TestPrimaryProject ?? GetProjectByHandle(0);
      public IProject[] Projects => TestPrimaryProject == null ? new IProject[0] : new[] { TestPrimaryProject };
      public IProject GetProjectByHandle(int nProjectHandle) => TestPrimaryProject != null && TestPrimaryProject.Handle == nProjectHandle ? TestPrimaryProject : Mock.Of<IProject>(p => p.Handle == nProjectHandle && p.Library == false && p.Id == "Project");
      public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
      public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
   }

   /// <summary>Test helper: the host engine in the interface version the element repository (665) is handed.</summary>
   [SystemInterface("PELTELOR.ElreVia.Core.IEngine8")]
   public class VisualManagerTestEngine : TestEngine, IEngine8
   {
      public event EngineStateHandler ConsoleReady { add { } remove { } }
      public void ReportConsoleReady() { }
      public void SetMessageService(IMessageService messageService) { }
      // The repository reads its element icons through the host's resource manager.
      IResourceManager IEngine.ResourceManager => Mock.Of<IResourceManager>(r => r.GetIcon(It.IsAny<Type>(), It.IsAny<string>()) == System.Drawing.SystemIcons.Application);
   }

   /// <summary>Test helper: the library manager's loader (090, not rebuilt here); the test's projects reference no library.</summary>
   [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader8")]
   public class VisualManagerTestLibraryLoader : ILibraryLoader8
   {
      string[] ILibraryLoader8.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution) => new string[0];
      void ILibraryLoader4.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll) => throw new NotSupportedException();
      event LoadLibrariesEventHandler ILibraryLoader5.BeforeLoadingAllLibraries { add { } remove { } }
      event LoadLibrariesEventHandler ILibraryLoader5.AfterLoadingAllLibraries { add { } remove { } }
      string ILibraryLoader6.LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary) => throw new NotSupportedException();
      string ILibraryLoader6.LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader6.UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid) => throw new NotSupportedException();
      void ILibraryLoader7.ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      string ILibraryLoader8.LoadTemporaryLibrary(IManagedLibrary library, string stPath, out PELTELOR.ElreVia.Core.External.IFileReference fr) { fr = default; throw new NotSupportedException(); }
      void ILibraryLoader8.UnloadTemporaryLibrary(string stTemporaryLibraryId) => throw new NotSupportedException();
      void ILibraryLoader.LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary) => throw new NotSupportedException();
      void ILibraryLoader.LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      void ILibraryLoader.UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid) => throw new NotSupportedException();
      int ILibraryLoader2.GetProjectHandle(string stPath) => throw new NotSupportedException();
      bool ILibraryLoader3.ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany) { stTitle = default; stVersion = default; stCompany = default; throw new NotSupportedException(); }
      string[] ILibraryLoader3.GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany) => throw new NotSupportedException();
      bool ILibraryLoader3.ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser) => throw new NotSupportedException();
   }
}
