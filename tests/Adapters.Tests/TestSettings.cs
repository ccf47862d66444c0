// The Ld2 adapter test's gRPC native threads and the simulation adapter's WCF host outlive their
// tests: Mono cannot unload a test AppDomain with them running (xunit.runner.json runs the tests
// without one), and run side by side they crash the test host.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
