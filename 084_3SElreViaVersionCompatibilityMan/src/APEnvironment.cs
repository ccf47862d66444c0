/*
 * Gives the rest of the assembly static access to the host environment's services through one
 * lazily built DependencyBag. The first read of any APEnvironment member creates the bag, and its
 * constructor asks the component model to inject the attributed properties. Later reads reuse that
 * same bag. Each member then forwards to a provider: shared single-instance services are read
 * through Value, and version selection control providers are built on demand through Create or
 * TryCreate. Their type GUIDs are also exposed, so callers can match controls to providers without
 * creating any.
 */
namespace _3S.ElreVia.VersionCompatibilityManager {
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LibManObject;
using _3S.ElreVia.PackageManagement;
using ELREVIA.ProjectUpdateConfigurator;

static class APEnvironment {
	/// <summary>
	/// Lazy&lt;T&gt; in its default mode builds the bag at most once, even when several threads
	/// reach it first. Every member below goes through s_bag.Value, so injection happens on first
	/// use rather than when the class loads.
	/// </summary>
	static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

	public static IWinFormWrapper FrameForm {
		get {
			// The frame form is read from the injected proxy at each access instead of being held
			// here.
			return s_bag.Value.FrameFormProxy.FrameForm;
		}
	}

	public static string ProfileName {
		get {
			return s_bag.Value.ProfileInformation.ProfileName;
		}
	}

	public static IObjectManager6 ObjectMgr {
		get {
			// Shared single-instance services are handed out through the provider's Value; nothing
			// is cached in this class, so each access reads the provider again.
			return s_bag.Value.ObjectMgrProvider.Value;
		}
	}

	public static IEngine3 Engine {
		get {
			return s_bag.Value.EngineProvider.Value;
		}
	}

	public static IOptionStorage OptionStorage {
		get {
			return s_bag.Value.OptionStorageProvider.Value;
		}
	}

	/// <summary>
	/// Goes through the multiple-instances provider's Create on each call, yielding every
	/// registered version selection control provider.
	/// </summary>
	public static IEnumerable<IVersionSelectionControlProvider> CreateVersionSelectionControlProviders() {
		return s_bag.Value.VersionSelectionControlProvidersProvider.Create();
	}

	/// <summary>
	/// The LMM provider is the only single-instance version selection control provider injected
	/// without Optional = true; the TryCreate methods below pair with optional injections.
	/// </summary>
	public static IVersionSelectionControlProvider CreateLMMVersionSelectionControlProvider() {
		return s_bag.Value.LMMVersionSelectionControlProviderProvider.Create();
	}

	/// <summary>
	/// The type GUID is read from the provider without creating a control provider, which lets
	/// UpdateEnvironmentStageTracker key its static stage table by these GUIDs.
	/// </summary>
	public static Guid LMMVersionSelectionControlProviderTypeGuid {
		get {
			return s_bag.Value.LMMVersionSelectionControlProviderProvider.TypeGuid;
		}
	}

	public static IVersionSelectionControlProvider TryCreateLibManVersionSelectionControlProvider() {
		return s_bag.Value.LibManVersionSelectionControlProviderProvider.Create();
	}

	public static Guid LibManVersionSelectionControlProviderTypeGuid {
		get {
			return s_bag.Value.LibManVersionSelectionControlProviderProvider.TypeGuid;
		}
	}

	public static IVersionSelectionControlProvider TryCreateVisuVersionSelectionControlProvider() {
		return s_bag.Value.VisuVersionSelectionControlProviderProvider.Create();
	}

	public static Guid VisuVersionSelectionControlProviderTypeGuid {
		get {
			return s_bag.Value.VisuVersionSelectionControlProviderProvider.TypeGuid;
		}
	}

	public static IVersionSelectionControlProvider TryCreateVisuStylesVersionSelectionControlProvider() {
		return s_bag.Value.VisuStylesVersionSelectionControlProviderProvider.Create();
	}

	public static Guid VisuStylesVersionSelectionControlProviderTypeGuid {
		get {
			return s_bag.Value.VisuStylesVersionSelectionControlProviderProvider.TypeGuid;
		}
	}

	public static IVersionSelectionControlProvider TryCreateDeviceVersionSelectionControlProvider() {
		return s_bag.Value.DeviceVersionSelectionControlProviderProvider.Create();
	}

	public static Guid DeviceVersionSelectionControlProviderTypeGuid {
		get {
			return s_bag.Value.DeviceVersionSelectionControlProviderProvider.TypeGuid;
		}
	}

	/// <summary>
	/// Picks a provider by its type GUID through the any-instance provider, covering types that
	/// have no dedicated member here.
	/// </summary>
	public static IVersionSelectionControlProvider TryCreateVersionSelectionControlProvider(Guid typeGuid) {
		return s_bag.Value.AnyVersionSelectionControlProviderProvider.TryCreate(typeGuid);
	}

	public static ILibraryLoader15 LibraryLoader {
		get {
			return s_bag.Value.LibraryLoaderProvider.Value;
		}
	}

	/// <summary>
	/// The migration installation provider is injected as optional, like the TryCreate control
	/// providers.
	/// </summary>
	public static IImportInstallationProvider TryCreateMigrationInstallationProvider() {
		return s_bag.Value.MigrationInstallationProviderProvider.Create();
	}

	public static IPackageEngine9 PackageEngine {
		get {
			return s_bag.Value.PackageEngineProvider.Value;
		}
	}

	public static IMessageServiceWithKeys MessageService {
		get {
			return s_bag.Value.MessageServiceProvider.Value;
		}
	}

	/// <summary>
	/// Injected as both shared and optional. CheckAvailableVersions casts the result with as, which
	/// yields null for any implementation other than VersionCompatibilityManager.
	/// </summary>
	public static IVersionCompatibilityManager4 VersionCompatibilityManager4OrNull {
		get {
			return s_bag.Value.VersionCompatibilityManager4Provider.Value;
		}
	}

	public static IVersionSelectionControlProvider TryCreateUnresolvedUnboundPlaceholderVersionSelectionControlProvider() {
		return s_bag.Value.UnresolvedUnboundPlaceholderVersionSelectionControlProviderProvider.Create();
	}

	public static Guid UnresolvedUnboundPlaceholderVersionSelectionControlProviderTypeGuid {
		get {
			return s_bag.Value.UnresolvedUnboundPlaceholderVersionSelectionControlProviderProvider.TypeGuid;
		}
	}

	public static IVersionSelectionControlProvider TryCreateRebrandedLibVersionSelectionControlProvider() {
		return s_bag.Value.RebrandedLibVersionSelectionControlProviderProvider.Create();
	}

	public static Guid RebrandedLibVersionSelectionControlProviderTypeGuid {
		get {
			return s_bag.Value.RebrandedLibVersionSelectionControlProviderProvider.TypeGuid;
		}
	}

	/// <summary>
	/// Injected as shared and optional, the same way as VersionCompatibilityManager4Provider.
	/// </summary>
	public static IProjectUpdateConfigurator ProjectUpdateConfiguratorOrNull {
		get {
			return s_bag.Value.ProjectUpdateConfiguratorProvider.Value;
		}
	}
}

/// <summary>
/// Holds the providers that the component model injects. Each property has a private setter, so
/// only the injection started in the constructor fills them; APEnvironment reads them without
/// keeping its own copies.
/// </summary>
class DependencyBag : IDependencyInjectable {
	public DependencyBag() {
		// Injection runs inside the constructor, so the Lazy in APEnvironment hands out a bag that
		// is already filled. GetType() supplies the runtime type whose property attributes drive
		// the injection.
		ComponentModel.Singleton.InjectDependencies(this, GetType());
	}

	[InjectFrameForm]
	public IWinFormWrapperProxy FrameFormProxy { get; private set; }

	[InjectActiveProfile]
	public IProfileInformation ProfileInformation { get; private set; }

	/// <summary>
	/// Shared = true pairs with an ISharedSingleInstanceProvider read through Value. Without it, as
	/// for the control providers below, the property is an ISingleInstanceProvider used through
	/// Create.
	/// </summary>
	[InjectSingleInstance(Shared = true)]
	public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }

	[InjectSingleInstance(Shared = true)]
	public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

	[InjectSingleInstance(Shared = true)]
	public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

	/// <summary>
	/// Optional injection of all implementations of the interface; it feeds
	/// CreateVersionSelectionControlProviders.
	/// </summary>
	[InjectMultipleInstances(Optional = true)]
	public IMultipleInstancesProvider<IVersionSelectionControlProvider> VersionSelectionControlProvidersProvider { get; private set; }

	[InjectSingleInstance]
	public ISingleInstanceProvider<IVersionSelectionControlProvider> LMMVersionSelectionControlProviderProvider { get; private set; }

	[InjectSingleInstance(Optional = true)]
	public ISingleInstanceProvider<IVersionSelectionControlProvider> LibManVersionSelectionControlProviderProvider { get; private set; }

	[InjectSingleInstance(Optional = true)]
	public ISingleInstanceProvider<IVersionSelectionControlProvider> VisuVersionSelectionControlProviderProvider { get; private set; }

	[InjectSingleInstance(Optional = true)]
	public ISingleInstanceProvider<IVersionSelectionControlProvider> VisuStylesVersionSelectionControlProviderProvider { get; private set; }

	[InjectSingleInstance(Optional = true)]
	public ISingleInstanceProvider<IVersionSelectionControlProvider> DeviceVersionSelectionControlProviderProvider { get; private set; }

	/// <summary>
	/// Any-instance provider used by TryCreateVersionSelectionControlProvider to select a provider
	/// by type GUID.
	/// </summary>
	[InjectAnyInstance]
	public IAnyInstanceProvider<IVersionSelectionControlProvider> AnyVersionSelectionControlProviderProvider { get; private set; }

	[InjectSingleInstance(Shared = true)]
	public ISharedSingleInstanceProvider<ILibraryLoader15> LibraryLoaderProvider { get; private set; }

	[InjectSingleInstance(Optional = true)]
	public ISingleInstanceProvider<IImportInstallationProvider> MigrationInstallationProviderProvider { get; private set; }

	[InjectSingleInstance(Shared = true)]
	public ISharedSingleInstanceProvider<IPackageEngine9> PackageEngineProvider { get; private set; }

	[InjectSingleInstance(Shared = true)]
	public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

	[InjectSingleInstance(Shared = true, Optional = true)]
	public ISharedSingleInstanceProvider<IVersionCompatibilityManager4> VersionCompatibilityManager4Provider { get; private set; }

	[InjectSingleInstance(Optional = true)]
	public ISingleInstanceProvider<IVersionSelectionControlProvider> UnresolvedUnboundPlaceholderVersionSelectionControlProviderProvider { get; private set; }

	[InjectSingleInstance(Optional = true)]
	public ISingleInstanceProvider<IVersionSelectionControlProvider> RebrandedLibVersionSelectionControlProviderProvider { get; private set; }

	[InjectSingleInstance(Shared = true, Optional = true)]
	public ISharedSingleInstanceProvider<IProjectUpdateConfigurator> ProjectUpdateConfiguratorProvider { get; private set; }

	#region IDependencyInjectable Members

	/// <summary>
	/// APEnvironment reads every provider on demand, so nothing has to be resolved at the end of
	/// injection.
	/// </summary>
	public void InjectionComplete() {
		// nothing to do here
	}

	#endregion
}
}  // namespace _3S.ElreVia.VersionCompatibilityManager
