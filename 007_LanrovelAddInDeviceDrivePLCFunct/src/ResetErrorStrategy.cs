using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceDrivePLC.FunctionExtensions
{
	/// <summary>
	/// Implementation of reset function strategy for the compact device.
	/// </summary>
	/// <seealso cref="IResetErrorFunctionStrategy" />
	internal class ResetErrorStrategy : IResetErrorFunctionStrategy
	{
		private readonly ITracing _tracing;

		/// <summary>
		/// Gets and sets the Context.
		/// </summary>
		public object Context { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ResetErrorStrategy"/> class.
		/// </summary>
		public ResetErrorStrategy()
		{
			this._tracing = SystemManager.GetTracing(this);
		}

		#region IResetErrorFunctionStrategy Implementation

		/// <summary>
		/// Get the Axis object.
		/// </summary>
		/// <param name="device">The specified device.</param>
		/// <returns>The corresponding axis</returns>
		public int GetAxis(IDevice device)
		{
			// Every device is treated as single-axis; the axis passed to ResetError is not used
			// there.
			return 1;
		}


		/// <summary>
		/// Resets the errors.
		/// </summary>
		/// <param name="device">The specified device.</param>
		/// <param name="axis">The specified axis.</param>
		/// <returns>Returns true if reset was successful.</returns>
		public bool ResetError(IDevice device, int axis)
		{
			IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
			try
			{
				// The reset acts on parameter code 43, subindex 0; if the device lacks it, false
				// is returned without writing.
				IParameter parameter = parameterManager.GetParameter(device, new CodeId(43, 0));
				if (parameter == null)
				{
					return false;
				}

				// Writing zero to this parameter is what triggers the error reset.
				IParameterValue value = parameterManager.CreateParameterValue(parameter, 0, null);
				IParameterResult result = parameterManager.Write(value);
				// A write that completes but reports an error is traced and counted as failure,
				// the same as a thrown exception.
				if (result.HasError)
				{
					this._tracing.Error(result.Error.ToString());
					return false;
				}

				return true;
			}
			catch (System.Exception exception)
			{
				// Any failure from the service calls is traced and turned into false, so callers
				// never see an exception.
				this._tracing.Exception("Reset error failed", exception);
				return false;
			}
		}

		#endregion

	}
}
