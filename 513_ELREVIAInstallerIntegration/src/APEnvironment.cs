/*
 * Gives the installer integration static access to environment services. The first access to any
 * APEnvironment member creates a single DependencyBag through a Lazy. Its constructor asks the
 * component model to inject the attributed properties, and every APEnvironment property then reads
 * through those. Most go through a shared provider's Value, while type information, the profile
 * and the frame form come from directly injected objects. APEnvironment itself caches nothing, so
 * each read returns what the provider gives at that moment.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using System;
using System.Collections.Generic;
using ELREVIA.ProjectUpdateConfigurator;
using ComponentModel = PELTELOR.ElreVia.Core.ComponentModel;
using _3S.ElreVia.PackageManagement;
using PELTELOR.ElreVia.Core.Options;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Represents the access to dependent components of the ElreVia environment.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Like the other provider-backed members, this reads Value on every call instead of
        /// keeping the instance.
        /// </summary>
        public static IObjectManager10 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Delegates to the directly injected IAnyTypeInformation and passes the GUID through
        /// unchanged.
        /// </summary>
        public static TypeInformation TryGetTypeInformation(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInfo.TryGetTypeInformation(typeGuid);
        }

        /// <summary>
        /// Profile and ProfileName both read the same injected active-profile information.
        /// </summary>
        public static Profile Profile => s_bag.Value.ProfileInformation.Profile;

        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        public static PELTELOR.ElreVia.Core.IEngine10 Engine => s_bag.Value.EngineProvider.Value;

        public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static PELTELOR.ElreVia.ProjectArchive.IProjectArchiveEventProvider ProjectArchiveEventProvider =>
            s_bag.Value.ProjectArchiveEventProviderProvider.Value;

        public static IPackageEngine11 PackageEngine => s_bag.Value.PackageEngineProvider.Value;

        public static IEnumerable<IRequiredTypeGuidProvider> RequiredTypeGuidProviders => s_bag.Value.RequiredTypeGuidProvidersProvider.Value;

        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        public static EventListener EventListener => s_bag.Value.EventListenerProvider.Value;

        /// <summary>
        /// Backed by an injection marked Optional = true in DependencyBag, as are
        /// InstallationConfigurationServiceOrNull, ProjectUpdateConfiguratorOrNull and
        /// RequiredTypeGuidProviders.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorageOrNull => s_bag.Value.MessageStorageProvider.Value;

        public static RequiredAddOns.RequiredAddOnsService RequiredAddOnsService => s_bag.Value.RequiredAddOnsServiceProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IInstallationConfigurationService InstallationConfigurationServiceOrNull =>
            s_bag.Value.InstallationConfigurationServiceProvider.Value;

        public static IProjectUpdateConfigurator ProjectUpdateConfiguratorOrNull => s_bag.Value.ProjectUpdateConfiguratorProvider.Value;

        /// <summary>
        /// Lazy with a factory uses the thread-safe default mode, so concurrent first accesses
        /// still build only one DependencyBag. If its constructor throws, Lazy caches that
        /// exception and rethrows it on every later access to any member here.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Target of injection: each attribute on a property tells the component model what to supply,
    /// and APEnvironment only reads the properties after the constructor returns.
    /// </summary>
    internal class DependencyBag : ComponentModel.IDependencyInjectable
    {
        public DependencyBag()
        {
            // Hands this instance and its runtime type to the component model; the properties
            // below have private setters, so nothing else in this class assigns them. Because this
            // runs inside the Lazy factory, it happens once.
            ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Required by IDependencyInjectable; this class has no work to do after injection.
        /// </summary>
        public void InjectionComplete()
        {
        }

        #region Injected members

        /// <summary>
        /// The object manager.  Injected.
        /// </summary>
        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<IObjectManager10> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Access to any type information.  Injected.
        /// </summary>
        [ComponentModel.InjectAnyTypeInformation]
        public ComponentModel.IAnyTypeInformation AnyTypeInfo { get; private set; }

        /// <summary>
        /// Access to profile information.  Injected.
        /// </summary>
        [ComponentModel.InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }

        /// <summary>
        /// Access to frame form.  Injected.
        /// </summary>
        [ComponentModel.InjectFrameForm]
        public ComponentModel.IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Shared single-instance providers like this one are kept instead of the resolved objects,
        /// which is why APEnvironment goes through Value.
        /// </summary>
        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine10> EngineProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.ProjectArchive.IProjectArchiveEventProvider> ProjectArchiveEventProviderProvider { get; private set; }
        
        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<IPackageEngine11> PackageEngineProvider { get; private set; }

        /// <summary>
        /// Optional multiple-instances provider; its Value is handed out as
        /// APEnvironment.RequiredTypeGuidProviders.
        /// </summary>
        [ComponentModel.InjectMultipleInstances(Shared = true, Optional = true)]
        public ComponentModel.ISharedMultipleInstancesProvider<IRequiredTypeGuidProvider> RequiredTypeGuidProvidersProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<EventListener> EventListenerProvider { get; private set; }

       [ComponentModel.InjectSingleInstance(Shared = true,Optional = true)]
       public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<RequiredAddOns.RequiredAddOnsService> RequiredAddOnsServiceProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true)]
        public ComponentModel.ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
        public ComponentModel.ISharedSingleInstanceProvider<IProjectUpdateConfigurator> ProjectUpdateConfiguratorProvider { get; private set; }

        [ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
        public ComponentModel.ISharedSingleInstanceProvider<IInstallationConfigurationService> InstallationConfigurationServiceProvider { get; private set; }

        #endregion
    }
}
