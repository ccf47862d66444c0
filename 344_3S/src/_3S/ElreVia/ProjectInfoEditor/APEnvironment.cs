/*
 * Gives the project information editor static access to framework services. Each member reads
 * through one lazily built DependencyBag, whose constructor asks the component model to fill its
 * attributed provider properties, so nothing is injected until the first member of APEnvironment
 * is used. Properties return a provider's Value, while the Create methods call the provider's
 * Create on every call. The bag is built once, so later calls all go through the providers
 * injected at that first access.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.LibManObject;
using _3S.ElreVia.ObjectManagerUtilities;


using PELTELOR.ElreVia.ObjectManagerUtilities;

using PELTELOR.ElreVia.ProjectInfoEditor;

namespace _3S.ElreVia.ProjectInfoEditor
{
	#region class APEnvironment
	/// <summary>
	/// Sammelt Objekte aus der Umgebung ein
	/// </summary>
	internal static class APEnvironment
	{
		#region Properties
		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		public static IProjectInfoObject CreateProjectInfoObject()
		{
			return s_bag.Value.ProjectInfoObjectProvider.Create();
		}
		public static IVersion CreateVersionImpl()
		{
			return s_bag.Value.VersionImplProvider.Create();
		}
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static IManagedLibraryManager10 ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
		/// <summary>
		/// The injection of this provider is marked Optional, unlike most of the others here.
		/// </summary>
		public static ICompiledLibraryCreator CompiledLibraryCreatorOrNull { get { return s_bag.Value.CompiledLibraryCreatorProvider.Value; } }
		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		/// <summary>
		/// Enumerates the license providers through a multiple-instances provider, whose injection
		/// is also marked Optional.
		/// </summary>
		public static IEnumerable<IOEMLibraryLicenseProvider> OEMLibraryLicenseProviders { get { return s_bag.Value.OEMLibraryLicenseProvidersProvider.Value; } }
		/// <summary>
		/// Read from the active profile object injected into the bag, not through a provider.
		/// </summary>
		public static string ProfileName { get { return s_bag.Value.ProfileInformation.ProfileName; } }
		public static ICustomInformationalProfileService CreateCustomInformationalProfileService()
		{
			return s_bag.Value.CustomInformationalProfileServiceProvider.Create();
		}
		public static ILibraryPropertyCheckerService CreateLibraryPropertyCheckerService()
		{
			return s_bag.Value.LibraryPropertyCheckerServiceProvider.Create();
		}
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		#endregion

		#region Fields
		/// <summary>
		/// Lazy uses its default thread-safe mode, so concurrent first accesses still construct and
		/// inject only one bag. An exception thrown by the factory is cached and rethrown on every
		/// later access.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });
		#endregion
	}
	#endregion

	#region DependencyBag
	/// <summary>
	/// Target instance for the component model's injection; APEnvironment keeps exactly one of
	/// these.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		#region constructors
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the Lazy hands out the bag only after the
			// component model has processed its attributed properties.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}
		#endregion

		#region Properties

		/// <summary>
		/// Attribute options and property types go together here: every property marked Shared =
		/// true is typed as a shared provider, and the others as plain single-instance providers.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager10> ManagedLibraryMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ICompiledLibraryCreator> CompiledLibraryCreatorProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[InjectMultipleInstancesAttribute(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IOEMLibraryLicenseProvider> OEMLibraryLicenseProvidersProvider { get; private set; }
		/// <summary>
		/// Holds the active profile's information directly rather than a provider for it.
		/// </summary>
		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ICustomInformationalProfileService> CustomInformationalProfileServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ILibraryPropertyCheckerService> LibraryPropertyCheckerServiceProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
		#endregion

		#region IDependencyInjectable Members

		public void InjectionComplete()
		{
		}
		#endregion
	}
	#endregion
}
