using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using _3S.ELREVIA.Environment;
using PELTELOR.ElreVia.GatewayService;


namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Resolves shared services through one dependency bag, created on first use with thread-safe
	/// Lazy semantics.
	/// </summary>
	internal static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
		{
			return new DependencyBag();
		});

		/// <summary>
		/// The environment for the execution context/pou manager on the gateway
		/// </summary>
		public static IEnvironmentForExecutionContext EnvironmentForExecutionContext { get { return s_bag.Value.EnvironmentForExecutionContextProvider.Value; } }

		/// <summary>
		/// The environment on the gateway host to access device classes / device objects / application manager
		/// </summary>
		public static IEnvironmentForCustomization EnvironmentForCustomization { get { return s_bag.Value.EnvironmentForCustomizationProvider.Value; } }

		/// <summary>
		/// The GatewayService for the default table gateway driver
		/// </summary>
		public static IGatewayService GatewayService { get { return s_bag.Value.GatewayServiceProvider.Value; } }

	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Filling the bag in its own constructor means the provider properties are set before
			// the Lazy hands it out.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEnvironmentForExecutionContext> EnvironmentForExecutionContextProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEnvironmentForCustomization> EnvironmentForCustomizationProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IGatewayService> GatewayServiceProvider { get; private set; }
	}
}
