/*
 * Contract for a set of links keyed by connection address: add with a link factory and test, look
 * up, remove while returning the removed link, and configure.
 */
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Contracts.Config;
using System;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public interface ILinkPool: IDisposable
    {
        Task<bool> AddAndTestAsync(IConnectionAddress connection, Func<ILink> getLink);
        bool Remove(IConnectionAddress connection, out ILink link);
        bool TryGet(IConnectionAddress connection, out ILink e);
        bool Configure(IDriverCommonConfiguration config);
    }
}
