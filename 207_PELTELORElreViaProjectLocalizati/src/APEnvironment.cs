/*
 * Gives the localization code static access to host services: the engine, the localization
 * manager, the message service, the object and language-model managers, the localization
 * factories, option storage and the frame form. Every static property reads through one lazily
 * built DependencyBag. The first read of any property constructs the bag, and its constructor has
 * the component model inject all of the attributed provider properties at once. Later reads reuse
 * that bag and forward to a provider's Value, or to the proxy's FrameForm, on each access, so
 * callers never hold a provider themselves.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ProjectLocalization
{
        internal static class APEnvironment
        {

            #region Properties - Static

            /// <summary>
            /// Resolved through the shared provider on every read rather than cached in this class;
            /// the other properties below follow the same pattern.
            /// </summary>
            public static IMessageServiceWithKeys  MessageService
            {
                get
                {

                    return s_bag.Value.MessageServiceProvider.Value;
                }
            }

            public static IWinFormWrapper FrameForm
            {
                // The form is read from the injected proxy at each access, so callers get whatever
                // form the proxy holds at that moment.
                get { return s_bag.Value.FrameFormProxy.FrameForm; }
            }

            public static IEngine3 Engine
            {
                get
                {
                    return s_bag.Value.EngineProvider.Value;
                }
            }

            public static LocalizationManager LocalizationManager
            {
                get { return s_bag.Value.LocalizationManagerProvider.Value; }
            }

            public static IObjectManager8 ObjectMgr
            {
                get
                {
                    return s_bag.Value.ObjectMgrProvider.Value;
                }
            }

            public static ILanguageModelManager21 LanguageModelMgr
            {
                get { return s_bag.Value.LanguageModelMgrProvider.Value; }
            }

            /// <summary>
            /// A sequence rather than a single service; it comes from the one provider in the bag
            /// injected through InjectMultipleInstances.
            /// </summary>
            public static IEnumerable<ILocalizationFactory> LocalizationFactories
            {
                get { return s_bag.Value.LocalizationFactoriesProvider.Value; }
            }

            public static IOptionStorage OptionStorage
            {
                get { return s_bag.Value.OptionStorageProvider.Value; }
            }

            #endregion


            /// <summary>
            /// Lazy with a factory delegate uses ExecutionAndPublication thread safety, so
            /// concurrent first reads still build and inject only one bag. Injection happens on the
            /// first property read, not when the class is loaded.
            /// </summary>
            static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
        }

        /// <summary>
        /// Container for the injected providers; APEnvironment creates the only instance through
        /// s_bag.
        /// </summary>
        class DependencyBag: IDependencyInjectable
        {
            public DependencyBag()
            {
                // Passing the runtime type lets the component model find the Inject attributes
                // declared on this class's properties and set them through their private setters.
                ComponentModel.Singleton.InjectDependencies(this, this.GetType());
            }

            #region Properties - interface IDependencyInjectable

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine3> EngineProvider 
            { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectLocalization.LocalizationManager> 
                LocalizationManagerProvider { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
            { get; private set; }
           
            /// <summary>
            /// Unlike the other members, this is a proxy rather than a shared provider, and it is
            /// injected through a separate attribute.
            /// </summary>
            [InjectFrameForm]
            public IWinFormWrapperProxy FrameFormProxy
            { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider
            { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider 
            { get; private set; }

            [InjectMultipleInstances(Optional = true, Shared = true)]
            public ISharedMultipleInstancesProvider<ILocalizationFactory> LocalizationFactoriesProvider 
            { get; private set; }

            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider 
            { get; private set; }	

            #endregion

            #region Methods - interface IDependencyInjectable

            /// <summary>
            /// Nothing runs after injection, because every provider is dereferenced lazily through
            /// APEnvironment at the point of use.
            /// </summary>
            public void InjectionComplete()
            {                
            }

            #endregion
        }
}
