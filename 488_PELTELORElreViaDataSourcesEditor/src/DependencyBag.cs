/*
 * Gathers the host and plug-in services the data sources editor needs into one object whose
 * provider properties the component model fills. Constructing the bag runs the injection, and the
 * private setters mean nothing else assigns the providers afterwards; callers ask a provider for
 * its service when they need it. Properties marked Shared use the shared provider types and the
 * others the plain ones, a pairing every property here keeps. The two marked
 * InjectMultipleInstances offer several implementations instead of one.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    /// <summary>
    /// The host services APEnvironment hands out, injected by the component model on first use
    /// (written from APEnvironment's calls: the part holds no bag of its own). The services of other
    /// plug-ins (online manager, project compare, input assistant categories, library loader, GVL
    /// object) are optional, so the editor opens where those plug-ins are not loaded.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Takes no arguments because the bag fills itself, so creating an instance is all a caller
        /// does before reading the providers.
        /// </summary>
        public DependencyBag()
        {
            // GetType() passes the runtime type of the instance to the injector rather than a
            // fixed type, so a subclass would be injected as its own type.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// The injector's completion hook; the bag checks nothing here, so this class does not
        /// report a required provider that was left unset.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Required, as there is no Optional flag; the bag itself does not check that the provider
        /// was filled.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Shared and Optional combine here: the property keeps the shared provider type even
        /// though the service may be absent.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// The archive writer and reader have no Shared flag and so use the plain single-instance
        /// provider type, unlike the shared managers around them.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        /// <summary>
        /// Both project compare providers name their interfaces with the full
        /// _3S.ElreVia.ProjectCompare namespace, which is not among the using lines.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

        /// <summary>
        /// Yields all registered provider factories rather than a single one, and is Optional like
        /// the other plug-in services.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IProviderFactory> ProviderFactoriesProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IProviderCredentialsUserPassword> ProviderCredentialsUserPasswordProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDataSourcesObject> DataSourcesObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDataSourceObject> DataSourceObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISingleLineIECTextEditor> SingleLineIECTextEditorProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

        /// <summary>
        /// Of the input assistant categories only the variables one is required; the POU, instance
        /// call, ST keyword and conversion operator categories are Optional.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ISTImplementationKeywordsInputAssistantCategory> STImplementationKeywordsInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

        /// <summary>
        /// The only provider that is both Shared and multiple, so it uses
        /// ISharedMultipleInstancesProvider for the hidden object adorners; it is also Optional.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDUTObject> DUTObjectProvider { get; private set; }

        /// <summary>
        /// The GVL object is Optional while the DUT object above is required.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGVLObject> GVLObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IDataSourcesUtilities> DataSourcesUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDataSourceController> DataSourceControllerProvider { get; private set; }

        /// <summary>
        /// Plain and required like the utilities provider; a new service means a new property here
        /// whose attribute flags match its provider type.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IUpdateByDefaultHelperService> UpdateByDefaultHelperServiceProvider { get; private set; }
    }
}
