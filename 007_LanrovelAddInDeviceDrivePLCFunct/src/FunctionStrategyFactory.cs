using System;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceDrivePLC.FunctionExtensions
{
	/// <summary>
	/// Implementation of IFunctionStrategyFactory interface.
	/// </summary>
	/// <seealso cref="Engineering.ComponentModel.FunctionStrategies.IFunctionStrategyFactory" />
	internal class FunctionStrategyFactory : IFunctionStrategyFactory
	{
		private readonly Func<object, bool> isMatchingDeviceType;

		public FunctionStrategyFactory(Func<object, bool> isMatchingDeviceType)
		{
			this.isMatchingDeviceType = isMatchingDeviceType;
		}

		/// <summary>
		/// Gets the function strategy.
		/// The GetFunctionStrategy method returns a strategy object that is assigned to the device object
		/// to which the strategy object belongs (only for functions for which this type of assignment is
		/// provided in the Engineering software).
		/// </summary>
		/// <typeparam name="TStrategyType">The type of the strategy type.</typeparam>
		/// <param name="context">The context.</param>
		/// <returns>
		/// The function strategy.
		/// </returns>
		public TStrategyType GetFunctionStrategy<TStrategyType>(object context) where TStrategyType : class, IFunctionStrategy
		{
			// A context that is not an IDevice becomes null here, and the matching delegate
			// decides what a null device means.
			IDevice device = context as IDevice;

			// Filtering by Device Type
			if (!isMatchingDeviceType(device))
			{
				// For a non-matching device every strategy type yields null, leaving the function
				// to other providers.
				return default(TStrategyType);
			}
			else
			{
				// Exact type comparison: a request for a derived or related interface falls
				// through to null.
				if (typeof(TStrategyType) == typeof(IDeviceDescriptionStatusExtension))
				{
					return new DeviceDescriptionStatusExtension() { Device = device } as TStrategyType;
				}

				if (typeof(TStrategyType) == typeof(IResetErrorFunctionStrategy))
				{
					// This strategy takes the device through Context, unlike the status extension,
					// which uses its Device property.
					return new ResetErrorStrategy() { Context = device } as TStrategyType;
				}

				// Strategy types this add-in does not supply return null.
				return default(TStrategyType);
			}
		}
	}
}
