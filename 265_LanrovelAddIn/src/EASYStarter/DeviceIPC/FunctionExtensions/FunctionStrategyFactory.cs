/*
 * Hands out the IPC description-status strategy. For a context that the supplied predicate
 * accepts, a request for IDeviceDescriptionStatusExtension yields a new instance bound to that
 * device. Every other request yields null.
 */
using System;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.AddIn.EASYStarter.DeviceIPC.FunctionExtensions
{
	internal class FunctionStrategyFactory : IFunctionStrategyFactory
	{
		public FunctionStrategyFactory(Func<object, bool> isMatchingDeviceType)
		{
			this.isMatchingDeviceType = isMatchingDeviceType;
		}

		public TStrategyType GetFunctionStrategy<TStrategyType>(object context)
			where TStrategyType : class, IFunctionStrategy
		{
			// The cast below depends on this predicate accepting only IDevice contexts. Any other
			// accepted object would make the cast throw.
			if (!isMatchingDeviceType.Invoke(context))
			{
				return default(TStrategyType);
			}
			// This is an exact type match, so requests for any other strategy interface fall
			// through to null.
			if (typeof(TStrategyType) == typeof (IDeviceDescriptionStatusExtension))
			{
				return new Lanrovel.AddIn.DeviceIPC.FunctionExtentions.DeviceDescriptionStatusExtension() { Device = (Model.Device.IDevice)context } as TStrategyType;
			}

			return default(TStrategyType);
		}

		private readonly Func<object, bool> isMatchingDeviceType;
	}
}
