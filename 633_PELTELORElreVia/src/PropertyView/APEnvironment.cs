/*
 * Gives the property view code static access to the engine, option storage, online manager and the
 * two sets of property view extensions. The first read of any property builds one DependencyBag,
 * whose constructor asks the component model to fill its attributed provider properties. Each
 * property then returns the matching provider's Value, so all of them share the single injected
 * bag.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PropertyView2;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PropertyView
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy's default thread-safety mode builds the bag only once, even when several threads
        /// make the first read at the same time.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        /// <summary>
        /// Provides access to the <see cref="IOnlineManager"/> singleton instance.
        /// </summary>
        public static IOnlineManager OnlineMgr
        { get { return s_bag.Value.OnlineMgrProvider.Value; } }

        /// <summary>
        /// Provides access to the <see cref="IOptionStorage"/> singleton instance.
        /// </summary>
        public static IOptionStorage OptionStorage
        { get { return s_bag.Value.OptionStorageProvider.Value; } }

        /// <summary>
        /// Provides access to the <see cref="IEngine"/> singleton instance.
        /// </summary>
        public static IEngine Engine
        { get { return s_bag.Value.EngineProvider.Value; } }

        public static IEnumerable<IPropertyViewExtension> PropertyViewExtensions
        { get { return s_bag.Value.PropertyViewExtensionsProvider.Value; } }
        
        public static IEnumerable<IPropertyView2Extension> PropertyView2Extensions
        { get { return s_bag.Value.PropertyView2ExtensionsProvider.Value; } }

    }

    class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so the providers are already set by the time Lazy
        /// hands the bag out.
        /// </summary>
        public DependencyBag()
        {
            // GetType() is passed so that the injection attributes on the bag's runtime type are
            // the ones that get filled.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable Members
        /// <summary>
        /// Nothing needs to happen after injection, because every provider is only read later
        /// through APEnvironment.
        /// </summary>
        public void InjectionComplete()
        {

        }
        #endregion

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IPropertyViewExtension> PropertyViewExtensionsProvider { get; private set; }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IPropertyView2Extension> PropertyView2ExtensionsProvider { get; private set; }


    }
}
