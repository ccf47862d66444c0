using System;
using System.Linq;
using System.Reactive.Concurrency;
using ConcurrentCollections;
using Deployment.Repository.Internal;

namespace Deployment.Repository
{
    /// <summary>
    /// A service that periodically checks for updated artifacts in one or multiple repositories. 
    /// </summary>
    /// <typeparam name="TKey">Type of the artifact key.</typeparam>
    /// <typeparam name="TVersion">Type of the artifact version.</typeparam>
    /// <remarks>
    /// Make sure that the <see cref="IUpdateService{TKey, TVersion}"/> instance is always alive
    /// when clients require up-to-date artifact information.
    /// </remarks>
    public class UpdateService<TKey, TVersion> : IUpdateService<TKey, TVersion>, IDisposable
    {
        private readonly TimeSpan _interval;
        private readonly IScheduler _scheduler;
        /// <summary>
        /// There is one watcher per repository instance, matched by reference in ObserveUpdates and
        /// ForceCheckNow.
        /// </summary>
        private readonly ConcurrentHashSet<RepositoryWatcher<TKey, TVersion>> _watchers = new ConcurrentHashSet<RepositoryWatcher<TKey, TVersion>>();

        /// <summary>
        /// Create a new update service.
        /// </summary>
        /// <param name="interval">Interval in which the input repository is checked for outdated artifacts.</param>
        /// <param name="scheduler">The scheduler in charge of polling the repository. Defaults to <see cref="Scheduler.Default"/>.</param>
        public UpdateService(TimeSpan interval, IScheduler scheduler = null)
        {
            _interval = interval;
            // A null scheduler falls back to Scheduler.Default.
            _scheduler = scheduler ?? Scheduler.Default;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees all allocated resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> if <see cref="Dispose()"/> called it, <c>false</c> if this instance is disposed by the GC finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Every watcher is disposed before the set is cleared. A later ObserveUpdates call
            // would create a fresh watcher.
            foreach (var watcher in _watchers)
                watcher.Dispose();
            _watchers.Clear();
        }

        /// <inheritdoc />
        public IObservable<ArtifactId<TKey, TVersion>> ObserveUpdates(IRepository<TKey, TVersion> repository,
            IUpdateBaseline<TKey, TVersion> baseline)
        {
            if (repository == null) throw new ArgumentNullException(nameof(repository));
            if (baseline == null) throw new ArgumentNullException(nameof(baseline));

            // The repository is compared with == on an interface type, which is reference
            // equality. Two distinct instances of the same store get separate watchers.
            var watcher = _watchers.FirstOrDefault(w => w.Repository == repository);
            if (watcher == null)
            {
                watcher = new RepositoryWatcher<TKey, TVersion>(repository, _interval, _scheduler);
                _watchers.Add(watcher);
            }

            // One watcher serves every baseline for its repository, so each repository is polled
            // once per interval, however many observers there are.
            return watcher.ObserveUpdates(baseline);
        }

        /// <inheritdoc />
        public void ForceCheckNow(IRepository<TKey, TVersion> repository)
        {
            if (repository == null) throw new ArgumentNullException(nameof(repository));

            var watcher = _watchers.FirstOrDefault(w => w.Repository == repository);
            // With no watcher for the repository this does nothing, because no ObserveUpdates call
            // has been made for it yet.
            watcher?.ForceCheckNow();
        }

        /// <inheritdoc />
        public IUpdateBaseline<TKey, TVersion> CreateUpdateBaseline(IRepository<TKey, TVersion> repository)
        {
            if (repository == null) throw new ArgumentNullException(nameof(repository));

            // The baseline depends only on the artifact handler, and creating it does not start a
            // watcher.
            return new UpdateBaseline<TKey, TVersion>(repository.ArtifactHandler);
        }
    }
}
