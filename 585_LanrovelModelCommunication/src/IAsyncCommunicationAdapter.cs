/*
 * Adds an awaitable batch read to the adapter contract, returning an array of per-definition
 * results rather than a collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Lanrovel.Engineering;

namespace Lanrovel.Model.Communication
{
    public interface IAsyncCommunicationAdapter : ICommunicationAdapter
    {
        Task<IResult<IItemDefinition, object>[]> ReadAsync(IChannel channel, IEnumerable<IItemDefinition> itemDefinitions);
    }
}
