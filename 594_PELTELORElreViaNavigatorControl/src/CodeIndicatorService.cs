/*
 * Tracks, for each POU, action and method of the primary project's active application, whether its
 * compiled code differs from the code in the application's reference context, and sends the GUIDs
 * whose state changed to every open navigator view. OnAllSystemInstancesAvailable subscribes to
 * the global events, and the primary-project handler moves the active-application subscription
 * from the old project to the new one. Every handler except the compiler-version one ends in
 * UpdateStateTable, which rebuilds _stateTable and diffs it against its previous contents.
 * GetState only reads that table and the cached primary project handle. Checksums are compared
 * only after a compile has been seen since the last project switch, and until then the table stays
 * empty.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Keeps a Changed/Unchanged state per object of the primary project's active application.
	/// The table is rebuilt on compile, successful download, primary project switch and active
	/// application change, and navigator views are told which objects changed.
	/// </summary>
	[TypeGuid("{EDAB3529-A011-43CA-9C55-1812308D0F86}")]
	[SystemInterface("PELTELOR.ElreVia.NavigatorControl.ICodeIndicatorService")]
	public class CodeIndicatorService : ICodeIndicatorService, ISystemInstanceRequiresInitialization
	{
		#region ISystemInstanceRequiresInitialization Members

		/// <summary>
		/// Hooks the four global events only; the per-project ActiveApplicationChanged subscription
		/// is added later in OnPrimaryProjectSwitched, not here.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.LanguageModelMgr.AfterCompile += OnAfterCompile;
			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
			APEnvironment.OnlineMgr.AfterApplicationDownload += OnAfterApplicationDownload;
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
		}

		#endregion

		#region ICodeIndicatorService Members

		/// <summary>
		/// Returns NotApplicable for stubs of other projects, for objects that are not POUs,
		/// actions or methods, and for anything missing from the table, such as every object before
		/// the first compile. The handle comparison uses the value cached by the last
		/// UpdateStateTable.
		/// </summary>
		public CodeIndicatorState GetState(IMetaObjectStub mos)
		{
			if (mos == null)
			{
				throw new ArgumentNullException(nameof(mos));
			}

			if (_nPrimaryProjectHandle != mos.ProjectHandle)
			{
				// mos is not in the primary project --> cannot be amended
				return CodeIndicatorState.NotApplicable;
			}

			CodeIndicatorState result;
			if (!_stateTable.TryGetValue(mos.ObjectGuid, out result))
			{
				result = CodeIndicatorState.NotApplicable;
			}

			return result;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Moves the ActiveApplicationChanged subscription so that only the current primary project
		/// raises it. It then resets _bAfterCompile, so the rebuilt table stays empty for the new
		/// project until its next compile. The rebuild still notifies navigators about every object
		/// that lost its state.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			if (oldProject != null)
			{
				oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
			}

			if (newProject != null)
			{
				newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
			}

			_bAfterCompile = false;
			UpdateStateTable();
		}

		private void OnActiveApplicationChanged(IProject project)
		{
			UpdateStateTable();
		}

		/// <summary>
		/// A download whose args carry an exception does not refresh the table. Args of any type
		/// other than OnlineDownloadEventArgs2 are not checked for an exception and always refresh.
		/// </summary>
		private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
		{
			OnlineDownloadEventArgs2 downloadArgs = e as OnlineDownloadEventArgs2;
			if (downloadArgs != null)
			{
				if (downloadArgs.DownloadException != null)
					return;
			}

			UpdateStateTable();
		}

		/// <summary>
		/// Set by any compile and cleared only on a primary project switch. While it is false,
		/// UpdateStateTable leaves the table empty, so an active application change or a download
		/// before any compile yields no states.
		/// </summary>
		private bool _bAfterCompile;
		private void OnAfterCompile(object sender, CompileEventArgs e)
		{
			_bAfterCompile = true;
			UpdateStateTable();
		}

		#endregion

		private void UpdateStateTable()
		{
			// The old contents are copied before clearing so that the diff at the end can report
			// both entries whose state changed and entries that vanished.
			Dictionary<Guid, CodeIndicatorState> previousStateTable = new Dictionary<Guid, CodeIndicatorState>(_stateTable);
			_stateTable.Clear();

			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			// -1 marks that there is no primary project; it is the value GetState compares stub
			// handles against.
			_nPrimaryProjectHandle = (primaryProject != null) ? primaryProject.Handle : -1;
			if (_nPrimaryProjectHandle < 0)
			{
				// No primary project
				return;
			}

			if (primaryProject.ActiveApplication == Guid.Empty)
			{
				// No offline context, thus no compile context
				return;
			}

			if (_bAfterCompile)
			{
				ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(primaryProject.ActiveApplication);
				if (cc == null)
				{
					// No compile context
					return;
				}

				foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(_nPrimaryProjectHandle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nPrimaryProjectHandle, objectGuid);
					CodeIndicatorState codeIndicatorState;
					// Only POUs, actions and methods get a state. All other objects stay NotApplicable and
					// are never stored.
					if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType) ||
						typeof(IActionObject).IsAssignableFrom(mos.ObjectType) ||
						typeof(IPOUMethodObject).IsAssignableFrom(mos.ObjectType))
					{
						// An object without a compiled POU in the compile context is marked
						// Changed without consulting the reference context.
						ICompiledPOU compiledPOU = cc.GetCompiledPOU(mos.ObjectGuid);
						ICompiledPOU3 compiledPOU3 = compiledPOU as ICompiledPOU3;
						if (compiledPOU != null && compiledPOU3 == null)
						{
							// Language model does not implement checksums for this language
							_stateTable.Clear();
							// Clearing and returning here leaves the table empty for the whole
							// application, including objects already processed. Navigators are not
							// notified on this pass.
							return;
						}

						if (compiledPOU == null)
						{
							codeIndicatorState = CodeIndicatorState.Changed;
						}
						else
						{
							// When no reference context is available, every compiled object falls
							// to Changed below.
							IReferenceContext rc = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(primaryProject.ActiveApplication);
							ICompiledPOU compiledPOUInApp = (rc != null) ? rc.GetCompiledPOU(mos.ObjectGuid) : null;
							ICompiledPOU3 compiledPOU3InApp = compiledPOUInApp as ICompiledPOU3;
							if (compiledPOUInApp != null && compiledPOU3InApp == null)
							{
								// Language model does not implement checksums for this language
								_stateTable.Clear();
								return;
							}

							// Changed means there is no counterpart in the reference context or
							// the checksums differ. Unchanged means the checksums are equal.
							if (compiledPOU3InApp == null || compiledPOU3InApp.Checksum != compiledPOU3.Checksum)
							{
								codeIndicatorState = CodeIndicatorState.Changed;
							}
							else
							{
								codeIndicatorState = CodeIndicatorState.Unchanged;
							}
						}
					}
					else
					{
						codeIndicatorState = CodeIndicatorState.NotApplicable;
					}

					// Only Changed and Unchanged are stored, so a lookup miss in GetState is what
					// stands for NotApplicable.
					if (codeIndicatorState != CodeIndicatorState.NotApplicable)
					{
						_stateTable[mos.ObjectGuid] = codeIndicatorState;
					}
				}
			}

			// Example: a previous table {A: Changed, B: Unchanged} and a new table {A: Unchanged,
			// C: Changed} give A (state differs) and C (new) from the first loop, and B (removed)
			// from the second. An entry with the same state in both tables is not reported.
			List<Guid> changedGuids = new List<Guid>();

			foreach (Guid newGuid in _stateTable.Keys)
			{
				CodeIndicatorState newState = _stateTable[newGuid];
				CodeIndicatorState oldState;
				if (previousStateTable.TryGetValue(newGuid, out oldState))
				{
					if (newState != oldState)
					{
						changedGuids.Add(newGuid);
					}
				}
				else
				{
					changedGuids.Add(newGuid);
				}
			}

			foreach (Guid oldGuid in previousStateTable.Keys)
			{
				if (!_stateTable.ContainsKey(oldGuid))
				{
					changedGuids.Add(oldGuid);
				}
			}

			// Without a frame no views are notified. Every navigator view gets the same GUID
			// array, which may be empty.
			if (APEnvironment.Engine.Frame != null)
			{
				foreach (IView view in APEnvironment.Engine.Frame.GetViews())
				{
					INavigatorControl navigator = view as INavigatorControl;
					if (navigator != null)
					{
						navigator.UpdateNodes(changedGuids.ToArray());
					}
				}
			}
		}

		/// <summary>
		/// Reacts only when the compiler version crosses the transition version in either
		/// direction. It then asks each navigator to refresh every task object of the primary
		/// project and leaves _stateTable untouched.
		/// </summary>
		private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			Version transitionVersion = new Version(3, 5, 12, 0);
			bool isForward = args.PreviousCompilerVersion < transitionVersion && transitionVersion <= args.NewCompilerVersion;
			bool isBackward = transitionVersion <= args.PreviousCompilerVersion && args.NewCompilerVersion < transitionVersion;
			
			if (!isForward && !isBackward)
				return;
			
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project != null)
			{
				int projectHandle = project.Handle;
				List<Guid> changedObjects = new List<Guid>();

				foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
					if (typeof(ITaskObject).IsAssignableFrom(mos.ObjectType))
					{
						changedObjects.Add(objectGuid);
					}
				}

				if (APEnvironment.Engine.Frame != null)
				{
					foreach (IView view in APEnvironment.Engine.Frame.GetViews())
					{
						INavigatorControl navigator = view as INavigatorControl;
						if (navigator != null)
						{
							navigator.UpdateNodes(changedObjects.ToArray());
						}
					}
				}
			}
		}

		/// <summary>
		/// Cached by UpdateStateTable and read by GetState. Before the first rebuild, GetState
		/// yields NotApplicable either through a handle mismatch or through the empty table.
		/// </summary>
		private int _nPrimaryProjectHandle = -1;
		/// <summary>
		/// Holds only Changed and Unchanged entries keyed by object GUID. Each rebuild clears and
		/// refills it in place, so the readonly field always refers to the same instance.
		/// </summary>
		private readonly Dictionary<Guid, CodeIndicatorState> _stateTable = new Dictionary<Guid, CodeIndicatorState>();
	}

	/// <summary>
	/// Static facade over a single DependencyBag that is created on first access to any member.
	/// Lazy&lt;T&gt; in its default mode creates it once even when first calls run concurrently.
	/// Each property reads the provider's Value on every call instead of caching the service.
	/// </summary>
	static class APEnvironment
	{
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IOnlineManager2 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
		public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static IArchiveWriter CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }
		public static IArchiveReader CreateBinaryArchiveReader() { return s_bag.Value.BinaryArchiveReaderProvider.Create(); }
		public static Refactoring.IRefactoringService RefactoringServiceOrNull { get { return s_bag.Value.RefactoringServiceProvider.Value; } }
		public static Core.Messages.IMessageStorage2 MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static Core.Options.IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static ILanguageModelManager9 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static IEnumerable<INavigatorControlExtension> NavigatorControlExtensions { get { return s_bag.Value.NavigatorControlExtensionsProvider.Value; } }
		public static Type TryGetType(Guid typeGuid) { return s_bag.Value.AnyTypeInfo.TryGetType(typeGuid); }
		public static ProjectLocalization.ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }
		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		public static Core.IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		public static DeviceObject.IDeviceController DeviceControllerOrNull { get { return s_bag.Value.DeviceControllerProvider.Value; } }
		public static LanguageModelUtilities.IToolTipService2 CreateToolTipService() { return s_bag.Value.ToolTipServiceProvider.Create(); }
		public static ObjectManager.IStructuredViewDeterminator StructuredViewDeterminator { get { return s_bag.Value.StructuredViewDeterminatorProvider.Value; } }
	}

	/// <summary>
	/// Fills its provider properties through the component model in the constructor;
	/// InjectionComplete needs no further setup.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag() { Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType()); }
		public void InjectionComplete() { }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<Refactoring.IRefactoringService> RefactoringServiceProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<Core.Messages.IMessageStorage2> MessageStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager9> LanguageModelMgrProvider { get; private set; }
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<INavigatorControlExtension> NavigatorControlExtensionsProvider { get; private set; }
		[InjectAnyTypeInformation]
		public IAnyTypeInformation AnyTypeInfo { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ProjectLocalization.ILocalizationManager> LocalizationManagerProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<DeviceObject.IDeviceController> DeviceControllerProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<LanguageModelUtilities.IToolTipService2> ToolTipServiceProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ObjectManager.IStructuredViewDeterminator> StructuredViewDeterminatorProvider { get; private set; }
	}
}
