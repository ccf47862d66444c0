/*
 * Registers three IModuleDataAccess strategy implementations with SystemManager when
 * RegisterStrategies is called: one for C5xx, one for CAN and one for EtherCAT stations. Each of
 * the three calls pairs the same contract type with a different implementing type, so
 * SystemManager receives several implementations under one interface.
 */
using SliceIOModuleDataAccessC5xx = Lanrovel.Engineering.StrategyLibrary.SliceIOModuleDataAccessC5xx;
using SliceIOModuleDataAccessEtherCAT = Lanrovel.Engineering.StrategyLibrary.SliceIOModuleDataAccessEtherCAT;
using SliceIOModuleDataAccessCAN = Lanrovel.Engineering.StrategyLibrary.SliceIOModuleDataAccessCAN;

namespace Lanrovel.Engineering.SliceIo.StrategyLibrary
{
	/// <summary>
	/// Provides registration of device strategies.
	/// </summary>
	public static class DeviceStrategies
	{
		/// <summary>Registers strategies of this assembly.</summary>
		public static void RegisterStrategies() {

			// - STRATEGIES -

			SystemManager.RegisterStrategyComponent<global::Lanrovel.Engineering.SliceIO.Contracts.Strategies.IModuleDataAccess, SliceIOModuleDataAccessC5xx>();
			SystemManager.RegisterStrategyComponent<global::Lanrovel.Engineering.SliceIO.Contracts.Strategies.IModuleDataAccess, SliceIOModuleDataAccessCAN>();
			SystemManager.RegisterStrategyComponent<global::Lanrovel.Engineering.SliceIO.Contracts.Strategies.IModuleDataAccess, SliceIOModuleDataAccessEtherCAT>();
		}
	}
}
