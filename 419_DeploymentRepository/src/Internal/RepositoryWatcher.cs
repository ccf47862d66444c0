/*
 * Polls one repository on a timer and reports artifact versions newer than each registered
 * baseline to that baseline's observers. Timer ticks and ForceCheckNow push a null key on a shared
 * trigger, which rescans all baseline keys. An artifact added to a baseline triggers a check of
 * its key alone. Each baseline has one Listener holding its subject and its subscription to the
 * baseline's additions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ConcurrentCollections;

namespace Deployment.Repository.Internal;

internal sealed class RepositoryWatcher<TKey, TVersion> : IDisposable
{
    /// <summary>
    /// Both comparers are built from the repository's artifact handler.
    /// </summary>
    private readonly IEqualityComparer<ArtifactId<TKey, TVersion>> _artifactIdEqualityComparer;
    private readonly IEqualityComparer<TKey> _keyEqualityComparer;

    private readonly ConcurrentHashSet<Listener> _listeners = new();
    private readonly Subject<TKey> _trigger = new();
    private readonly IDisposable _interval;
    /// <summary>
    /// Serializes OnNext calls so notifications from concurrent dispatches never overlap on a
    /// subject.
    /// </summary>
    private readonly object _dispatchGate = new();

    public RepositoryWatcher(
        IRepository<TKey, TVersion> repository,
        TimeSpan interval,
        IScheduler scheduler)
    {
        Repository = repository ?? throw new ArgumentNullException(nameof(repository));

        _artifactIdEqualityComparer = new ArtifactIdEqualityComparer<TKey, TVersion>(Repository.ArtifactHandler);
        _keyEqualityComparer = new KeyEqualityComparer<TKey, TVersion>(Repository.ArtifactHandler);

        _interval = Observable
            .Interval(interval, scheduler)
            .Subscribe(_ => _trigger.OnNext(default!));
        // A null key becomes an empty array, which makes Execute scan every baseline key; any
        // other key limits the check to that key.
        _trigger
            .Subscribe(key => Execute(key == null ? [] : [key]));
    }

    public IRepository<TKey, TVersion> Repository { get; }

    public void Dispose()
    {
        foreach (var listener in _listeners)
        {
            CloseListener(listener);
        }

        _listeners.Clear();
        _trigger.Dispose();
        _interval.Dispose();
    }

    public IObservable<ArtifactId<TKey, TVersion>> ObserveUpdates(IUpdateBaseline<TKey, TVersion> baseline)
    {
        // Baselines are matched by reference, so observing the same baseline twice shares one
        // listener and one subject.
        var listener = _listeners.FirstOrDefault(li => li.Baseline == baseline);
        if (listener == null)
        {
            listener = new Listener
            {
                Baseline = baseline ?? throw new ArgumentNullException(nameof(baseline)),
                Subject = new Subject<ArtifactId<TKey, TVersion>>()
            };
            _listeners.Add(listener);
        }

        // Subscribing only once per listener keeps repeated ObserveUpdates calls from multiplying
        // triggers.
        listener.BaselineSubscription ??= listener.Baseline
            .WhenArtifactAdded
            .Subscribe(artifact => _trigger.OnNext(artifact.Key));

        // Each returned sequence drops ids it has already emitted, as judged by the handler-based
        // comparer, so a version is reported once per subscriber.
        return listener.Subject.Distinct(_artifactIdEqualityComparer);
    }

    public void ForceCheckNow()
    {
        _trigger.OnNext(default!);
    }

    private void Execute(params TKey[] keys)
    {
        // Inactive listeners are dropped first so their baselines do not contribute keys.
        CloseInactiveListeners();
        var uniqueKeys = keys.Any() ? keys : CollectKeys();

        foreach (var key in uniqueKeys)
        {
            Repository
                .EnumerateVersions(key)
                .Subscribe(artifact => DispatchArtifact(artifact));
        }
    }

    private TKey[] CollectKeys()
    {
        // Collect unique keys in the current baseline entries
        return _listeners
            .SelectMany(l => l.Baseline.Where(artifact => ShouldConsider(l.Baseline, artifact)))
            .Select(artifact => artifact.Key)
            .Distinct(_keyEqualityComparer)
            .ToArray();
    }

    private void CloseInactiveListeners()
    {
        // A listener counts as inactive once its subject has been disposed.
        var toClose = _listeners.Where(l => l.Subject.IsDisposed).ToArray();
        foreach (var listener in toClose)
        {
            _listeners.TryRemove(listener);
            CloseListener(listener);
        }
    }

    private void CloseListener(Listener listener)
    {
        listener.BaselineSubscription?.Dispose();
        listener.Subject.OnCompleted();
    }

    private bool ShouldConsider(IUpdateBaseline<TKey, TVersion> baseline, ArtifactId<TKey, TVersion> artifact)
    {
        // The baseline must already hold some version of this key; unknown keys are never
        // reported.
        if (!baseline.Any(aid => aid.Key.Equals(artifact.Key)))
            return false;

        if (baseline.IgnoreListByKey.Contains(artifact.Key))
            return false;

        if (baseline.IgnoreListById.Contains(artifact))
            return false;

        return true;
    }

    /// <summary>
    /// Example: a stored 1.0 and an incoming 1.2 compare below zero, so the incoming version is
    /// newer. Equal or older versions, or a key absent from the baseline, return false.
    /// </summary>
    private bool IsNewer(ICollection<ArtifactId<TKey, TVersion>> baseline, ArtifactId<TKey, TVersion> artifact)
    {
        var stored = baseline.FirstOrDefault(a => _keyEqualityComparer.Equals(a.Key, artifact.Key));
        if (stored == null)
            return false;

        var compareResult = Repository.ArtifactHandler.VersionComparer.Compare(stored.Version, artifact.Version);
        return compareResult < 0;
    }

    private void DispatchArtifact(ArtifactId<TKey, TVersion> artifact)
    {
        foreach (var listener in _listeners)
        {
            if (!ShouldConsider(listener.Baseline, artifact))
                continue;

            if (!IsNewer(listener.Baseline, artifact))
                continue;

            lock (_dispatchGate)
            {
                listener.Subject.OnNext(artifact);
            }
        }
    }

    private sealed class Listener
    {
        public IUpdateBaseline<TKey, TVersion> Baseline { get; set; } = null!;
        public IDisposable? BaselineSubscription { get; set; }
        public Subject<ArtifactId<TKey, TVersion>> Subject { get; set; } = null!;
    }
}
