/*
 * Resets a device error by looking up the parameter with code 43, subindex 0, and writing the
 * value 0 to it through the parameter manager. It returns true only when the write succeeds. A
 * missing parameter, an error result or an exception gives false, and the last two are traced.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;

namespace Lanrovel.Engineering.DeviceEcs.Strategies.FunctionExtensions
{
	internal class ResetErrorStrategy : IResetErrorFunctionStrategy
	{
		private readonly ITracing _tracing;
		public object Context { get; set; }

		public ResetErrorStrategy()
		{
			_tracing = SystemManager.GetTracing(this);
		}

		#region Implementation of IResetErrorFunctionStrategy
			
		public int GetAxis(IDevice device)
		{
			// Reports axis 1 for every device passed in.
			return 1; 
		}

		public bool ResetError(IDevice device, int axis)
		{
			IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

			try
			{
				//0043/0 CiA402ControlWord
				IParameter controlWordPar = parameterManager.GetParameter(device, new CodeId(43,0)); 
				if (controlWordPar is null)
					return false;

				var controlWordValue = parameterManager.CreateParameterValue(controlWordPar, 0, null);
				var result = parameterManager.Write(controlWordValue);
				// An error in the write result is traced and turned into false instead of being
				// thrown.
				if (result.HasError)
				{
					_tracing.Error(result.Error.ToString());
					return false;
				}
			}
			catch (Exception ex)
			{
				// Exceptions from the lookup or the write stop here, so callers only ever see
				// false.
				_tracing.Exception("Reset error failed",ex);
				return false;
			}

			return true;
		}
		#endregion Implementation of IResetErrorFunctionStrategy
	}
}
