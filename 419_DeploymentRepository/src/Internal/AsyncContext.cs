/*
 * Carries a progress sink and a cancellation token together through download calls; a null
 * progress becomes a new Progress instance, so Progress is never null.
 */
using System;
using System.Threading;
using System.IO.Compression;

namespace Deployment.Repository.Internal
{
    public class AsyncContext
    {
        public AsyncContext(IProgress<RepositoryProgressInfo>? progress, CancellationToken cancellationToken)
        {
            Progress = progress ?? new Progress<RepositoryProgressInfo>();
            CancellationToken = cancellationToken;
        }

        public IProgress<RepositoryProgressInfo> Progress { get; }
        public CancellationToken CancellationToken { get; }
    }
}
