namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  /// <summary>
  /// An IConnection interface representing a Gateway-Connection-Path.
  /// </summary>
  public interface IConnectionDisplay : IConnection
  {
    /// <summary>
    /// Gets the Gateway-Connection-Path of the Connection.
    /// </summary>
    string AddressPath { get; }
  }
}
