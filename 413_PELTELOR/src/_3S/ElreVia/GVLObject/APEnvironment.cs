/*
 * Gives the code in this namespace static access to the platform services it uses, each resolved
 * through the component model. APEnvironment holds one lazily built DependencyBag, and the first
 * read of any of its members constructs that bag. The bag's constructor asks the component model
 * to inject every attributed provider property. After that, property getters return a shared
 * provider's Value, while the Create methods call Create on a non-shared provider each time they
 * run. The component model must be ready before any member is first touched.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;

namespace _3S.ElreVia.GVLObject
{
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode builds the bag at most once, even if several threads
        /// read a member at the same time. Every member goes through this field, so injection
        /// happens only on first use.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>Get framewindow as winform</summary>
        public static IWinFormWrapper FrameForm
        {
            // Unlike the other members, the frame form comes from a proxy injected with
            // InjectFrameForm rather than from an instance provider.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        ///  Get message service
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Creates a new instance of type ITextVarDeclObject.
        /// </summary>
        public static ITextVarDeclObject CreateVarDeclObject()
        {
            // Each call asks the provider's Create for an object; the as cast yields null rather
            // than throwing if the result is not an ITextVarDeclObject.
            return s_bag.Value.VarDeclObjectProvider.Create() as ITextVarDeclObject;
        }

        /// <summary>Target settings mgr</summary>
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        /// <summary>Target settings provider</summary>
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        /// <summary>Object manager</summary>
        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IArchiveWriter CreateNewBinaryArchiveWriter()
        {
            // Create is invoked on every call here, rather than reading a cached Value as the
            // properties do.
            return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
        }

        public static IArchiveReader CreateNewBinaryArchiveReader()
        {
            // Same pattern as the writer: Create on a non-shared provider for each call.
            return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
        }

        public static IRefactoringService RefactoringService
        {
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        public static ICrossReferenceService2 CrossReferenceService
        {
            get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Gets a provider for the implementation of the IGenericInterfaceExtension interface.
        /// </summary>
        /// <returns>InjectGenericInterfaceExtensionProvider for implementation of IGenericInterfaceExtension Interface</returns>
        public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
        {
            // The backing provider is injected with Optional = true, which the Try prefix
            // reflects; the result of Create is passed back unchanged.
            return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
        }

        public static IObjectComparer GenericEmbeddedObjectComparer
        {
            get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; }
        }

        public static IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger
        {
            get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; }
        }

        public static ILanguageModelManager25 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager7 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static ILocalizationManager LocalizationManagerOrNull
        {
            // The backing provider is injected with Shared = true and Optional = true, which the
            // OrNull suffix reflects, so treat the returned value as possibly null.
            get { return s_bag.Value.LocalizationManagerProvider.Value; }
        }

        public static ILibraryLoader12 LibraryLoader
        {
            get { return s_bag.Value.LibraryLoaderProvider.Value; }
        }

        public static IVarPersistentValueStorage5 VarPersistentValueStorageOrNull
        {
            // Like LocalizationManagerOrNull, this reads an optional shared provider; the OrNull
            // suffix marks a result that may be null.
            get { return s_bag.Value.VarPersistentValueStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static ILMServiceProvider LMServiceProvider
        {
            get { return s_bag.Value.LMServiceProviderProvider.Value; }
        }

        public static IObjectManagerUtilities ObjectMgrUtilities
        {
            get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
        }
    }

    /// <summary>
    /// Holds one provider per dependency that APEnvironment exposes; its properties have private
    /// setters and are filled only by the injection call in the constructor.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() lets the component model find the attributed properties on this
            // type and assign them; until this returns, every provider property is null.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing to do after injection, because every dependency is fetched later through its
        /// provider when an APEnvironment member is read.
        /// </summary>
        public void InjectionComplete() { }

        /// <summary>
        /// Non-shared providers, like this one and the archive reader and writer providers, are
        /// used through Create rather than Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }
        /// <summary>
        /// Shared providers are read through Value by the APEnvironment properties.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager25> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager7> CompilerVersionMgrProvider { get; private set; }
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        /// <summary>
        /// One of three optional injections, together with the generic interface extension provider
        /// and the variable persistent value storage provider.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader12> LibraryLoaderProvider { get; private set; }
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IVarPersistentValueStorage5> VarPersistentValueStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }
    }
}
