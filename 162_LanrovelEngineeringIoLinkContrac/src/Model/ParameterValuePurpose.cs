namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// An enum which describes the purpose of parameter value
  /// </summary>
  public enum ParameterValuePurpose
  {
    /// <summary>
    /// The parameter value is undefined (this is also the zero value)
    /// </summary>
    Undefined = 0,

    /// <summary>
    /// The parameter value was initialized with device defaults
    /// </summary>
    Reset = 1,

    /// <summary>
    /// The parameter value was created because a new value has bee written and not confirmed yet
    /// </summary>
    New = 2,

    /// <summary>
    /// The parameter value was created by the configuration of a terminal function
    /// </summary>
    Configuration = 3,

    /// <summary>
    /// The parameter value was created by the local initialisation of a signal mapping
    /// </summary>
    LocalInitialisation = 4,

    /// <summary>
    /// The parameter value holds the current value read from the device
    /// </summary>
    Current = 5,

    // Name other parts read Undefined under.
    None = Undefined,

    // Name the i500 IO-Link strategy (132) reads Reset (device defaults) under.
    Default = Reset
  }
}
