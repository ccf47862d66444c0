/*
 * Gives static access to a set of environment services for this addon, resolved through the
 * component model's dependency injection. The static class holds a lazily created DependencyBag,
 * and the first use of any member builds it. The bag's constructor asks the component model
 * singleton to fill its attributed provider properties. Properties then read the Value of
 * providers marked Shared, while the Create methods call Create on the non-shared providers each
 * time they are called. Every member goes through the same bag, so none can be used before
 * injection has run.
 */
using PELTELOR.ElreVia.VisuElementImplementationExtensions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisuGenerated;
using System;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions
{
    /// <summary>This class provides convenient access to Environment objects for this addon</summary>
    static partial class APEnvironment
    {
        /// <summary>
        /// Nothing is cached on this side: each call goes to the provider's Create, so whether
        /// repeated calls share one object is up to the provider.
        /// </summary>
        public static IRequiredExternalMethods3 CreateRequiredExternalMethods()
        {
            return s_bag.Value.RequiredExternalMethodsProvider.Create();
        }

        public static IOnlineManager OnlineMgr
        {
            get
            {
                // Reads Value from the shared provider on every access; this class keeps no copy
                // of the returned manager.
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        public static IOnlineExpressionInterpreter OnlineExpressionInterpreter
        {
            get
            {
                return s_bag.Value.OnlineExpressionInterpreterProvider.Value;
            }
        }

        /// <summary>
        /// Like the other Create methods, this returns whatever the provider creates, and passes
        /// the result on unchecked.
        /// </summary>
        public static AlarmConfigurationObjects.IAlarmManagerToolkit CreateAlarmMgrToolkit()
        {
            return s_bag.Value.AlarmMgrToolkitProvider.Create();
        }

        /// <summary>
        /// The bag declares this provider with IObjectManagerUtilities3, and the getter hands the
        /// value out typed as IObjectManagerUtilities, which compiles only because the newer
        /// interface converts implicitly to it.
        /// </summary>
        public static ObjectManagerUtilities.IObjectManagerUtilities ObjectMgrUtilities
        {
            get
            {
                return s_bag.Value.ObjectMgrUtilitiesProvider.Value;
            }
        }

        public static IObjectManager ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IParamHelper ParamHelper
        {
            get
            {
                return s_bag.Value.ParamHelperProvider.Value;
            }
        }

        public static ITokenBasedReplacer TokenBasedReplacer
        {
            get
            {
                return s_bag.Value.TokenBasedReplacerProvider.Value;
            }
        }

        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get
            {
                return s_bag.Value.LanguageModelUtilitiesProvider.Value;
            }
        }

        public static ITableComplexElementDelegate6 CreateTableComplexElementDelegate()
        {
            return s_bag.Value.TableComplexElementDelegateProvider.Create();
        }

        public static IAlarmTableComplexElementDelegate CreateAlarmTableComplexElementDelegate()
        {
            return s_bag.Value.AlarmTableComplexElementDelegateProvider.Create();
        }

        public static IGlobalTextListSearcher CreateGlobalTextListSearcher()
        {
            return s_bag.Value.GlobalTextListSearcherProvider.Create();
        }

        public static IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        public static ILanguageModelManager22 LanguageModelMgr
        {
            get
            {
                return s_bag.Value.LanguageModelMgrProvider.Value;
            }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get
            {
                return s_bag.Value.CompilerVersionMgrProvider.Value;
            }
        }

        public static IVisualizationProfileManager6 VisualizationProfileMgr
        {
            get
            {
                return s_bag.Value.VisualizationProfileMgrProvider.Value;
            }
        }

        /// <summary>
        /// Lazy with its default thread-safe mode, so concurrent first accesses build only one bag;
        /// if the constructor throws, the exception is cached and rethrown on every later access of
        /// any member.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    partial class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the Lazy only publishes a bag whose
            // providers are already set; GetType is passed so injection works from the runtime
            // type's attributed properties.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        /// <summary>
        /// Empty because the bag needs no work after injection; all its state is the injected
        /// providers.
        /// </summary>
        public void InjectionComplete() { }

        /// <summary>
        /// Providers without Shared are consumed through Create in APEnvironment, those with Shared
        /// = true through Value; the private setters leave injection as the only writer.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IRequiredExternalMethods3> RequiredExternalMethodsProvider { get; private set; }

        /// <summary>
        /// Marked Shared = true and exposed through a property, so every read of
        /// APEnvironment.OnlineMgr goes through this one provider's Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineExpressionInterpreter> OnlineExpressionInterpreterProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<AlarmConfigurationObjects.IAlarmManagerToolkit> AlarmMgrToolkitProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ObjectManagerUtilities.IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IParamHelper> ParamHelperProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITableComplexElementDelegate6> TableComplexElementDelegateProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IAlarmTableComplexElementDelegate> AlarmTableComplexElementDelegateProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IGlobalTextListSearcher> GlobalTextListSearcherProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IVisualizationProfileManager6> VisualizationProfileMgrProvider { get; private set; }

    }
}
