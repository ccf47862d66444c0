namespace Lanrovel.Engineering.Communication.Contracts.Model
{
  using System.Collections.Generic;
  using System.Threading.Tasks;

  /// <summary>
  /// Defines a service for work with different distributed networks and provides properties and methods that manage the remote devices of that networks.
  /// </summary>
  public interface IAsyncCommunicationAdapter : ICommunicationAdapter
  {
    /// <summary>Reads data of items by item definitions asynchronous.</summary>
    /// <param name="channel">The channel for the read.</param>
    /// <param name="itemDefinitions">The item definitions.</param>
    /// <returns>
    /// The <see cref="Result{TValue,TError}"/> of the <see cref="Task"/>.
    /// </returns>
    Task<IResult<IItemDefinition, object>[]> ReadAsync(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);
  }
}
