namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.FactorySettings
{
  using Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings;
  using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
  using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
  using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
  using Lanrovel.Engineering.FactorySettings.Contracts.Model;
  using Lanrovel.Model.Device;
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// Implementation of the <see cref="IFactorySettingsFunctionExtension"/> for i500.
  /// </summary>
  /// <seealso cref="Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions.IFactorySettingsFunctionExtension" />
  public class FactorySettingsFunctionExtensioni500 : IFactorySettingsFunctionExtension
  {
    #region Fields

    /// <summary>
    /// The tracing
    /// </summary>
    private readonly ITracing tracing;

    /// <summary>
    /// The reset options control
    /// </summary>
    private IResetOptions resetOptionsControl;
    #endregion
    #region CTor

    /// <summary>
    /// Initializes a new instance of the <see cref="FactorySettingsFunctionExtensioni500"/> class.
    /// </summary>
    public FactorySettingsFunctionExtensioni500()
    {
      tracing = SystemManager.GetTracing(this);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the context.
    /// </summary>
    /// <value>
    /// The context.
    /// </value>
    public object Context { get; set; }

    /// <summary>
    /// Gets a value indicating whether this i500 device can execute FactorySettings.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this i500 device can execute FactorySettings; otherwise, <c>false</c>.
    /// </value>
    public bool CanFactorySettings => true;

    /// <summary>
    /// Gets a value indicating whether this i500 device can execute FactorySettings offline..
    /// </summary>
    /// <value>
    ///   <c>true</c> if this device can execute FactorySettings offline; otherwise, <c>false</c>.
    /// </value>
    public bool CanFactorySettingsOffline => true;

    /// <summary>
    /// Gets a the reset option control.
    /// </summary>
    /// <value>
    /// The reset option control.
    /// </value>
    public Control GetResetOptionControl
    {
      get
      {
        // Without a device context no control can be built, so the host gets null.
        if (!(Context is IDevice device))
        {
          return null;
        }

        // Without a connection manager the connection state is unknown, so no control is offered.
        if (!(SystemManager.GetService<IConnectionManager>() is IConnectionManager connectionManager))
        {
          return null;
        }

        // Options for i500 when device is not connected
        if (connectionManager.GetConnectionState(device) == ConnectionState.Disconnected)
        {
          if (resetOptionsControl == null)
          {
            resetOptionsControl = new ResetOptionsControli500Offline();
            // The handler is attached only at creation, so a reused control never subscribes
            // twice.
            resetOptionsControl.ResetOptionChanged += ResetOptionsControl_ResetOptionChanged;
          }
        }
        // Option for i500 when device is connected
        else if (resetOptionsControl == null)
        {
          resetOptionsControl = new ResetOptionsControli500(Context);
          resetOptionsControl.ResetOptionChanged += ResetOptionsControl_ResetOptionChanged;
        }

        return (Control)resetOptionsControl;
      }
    }

    /// <summary>
    /// Passes on the Change event of the ResetOptionsControl
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="ResetOptionsEventArgs"/> instance containing the event data.</param>
    private void ResetOptionsControl_ResetOptionChanged(object sender, ResetOptionsEventArgs e)
    {
      // The event is re-raised with a null sender, so subscribers cannot tell which control raised
      // it.
      ResetOptionChanged?.Invoke(null, e);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Gets the factory settings packager.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <returns>Prepared factory settings transfer element.</returns>
    /// <exception cref="ArgumentNullException">device</exception>
    public IFactorySettingsTransfer GetFactorySettingsTransfer(IDevice device)
    {
      // Tracing happens before the null check, so a null device is still logged on entry.
      tracing.EnterService(device);

      if (device == null)
      {
        throw new ArgumentNullException(nameof(device));
      }

      var packager = new FactorySettingsTransferi500
      {
        Device = device,
        ResetOptionSelections = resetOptionsControl.ResetOptionSelection
      };

      tracing.LeaveService(packager);

      return packager;
    }
    #endregion

    #region Events

    /// <summary>
    /// Indicates that the reset option group (all parameters / engineering parameters only) changed.
    /// </summary>
    public event EventHandler<ResetOptionsEventArgs> ResetOptionChanged;

    #endregion
  }

}
