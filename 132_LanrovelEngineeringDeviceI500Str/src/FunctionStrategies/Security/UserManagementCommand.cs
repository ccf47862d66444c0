namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.Security
{
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Engineering.DeviceI500.Strategies.Properties;
  using Lanrovel.Model.Device;
  using System;
  using System.Globalization;
  using System.Linq;
  using System.Threading;

  /// <summary>
  /// Utility class to execute security commands on a device using the DeviceSecurity parameter.
  /// </summary>
  internal class UserManagementCommand
  {
    #region Fields

    /// <summary>
    /// The device
    /// </summary>
    private readonly IDevice device;

    /// <summary>
    /// The parameter manager
    /// </summary>
    private IParameterManager parameterManager;

    /// <summary>
    /// The tracing
    /// </summary>
    private readonly ITracing tracing;
    #endregion

    /// <summary>
    /// Status codes that PollStatus treats as still running; it keeps polling while the read status
    /// is in this set. The default holds 1 (command is processed) and 2 (command aborted: bus
    /// error), so a bus-error status is also waited out until it changes or the timeout passes.
    /// </summary>
    public byte[] InProcessValues { get; set; } = new byte[2] { 1, 2 };
    /// <summary>
    /// The security command parameter identifier
    /// </summary>
    private readonly ParameterId securityCommandParameterId = new IndexId(22789, 1); //0x5905:01

    /// <summary>
    /// The security status parameter identifier
    /// </summary>
    private readonly ParameterId securityStatusParameterId = new IndexId(22789, 2); //0x5905:02

    /// <summary>
    /// Polling time is 5 seconds
    /// </summary>
    public double PollingTimeout { get; set; } = 5.0;

    /// <summary>
    /// User will be poll every quarter second
    /// </summary>
    public int PollingWaitTime { get; set; } = 250;

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="UserManagementCommand"/> class.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <exception cref="ArgumentNullException">device</exception>
    public UserManagementCommand(IDevice device)
    {
      // A null device is rejected here, so every later parameter lookup has a device to address.
      this.device = device ?? throw new ArgumentNullException(nameof(device));
      tracing = SystemManager.GetTracing(this);
    }

    /// <summary>
    /// Gets the parameter manager implementation.
    /// </summary>
    /// <value>
    /// The parameter manager.
    /// </value>
    private IParameterManager ParameterManager
    {
      get
      {
        // The service is resolved on first use and cached, so constructing the command does not
        // need the parameter manager to be registered yet.
        return parameterManager ?? (parameterManager = SystemManager.GetService<IParameterManager>());
      }
    }

    /// <summary>
    /// Executes the specified command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>Result after the command has been executed.</returns>
    public CommandResult Execute(string command)
    {
      // Only the text before the first tab goes to the trace, so user names and passwords that
      // follow it are not logged.
      tracing?.EnterMethod(command?.Split('\t')[0]);

      var parameter = GetParameter(securityCommandParameterId);
      var status = GetParameter(securityStatusParameterId);

      var newParameterValue = ParameterManager.CreateParameterValue(parameter, command, command);

      // A status of 1 means another command is still being processed; writing now would overlap
      // it, so the call fails before anything is written.
      if (ReadStatus(status).status == 1)
      {
        tracing?.LeaveMethod(Resources.ErrorCommandInUse);
        return new CommandResult(Resources.ErrorCommandInUse);
      }

      // The write starts the command on the device; the outcome is only known from the status
      // parameter afterwards.
      var writeResult = ParameterManager.Write(newParameterValue);
      if (writeResult.HasError)
      {
        tracing?.LeaveMethod((writeResult.Error?.ToString()) ?? Resources.UnknownError);
        return new CommandResult((writeResult.Error?.ToString()) ?? Resources.UnknownError);
      }

      var result = PollStatus(status);

      tracing?.LeaveMethod(result);

      return result;
    }

    /// <summary>
    /// Gets the parameter.
    /// </summary>
    /// <param name="parameterId">The parameter identifier.</param>
    /// <returns>The Parameter</returns>
    private IParameter GetParameter(ParameterId parameterId)
    {
      return ParameterManager.GetParameter(device, parameterId);
    }

    /// <summary>
    /// Polls the status.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>Result of the processed command.</returns>
    private CommandResult PollStatus(IParameter parameter)
    {
      tracing?.EnterMethod(parameter);
      // The deadline is fixed once before the loop; with the defaults (5 s timeout, 250 ms wait)
      // this gives roughly 20 reads before giving up.
      var deadline = DateTime.Now.AddSeconds(PollingTimeout);
      (bool success, byte status, string description) result;
      do
      {
        result = ReadStatus(parameter);

        // A failed read ends polling at once with the read error instead of retrying until the
        // deadline.
        if (!result.success)
        {
          tracing?.LeaveMethod(result.description);
          return new CommandResult(result.description);
        }

        if (InProcessValues.Contains(result.status))
        {
          Thread.Sleep(PollingWaitTime);
        }

      } while (InProcessValues.Contains(result.status) && DateTime.Now < deadline);

      // This checks the clock again rather than the last status, so a command that completes in
      // the same read that crosses the deadline is still reported as a timeout.
      if (DateTime.Now > deadline)
      {
        return new CommandResult(Resources.ErrorTimeout);
      }
      else
      {
        return new CommandResult(result.status, result.description);
      }
    }

    /// <summary>
    /// Reads the status.
    /// </summary>
    /// <param name="statusParameter">The status parameter.</param>
    /// <returns>
    /// Tuple containing status information.
    /// </returns>
    private (bool success, byte status, string description) ReadStatus(IParameter statusParameter)
    {
      var status = ParameterManager.Read(statusParameter);

      if (status.HasError)
      {
        return (false, 0, (status.Error?.ToString()) ?? Resources.UnknownError);
      }

      // DeviceSecurity Coding Status identifies command being processed
      // See 9300_9400_890Xlp-0_00_B1_3_41.pdf 13.3.5.1 DeviceSecurity Coding Status (0x5905:2
      // 
      // 0 No command Default value in idle state
      // 1 Command is processed
      // 2 Command aborted: bus error
      // 8 Command processed
      // 16 User created
      // 24 User deleted
      // 32 Password changed
      // 40 User group changed (also applies to automatic policy induced change)
      // 128…255 At present 1 to 15 not assigned, 128 and higher reserved for users.

      var value = Convert.ToByte(status.ParameterValue.DeviceValue, CultureInfo.InvariantCulture);

      // The device's own text is used only when the value is one of the parameter's allowed
      // values; otherwise the number is appended to a generic error text, e.g. "(200)".
      if (ExistsParameterValue(statusParameter, value))
      {
        return (true, value, status.ParameterValue.ValueText);
      }

      return (true, value, $"{Resources.UnknownError} ({value})");
    }

    /// <summary>
    /// Determines whether [contains] [the specified allowed value list].
    /// </summary>
    /// <param name="parameter">The Parameter.</param>
    /// <param name="value">The value.</param>
    private bool ExistsParameterValue(IParameter parameter, int value)
    {
      if (parameter == null || ParameterManager == null)
      {
        return false;
      }

      // Without an allowed-value list there is nothing to match against, so every status counts as
      // unknown.
      if (!(parameter.Option is IAllowedValueList allowedValueList))
      {
        return false;
      }

      foreach (var val in allowedValueList.AllowedValues)
      {
        // Cast IParameterValue.DeviceValue to int then compare with given value
        if (int.TryParse(val.Key.DeviceValue.ToString(), out int candidateValue) && candidateValue == value)
        {
          return true;
        }
      }

      return false;
    }
    #endregion
  }
}
