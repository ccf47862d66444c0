/*
 * Gives the user management UI static access to shared services such as the engine, the frame
 * window, user management, password manager and message storage. The first access to any member
 * builds one DependencyBag. Its constructor has ComponentModel.Singleton fill the bag's attributed
 * provider properties. Each property then reads the current value from the matching provider. Each
 * Create method asks its provider for an instance on every call.
 */
#region Using directives

using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.UserManagementUIWin;

#endregion

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Every member reads through s_bag, so no provider exists until one of them is first used.
	/// </summary>
	static class APEnvironment
	{
		#region Properties (public static)

		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		/// <summary>
		/// The main window of ElreVia.
		/// </summary>
		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		/// <summary>
		/// The single <see cref="IEngine"/> provider.
		/// </summary>
		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}
		public static IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IUserManagement6 UserManagement
		{
			get { return s_bag.Value.UserManagementProvider.Value; }
		}

		/// <summary>
		/// The injection attribute on this provider is marked Optional, so callers should allow for
		/// a missing password manager.
		/// </summary>
		public static IPasswordManager2 PasswordMgrOrNull
		{
			get { return s_bag.Value.PasswordMgrProvider.Value; }
		}

		/// <summary>
		/// Calls Create on the provider each time instead of caching the result in this class.
		/// </summary>
		public static IPermissionCheckerFactory CreateObjectPermissionCheckerFactory()
		{
			return s_bag.Value.ObjectPermissionCheckerFactoryProvider.Create();
		}

		public static IObjectAccessProperty CreateObjectAccessProperty()
		{
			return s_bag.Value.ObjectAccessPropertyProvider.Create();
		}

		/// <summary>
		/// Reads the type Guid from the same provider that CreateObjectAccessProperty uses.
		/// </summary>
		public static Guid ObjectAccessPropertyTypeGuid
		{
			get { return s_bag.Value.ObjectAccessPropertyProvider.TypeGuid; }
		}


		public static IMessageStorage MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static IPasswordManagerUIHelper CreatePasswordManagerUIHelper()
		{
			return s_bag.Value.PasswordManagerUIHelperProvider.Create();
		}

		#endregion

		#region Fields (private static)

		/// <summary>
		/// Lazy with only a factory uses its thread-safe default mode, so concurrent first calls
		/// still build a single bag and inject it once.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => { return new DependencyBag(); });

		#endregion
	}

	/// <summary>
	/// Holds the injected providers. Each property's attribute tells the injector which provider
	/// kind to supply and whether it is Shared or Optional.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		#region Constructors (public)

		public DependencyBag()
		{
			// Injection runs inside the constructor, so the bag is filled before the Lazy
			// publishes it.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#endregion


		#region IDependencyInjectable Members

		/// <summary>
		/// Needed by IDependencyInjectable. It has nothing to do once injection ends.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion



		[InjectSingleInstance(Shared = true)]

		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }


		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUserManagement6> UserManagementProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IPasswordManager2> PasswordMgrProvider { get; private set; }

		/// <summary>
		/// Unlike the Shared ones, this is a plain ISingleInstanceProvider and is read only through
		/// Create.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IPermissionCheckerFactory> ObjectPermissionCheckerFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectAccessProperty> ObjectAccessPropertyProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IPasswordManagerUIHelper> PasswordManagerUIHelperProvider { get; private set; }
	}
}
