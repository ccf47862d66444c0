/*
 * Gives the task object code one static access point to platform services. APEnvironment forwards
 * each property or Create method to a DependencyBag, which the component model fills with
 * providers while the bag is being constructed. The bag is built lazily on the first access to any
 * member, so injection happens once and later calls only read the stored providers. Shared
 * services are read through each provider's Value, while the input assistant category, input
 * assistant service and archive reader come from a Create call on every request.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.TaskObject
{
	static class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; built from a factory uses its default thread-safe mode, so concurrent
		/// first accesses still construct and inject only one bag.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Its provider is the only one in DependencyBag marked Optional = true; every other
        /// dependency is requested without that flag.
        /// </summary>
        internal static IDeviceManager10 DeviceMgrOrNull
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        internal static IMessageServiceWithKeys MessageService
		{
            get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		internal static IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

        internal static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        internal static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        /// <summary>
        /// Unlike the property accessors, this and the other Create methods call Create on a
        /// non-shared provider each time instead of reading a Value.
        /// </summary>
        internal static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
			return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        internal static IInputAssistantService CreateInputAssistantService()
        {
			return s_bag.Value.InputAssistantServiceProvider.Create();
        }

		internal static IObjectManager8 ObjectMgr
		{
            get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

        internal static IArchiveReader CreateBinaryArchiveReader()
        {
            return s_bag.Value.BinaryArchiveReaderProvider.Create();
        }

		internal static IRefactoringService RefactoringService
		{
            get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		internal static IUserManagement UserManagement
		{
			get { return s_bag.Value.UserManagementProvider.Value; }
		}

        internal static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

		internal static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		internal static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities2 ObjectMgrUtilities
		{
			get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
		}

        internal static ELREVIA.ProjectLanguageModelProvider.IProjectLanguageModelProvider ProjectLanguageModel
        {
            get { return s_bag.Value.ProjectLanguageModelProvider.Value; }
        }
    }

	/// <summary>
	/// Holds one provider per dependency; each property's InjectSingleInstance attribute tells the
	/// component model what to supply, and Shared = true goes with an ISharedSingleInstanceProvider
	/// whose Value the facade reads.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the providers are set before the Lazy in
			// APEnvironment hands the bag out; passing GetType() lets the component model find the
			// attributed properties of this class.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Empty: the bag needs no extra setup once its providers are set.
		/// </summary>
		public void InjectionComplete()
		{
		}

        [InjectSingleInstance(Optional = true, Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider
		{
			get;
			private set;
		}

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Without Shared the property type is ISingleInstanceProvider, matching the Create call
        /// APEnvironment makes for it.
        /// </summary>
        [InjectSingleInstance]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider
		{
			get;
			private set;
		}

        [InjectSingleInstance]
        public PELTELOR.ElreVia.Core.ComponentModel.ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider
		{
			get;
			private set;
		}

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<IEngine> EngineProvider
        {
            get;
            private set;
        }

		[InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities2> ObjectMgrUtilitiesProvider
		{
			get;
			private set;
		}

        [InjectSingleInstance(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<ELREVIA.ProjectLanguageModelProvider.IProjectLanguageModelProvider> ProjectLanguageModelProvider
        {
            get;
            private set;
        }
    }
}
