using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.InputAssistant;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.SafetyVersion;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.SafetyChecker;
using _3S.ElreVia.Safety;

namespace _3S.ElreVia.SafetyEditor
{
    /// <summary>
    /// Provides a static interface to the services needed by the editor.
    /// </summary>
    /// <remarks>
    /// For ease of writing inside the class, all dependencies are obtained through a 'structured global' variable.
    /// </remarks>
    public static class APEnvironment
    {
        #region DependencyObjects...

        #region DeviceManager

        /// <summary>
        /// Gets the device manager.
        /// </summary>
        /// <value>The device manager.</value>
        public static IDeviceManager10 DeviceManager => s_bag.Value.DeviceManagerProvider.Value;

        #endregion
        #region DeviceRepository

        /// <summary>
        /// Gets the device repository.
        /// </summary>
        /// <value>The device repository.</value>
        public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

        #endregion
        #region EmbeddedDiffViewerFactory

        /// <summary>
        /// Creates the embedded diff viewer factory.
        /// </summary>
        /// <param name="typeGuid">The type GUID.</param>
        /// <returns>The embedded diff viewer factory.</returns>
        public static IEmbeddedDiffViewerFactory CreateEmbeddedDiffViewerFactory(Guid typeGuid)
        {
            // Every Create method goes to its provider on each call. Whether the result is a new
            // instance is decided by the provider, not here.
            IEmbeddedDiffViewerFactory obj = s_bag.Value.AnyEmbeddedDiffViewerFactoryProvider.Create(typeGuid);
            return obj;
        }
        #endregion
        #region Engine

        /// <summary>
        /// Gets the engine.
        /// </summary>
        /// <value>The engine.</value>
        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;

        #endregion
        #region FrameForm

        /// <summary>
        /// Gets the frame form.
        /// </summary>
        /// <value>The frame form.</value>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        #endregion
        #region GenericInterfaceExtensionProvider

        /// <summary>
        /// Creates the generic interface extension provider.
        /// </summary>
        /// <returns>The generic interface extension provider.</returns>
        public static IGenericInterfaceExtensionProvider CreateGenericInterfaceExtensionProviderObject()
        {
            IGenericInterfaceExtensionProvider obj = s_bag.Value.GenericInterfaceExtensionProviderObjectProvider.Create();
            return obj;
        }
        #endregion
        #region GVLBuilder

        /// <summary>
        /// Creates the GVL builder.
        /// </summary>
        /// <returns>The GVL builder.</returns>
        public static IGVLBuilder CreateGVLBuilderObject()
        {
            IGVLBuilder obj = s_bag.Value.GVLBuilderObjectProvider.Create();
            return obj;
        }
        #endregion
        #region GVLObject

        /// <summary>
        /// Creates the GVL object.
        /// </summary>
        /// <returns>The GVL object.</returns>
        public static IGVLObject2 CreateGVLObject()
        {
            IGVLObject2 obj = s_bag.Value.GVLObjectProvider.Create();
            return obj;
        }
        #endregion
        #region StdLibmanObject

        /// <summary>
        /// Creates the std libman object.
        /// </summary>
        /// <returns>The std libman object.</returns>
        public static IObject CreateStdLibmanObject()
        {
            IObject obj = s_bag.Value.StdLibmanObjectProvider.Create();
            return obj;
        }
        #endregion
        #region LibraryLoader

        /// <summary>
        /// Gets the library loader.Optional may return null.
        /// </summary>
        /// <value>The library loader.Optional may return null.</value>
        public static ILibraryLoader10 LibraryLoaderOrNull => s_bag.Value.LibraryLoaderProvider.Value;

        #endregion
        #region LogicalAppProperty

        /// <summary>
        /// Creates the logical app property.
        /// </summary>
        /// <returns>The logical app property.</returns>
        public static IObjectProperty CreateLogicalAppProperty()
        {
            IObjectProperty obj = s_bag.Value.LogicalAppPropertyProvider.Create();
            return obj;
        }
        #endregion
        #region LogicalObject

        /// <summary>
        /// Creates the logical object.
        /// </summary>
        /// <returns>The logical object.</returns>
        public static ILogicalObject CreateLogicalObject()
        {
            ILogicalObject obj = s_bag.Value.LogicalObjectProvider.Create();
            return obj;
        }
        #endregion
        #region ObjectMgr

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        /// <value>The object manager.</value>
        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        #endregion
        #region OnlineMgr

        /// <summary>
        /// Gets the online manager.
        /// </summary>
        /// <value>The online manager.</value>
        public static IOnlineManager2 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        #endregion
        #region OptionStorage

        /// <summary>
        /// Gets the option storage.
        /// </summary>
        /// <value>The option storage.</value>
        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
        #endregion
        #region TargetSettingsMgr

        /// <summary>
        /// Gets the target settings manager.
        /// </summary>
        /// <value>The target settings manager.</value>
        public static ITargetSettingsManager3 TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        #endregion
        #region TargetSettingsProvider

        /// <summary>
        /// Gets the target settings provider.
        /// </summary>
        /// <value>The target settings provider.</value>
        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        #endregion
        #region ArchiveReaderObject

        /// <summary>
        /// Creates the archive reader object.
        /// </summary>
        /// <returns>The archive reader object.</returns>
        public static IArchiveReader CreateArchiveReaderObject()
        {
            IArchiveReader obj = s_bag.Value.ArchiveReaderObjectProvider.Create();
            return obj;
        }
        #endregion
        #region ArchiveWriterObject

        /// <summary>
        /// Creates the archive writer object.
        /// </summary>
        /// <returns>The archive writer object.</returns>
        public static IArchiveWriter CreateArchiveWriterObject()
        {
            IArchiveWriter obj = s_bag.Value.ArchiveWriterObjectProvider.Create();
            return obj;
        }
        #endregion
        #region ChangeForceValueService

        /// <summary>
        /// Creates the change force value service.
        /// </summary>
        /// <returns>The change force value service.</returns>
        public static IChangeForceValueService CreateChangeForceValueService()
        {
            IChangeForceValueService obj = s_bag.Value.ChangeForceValueServiceProvider.Create();
            return obj;
        }
        #endregion
        #region CompilerVersionMgr

        /// <summary>
        /// Gets the compiler version manager.Optional may return null.
        /// </summary>
        /// <value>The compiler version manager.Optional may return null.</value>
        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        #endregion
        #region DiffEngine

        /// <summary>
        /// Creates the diff engine.
        /// </summary>
        /// <returns>The diff engine.</returns>
        public static IDiffEngine CreateDiffEngine()
        {
            IDiffEngine obj = s_bag.Value.DiffEngineProvider.Create();
            return obj;
        }
        #endregion
        #region InputAssistantService

        /// <summary>
        /// Creates the input assistant service.
        /// </summary>
        /// <returns>The input assistant service.</returns>
        public static IInputAssistantService CreateInputAssistantService()
        {
            IInputAssistantService obj = s_bag.Value.InputAssistantServiceProvider.Create();
            return obj;
        }
        #endregion
        #region StructuredTypesInputAssistantCategory

        /// <summary>
        /// Creates the structured types input assistant category.
        /// </summary>
        /// <returns>The structured types input assistant category.</returns>
        public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
        {
            IStructuredTypesInputAssistantCategory obj = s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
            return obj;
        }
        #endregion
        #region InstanceCallsInputAssistantCategory

        /// <summary>
        /// Creates the instance calls input assistant category.
        /// </summary>
        /// <returns>The instance calls input assistant category.</returns>
        public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory()
        {
            IInstanceCallsInputAssistantCategory obj = s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
            return obj;
        }
        #endregion
        #region VariablesInputAssistantCategory

        /// <summary>
        /// Creates the variables input assistant category.
        /// </summary>
        /// <returns>The variables input assistant category.</returns>
        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            IVariablesInputAssistantCategory obj = s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
            return obj;
        }
        #endregion
        #region LabelsInputAssistantCategory

        /// <summary>
        /// Creates the labels input assistant category.
        /// </summary>
        /// <returns>The labels input assistant category.</returns>
        public static ILabelsInputAssistantCategory CreateLabelsInputAssistantCategory()
        {
            ILabelsInputAssistantCategory obj = s_bag.Value.LabelsInputAssistantCategoryProvider.Create();
            return obj;
        }
        #endregion
        #region LanguageModelMgr

        /// <summary>
        /// Gets the language model manager.
        /// </summary>
        /// <value>The language model manager.</value>
        public static ILanguageModelManager19 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        #endregion
        #region PrintEngine

        /// <summary>
        /// Creates the print engine.
        /// </summary>
        /// <returns>The print engine.</returns>
        public static IPrintEngine2 CreatePrintEngine()
        {
            IPrintEngine2 obj = s_bag.Value.PrintEngineProvider.Create();
            return obj;
        }
        #endregion
        #region UndoMgrObject

        /// <summary>
        /// Creates the undo manager object.
        /// </summary>
        /// <returns>The undo manager object.</returns>
        public static IUndoManager CreateUndoMgrObject()
        {
            IUndoManager obj = s_bag.Value.UndoMgrObjectProvider.Create();
            return obj;
        }
        #endregion
        #region SafetyColors

        /// <summary>
        /// Gets the safety colors.
        /// </summary>
        /// <value>The safety colors.</value>
        public static ISafetyColorsProvider SafetyColors => s_bag.Value.SafetyColorsProvider.Value;

        #endregion
        #region SafetyVersionService

        /// <summary>
        /// Creates the safety version service.
        /// </summary>
        /// <returns>The safety version service.</returns>
        public static ISafetyVersionService CreateSafetyVersionService()
        {
            ISafetyVersionService obj = s_bag.Value.SafetyVersionServiceProvider.Create();
            return obj;
        }
        #endregion
        #region SafetyCheckerService

        /// <summary>
        /// Gets the safety checker service.
        /// </summary>
        /// <value>The safety checker service.</value>
        public static ICheckerService SafetyCheckerService => s_bag.Value.SafetyCheckerServiceProvider.Value;

        #endregion
        #region SafetyNWLEditor

        /// <summary>
        /// Creates the safety NWL editor.
        /// </summary>
        /// <returns>The safety NWL editor.</returns>
        public static ISafetyNWLEditor2 CreateSafetyNWLEditor()
        {
            ISafetyNWLEditor2 obj2 = s_bag.Value.SafetyNWLEditorProvider.Create();
            return obj2;
        }
        #endregion
        #region EditorService

        /// <summary>
        /// Gets the editor service.
        /// </summary>
        /// <value>The editor service.</value>
        public static IEditorService EditorService => s_bag.Value.EditorServiceProvider.Value;

        #endregion
        #region GotoDefinitionCommand

        /// <summary>
        /// Creates the goto definition command.
        /// </summary>
        /// <returns>The goto definition command.</returns>
        public static IStandardCommand CreateGotoDefinitionCommand()
        {
            IStandardCommand obj = s_bag.Value.GotoDefinitionCommandProvider.Create();
            return obj;
        }
        #endregion
        #region LegacyCrossRefViewFactory

        /// <summary>
        /// Creates the legacy cross reference view factory.
        /// </summary>
        /// <returns>The legacy cross reference view factory.</returns>
        public static IViewFactory CreateLegacyCrossRefViewFactory()
        {
            IViewFactory obj = s_bag.Value.LegacyCrossRefViewFactoryProvider.Create();
            return obj;
        }

        #endregion
        #region LegacyCrossRefCommand

        /// <summary>
        /// Creates the legacy cross reference command.
        /// </summary>
        /// <returns>The legacy cross reference command.</returns>
        public static IStandardCommand CreateLegacyCrossRefCommand()
        {
            IStandardCommand obj = s_bag.Value.LegacyCrossRefCommandProvider.Create();
            return obj;
        }
        #endregion


        #region LegacyBrowseCrossReferencesCommand

        /// <summary>
        /// Creates the legacy browse cross references command.
        /// </summary>
        /// <returns>The legacy browse cross references command.</returns>
        public static IStandardCommand CreateLegacyBrowseCrossReferencesCommand()
        {
            IStandardCommand obj = s_bag.Value.LegacyBrowseCrossReferencesCommandProvider.Create();
            return obj;
        }
        #endregion

        #region SendSaveArchiveCommand

        /// <summary>
        /// Creates the send save archive command.
        /// </summary>
        /// <returns>The send save archive command.</returns>
        public static IStandardCommand CreateSendSaveArchiveCommand()
        {
            IStandardCommand obj = s_bag.Value.SendSaveArchiveCommandProvider.Create();
            return obj;
        }
        #endregion
        #region DocumentCommand

        /// <summary>
        /// Creates the document command.
        /// </summary>
        /// <returns>The document command.</returns>
        public static IStandardCommand CreateDocumentCommand()
        {
            IStandardCommand obj = s_bag.Value.DocumentCommandProvider.Create();
            return obj;
        }
        #endregion
        #region PrintCommand

        /// <summary>
        /// Creates the print command.
        /// </summary>
        /// <returns>The print command.</returns>
        public static IStandardCommand CreatePrintCommand()
        {
            IStandardCommand obj = s_bag.Value.PrintCommandProvider.Create();
            return obj;
        }
        #endregion
        #region DeviceEditorFactory

        /// <summary>
        /// Creates the device editor factory.
        /// </summary>
        /// <returns>The device editor factory.</returns>
        public static IModelessEditorViewFactory CreateDeviceEditorFactory()
        {
            IModelessEditorViewFactory obj = s_bag.Value.DeviceEditorFactoryProvider.Create();
            return obj;
        }
        #endregion
        #region LogicalDevice

        /// <summary>
        /// Creates the logical device.
        /// </summary>
        /// <returns>The logical device.</returns>
        [SuppressMessage("NDepend", "ND1105:UseMethodNameInsteadOfAnAttribute", Justification = "This Method is just used for better readabilty.")]
        public static ILogicalDevice CreateLogicalDevice()
        {
            ILogicalDevice obj = s_bag.Value.LogicalDeviceProvider.Create();
            return obj;
        }
        #endregion

        #endregion DependencyObjects...
        #region Constructors

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion
    }
}
