/*
 * Resets a device error by writing zero to a single parameter through the parameter manager. It
 * reports success as a boolean and traces failures instead of throwing.
 */
namespace Lanrovel.Engineering.Device8200.Strategies.FunctionExtensions
{
  using System;

  using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Model.Device;

  internal class ResetErrorStrategy : IResetErrorFunctionStrategy
  {
    private readonly ITracing _tracing;

    public object Context { get; set; }

    #region Construction
    /// <summary>
    /// Tracing is obtained once per instance and used by ResetError for write errors and
    /// exceptions.
    /// </summary>
    public ResetErrorStrategy()
    {
      _tracing = SystemManager.GetTracing(this);
    }
    #endregion

    #region IResetErrorFunctionStrategy
    /// <summary>
    /// Returns a fixed axis of 1 regardless of the device.
    /// </summary>
    public int GetAxis(IDevice device)
    {
      return 1;
    }

    /// <summary>
    /// Writes the Parameter Code 43/0 with value 0 to reset the error.
    /// </summary>
    /// <param name="device">The 8200 device.</param>
    /// <param name="axis">not used</param>
    /// <returns>True on success else False.</returns>
    public bool ResetError(IDevice device, int axis)
    {
      IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
      // Any exception from lookup, value creation or writing is caught, traced and turned into
      // false.
      try
      {
        IParameter parameter =
          parameterManager.GetParameter(device, new CodeId(43, 0));
        if (parameter == null)
        {
          // the Parameter 43/0 is not included in your device description file.
          return false;
        }

        IParameterValue value = parameterManager.CreateParameterValue(parameter, 0, null);
        IParameterResult result = parameterManager.Write(value);
        // A write that completes but reports an error is logged with the error text and treated as
        // a failure.
        if (result.HasError)
        {
          _tracing.Error(result.Error.ToString());
          return false;
        }

        return true;
      }
      catch (Exception ex)
      {
        _tracing.Exception("Reset error failed", ex);
        return false;
      }
    }
    #endregion
  }
}
