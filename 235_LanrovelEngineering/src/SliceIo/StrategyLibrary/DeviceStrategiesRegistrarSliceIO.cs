/*
 * Performs the same three IModuleDataAccess registrations as the static DeviceStrategies class,
 * but as an instance that implements IDeviceStrategiesRegistrar. A caller that holds only that
 * interface can therefore trigger them through RegisterDeviceStrategies. The C5xx, CAN and
 * EtherCAT implementations are registered in that order against the one contract type.
 */
using SliceIOModuleDataAccessC5xx = Lanrovel.Engineering.StrategyLibrary.SliceIOModuleDataAccessC5xx;
using SliceIOModuleDataAccessEtherCAT = Lanrovel.Engineering.StrategyLibrary.SliceIOModuleDataAccessEtherCAT;
using SliceIOModuleDataAccessCAN = Lanrovel.Engineering.StrategyLibrary.SliceIOModuleDataAccessCAN;
using Engineering.ComponentModel.DeviceStrategies;
using Engineering.ComponentModel;


namespace Lanrovel.Engineering.SliceIo.StrategyLibrary
{

    public class DeviceStrategiesRegistrarSliceIo : IDeviceStrategiesRegistrar
	{

        #region Methods


		public void RegisterDeviceStrategies() {

			// - STRATEGIES -
			SystemManager.RegisterStrategyComponent<global::Lanrovel.Engineering.SliceIO.Contracts.Strategies.IModuleDataAccess, SliceIOModuleDataAccessC5xx>();
			SystemManager.RegisterStrategyComponent<global::Lanrovel.Engineering.SliceIO.Contracts.Strategies.IModuleDataAccess, SliceIOModuleDataAccessCAN>();
			SystemManager.RegisterStrategyComponent<global::Lanrovel.Engineering.SliceIO.Contracts.Strategies.IModuleDataAccess, SliceIOModuleDataAccessEtherCAT>();
		}

        #endregion

	}
}
