namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System;

  /// <summary>
  /// Login mode to use.
  /// </summary>
  [Flags]
  public enum LoginMode
  {
    /// <summary>
    /// No login possible.
    /// </summary>
    None = 0,
    /// <summary>
    /// Use given user name and password.
    /// </summary>
    Credentials = 1,
    /// <summary>
    /// Use anonymous User
    /// </summary>
    Anonymous = 2,
    /// <summary>
    /// Login without known user.
    /// </summary>
    WithoutLogin = 4,
    Password = 8,
    Certificate = 16,
    /// <summary>
    /// The user may skip the login (the identification list offers a Skip button).
    /// </summary>
    Skip = 32
  }
}
