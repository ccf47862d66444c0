/*
 * Holds the injected providers for every service APEnvironment exposes. The constructor asks the
 * component model to inject all properties marked InjectSingleInstance into this instance, so a
 * bag is fully populated once its constructor returns. APEnvironment creates one through its Lazy
 * field and afterwards only reads the provider properties.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.TraceObject
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor so that no caller can observe a bag with unset
            // providers; passing GetType() lets the injector see the attributed properties of the
            // runtime type.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }
        
        #region Implementation of IDependencyInjectable

        /// <summary>
        /// Required by IDependencyInjectable; nothing has to happen after injection because every
        /// provider is consumed on demand through APEnvironment.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #endregion

        /// <summary>
        /// Every provider here is requested with Shared = true, and the private setters leave
        /// injection as the only way these properties are assigned.
        /// </summary>
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ILanguageModelManager14> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
        /// <summary>
        /// The only provider marked Optional = true; it backs APEnvironment.OnlineUIMgrOrNull,
        /// while all other providers here are required.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)] public ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ITypeHelper> TypeHelperProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<IParamHelper> ParamHelperProvider { get; private set; }
        [InjectSingleInstance(Shared = true)] public ISharedSingleInstanceProvider<ILMCompileOptions> CompileOptionsProvider { get; private set; }
    }
}
