/*
 * Gives the project-info object static access to three platform services and to factories for POU,
 * ST implementation, folder and build property objects. Every member goes through one
 * DependencyBag, built on first use, whose properties the component model fills in its
 * constructor; the services come from shared providers and the objects from single-instance
 * providers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    /// <summary>
    /// The platform services the project-info object uses (no part held this class: written from
    /// ProjectInfoObject's calls). One lazily built DependencyBag, as in the other object plug-ins.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy in its default thread-safe mode builds the bag once, on the first call to any
        /// member here, so injection runs no earlier than that first use and never twice.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        internal static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        internal static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        internal static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Unlike the service properties, which read Value from a shared provider, each factory
        /// here calls its provider's Create on every call and keeps nothing in this class.
        /// </summary>
        internal static IPOUObject CreatePOUObject()
        {
            return s_bag.Value.POUObjectProvider.Create();
        }

        internal static ISTImplementationObject CreateSTImplementationObject()
        {
            return s_bag.Value.STImplementationObjectProvider.Create();
        }

        internal static IFolderObject CreateFolderObject()
        {
            return s_bag.Value.FolderObjectProvider.Create();
        }

        internal static IBuildProperty CreateBuildProperty()
        {
            return s_bag.Value.BuildPropertyProvider.Create();
        }
    }

    /// <summary>
    /// Holds the providers that the component model injects.
    /// </summary>
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the attributed properties below through their private setters; GetType()
            // passes the runtime type whose attributes are read.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Shared = true marks only the three service providers; the four object providers below
        /// have no Shared flag and are used through Create, not Value.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IFolderObject> FolderObjectProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuildProperty> BuildPropertyProvider { get; private set; }
    }
}
