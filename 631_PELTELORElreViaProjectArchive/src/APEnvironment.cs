/*
 * Exposes the services this assembly needs through static members, each of which reads the
 * matching provider from one lazily created DependencyBag. The first access to any member builds
 * that bag, and the bag's constructor runs the component model's dependency injection, so every
 * member depends on the component model being able to fill the bag. Services whose names end in
 * OrNull come from providers the bag declares with Optional = true. The Create methods ask a
 * provider for an instance on each call instead of reading a Value.
 */
using System;
using System.Collections.Generic;

using ELREVIA.InstallerIntegration;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DeviceObject;
using ELREVIA.ProjectUpdateConfigurator;

namespace PELTELOR.ElreVia.ProjectArchive
{
    internal static class APEnvironment
    {
        
        public static IProjectInspectionService3 ProjectInspectionServiceOrNull
        {
            get { return s_bag.Value.ProjectInspectionServiceProvider.Value; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        public static IWinFormWrapper FrameForm
        {
            // The frame form is read through an injected proxy object rather than from a
            // provider's Value.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IFeatureSettingsManager FeatureSettingsMgrOrNull
        {
            get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
        }

        public static IObjectManager7 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IManagedLibraryManager ManagedLibraryMgr
        {
            get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine8 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static IEnumerable<IProjectArchiveCategory> CreateProjectArchiveCategories()
        {
            return s_bag.Value.ProjectArchiveCategoriesProvider.Create();
        }

        /// <summary>
        /// Resolves the category through the any-instance provider keyed by the given type GUID,
        /// not through the list that CreateProjectArchiveCategories returns.
        /// </summary>
        public static IProjectArchiveCategory CreateProjectArchiveCategory(Guid typeGuid)
        {
            return s_bag.Value.AnyProjectArchiveCategoryProvider.Create(typeGuid);
        }

        public static IExtractProjectArchiveNotifyHandler3 CreateExtractProjectArchiveNotifyHandler()
        {
            return s_bag.Value.ExtractProjectArchiveNotifyHandlerProvider.Create();
        }

        public static ProjectArchiveEventProvider ProjectArchiveEventProvider
        {
            get { return s_bag.Value.ProjectArchiveEventProviderProvider.Value; }
        }

        public static TypeInformation TryGetTypeInformation(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInfo.TryGetTypeInformation(typeGuid);            
        }

        public static IProjectUpdateConfigurator ProjectUpdateConfiguratorOrNull
        {
            get { return s_bag.Value.ProjectUpdateConfiguratorProvider.Value; }
        }

        /// <summary>
        /// Lazy&lt;T&gt; defers building the bag until the first member is used. Its default
        /// thread-safe mode lets only one thread run the constructor, even when several threads
        /// access a member for the first time at once.
        /// </summary>
        static private Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
