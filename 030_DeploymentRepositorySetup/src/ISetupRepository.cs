using System;

namespace Deployment.Repository.Setup
{
    /// <summary>
    /// A setup repository that also exposes its handler and is disposed asynchronously.
    /// </summary>
    public interface ISetupRepository : IRepository<SetupKey, SetupVersion>, IAsyncDisposable
    {
        SetupHandler SetupHandler { get; }
    }
}
