/*
 * Gives code in this namespace static access to shared services and factories. APEnvironment holds
 * one lazily created DependencyBag, so the first read of any of its members runs the bag's
 * constructor. That constructor hands the bag to the component model's InjectDependencies, and the
 * attributed properties get their values from there. Each accessor then goes through s_bag.Value
 * to one bag property. Shared services are read through a provider's Value, the undo manager and
 * the archive reader and writer through a provider's Create, and the frame form and active profile
 * directly.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.VisualStyles
{
    partial class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Runs on the first access through APEnvironment.s_bag. None of the properties below
            // is assigned anywhere else in this code, and their setters are private, so this call
            // is what fills them.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Left empty: the bag does no follow-up work once its properties are set.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Properties declared Shared = true are typed ISharedSingleInstanceProvider and read
        /// through Value. The three without Shared are typed ISingleInstanceProvider and read
        /// through Create.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        /// <summary>
        /// APEnvironment.FrameForm reads this proxy's FrameForm on every access instead of keeping
        /// its own copy.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
        /// <summary>
        /// The only dependency declared with Optional = true.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVersionCompatibilityManager2> VersionCompatibilityMgrProvider { get; private set; }
        /// <summary>
        /// Injected as the profile object itself rather than a provider, so
        /// APEnvironment.ProfileInformation returns it with no Value or Create step.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVectorbasedImageConversionService> VectorbasedImageConversionServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
    }
    
    internal static partial class APEnvironment
    {
        /// <summary>
        /// Like every accessor below, this reads s_bag.Value, which builds the bag on first use.
        /// Lazy&lt;T&gt; with a factory and default settings runs that factory only once, even when
        /// threads race, so injection happens a single time.
        /// </summary>
        public static IEngine9 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }
        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }
        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }
        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }
        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }
        /// <summary>
        /// Global instance
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            // Passes the provider's Value through unchanged, so whatever the optional injection
            // supplies reaches the caller as is.
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }
        /// <summary>
        /// Calls Create on each invocation instead of reading a shared Value, so every call asks
        /// the provider again. The archive reader and writer below work the same way.
        /// </summary>
        public static IUndoManager CreateUndoMgr()
        {
            return s_bag.Value.UndoMgrProvider.Create();
        }
        public static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }
        public static IArchiveWriter CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }
        public static IVersionCompatibilityManager2 VersionCompatibilityMgr
        {
            get { return s_bag.Value.VersionCompatibilityMgrProvider.Value; }
        }
        public static IProfileInformation ProfileInformation
        {
            get { return s_bag.Value.ProfileInformation; }
        }
        public static IVectorbasedImageConversionService VectorbasedImageConversionService
        {
            get { return s_bag.Value.VectorbasedImageConversionServiceProvider.Value; }
        }
        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }
        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        /// <summary>
        /// Global instance
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
