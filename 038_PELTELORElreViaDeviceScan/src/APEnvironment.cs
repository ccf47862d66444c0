using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using IEngine = PELTELOR.ElreVia.Core.IEngine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
	/// <summary>
	/// エンジン内のコンポーネントへのアクセスを統一するためのクラス．
	/// </summary>
	internal static class APEnvironment
	{
		#region static members

		/// <summary>
		/// Lazy defers dependency injection until the first member access, and by default the
		/// creation is thread-safe.
		/// </summary>
		static readonly System.Lazy<DependencyBag> s_bag = new System.Lazy<DependencyBag>(() => new DependencyBag());

		#endregion

		#region properties

		/// <summary>
		/// メッセージ出力サービス．
		/// </summary>
		public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

		/// <summary>
		/// ウィンドウ(Form)のウィンドウ(Form)ハンドル、親ウィンドウ(Form)情報を取得できるラッパクラスのインスタンスを取得する．
		/// </summary>
		public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

		/// <summary>
		/// オンラインのマネージャ．
		/// </summary>
		public static IOnlineManager OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }

		#endregion

		#region operations
		/// <summary>
		/// Gets the command to plug a device. 
		/// You can also use the command instance in the engine(<see cref="StandardCommands.PlugDevice"/>).
		/// </summary>
		/// <returns>plug device command instance.</returns>
		public static IStandardCommand CreatePlugDeviceCmd()
		{
			return s_bag.Value.PlugDeviceCmdProvider.Create();
		}

		/// <summary>
		/// Gets the guid of PlugDeviceCmd class's type instance.
		/// </summary>
		public static System.Guid PlugDeviceCmdTypeGuid
		{
			get { return s_bag.Value.PlugDeviceCmdProvider.TypeGuid; }
		}


		/// <summary>
		/// Gets the device object factory. see <see cref="IObjectFactory"/>.
		/// </summary>
		/// <returns>object factory</returns>
		public static IObjectFactory CreateDeviceObjectFactory()
		{
			return s_bag.Value.DeviceObjectFactoryProvider.Create();
		}
		/// <summary>
		/// TargetSettingsManagerインスタンスを取得する．
		/// </summary>
		public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

		/// <summary>
		/// TargetSettingsの提供サービス
		/// </summary>
		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }

		/// <summary>
		/// オブジェクトマネージャ．
		/// </summary>
		public static IObjectManager2 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		/// <summary>
		/// The online UI services, resolved as a shared single instance.
		/// </summary>
		public static IOnlineUIServices5 OnlineUIMgr { get { return s_bag.Value.OnlineUIMgrProvider.Value; } }

		/// <summary>
		/// エンジン(メインフレーム)．
		/// </summary>
		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }

		/// <summary>
		/// <see cref="ILanguageModelManager17"/>のインスタンスを取得する．
		/// </summary>
		/// <returns>ILanguageModelManager17のインスタンス</returns>
		public static ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

		/// <summary>
		/// The device repository, resolved as a shared single instance.
		/// </summary>
		public static IDeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }

		/// <summary>
		/// Creates an enumerable containing the IDeviceScannerFactory instances implemented by the plugins.
		/// </summary>
		/// <returns>Enumerator of <see cref="IDeviceScannerFactory"/></returns>
		public static IEnumerable<IDeviceScannerFactory> CreateDeviceScannerFactories()
		{
			return s_bag.Value.DeviceScannerFactoriesProvider.Create();
		}

		/// <summary>
		/// Creates the gateway corresponding to module scanner factory.
		/// </summary>
		/// <param name="typeGuid">The gateway type GUID.</param>
		/// <returns>IScannerGateway corresponding to the parameter. If no appropriate gateway, then return null.</returns>
		public static IScannerGateway TryCreateScannerGateway(System.Guid typeGuid)
		{
			// Returns null when no gateway matches the type GUID, as the documentation comment
			// states.
			return s_bag.Value.AnyScannerGatewayProvider.TryCreate(typeGuid);
		}

		/// <summary>
		/// Creates an enumerable containing the IDeviceDescriptionConverterFactory instances implemented by the plugins.
		/// </summary>
		/// <returns>Enumerator of <see cref="IDeviceDescriptionConverterFactory"/></returns>
		public static IEnumerable<IDeviceDescriptionConverterFactory> CreateDeviceDescriptionConverterFactories()
		{
			return s_bag.Value.DeviceDescriptionConverterFactoriesProvider.Create();
		}

		/// <summary>
		/// The DPI scaling adapter, resolved as a shared single instance.
		/// </summary>
		public static IDpiAdapter DpiAdapter { get { return s_bag.Value.DpiAdapterProvider.Value; } }


		/// <summary>
		/// Create device catalogue that is support for scan device
		/// </summary>
		public static IDeviceCatalogue CreateFirstDeviceCatalogue()
		{
			// Returns the first injected device catalogue.
			return s_bag.Value.DeviceCataloguesProvider.CreateFirst();
		}

		#endregion
	}

}
