/*
 * Gives the text editor code static access to the frame form, message service, object manager,
 * option storage and engine. APEnvironment reads all of them through one DependencyBag, which is
 * created on first use. The bag's constructor runs the component model's dependency injection on
 * the bag itself. Each APEnvironment property then reads the provider's Value, or the proxy's
 * FrameForm, on every call.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.TextEditorBase
{
	class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// The attributed properties below have private setters and nothing in this class assigns
		/// them, so their values come from this InjectDependencies call on the bag and its runtime
		/// type.
		/// </summary>
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Nothing is done here because the providers are only read later, when APEnvironment asks
		/// for them.
		/// </summary>
		public void InjectionComplete()
		{ }

		#endregion

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy
		{ get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
		{ get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IObjectManager2> ObjectMgrProvider
		{ get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
		{ get; private set; }

		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider
		{ get; private set; }
	}

	static class APEnvironment
	{
		public static IWinFormWrapper FrameForm
		{ get { return s_bag.Value.FrameFormProxy.FrameForm; } }

		public static IMessageServiceWithKeys MessageService
		{ get { return s_bag.Value.MessageServiceProvider.Value; } }

		public static IObjectManager2 ObjectMgr
		{ get { return s_bag.Value.ObjectMgrProvider.Value; } }

		public static IOptionStorage OptionStorage
		{ get { return s_bag.Value.OptionStorageProvider.Value; } }

		public static IEngine Engine
		{ get { return s_bag.Value.EngineProvider.Value; } }
		
		
		/// <summary>
		/// Lazy in its default mode builds the bag once and is thread-safe. Injection therefore
		/// happens on the first access of any property above, not when the type loads.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
}
