/*
 * Gives the project-compare code one static access point to platform services, factories and
 * extension lists. It does this through a single lazily created DependencyBag. Most members read
 * `s_bag.Value` and forward to one provider: properties return the provider's `Value` (or a member
 * of a proxy or profile holder), and `Create` methods call the provider's `Create`, some with a
 * type Guid that selects one implementation. The first access to any member builds the bag, so no
 * call order is needed. A failure in building the bag surfaces from whichever member is touched
 * first.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal static class APEnvironment
    {
        public static IWinFormWrapper FrameForm
        {
            // Goes through the frame-form proxy on every access rather than caching the form, so
            // the current value of the proxy's `FrameForm` is returned.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Both `Profile` and `ProfileName` read from the same profile-information holder in the
        /// bag.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Components.Profile Profile
        {
            get { return s_bag.Value.ProfileInformation.Profile; }
        }

        public static string ProfileName
        {
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        public static IObjectManager15 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IFolderObject CreateFolderObject()
        {
            return s_bag.Value.FolderObjectProvider.Create();
        }

        public static IUserManagement3 UserManagement
        {
            get { return s_bag.Value.UserManagementProvider.Value; }
        }

        /// <summary>
        /// The provider's value is returned unchanged; nothing here substitutes a default, so
        /// callers get exactly what the provider holds.
        /// </summary>
        public static IVersionCompatibilityManager VersionCompatibilityMgrOrNull
        {
            get { return s_bag.Value.VersionCompatibilityMgrProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine9 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IStandardCommand CreateProjectCompareCommand()
        {
            return s_bag.Value.ProjectCompareCommandProvider.Create();
        }

        /// <summary>
        /// Comes from the same provider that `CreateProjectCompareCommand` uses, so the Guid and
        /// the created command belong to the same registration.
        /// </summary>
        public static Guid ProjectCompareCommandTypeGuid
        {
            get { return s_bag.Value.ProjectCompareCommandProvider.TypeGuid; }
        }

        public static ILanguageModelManager LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// Picks one comparer by type Guid, while `CreateEmbeddedObjectComparers` returns the whole
        /// list; the same single-versus-all pairing holds for the 3-way mergers and diff viewer
        /// factories below.
        /// </summary>
        public static IEmbeddedObjectComparer CreateEmbeddedObjectComparer(Guid typeGuid)
        {
            return s_bag.Value.AnyEmbeddedObjectComparerProvider.Create(typeGuid);
        }

        public static IEnumerable<IEmbeddedObjectComparer> CreateEmbeddedObjectComparers()
        {
            return s_bag.Value.EmbeddedObjectComparersProvider.Create();
        }

        public static IEmbeddedObject3WayMerger CreateEmbeddedObject3WayMerger(Guid typeGuid)
        {
            return s_bag.Value.AnyEmbeddedObject3WayMergerProvider.Create(typeGuid);
        }

        public static IEnumerable<IEmbeddedObject3WayMerger> CreateEmbeddedObject3WayMergers()
        {
            return s_bag.Value.EmbeddedObject3WayMergersProvider.Create();
        }

        public static IEnumerable<ICustomizedEmbeddedDiffViewerFactorySelector> CreateCustomizedEmbeddedDiffViewerFactorySelectors()
        {
            return s_bag.Value.CustomizedEmbeddedDiffViewerFactorySelectorsProvider.Create();
        }

        public static IEnumerable<IEmbeddedDiffViewerFactory> CreateEmbeddedDiffViewerFactories()
        {
            return s_bag.Value.EmbeddedDiffViewerFactoriesProvider.Create();
        }

        public static IEmbeddedDiffViewerFactory CreateEmbeddedDiffViewerFactory(Guid typeGuid)
        {
            return s_bag.Value.AnyEmbeddedDiffViewerFactoryProvider.Create(typeGuid);
        }

        public static IEnumerable<IObjectComparer> CreateObjectComparers()
        {
            return s_bag.Value.ObjectComparersProvider.Create();
        }

        public static IEnumerable<IObjectPropertyComparer> CreateObjectPropertyComparers()
        {
            return s_bag.Value.ObjectPropertyComparersProvider.Create();
        }

        public static IEnumerable<IObjectPropertyDiffViewerFactory> CreateObjectPropertyDiffViewerFactories()
        {
            return s_bag.Value.ObjectPropertyDiffViewerFactoriesProvider.Create();
        }

        /// <summary>
        /// Unlike the `Create` methods, `ObjectMatchers` and `HiddenObjectAdorners` are read from
        /// the provider's `Value` instead of calling `Create`.
        /// </summary>
        public static IEnumerable<IObjectMatcher> ObjectMatchers
        {
            get { return s_bag.Value.ObjectMatchersProvider.Value; }
        }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        public static IObjectAccessProperty CreateObjectAccessProperty()
        {
            return s_bag.Value.ObjectAccessPropertyProvider.Create();
        }

        public static IPermissionCheckerFactory CreateObjectPermissionCheckerFactory()
        {
            return s_bag.Value.ObjectPermissionCheckerFactoryProvider.Create();
        }

        /// <summary>
        /// `Lazy&lt;T&gt;` created with only a factory uses thread-safe `ExecutionAndPublication`
        /// mode, so one bag is built even under concurrent first access. If the `DependencyBag`
        /// constructor throws, that exception is cached and rethrown by every later member access.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
