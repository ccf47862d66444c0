namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  /// <summary>
  /// An extended IChannel interface.
  /// </summary>
  /// <remarks>
  /// Provides additional login functionality.
  /// </remarks>
  public interface IChannel2 : IChannel
  {
    /// <summary>
    /// Gets the supported login modes.
    /// </summary>
    LoginMode SupportedLoginModes { get; }
  }
}
