/*
 * Gives the assembly static access to four shared host services. A Lazy holds one DependencyBag,
 * built the first time any property is read. The bag's constructor asks the host's component model
 * to fill its InjectSingleInstance properties with providers. After that, each APEnvironment
 * property reads the matching provider's Value on every access.
 */
using System;
using ELREVIA.CommunicationManager;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.CommunicationManager.Infrastructure
{
	/// <summary>
	/// The host's component model fills in these providers during construction.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs in the constructor, so the provider properties are filled before the
			// Lazy hands out the bag; if injection throws, the Lazy rethrows on the next read.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities2> ObjectMgrUtilitiesProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICommuncationLicensedSoftwareMetricsCategory> CommuncationLicensedSoftwareMetricsCategoryProvider { get; private set; }
	}

	/// <summary>
	/// Static access to the injected host services; the bag is built on first use.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// The Lazy uses its default thread-safe mode, so only one bag is built even when several
		/// threads read a property at the same time.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IObjectManagerUtilities2 ObjectMgrUtilities
		{
			get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
		}

		public static ICommuncationLicensedSoftwareMetricsCategory CommuncationLicensedSoftwareMetricsCategory
		{
			get { return s_bag.Value.CommuncationLicensedSoftwareMetricsCategoryProvider.Value; }
		}
	}
}
