/*
 * Supplies ECS-specific function strategies. For a device that passes the encoded-type check, it
 * builds a description status extension or a reset error strategy, depending on the requested
 * interface. It returns null in every other case.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceEcs.Strategies.FunctionExtensions
{
	public class FunctionStrategyFactoryECS : IFunctionStrategyFactory
	{
		public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
		{
			var dev = context as IDevice;
			if (!EncodedTypeEquatorEcs.IsDeviceECS(dev))
				return null;
			
			// Only an exact type match is accepted, so any other requested interface falls through
			// to null.
			if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
			{
				return new DeviceDescriptionStatusExtension() { Device = dev } as TStrategyType;
				
			}
			
			if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
			{
				return new ResetErrorStrategy() { Context = context } as TStrategyType;
			}

			return null;
		}
	}
}
