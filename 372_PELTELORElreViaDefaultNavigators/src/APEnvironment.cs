/*
 * Exposes the application services this assembly uses as static members, each read through one
 * DependencyBag that is built on first use. The bag's constructor asks the component model to fill
 * its attributed provider properties, and each static getter then reads the current value from one
 * of those providers, so no service is resolved before the first property access. Several
 * providers are marked Optional; the matching getters are named OrNull, and Common checks the
 * device controller for null before using it.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Text;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Watchpoints;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ObjectManager;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Provides an environment to access the base services of the app.
	/// </summary>
	internal static class APEnvironment
	{
		#region Navigator Control Creation

		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		public static IDeviceController DeviceControllerOrNull
		{
			get { return s_bag.Value.DeviceControllerProvider.Value; }
		}

		public static IObjectManager8 ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static ICodeIndicatorService CodeIndicatorServiceOrNull
		{
			get { return s_bag.Value.CodeIndicatorServiceProvider.Value; }
		}

		/// <summary>
		/// Goes through the non-shared NavigatorControlProvider by calling Create rather than
		/// reading a Value; AbstractNavigatorFactory.Create calls this once for each view it
		/// builds.
		/// </summary>
		public static INavigatorControl CreateNavigatorControl()
		{
			return s_bag.Value.NavigatorControlProvider.Create();
		}

		#endregion

		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static ILanguageModelManager17 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		/// <summary>
		/// Returns a array of <see cref="IHiddenObjectAdorner"/> instances.
		/// The array may be empty!
		/// </summary>
		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
		{
			get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static IStructuredViewDeterminator StructuredViewDeterminator
		{
			get { return s_bag.Value.StructuredViewDeterminatorProvider.Value; }
		}

		public static IEnumerable<ELREVIA.DefaultNavigators.IInteractiveFolderObjectCreationInterceptor> InteractiveFolderObjectCreationInterceptors
		{
			get { return s_bag.Value.InteractiveFolderObjectCreationInterceptorsProvider.Value; }
		}

		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory delegate is thread-safe by default, so the bag
		/// and its injection are created once even if several threads reach a property together; an
		/// exception thrown by the constructor is cached and rethrown on later accesses.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds one provider for each service; the properties have private setters and are assigned by
	/// the component model according to their Inject attributes, never by code in this class.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Passes the concrete type so the injector reads the attributes declared here; the
			// provider properties are only set once this call has returned.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{ }

		#region Leaf Services

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// Marked Optional, like the code indicator service and both multi-instance providers;
		/// APEnvironment exposes this one as DeviceControllerOrNull.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IDeviceController> DeviceControllerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ICodeIndicatorService> CodeIndicatorServiceProvider { get; private set; }

		/// <summary>
		/// The only provider here without Shared and the only one read through Create instead of
		/// Value.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<INavigatorControl> NavigatorControlProvider { get; private set; }

		#endregion

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IStructuredViewDeterminator> StructuredViewDeterminatorProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ELREVIA.DefaultNavigators.IInteractiveFolderObjectCreationInterceptor> InteractiveFolderObjectCreationInterceptorsProvider { get; private set; }
	}
}
