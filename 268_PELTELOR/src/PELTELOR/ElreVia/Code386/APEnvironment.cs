/*
 * Gives three host services as static properties, each read through one DependencyBag built on
 * first access. Building the bag hands it to the component model singleton for injection; each
 * getter then reads its provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Code386
{
	/// <summary>
	/// The host services the code generator reads (written from its callers): the component model fills the
	/// dependency bag once, at the first access.
	/// </summary>
	internal static class APEnvironment
	{
		public static ILMServiceProvider LMServiceProvider
		{
			// Value is read from the provider on every call, and this class keeps no copy of the
			// service.
			get { return s_bag.Value.LMServiceProviderProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		/// <summary>
		/// Lazy's default mode builds the bag once even under concurrent first reads, so injection
		/// runs a single time; a constructor exception is cached and rethrown on later reads.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		public DependencyBag()
		{
			// Runs inside the constructor, so whatever injection sets is in place before the Lazy
			// hands the bag to any getter.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}
	}
}
