/*
 * Gives the rest of the assembly static access to shared platform services. A single DependencyBag
 * is built lazily on first access to any property, and its constructor has the component model
 * fill the provider properties. Each static property then reads the current instance from its
 * provider. All properties go through the same bag, so injection runs only once per process.
 */
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.ExternalFileObject
{
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode is thread-safe, so concurrent first accesses still
        /// build just one bag and run injection once.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IMessageServiceWithKeys MessageService
        {
            get
            {
                return s_bag.Value.MessageServiceProvider.Value;
            }
        }

        public static IWinFormWrapper FrameForm
        {
            get
            {
                return s_bag.Value.FrameFormProxy.FrameForm;
            }
        }

        /// <summary>
        /// Its provider is the only one injected with Optional = true.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get
            {
                return s_bag.Value.FeatureSettingsMgrProvider.Value;
            }
        }

        public static IObjectManagerUtilities ObjectMgrUtilities
        {
            get
            {
                return s_bag.Value.ObjectMgrUtilitiesProvider.Value;
            }
        }

        public static IObjectManager8 ObjectMgr
        {
            get
            {
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        public static IEngine2 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passes its own runtime type so that the attributed properties below, whose setters
            // are private, are filled during construction.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing needs doing after injection, because APEnvironment reads the providers only when
        /// one of its properties is accessed.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Optional = true, Shared = true)]
        public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectMgrUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<IEngine2> EngineProvider { get; private set; }

        [InjectSingleInstance(Optional = false, Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Unlike the other members this is a proxy rather than a provider, and FrameForm reads the
        /// wrapped form through it on each access.
        /// </summary>
        [InjectFrameForm(Optional = false)]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
    }
}
