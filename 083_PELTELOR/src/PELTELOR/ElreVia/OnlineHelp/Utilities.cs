/*
 * Gives this assembly static access to host services. APEnvironment forwards each member to one
 * DependencyBag, created lazily on first use, whose constructor has the component model inject its
 * attributed properties; each service is then read through its provider's Value on every access.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using ELREVIA.Engine;

namespace PELTELOR.ElreVia.OnlineHelp
{
	internal static class APEnvironment
	{
		/// <summary>
		/// A thread-safe Lazy builds only one bag, even under concurrent first access.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
			new DependencyBag(), isThreadSafe: true);

		public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
		public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
		public static IEngine9 Engine => s_bag.Value.EngineProvider.Value;
		public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
		public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

		public static IOnlineHelpService CreateOnlineHelpService(Guid typeGuid)
		{
			// Builds a new service by type GUID; Common.CreateOnlineHelpService passes the GUID
			// from OEM customization.
			return s_bag.Value.AnyOnlineHelpServiceProvider.Create(typeGuid);
		}

		public static IMessageStorage3 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

		public static ISandboxService SandboxService => s_bag.Value.SandboxServiceProvider.Value;
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills the attributed properties below; InjectionComplete has nothing further to do.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		/// <summary>
		/// Injected as the profile object itself, not a provider, so ProfileName reads it without
		/// Value.
		/// </summary>
		[InjectActiveProfile]
		public IProfileInformation ProfileInformation { get; private set; }

		/// <summary>
		/// An any-instance provider creates by type GUID instead of handing out one shared
		/// instance.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IOnlineHelpService> AnyOnlineHelpServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage3> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Optional = false, Shared = true)]
		public ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider {  get; private set; }
	}
}
