namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  /// <summary>
  /// An extended ICommunicationAdapter interface.
  /// </summary>
  public interface ICommunicationAdapter2 : ICommunicationAdapter
  {
    /// <summary>
    /// Gets the methods adapter.
    /// </summary>
    /// <param name="connection">The connection to work with.</param>
    /// <returns>The methods adapter or <c>null</c>, if no relevant adapter could be found.</returns>
    /// <exception cref="System.ArgumentNullException"><paramref name="connection"/> is null</exception>
    IMethodsAdapter GetMethodsAdapter(IConnection connection);
  }
}
