/*
 * Gives the task configuration code static access to platform services. Every accessor reads
 * through one lazily built DependencyBag, whose attributed properties the component model fills in
 * its constructor. Properties marked Shared are exposed through their provider's Value. The others
 * (task object, task object factory, placeholder resolution) are exposed as methods that call the
 * provider's Create each time. No setup call is needed, because the first access to any member
 * builds and injects the bag.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Messages;
using System;

namespace PELTELOR.ElreVia.TaskConfigObject
{
	/// <summary>
	/// Each member goes through s_bag.Value, so whichever member is touched first pays the cost of
	/// dependency injection.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// The backing provider is declared with Optional = true in DependencyBag, unlike most
		/// others here.
		/// </summary>
		public static IDeviceManager10 DeviceMgrOrNull { get { return s_bag.Value.DeviceMgrProvider.Value; } }
		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		/// <summary>
		/// Calls Create on a non-shared provider on every call, so each caller gets the result of a
		/// separate Create call rather than a cached Value; the provider is marked Optional.
		/// </summary>
		public static ILibraryPlaceholderResolution TryCreatePlaceholderResolution()
		{
			return s_bag.Value.PlaceholderResolutionProvider.Create();
		}

		/// <summary>
		/// Reads TypeGuid from the same optional provider that TryCreatePlaceholderResolution uses,
		/// without calling Create.
		/// </summary>
		public static Guid PlaceholderResolutionTypeGuid
		{
			get
			{
				return s_bag.Value.PlaceholderResolutionProvider.TypeGuid;
			}
		}

		public static ILibraryLoader9 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
		public static IProfilerManager ProfilerMgr { get { return s_bag.Value.ProfilerMgrProvider.Value; } }
		public static ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
		public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

		/// <summary>
		/// Both factory methods call Create per call, unlike the Value-based properties around
		/// them.
		/// </summary>
		public static ITaskObject CreateTaskObject() { return s_bag.Value.TaskObjectProvider.Create(); }
		public static IObjectFactory CreateTaskObjectFactory() { return s_bag.Value.TaskObjectFactoryProvider.Create(); }

		public static ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

		/// <summary>
		/// Comes from type information injected with InjectSingleTypeInformation rather than from
		/// an instance provider, and that injection is marked Optional.
		/// </summary>
		public static Type EnableProfilingTypeOrNull { get { return s_bag.Value.EnableProfilingTypeInfo.Type; } }
		/// <summary>
		/// True exactly when EnableProfilingTypeOrNull is not null.
		/// </summary>
		public static bool ExistsEnableProfilingType { get { return EnableProfilingTypeOrNull != null; } }
		public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

		public static ILMServiceProvider3 LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }

		public static IObjectManagerUtilities3 ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }

		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory delegate uses thread-safe
		/// execution-and-publication mode, so the bag and its injection are created at most once
		/// even when first accessed from several threads.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	///////////////////////////////////////////////////////////////////////

	class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Uses the runtime type from GetType() so the component model sees the attributed
		/// properties declared on this class.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Part of the IDependencyInjectable contract; no work is done after injection here.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared = true properties are ISharedSingleInstanceProvider and are read via Value.
		/// Properties without it are ISingleInstanceProvider and are used via Create.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<ILibraryPlaceholderResolution> PlaceholderResolutionProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader9> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IProfilerManager> ProfilerMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> TaskObjectFactoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		/// <summary>
		/// Holds type information rather than a provider, so APEnvironment reads its Type directly.
		/// </summary>
		[InjectSingleTypeInformation(Optional = true)]
		public ISpecificTypeInformation EnableProfilingTypeInfo { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider3> LMServiceProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
	}
}
