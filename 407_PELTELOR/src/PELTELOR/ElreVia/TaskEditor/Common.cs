using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Maps a task kind to its localized display name for the task editor.
	/// </summary>
	internal abstract class Common
	{
		/// <summary>
		/// Every KindOfTask value needs a case here; an unlisted value asserts in debug builds and
		/// yields an empty string in release builds.
		/// </summary>
		public static string KindofTaskToString(KindOfTask type) 
		{
			switch (type) 
			{
				case KindOfTask.Cyclic :
					return Strings.TaskTypeCyclic;

				case KindOfTask.Event : 
					return Strings.TaskTypeEvent;

				case KindOfTask.ExternalEvent :
					return Strings.TaskTypeExternal;

				case KindOfTask.Freewheeling :
					return Strings.TaskTypeFreewheeling;
				
				case KindOfTask.Status :
					return Strings.TaskTypeStatus;

				case KindOfTask.ParentSynchron:
					return Strings.TaskTypeParentTask;

				// Reached only for a KindOfTask value with no case above, for example one added to
				// the enum later.
				default:
					Debug.Assert(false, "Unknown kind of task: " + type.ToString());
					return "";
			}
		}
	}
	
	/// <summary>
	/// A class offering easy access to the APEnvironment of the TaskEditor plugin assembly.
	/// </summary>
	/// <since>3.5.9.0_</since>
	internal static class APEnvironment
	{
		/// <summary>
		/// The bag is built lazily on first access, so dependency injection runs once, the first
		/// time any member of this class is read, not when the assembly loads.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// The
		/// <see cref="IMessageServiceWithKeys"/>
		/// </summary>
		/// <since>3.5.11.19</since>
		public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

		/// <summary>
		/// The
		/// <see cref="IOnlineManager"/>
		/// used for reading the values of variables at runtime
		/// </summary>
		public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

		/// <summary>
		/// The
		/// <see cref="IDeviceManager"/>
		/// </summary>
		/// <since>3.5.12.0</since>
		public static IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

		/// <summary>
		/// The
		/// <see cref="ITargetSettingsManager"/>
		/// </summary>
		/// <since>3.5.13.0</since>
		public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

		/// <summary>
		/// The
		/// <see cref="ITargetSettingsProvider"/>
		/// </summary>
		/// <since>3.5.13.0</since>
		public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

		/// <summary>
		/// implementation of
		/// <see cref="IPOUsInputAssistantCategory"/>
		/// </summary>
		/// <since>3.5.10.0</since>
		public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory() => s_bag.Value.POUsInputAssistantCategoryProvider.Create();

		/// <summary>
		/// implementation of
		/// <see cref="IVariablesInputAssistantCategory"/>
		/// </summary>
		/// <since>3.5.10.0</since>
		public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() => s_bag.Value.VariablesInputAssistantCategoryProvider.Create();

		/// <summary>
		/// implementation of
		/// <see cref="IInputAssistantService"/>
		/// </summary>
		/// <since>3.5.8.0</since>
		public static IInputAssistantService CreateInputAssistantService() => s_bag.Value.InputAssistantServiceProvider.Create();

		/// <summary>
		/// The
		/// <see cref="IObjectManager"/>.
		/// </summary>
		/// <since>3.5.10.0</since>
		public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

		/// <summary>
		/// The
		/// <see cref="IOnlineUIServices2"/>
		/// </summary>
		/// <since>3.5.10.0</since>
		public static IOnlineUIServices2 OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;

		/// <summary>
		/// Create a <see cref="IArchiveReader"/> for a binary archive.
		/// </summary>
		/// <returns>The <see cref="IArchiveReader" />.</returns>
		/// <since>3.5.12.0</since>
		public static IArchiveReader CreateBinaryArchiveReader() => s_bag.Value.BinaryArchiveReaderProvider.Create();

		/// <summary>
		/// The
		/// <see cref="IProfilerManager"/>
		/// </summary>
		/// <since>3.5.11.19</since>
		public static IProfilerManager ProfilerMgr => s_bag.Value.ProfilerMgrProvider.Value;

		/// <summary>
		/// Gets the message storage.
		/// </summary>
		/// <value>The message storage.</value>
		/// <since>3.5.13.0</since>
		public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

		/// <summary>
		/// Gets the ELREVIA engine 
		/// </summary>
		/// <since>3.5.13.0</since>
		public static IEngine Engine => s_bag.Value.EngineProvider.Value;

		/// <summary>
		/// implementation of
		/// <see cref="IDiffGenericViewer"/>
		/// </summary>
		/// <since>3.5.12.0</since>
		public static IDiffGenericViewer CreateGenericDiffView() => s_bag.Value.GenericDiffViewProvider.Create();

		/// <summary>
		/// implementation of
		/// <see cref="IDiffGenericModificationsTable"/>
		/// </summary>
		/// <since>3.5.12.0</since>
		public static IDiffGenericModificationsTable CreateDiffModificationsTable() => s_bag.Value.DiffModificationsTableProvider.Create();

		/// <summary>
		/// implementation of
		/// <see cref="IDiffGenericListModificationAlgorithm"/>
		/// </summary>
		/// <since>3.5.12.0</since>
		public static IDiffGenericListModificationAlgorithm CreateDiffGenericListModification() => s_bag.Value.DiffGenericListModificationProvider.Create();

		/// <summary>
		/// Gets the (mandatory!) <see cref="ILanguageModelManager"/>.
		/// </summary>
		/// <since>3.5.12.0</since>
		public static ILanguageModelManager LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

		/// <summary>
		/// Optionally retrieves the type that represents the enable-profiling option.
		/// </summary>
		/// <since>3.5.12.0</since>
		public static Type EnableProfilingTypeOrNull => s_bag.Value.EnableProfilingTypeInfo.Type;

		/// <summary>
		/// Gets a value indicating whether the enable-profiling option exists.
		/// </summary>
		/// <since>3.5.12.0</since>
		public static bool ExistsEnableProfilingType => EnableProfilingTypeOrNull != null;

		/// <summary>
		/// Gets zero or more generated object protectors.
		/// </summary>
		/// <since>3.5.13.0</since>
		public static IEnumerable<IGeneratedObjectProtector> GeneratedObjectProtectors => s_bag.Value.GeneratedObjectProtectorsProvider.Value;

		/// <summary>
		/// implementation of
		/// <see cref="IUndoManager"/>
		/// </summary>
		/// <since>3.5.12.0</since>
		public static IUndoManager CreateUndoMgr() => s_bag.Value.UndoMgrProvider.Create();

		/// <summary>
		/// Gets the compiler version manager of the current ElreVia session.
		/// </summary>
		/// <since>3.5.20.0</since>
		public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
	}

	/// <since>3.5.6.10</since>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Potentially injects the dependency properties.
		/// </summary>
		public DependencyBag()
		{
			// get the injected properties
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}


		/// <remarks>
		/// Called by the platform framework at appropriate time and/or in
		/// addition to being called at the end of the default injection process.
		/// </remarks>
		public void InjectionComplete()
		{
		}
	
		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.11.19</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
	
		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.11.19</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }
	
		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }
	
		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.13.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
	
		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.13.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
	
		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.10.3</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }
	
		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.10.3</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }
	
		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.8.1</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }
	
		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.11.19</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
	
		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineUIServices2> OnlineUIMgrProvider { get; private set; }
	
		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IProfilerManager> ProfilerMgrProvider { get; private set; }

		/// <value>Injected value. Gets the message storage.</value>
		/// <since>3.5.13.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		/// <value>Injected value. Gets the ELREVIA engine.</value>
		/// <since>3.5.13.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }
	
		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }
	
		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IDiffGenericListModificationAlgorithm> DiffGenericListModificationProvider { get; private set; }
	
		/// <value>Injected value. Gets the (mandatory!) <see cref="ILanguageModelManager"/>.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		/// <value>Injected value. Optionally retrieves the type that represents the enable-profiling option.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleTypeInformation(Optional = true)]
		public ISpecificTypeInformation EnableProfilingTypeInfo { get; private set; }

		/// <value>Injected value (optional). Gets zero or more generated object protectors.</value>
		/// <since>3.5.13.0</since>
		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }

		/// <value>Injected value. The instance is created on the first <see cref="ISingleInstanceProvider{T}.Create()"/> call.</value>
		/// <since>3.5.12.0</since>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

		/// <value>Injected value. The actual instance is only created once in this process.</value>
		/// <since>3.5.20.0</since>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
	}
}
