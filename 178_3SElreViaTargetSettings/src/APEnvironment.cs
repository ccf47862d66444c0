/*
 * Hands out the target settings manager and the option storage: the first read of either property
 * builds a DependencyBag, whose constructor has the component model fill its two provider
 * properties, and each read then returns that provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.TargetSettings
{
	/// <summary>
	/// Static access point for the platform services this package gets through dependency
	/// injection; every member resolves through one lazily built bag.
	/// </summary>
	internal static class APEnvironment
	{
		internal static ITargetSettingsManager3 TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		internal static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		/// <summary>
		/// Lazy with its default thread-safety mode builds the bag only once, even when first reads
		/// race, so injection runs a single time.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager3> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
	}
}
