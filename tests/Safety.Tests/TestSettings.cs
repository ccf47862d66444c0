// The safety tests share the static adapter controller and the modules' event aggregator, so they
// run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
