/*
 * Defines two language model providers and tests the project language model provider and a
 * placeholder resolution. TestDeclarations returns a fixed language model, and TestTaskList adds
 * the GUIDs of objects whose models must be updated with its own. The first test adds both objects
 * to a loaded project and points TestProjectManager.Primary at a mocked project that has the
 * language model attribute. It then initializes the shared provider and checks that nothing is put
 * while updates are suppressed. Afterwards the task list is put first and then the declarations it
 * names. The second test resolves a library placeholder and checks that an unknown name gives
 * null.
 */
using System;
using System.IO;
using System.Text;
using ELREVIA.ProjectLanguageModelProvider;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace ProjectFormat.Tests
{
    [TypeGuid("{5B1E0F3A-7C42-4E8B-9D11-3A6F2C8E4B01}")]
    public class TestDeclarations : IObject, ILanguageModelProvider
    {
       public void HandleRenamed() { }
       public Guid Namespace => Guid.Empty;
        public IMetaObject MetaObject { get; set; }
        public IUniqueIdGenerator UniqueIdGenerator => null;
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
        /// <summary>
        /// Every instance returns the same fixed model text.
        /// </summary>
        public string GetLanguageModel() => "<language-model/>";
    }

    /// <summary>An object whose language model makes the declarations it names out of date.</summary>
    [TypeGuid("{5B1E0F3A-7C42-4E8B-9D11-3A6F2C8E4B02}")]
    public class TestTaskList : TestDeclarations, ILanguageModelProviderWithDependencies
    {
        /// <summary>
        /// Starts as an empty array, so a task list that names nothing still gives a non-null list.
        /// </summary>
        public Guid[] ObjectsToUpdate { get; set; } = new Guid[0];
    }

    public class ProjectLanguageModelProviderTests
    {
        /// <summary>
        /// xUnit runs the constructor before each test, so both tests see the folders set.
        /// </summary>
        public ProjectLanguageModelProviderTests()
        {
            // The plug-ins (this part and the parts it references) sit beside the tests.
            ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(ProjectLanguageModelProviderTests).Assembly.Location));
            ComponentManager.SetRelativePlugInsFolder(".");
        }

        [Fact]
        public void AnObjectAndTheObjectsItNamesGoIntoTheLanguageModelUnlessUpdatesAreSuppressed()
        {
            IObjectManager8 objectMgr = (IObjectManager8)ComponentManager.Singleton.GetSharedInstance(typeof(IObjectManager8));
            int nHandle = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile=\"Test\"/>")), "Plant.project", Path.GetTempPath());
            TestDeclarations declarations = new TestDeclarations();
            TestTaskList tasks = new TestTaskList();
            // The declarations are added first because their new GUID is what the task list must
            // name.
            tasks.ObjectsToUpdate = new[] { objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), declarations, "GVL", -1) };
            Guid tasksGuid = objectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), tasks, "Tasks", -1);
            Guid providesLanguageModel = ProjectAttributes.ProvidesLanguageModel;
            Mock<IProject> project = new Mock<IProject>();
            project.Setup(p => p.Handle).Returns(nHandle);
            // Only this exact attribute GUID answers true; other attribute checks get the mock's
            // default of false.
            project.Setup(p => p.HasAttribute(providesLanguageModel)).Returns(true);
            TestProjectManager.Primary = project.Object;

            // The host creates the system instance and tells it that all are there.
            IProjectLanguageModelProvider provider = (IProjectLanguageModelProvider)ComponentManager.Singleton.GetSharedInstance(typeof(IProjectLanguageModelProvider));
            ((ISystemInstanceRequiresInitialization)provider).OnAllSystemInstancesAvailable();

            provider.BeginSuppressUpdateLanguageModel();
            provider.UpdateLanguageModel(objectMgr.GetObjectToRead(nHandle, tasksGuid), false);
            // While suppression is on, an update puts no model at all.
            Assert.Empty(TestLanguageModelManager.Put);

            provider.EndSuppressUpdateLanguageModel();
            provider.UpdateLanguageModel(objectMgr.GetObjectToRead(nHandle, tasksGuid), false);
            // The task list's own model comes first, then the declarations it names.
            Assert.Equal(new ILanguageModelProvider[] { tasks, declarations }, TestLanguageModelManager.Put);
            Assert.Empty(TestMessageService.Warnings);
        }

        [Fact]
        public void TheEssentialsResolveTheirLibraryPlaceholders()
        {
            ISecondLevelPlaceholderResolution2 resolution = ComponentManager.Singleton.CreateInstance<ISecondLevelPlaceholderResolution2>(new Guid("{59A86042-F01D-46A6-8A9B-BBE7D8D3E2EE}"));

            // Three of the arguments are null or empty; only the placeholder name
            // "FENVAVEL_MemMan" is given.
            string stLibrary = resolution.ResolvePlaceholder(null, Guid.Empty, "FENVAVEL_MemMan", null, out string stNamespace, out string stInfo);

            Assert.Equal("ElreVia Memory Manager, 3.5.18.0 (PELTELOR - Smart Software Solutions GmbH)", stLibrary);
            Assert.Equal("CMM", stNamespace);
            Assert.Contains(typeof(IProjectLanguageModelProvider).Assembly.GetName().Version.ToString(), stInfo);
            // The overload without stInfo still clears the namespace to null when the name is
            // unknown.
            Assert.Null(resolution.ResolvePlaceholder(null, Guid.Empty, "Unknown", null, out stNamespace));
            Assert.Null(stNamespace);
        }
    }
}
