/*
 * Gives the rest of the assembly one static point of access to host services, profile data,
 * factories and registries. Every member goes through the single DependencyBag held in s_bag.
 * Properties return a provider's Value. Create and TryCreate methods call the provider's Create or
 * CreateFirst instead. No member needs to be called first, because the bag is built on whichever
 * access comes first.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.ObjectManagerUtilities;

using FENVAVEL_INTEG = ELREVIA.InstallerIntegration;



namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// APEnvironment provides access to all general types and interfaces needed
	/// by this assembly to operate in the overall APEnvironment environment.
	/// </summary>
	/// <remarks>
	/// Member names should be optimized for readability.
	/// </remarks>
	internal static partial class APEnvironment
	{
        public static IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// The form is read through FrameFormProxy rather than held here, so each read gets
        /// whatever form the proxy holds at that moment.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// Profile and ProfileName both come from the same ProfileInformation object, so the name
        /// and the profile are read from one source.
        /// </summary>
        public static Profile Profile
        {
            get { return s_bag.Value.ProfileInformation.Profile; }
        }

        public static string ProfileName
        {
            get { return s_bag.Value.ProfileInformation.ProfileName; }
        }

        /// <summary>
        /// Unlike the properties, this calls the provider's Create on every invocation rather than
        /// reading a Value property; the CreateX and TryCreateX members below follow the same
        /// pattern.
        /// </summary>
        public static IObjectManagerUtilities2 CreateObjectMgrUtilities()
        {
            return s_bag.Value.ObjectMgrUtilitiesProvider.Create();
        }

        public static IObjectManager18 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IViewFactory CreateDeviceNavigatorFactory()
        {
            return s_bag.Value.DeviceNavigatorFactoryProvider.Create();
        }

        public static IViewFactory CreatePOUsNavigatorFactory()
        {
            return s_bag.Value.POUsNavigatorFactoryProvider.Create();
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IOptionStorage OptionStorage
        {
            get { return s_bag.Value.OptionStorageProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static IOnlineHelpService CreateOnlineHelpService()
        {
            return s_bag.Value.OnlineHelpServiceProvider.Create();
        }

        public static IFdtIntegration3 FdtIntegrationOrNull
        {
            get { return s_bag.Value.FdtIntegrationProvider.Value; }
        }

        public static IViewFactory TryCreateModuleTreeFactoryExport()
        {
            return s_bag.Value.ModuleTreeFactoryExportProvider.Create();
        }

        public static IDeviceRepository DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        /// <summary>
        /// CreateFirst is asked for a single catalogue even though the provider's name is plural;
        /// which catalogue counts as first is decided by the provider.
        /// </summary>
        public static IDeviceCatalogue TryCreateFirstDeviceCatalogue()
        {
            return s_bag.Value.DeviceCataloguesProvider.CreateFirst();
        }

        public static IDpiAdapter DpiAdapter
        {
            get { return s_bag.Value.DpiAdapterProvider.Value; }
        }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        public static IProfileExtensionDialog2 CreateProfileExtensionDialog()
        {
            return s_bag.Value.ProfileExtensionDialogProvider.Create();
        }

        public static ICustomInformationalProfileService CreateCustomInformationalProfileService()
        {
            return s_bag.Value.CustomInformationalProfileServiceProvider.Create();
        }

        public static IProfileExtensionService2 CreateProfileExtensionService()
        {
            return s_bag.Value.ProfileExtensionServiceProvider.Create();
        }

        /// <summary>
        /// The provider's Create yields the whole sequence of checkers, not a single instance.
        /// </summary>
        public static IEnumerable<INativeXmlImportTargetChecker> CreateNativeXmlImportTargetCheckers()
        {
            return s_bag.Value.NativeXmlImportTargetCheckersProvider.Create();
        }

        public static FENVAVEL_INTEG.IInstallerService3 InstallerServiceOrNull
        {
            get { return s_bag.Value.InstallerServiceProvider.Value; }
        }

        public static FENVAVEL_INTEG.RequiredAddOns.IRequiredAddOnsService3 RequiredAddOnsServiceOrNull
        {
            get { return s_bag.Value.RequiredAddOnsServiceProvider.Value; }
        }

        /// <summary>
        /// The GUID is passed unchanged to AnyTypeInfo, so the result for an unknown GUID is
        /// whatever that lookup returns.
        /// </summary>
        public static TypeInformation TryGetTypeInformation(Guid typeGuid)
        {
            return s_bag.Value.AnyTypeInfo.TryGetTypeInformation(typeGuid);
        }

        public static IEnumerable<FENVAVEL_INTEG.IRequiredTypeGuidProvider2> RequiredTypeGuidProviders
        {
            get { return s_bag.Value.RequiredTypeGuidProvidersProvider.Value; }
        }

        /// <summary>
        /// Lazy with a factory defaults to ExecutionAndPublication, so the DependencyBag is built
        /// at most once even if threads race on first access. If its constructor throws, that
        /// exception is cached and rethrown on every later access to any member.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
