// The storage and service tests block on asynchronous calls; side by side under load they starved
// Mono's thread pool, so they run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
