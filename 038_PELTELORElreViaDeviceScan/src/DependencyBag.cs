/*
 * Holds the engine services that the device scan code needs, as provider properties that the
 * component model's dependency injection fills in when the bag is constructed. APEnvironment
 * creates one bag lazily on first access and reads every service through it: providers marked
 * Shared are read through their Value property, while the other single-instance providers hand out
 * objects through Create. The multiple-instance providers supply plugin-implemented scanner
 * factories, description converter factories and device catalogues, and the any-instance provider
 * looks up a scanner gateway by type GUID.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
	/// <summary>
	/// Every injectable property has a private setter and no code here assigns it, so its value
	/// comes only from the injection run in the constructor.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the providers are in place before the Lazy
			// in APEnvironment hands out the bag; reflecting on GetType() means only the
			// properties declared on this class are injected.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region IDependencyInjectable

		/// <summary>
		/// Intentionally empty: nothing has to be derived or checked once the providers are set.
		/// </summary>
		public void InjectionComplete()
		{
		}
		#endregion

		#region DependencyBag: Injectables
		
		/// <summary>
		/// リモートコール関連のマネージャ．
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// 接続デバイスのスキャン(ExTest)．
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IStandardCommand> PlugDeviceCmdProvider { get; private set; }
		/// <summary>
		/// デバイス構成オブジェクトのFactory
		/// </summary>
		[InjectSingleInstanceAttribute]
		public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

		/// <summary>
		/// TargetSettingsManager
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		/// <summary>
		/// Provides the shared ITargetSettingsProvider that APEnvironment.TargetSettingsProvider
		/// returns through Value.
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		/// <summary>
		/// オブジェクトマネージャ．
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager2> ObjectMgrProvider { get; private set; }

		/// <summary>
		/// OnlineUI
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }

		/// <summary>
		/// エンジン．
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		/// <summary>
		/// ILanguageModelManager17を配信する
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

		/// <summary>
		/// Provides the shared IDeviceRepository that APEnvironment.DeviceRepository returns
		/// through Value.
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		/// <summary>
		/// メッセージ出力サービス．
		/// </summary>
		[InjectSingleInstanceAttribute(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// メインフレーム．
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		/// <summary>
		/// Retrieves the IDeviceScannerFactory instances implemented by ModuleScanner.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IDeviceScannerFactory> DeviceScannerFactoriesProvider { get; private set; }

		/// <summary>
		/// Retrieves the IScannerGateway instances implemented by plugin.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IScannerGateway> AnyScannerGatewayProvider { get; private set; }

		//<summary>
		//Retrieves the IDeviceDescriptionConverterFactory instances implemented by the plugins.
		//</summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IDeviceDescriptionConverterFactory> DeviceDescriptionConverterFactoriesProvider { get; private set; }

		/// <summary>
		/// スケーリング処理用アダプタを配信する
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

		/// <summary>
		/// Injectable collection of device catalogues.
		/// </summary>
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IDeviceCatalogue> DeviceCataloguesProvider { get; private set; }


		#endregion
	}
}
