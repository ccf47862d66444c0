namespace Lanrovel.Engineering.Communication.Contracts.Services
{
  using System.Collections.Generic;
  using Lanrovel.Engineering.Communication.Contracts.Model;

  /// <summary>
  /// A service for invoking methods.
  /// </summary>
  [Service]
  public interface IMethods
  {
    /// <summary>
    /// Calls the specified method by name and with an optional set of parameters (can be <c>null</c> or empty).
    /// </summary>
    /// <param name="connection">The target connection.</param>
    /// <param name="path">the target path below the connection.</param>
    /// <param name="methodName">
    /// Name of the method. The name is exactly how the target service tells it to be. No case-sensitivity is necessary.
    /// </param>
    /// <param name="parameters">Optional parameters.</param>
    /// <exception cref="CommunicationException">Could not invoke the specified method or 'connectionId' is not within the list of available connections of the channel or could not establish a connection.</exception>
    /// <returns>A result object containing the return value of the invoked method.</returns>
    IResult<IEnumerable<object>> Call(IConnection connection, string path, string methodName, params object[] parameters);

    /// <summary>
    /// Gets the names of all methods of the connection and path.
    /// </summary>
    /// <param name="connection">The target connection.</param>
    /// <param name="path">the target path below the connection.</param>
    /// <returns>A result object with a list of method names.</returns>
    IResult<IEnumerable<string>> GetMethodNames(IConnection connection, string path);

    /// <summary>
    /// Determines whether the specified connection supports services
    /// </summary>
    /// <param name="connection">The target connection.</param>
    /// <param name="path">the target path below the connection.</param>
    /// <returns>
    ///   <c>true</c> if supported; otherwise, <c>false</c>.
    /// </returns>
    bool IsSupported(IConnection connection, string path);
  }
}
