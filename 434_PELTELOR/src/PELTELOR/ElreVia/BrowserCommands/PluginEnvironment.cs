using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Xml;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Options;
using System.IO;
using System.Security.Cryptography;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Compiler;

namespace PELTELOR.ElreVia.BrowserCommands
{
	/// <summary>
	/// Provides access to some often used ap framework services.
	/// </summary>
	internal static class APEnvironment
	{
		#region Singleton

		/// <summary>
		/// Static accessor for <see cref="DependencyBag"/>
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		#endregion

		#region services

		/// <summary>
		/// The online manager provides functions for interacting with devices.
		/// </summary>
		public static IOnlineManager11 OnlineMgr
		{
			// Each access goes through the lazily created bag, so the first call to any member
			// here triggers dependency injection for all providers at once.
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		/// <summary>
		/// The object manager provides functions for accessing and maintaining project objects. 
		/// </summary>
		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		/// <summary>
		/// The Engine.
		/// </summary>
		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		/// <summary>
		/// The message service provides functions for sending messages.
		/// </summary>
		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		/// <summary>
		/// Read through the same lazily injected bag as the other services; the first access of any
		/// member pays the injection cost.
		/// </summary>
		public static ILanguageModelManager22 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ILanguageModelUtilities2 LanguageModelUtilities
		{
			get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
		}

		public static IBrowserCommandHelper3 BrowserCommandHelper
		{
			get { return s_bag.Value.BrowserCommandHelperProvider.Value; }
		}

		/// <summary>
		/// Callers get the result of a Create call on each invocation, not the cached Value used by
		/// the shared properties.
		/// </summary>
		public static IInterfaceOnlineVarRef CreateInterfaceOnlineVarRef()
		{
			return s_bag.Value.InterfaceOnlineVarRefProvider.Create();
		}

		public static IInterfaceMonitoringHelper CreateInterfaceMonitoringHelper()
		{
			return s_bag.Value.InterfaceMonitoringHelperProvider.Create();
		}

		public static IObjectManagerUtilities3 ObjectMgrUtilities
		{
			get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
		}

		public static IOnlineUIServices OnlineUIMgr
		{
			get { return s_bag.Value.OnlineUIMgrProvider.Value; }
		}

		public static IDynamicInterfaceInstanceWatchVarDescription CreateDynamicInterfaceInstanceWatchVarDescription()
		{
			return s_bag.Value.DynamicInterfaceInstanceWatchVarDescriptionProvider.Create();
		}

		public static ITemporaryWatchVarOnlineVarRef CreateTemporaryWatchVarOnlineVarRef()
		{
			return s_bag.Value.TemporaryWatchVarOnlineVarRefProvider.Create();
		}
		public static IPointerOnlineVarRef CreatePointerOnlineVarRef()
		{
			return s_bag.Value.PointerOnlineVarRefProvider.Create();
		}
		#endregion
	}

	/// <summary>
	/// The <see cref="DependencyBag"/> class is intended to inject well known dependencies in
	/// a class. It can be derived to add further dependencies.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		#region ctor

		/// <summary>
		/// Construction of <see cref="DependencyBag"/> objects.
		/// </summary>
		public DependencyBag()
		{
			// Injection runs inside the constructor, so every provider property is filled before
			// the Lazy hands the bag out; nothing outside this call sets them, as their setters
			// are private.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#endregion

		#region IDependencyInjectable

		/// <summary>
		/// Event for the end of the dependency injection process.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion

		#region properties
		/// <summary>
		/// The online manager provides functions for interacting with devices.
		/// </summary>
		[InjectSingleInstance(
			 Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager11> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// The object manager provides functions for accessing and maintaining project objects. 
		/// </summary>
		[InjectSingleInstance(
			 Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		/// <summary>
		/// The engine supports dynamic loading and activation of plug-ins.
		/// </summary>
		[InjectSingleInstance(
			 Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		/// <summary>
		/// The message service provides functions for sending messages.
		/// </summary>
		[InjectSingleInstance(
			 Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Shared = true marks the providers read through Value by the static properties above.
		/// </summary>
		[InjectSingleInstance(
			 Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }


		[InjectSingleInstance(
			 Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(
			Shared = true)]
		public ISharedSingleInstanceProvider<IBrowserCommandHelper3> BrowserCommandHelperProvider { get; private set; }

		/// <summary>
		/// Unlike the shared providers above, these are single instance providers used through
		/// Create, so each Create call on APEnvironment asks the provider for an object instead of
		/// reading a shared Value.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInterfaceOnlineVarRef> InterfaceOnlineVarRefProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInterfaceMonitoringHelper> InterfaceMonitoringHelperProvider { get; private set; }

		[InjectSingleInstance(
			Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }


		[InjectSingleInstance(
			Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineUIServices> OnlineUIMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IDynamicInterfaceInstanceWatchVarDescription> DynamicInterfaceInstanceWatchVarDescriptionProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITemporaryWatchVarOnlineVarRef> TemporaryWatchVarOnlineVarRefProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IPointerOnlineVarRef> PointerOnlineVarRefProvider { get; private set; }

		#endregion
	}
}
