/*
 * Sets up the host components that the plug-in's back end looks up, by writing objects straight
 * into the ComponentManager singleton, then opens back ends for mapping objects made per test. The
 * static constructor wires a project with one application App below the device PLC, and the
 * device's additional files offer Core.xml from the Data folder of the test output. The object
 * manager records the commit flag of each SetObject call in Commits, and the message service
 * collects error texts in Errors. All of this state is static and shared by every test in the
 * class. MappingObject makes a new object below App that the object manager can read and modify by
 * its GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanrovel.OpcUaMappingEditor.PlugIn.Contracts.Storage;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Moq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PlcDesigner.OpcUaMappingEditor.PlugIn;
using PlcDesigner.OpcUaMappingEditor.PlugIn.Storage;
using Xunit;

namespace OpcUaMappingPlugIn.Tests
{
    /// <summary>
    /// The mapping editor plug-in's back end (626) on a mapping object made for the test, below a
    /// device whose description offers the core information model: a new object gets a new
    /// project stored into it, and another object holding that data opens it again.
    /// </summary>
    public class BackEndTests
    {
        /// <summary>
        /// Every object lives in project handle 1, and every setup below matches on it.
        /// </summary>
        private const int ProjectHandle = 1;
        private static readonly Guid DeviceGuid = Guid.NewGuid();
        private static readonly Guid ApplicationGuid = Guid.NewGuid();
        private static readonly string ProjectFolder = Path.Combine(Path.GetTempPath(), "OpcUaMappingPlugIn.Tests-" + Guid.NewGuid());
        /// <summary>
        /// The file name joins the project name Plant, the device name PLC and the application name
        /// App, and the file lies beside Plant.project.
        /// </summary>
        private static readonly string SymbolConfigurationFile = Path.Combine(ProjectFolder, "Plant.PLC.App.xml");
        /// <summary>
        /// The Moq object itself is kept, not only its Object, so tests can call Raise on
        /// BeforeGenerateCompiledCode.
        /// </summary>
        private static readonly Mock<ILanguageModelManagerCompileEvents> LanguageModel = new Mock<ILanguageModelManagerCompileEvents>();
        /// <summary>
        /// GetAllMetaObjectStubs returns this same list instance for mapping objects, so anything
        /// added to it later is seen by the back end.
        /// </summary>
        private static readonly List<IMetaObjectStub> MappingObjectsOfTheApplication = new List<IMetaObjectStub>();
        /// <summary>
        /// DefaultValue.Mock makes members without a setup return generated objects instead of
        /// null.
        /// </summary>
        private static readonly Mock<IObjectManager13> ObjectManager = new Mock<IObjectManager13> { DefaultValue = DefaultValue.Mock };
        /// <summary>
        /// Holds one entry per SetObject call: the commit flag that call was given.
        /// </summary>
        private static readonly List<bool> Commits = new List<bool>();
        private static readonly List<string> Errors = new List<string>();

        static BackEndTests()
        {
            // Components are resolved from the folder of the test assembly, and plug-ins come from
            // that same folder.
            ComponentManager.SetRootFolder(Path.GetDirectoryName(typeof(BackEndTests).Assembly.Location));
            ComponentManager.SetRelativePlugInsFolder(".");
            Directory.CreateDirectory(ProjectFolder);
            var frame = new Mock<IFrame>();
            // As<IWinFormWrapper> adds that interface to the same frame object, so a cast of Frame
            // to it succeeds.
            frame.As<IWinFormWrapper>();
            var messageService = new Mock<IMessageService>();
            // Every Error(string) call appends its text to Errors.
            messageService.Setup(m => m.Error(It.IsAny<string>())).Callback<string>(Errors.Add);
            var engine = Mock.Of<IEngine5>(e => e.Frame == frame.Object && e.MessageService == messageService.Object);
            AddSystemInstance(engine);
            AddSystemInstance(Mock.Of<IProjectManager>(p => p.PrimaryProject.Handle == ProjectHandle && p.PrimaryProject.Path == Path.Combine(ProjectFolder, "Plant.project")));
            // The engine is registered again under IEngine. Types are keyed by typeof(T).FullName,
            // so lookups by IEngine5 and by IEngine both resolve to this one instance.
            AddSystemInstance<IEngine>(engine);
            AddSystemInstance(ObjectManager.Object);
            AddSystemInstance(Mock.Of<IMessageStorage2>());
            AddSystemInstance(LanguageModel.Object);
            // App's parent is the device GUID, and App lives in handle 1.
            var application = Mock.Of<IMetaObjectStub>(a => a.Name == "App" && a.ObjectGuid == ApplicationGuid && a.ParentObjectGuid == DeviceGuid && a.ProjectHandle == ProjectHandle);
            // The application list of the project is just App, and the mapping editor list is the
            // shared list above.
            AddSystemInstance(Mock.Of<IObjectManagerUtilities>(u => u.GetAllMetaObjectStubs(ProjectHandle, typeof(IApplicationObject)) == new List<IMetaObjectStub> { application }
                && u.GetAllMetaObjectStubs(ProjectHandle, typeof(IMappingEditorObject)) == MappingObjectsOfTheApplication));
            AddSystemInstance(Mock.Of<IOnlineManager>());
            AddSystemInstance(Mock.Of<IUndoManager>());
            AddSystemInstance(Mock.Of<IFolderObject>());
            var utilities = new Mock<ILanrovelUtilities>();
            // The checksum is the plain sum of the bytes: for example {1, 2, 3} gives 6.
            utilities.Setup(u => u.Checksum32Bit(It.IsAny<byte[]>())).Returns<byte[]>(bytes => (uint)bytes.Sum(b => b));
            AddSystemInstance(utilities.Object);

            // Core.xml is taken from the Data folder next to the test assembly.
            var coreModel = Mock.Of<IRepositoryFileReference2>(f => f.Name == "Core.xml" && f.GetFilePath == Path.Combine(Path.GetDirectoryName(typeof(BackEndTests).Assembly.Location), "Data", "Core.xml"));
            // The additional files hold one key, Core, which resolves to that file.
            var files = Mock.Of<IRepositoryFileReferenceCollection>(c => c.FileRefKeys == new[] { "Core" } && c["Core"] == coreModel);
            var device = Mock.Of<IDeviceObject>(d => d.DeviceInfo.AdditionalFiles == files
                && d.MetaObject == Mock.Of<IMetaObject>(m => m.Name == "PLC" && m.ObjectGuid == DeviceGuid && m.ProjectHandle == ProjectHandle));
            // Reading by the device GUID gives a meta object whose Object is the device above.
            ObjectManager.Setup(o => o.GetObjectToRead(ProjectHandle, DeviceGuid)).Returns(Mock.Of<IMetaObject>(m => m.Object == device && m.ObjectGuid == DeviceGuid));
            ObjectManager.Setup(o => o.GetMetaObjectStub(ProjectHandle, ApplicationGuid)).Returns(application);
            // The device's parent GUID is Guid.Empty, so nothing lies above it.
            ObjectManager.Setup(o => o.GetMetaObjectStub(ProjectHandle, DeviceGuid)).Returns(Mock.Of<IMetaObjectStub>(s => s.ParentObjectGuid == Guid.Empty));
            // Every object may be modified.
            ObjectManager.Setup(o => o.IsObjectToModify(It.IsAny<IMetaObject>())).Returns(true);
            // SetObject keeps nothing else; only its commit flag is recorded.
            ObjectManager.Setup(o => o.SetObject(It.IsAny<IMetaObject>(), It.IsAny<bool>(), It.IsAny<object>())).Callback<IMetaObject, bool, object>((m, commit, o) => Commits.Add(commit));
        }

        /// <summary>
        /// Writes into the private _systemTypes and _systemInstances dictionaries by reflection.
        /// The full name of T maps to the runtime type of the instance, and that type maps to the
        /// instance itself. A later call for the same interface or the same runtime type replaces
        /// the earlier entry. A null instance throws NullReferenceException at GetType.
        /// </summary>
        private static void AddSystemInstance<T>(T instance)
        {
            FieldInfo types = typeof(ComponentManager).GetField("_systemTypes", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo instances = typeof(ComponentManager).GetField("_systemInstances", BindingFlags.Instance | BindingFlags.NonPublic);
            ((Dictionary<string, Type>)types.GetValue(ComponentManager.Singleton))[typeof(T).FullName] = instance.GetType();
            ((Dictionary<Type, object>)instances.GetValue(ComponentManager.Singleton))[instance.GetType()] = instance;
        }

        /// <summary>A mapping editor object of the project, below the device's application.</summary>
        private static MappingEditorObject MappingObject()
        {
            // Each call makes a new GUID and adds setups only for it, so objects from earlier
            // calls keep their own setups. The new object's parent is App.
            var guid = Guid.NewGuid();
            var mappingEditorObject = new MappingEditorObject();
            var metaObject = Mock.Of<IMetaObject>(m => m.Object == mappingEditorObject && m.ObjectGuid == guid && m.ProjectHandle == ProjectHandle && m.Name == "Mapping");
            mappingEditorObject.MetaObject = metaObject;
            ObjectManager.Setup(o => o.ExistsObject(ProjectHandle, guid)).Returns(true);
            ObjectManager.Setup(o => o.GetObjectToRead(ProjectHandle, guid)).Returns(metaObject);
            ObjectManager.Setup(o => o.GetObjectToModify(ProjectHandle, guid)).Returns(metaObject);
            ObjectManager.Setup(o => o.GetMetaObjectStub(ProjectHandle, guid)).Returns(Mock.Of<IMetaObjectStub>(s => s.ParentObjectGuid == ApplicationGuid && s.ObjectGuid == guid && s.ProjectHandle == ProjectHandle));
            return mappingEditorObject;
        }

        [Fact]
        public void NewObjectGetsAProjectOnTheDeviceModelThatAnotherObjectOpensAgain()
        {
            var mappingEditorObject = MappingObject();
            // Asks for the back end of a new object that holds no stored data yet.
            var backEnd = BackEnd.GetBackEnd(ProjectHandle, mappingEditorObject.MetaObject.ObjectGuid);

            // All collected errors are joined into the failure message.
            Assert.True(Errors.Count == 0, string.Join(" | ", Errors));
            // A second call with the same handle and GUID returns the same instance.
            Assert.Same(backEnd, BackEnd.GetBackEnd(ProjectHandle, mappingEditorObject.MetaObject.ObjectGuid));
            // At least one SetObject call asked for a commit.
            Assert.Contains(true, Commits);
            var userModel = Assert.Single(mappingEditorObject.UserModels).UaModel;
            Assert.Equal("Mapping.xml", userModel.FileName);
            Assert.Equal("http://yourorganisation.org/yourmodel", userModel.ModelUri);
            Assert.NotNull(mappingEditorObject.ZipXmlMappingModel);

            // The copy has a new GUID but carries the first object's stored models and zipped
            // mapping model.
            var copy = MappingObject();
            copy.UserModels = mappingEditorObject.UserModels;
            copy.UsedBaseModels = mappingEditorObject.UsedBaseModels;
            copy.ZipXmlMappingModel = mappingEditorObject.ZipXmlMappingModel;
            var reopened = BackEnd.GetBackEnd(ProjectHandle, copy.MetaObject.ObjectGuid);
            // The reopened project's main model keeps the model URI that was written when the
            // first object was created.
            Assert.Equal("http://yourorganisation.org/yourmodel", reopened.ProjectService.InformationModelProject.UaInformationModel.MainUaModel.Models[0].ModelUri);
        }

        [Fact]
        public void EnabledOperationsAreOfferedOnlyOffline()
        {
            var backEnd = BackEnd.GetBackEnd(ProjectHandle, MappingObject().MetaObject.ObjectGuid);
            int changed = 0;
            // Counts how many times ListOfEnabledOperationsChanged is raised.
            backEnd.WebBackEndQueries.ToolQueries.ListOfEnabledOperationsChanged += (s, e) => changed++;

            Assert.Contains("delete-mapping", backEnd.WebBackEndQueries.ToolQueries.GetListOfEnabledOperations());
            // Going online raises the change event once and leaves no operation enabled.
            backEnd.SetOnline(true);
            Assert.Equal(1, changed);
            Assert.Empty(backEnd.WebBackEndQueries.ToolQueries.GetListOfEnabledOperations());
        }

        [Fact]
        public void BaseModelsOfTheDeviceDescriptionAreOfferedWithTheirUse()
        {
            var backEnd = BackEnd.GetBackEnd(ProjectHandle, MappingObject().MetaObject.ObjectGuid);

            // Exactly one base model is offered, the one from the device's additional files.
            var coreModel = Assert.Single(backEnd.WebBackEndQueries.InformationModelQueries.GetBaseModelsData());
            Assert.Equal("http://opcfoundation.org/UA/", coreModel.ModelUri);
            Assert.Equal("Core.xml", coreModel.FileName);
            // The core model is reported as inserted and used in the main nodeset.
            Assert.Equal(Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel.BaseModelData.UsingSource.InsertedAndUsedInMainNodeSet, coreModel.Using);
        }

        [Fact]
        public void ChangedSymbolConfigurationIsImportedBeforeTheApplicationIsCompiled()
        {
            var mappingEditorObject = MappingObject();
            var backEnd = BackEnd.GetBackEnd(ProjectHandle, mappingEditorObject.MetaObject.ObjectGuid);
            // Adding the stub to the shared list makes this object one of the application's
            // mapping objects.
            MappingObjectsOfTheApplication.Add(ObjectManager.Object.GetMetaObjectStub(ProjectHandle, mappingEditorObject.MetaObject.ObjectGuid));
            int dataSourceChanged = 0;
            backEnd.WebBackEndQueries.DataSourceContainer.DataSourceChanged += (s, e) => dataSourceChanged++;
            // The file declares one DINT variable, count, under Main.
            File.WriteAllText(SymbolConfigurationFile, "<Symbolconfiguration><TypeList><TypeSimple name=\"T_DINT\" size=\"4\" typeclass=\"Int\" iecname=\"DINT\" /></TypeList>"
                + "<NodeList><Node name=\"Main\"><Node name=\"count\" type=\"T_DINT\" /></Node></NodeList></Symbolconfiguration>");

            // The same compile event is raised twice for App.
            LanguageModel.Raise(m => m.BeforeGenerateCompiledCode += null, null, new CompileEventArgs(ApplicationGuid));
            LanguageModel.Raise(m => m.BeforeGenerateCompiledCode += null, null, new CompileEventArgs(ApplicationGuid));

            // DataSourceChanged is counted once, so the second raise, with the file unchanged,
            // reports no change.
            Assert.Equal(1, dataSourceChanged);
            // The selected data source now lists Main.count from the file written above.
            Assert.Equal(new[] { "Main.count" }, backEnd.WebBackEndQueries.DataSourceContainer.GetSelectedDataSourceQueries().GetDataSourceRootNode().ChildrenIds);
        }
    }
}
